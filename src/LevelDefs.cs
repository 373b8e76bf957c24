using System;

/// <summary>
/// The six levels, indexed by Scene_Level. Positions are in screen pixels (320 x 480, y up) and
/// the depth z runs from 0 at the player to distance at the basket; the basket stands at x 160,
/// where the ball starts, and its opening spans half_width on either side.
/// </summary>
[Serializable]
public class LevelDefs
{
    [Serializable]
    public class BasketInfo
    {
        public v3f pos;
        public float distance;
        /// <summary>
        /// From pos up to the rim, where the flight ends.
        /// </summary>
        public float height_offset;
        public float half_width;
        /// <summary>
        /// From pos down to the floor, where a drop lands.
        /// </summary>
        public float base_offset;
    }

    [Serializable]
    public class SoundInfo
    {
        public string loop;
        public string[] offscreen_left;
        public string[] offscreen_right;
    }

    [Serializable]
    public class WindAnim
    {
        public v2f scroll;
    }

    [Serializable]
    public class LevelInfo
    {
        public BasketInfo basket;
        /// <summary>
        /// 0 takes Level.DEFAULT_TOSS_HEIGHT.
        /// </summary>
        public float toss_height;
        public int shot_points;
        public SoundInfo sounds;
        /// <summary>
        /// Two layers of eight slots; a null slot has no scrolling.
        /// </summary>
        public WindAnim[][] wind;
        public bool useItweenSimulate;
        public string scene_prefab;
        public bool has_water;
    }

    [NonSerialized]
    public static LevelInfo[] level_info;

    public static void initializeData()
    {
        level_info = new LevelInfo[6];
        // scene, basket y, distance, rim above y, floor below y, shot points, loop, water
        level_info[(int)Scene_Level.Easy]     = createLevel("levels/easy",     150f, 3f,  35f, 35f, 5,  "sounds/loop_easy",     false);
        level_info[(int)Scene_Level.Medium]   = createLevel("levels/medium",   175f, 5f,  35f, 35f, 10, "sounds/loop_medium",   false);
        level_info[(int)Scene_Level.Hard]     = createLevel("levels/hard",     195f, 7f,  30f, 30f, 15, "sounds/loop_hard",     false);
        level_info[(int)Scene_Level.Airport]  = createLevel("levels/airport",  210f, 9f,  40f, 40f, 20, "sounds/loop_airport",  false);
        level_info[(int)Scene_Level.Basement] = createLevel("levels/basement", 220f, 11f, 30f, 30f, 25, "sounds/loop_basement", true);
        level_info[(int)Scene_Level.Restroom] = createLevel("levels/restroom", 230f, 13f, 25f, 25f, 30, "sounds/loop_restroom", true);
    }

    /// <summary>
    /// The ball ends its flight at the rim, y + rim, after peaking Level.DEFAULT_TOSS_HEIGHT above
    /// it (at most 395 here), and a drop lands on the floor at y - floor. Water levels ease the
    /// drop (useItweenSimulate) and splash.
    /// </summary>
    private static LevelInfo createLevel(string scene, float y, float distance, float rim, float floor, int shotPoints, string loop, bool water)
    {
        LevelInfo info = new LevelInfo();
        info.basket = new BasketInfo();
        info.basket.pos = new v3f(160f, y, distance);
        info.basket.distance = distance;
        info.basket.height_offset = rim;
        info.basket.half_width = 40.5f;
        info.basket.base_offset = floor;
        info.toss_height = 0f;
        info.shot_points = shotPoints;
        info.sounds = new SoundInfo();
        info.sounds.loop = loop;
        info.sounds.offscreen_left = new string[0];
        info.sounds.offscreen_right = new string[0];
        info.wind = new WindAnim[2][];
        for (int i = 0; i < 2; i++)
        {
            info.wind[i] = new WindAnim[8];
        }
        info.useItweenSimulate = water;
        info.scene_prefab = scene;
        info.has_water = water;
        return info;
    }
}
