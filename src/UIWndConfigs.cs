using UnityEngine;
using Boo.Lang;

public enum Game_Status
{
	Ready,
	MainMenu,
	StartLevel,
	PlayLevel,
	PauseScene
}

public enum Powerup_Error_Type
{
    not_available,
    no_shot_to_rewind,
    cannot_rewind_if_multiplier,
    no_rewind_if_finger_path,
    no_rewind_while_replay,
    wind_already_off,
    off_switch_not_needed_with_magnet,
    basket_already_bigger,
    multiplier_is_at_maximum,
    magnet_already_active,
    no_magnet_while_replay,
    finger_path_already_visible,
    swipe_not_needed_with_magnet,
    no_swipe_while_replay,
    unknown_powerup
}
enum Multiplier_Effect_Burst_Type
{
	None,
	Burst_3,
	Burst_4
}
enum STORE_TYPE
{
	ITEMS,
	POWER_UP
}

public enum Scene_Level
{
	Easy,
	Medium,
	Hard,
	Airport,
	Basement,
	Restroom
}

public enum UI_Language
{
	English,
	Chinese
}

[System.Serializable]
public class UIWndConfigs
{
	/// <summary>
	/// These names are used as keys in WND_PREFAB, so they must stay declared above it.
	/// </summary>
	[System.NonSerialized]
	public static string Main_Window				= "UI_WND_MAIN";
	[System.NonSerialized]
	public static string In_Game_Window				= "UI_WND_IN_GAME";
	
	[System.NonSerialized]
	public static string Store_Window				= "UI_WND_STORE";

	// Use a dictionary to store references and configs for UI WND
	// NOTE: Dic key will be UI name. Value will be the prefab path of the window
	[System.NonSerialized]
	public static Hash WND_PREFAB = new Hash			()
															{
																{Main_Window, "menu/main/main_window"},
																{In_Game_Window, "menu/in_game/ingame_window"},
																{Store_Window, "menu/store/store_window"}
															};

	
// SCORE PARAMS
	//================================================
	/* DESIGN NOTE
			Each multiplier tier consists of two things,
			1. steps: how many score points are needed to pass this tier
			2. scalar: how this multiplier appears in the game - 1, 2, 3, 4, 5, 6
			The final tier has no steps: the multiplier is at max and stays there.
	==================================================
	*/
	[System.NonSerialized]
	public static Hash[] MULTIPLIERS 					= new Hash[] {
														new Hash() {{"steps", 2}, {"scalar", 1}},
														new Hash() {{"steps", 3}, {"scalar", 2}},
														new Hash() {{"steps", 4}, {"scalar", 3}},
														new Hash() {{"steps", 5}, {"scalar", 4}},
														new Hash() {{"steps", 6}, {"scalar", 5}},
														// final tier, multiplier at maximum
														new Hash() {{"steps", 0}, {"scalar", 6}}};

	[System.NonSerialized]
	public static UI_Language CurLanguage = UI_Language.English;

	/// <summary>
	/// This is the index of the top tier (5), not its scalar. It relies on MULTIPLIERS being
	/// initialized first.
	/// </summary>
	[System.NonSerialized]
	public static int MULTIPLIER_MAX					= MULTIPLIERS.Length - 1;
	[System.NonSerialized]
	public static float Popup_Score_Default_Size		= 36;
	[System.NonSerialized]
	public static float Banner_Alpha_Anim_Duration		= 0.4f;
	
	// Convenience method to get the multiplier from score [0, 5] + [remainder, step]
	public static object MultiplierFromScore(int score_remaining)
	{
		// Static initializers run in textual order, so MULTIPLIERS must stay declared above this
		// method's callers and above MULTIPLIER_MAX. Callers must check which array comes back:
		// float[] while inside a tier, int[] once past the last one. Example: a score of 6 uses 2
		// and 3, leaving 1 < 4, so it returns {2, 0.25}.
		for (int i = 0; i < MULTIPLIERS.Length; i++) {
			int step		= (int)MULTIPLIERS[i]["steps"];
			// The final tier's step of 0 never passes this test, so a score reaching it falls
			// through to the int[] result. The steps sum to 20, so a score of 23 gives {5, 1, 3}.
			if (score_remaining < step) {
				// [multiplier index, progress into the next multiplier]
				return new float[] {i, score_remaining * 1.0f / step};
			}
			score_remaining -= step;
		}
		// This means that we're over the limit: we return the last index, full progress,
		// and the remainder that spills over
		return new int[] {MULTIPLIERS.Length - 1, 1, score_remaining};
	}

	// To make it easy to add gameobjects on the fly, we create an array that we loop through here
	public static void EnalbeGameObjects(UISprite[] objs, bool enabled)
	{
		for (int i = 0; i < objs.Length; i++) {
			// Null slots are skipped, so arrays may hold unassigned entries. Both the GameObject
			// and the widget are switched, so a later change to only one of them still leaves them
			// consistent.
			if (objs[i] != null) {
				objs[i].gameObject.active = enabled;
				objs[i].enabled = enabled;
			}
		}
	}
	public static void EnalbeGameObjects(UILabel[] objs, bool enabled)
	{
		for (int i = 0; i < objs.Length; i++) {
			if (objs[i] != null) {
				objs[i].gameObject.active = enabled;
				objs[i].enabled = enabled;
			}
		}
	}

	public static string GetPowerupErrorMsg(Powerup_Error_Type pet)
	{
		// The message is the enum member name with underscores turned into spaces, so renaming a
		// member changes the text shown to players.
		string msg 			= pet.ToString ();
		return msg.Replace ("_", " ");
	}
}
