using System;

/// <summary>
/// The names the game plays sounds by, and the prefab paths of the shared (per level) and static
/// (always loaded) sounds. SN_obj_hit and SN_Screen_BG come from the thrown object's and the
/// level's definitions.
/// </summary>
[Serializable]
public class SoundConfig
{
    public const string SN_obj_hit = "obj_hit";
    public const string SN_Screen_BG = "screen_bg";
    public const string SN_in = "in";
    public const string SN_out = "out";
    public const string SN_rim = "rim";
    public const string SN_Applause = "applause";
    public const string SN_Aww = "aww";
    public const string SN_UI_multiplier_gained = "multiplier_gained";
    public const string SN_UI_multiplier_lost = "multiplier_lost";
    public const string SN_UI_multiplier_maxout = "multiplier_maxout";
    public const string SN_offscreen_left_prefix = "offscreen_left_";
    public const string SN_offscreen_right_prefix = "offscreen_right_";

    [NonSerialized]
    public static string[,] SharedSounds = new string[,] {
        { SN_in, "sounds/in" },
        { SN_out, "sounds/out" },
        { SN_rim, "sounds/rim" },
        { SN_Applause, "sounds/applause" },
        { SN_Aww, "sounds/aww" }
    };

    [NonSerialized]
    public static string[,] StaticSounds = new string[,] {
        { SN_UI_multiplier_gained, "sounds/multiplier_gained" },
        { SN_UI_multiplier_lost, "sounds/multiplier_lost" },
        { SN_UI_multiplier_maxout, "sounds/multiplier_maxout" }
    };
}
