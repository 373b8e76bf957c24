/*
 * Runs the whole game in a Host and scripts it with text commands such as wait, click, swipe and
 * key. Screen returns a text dump of what is drawn: renderers with positions, camera depths,
 * windows, buttons, labels, sprites and GUI draws. Log accumulates everything the game printed,
 * and NewPrefs seeds saved data as comma-separated JSON-style pairs. Tests assert on screen text
 * and on log slices taken from a remembered length.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PlayJobTests
{
	/// <summary>
	/// mark is an earlier Log.Length; this relies on Log only growing.
	/// </summary>
	static string Since(Host host, int mark)
	{
		return host.Log.Substring(mark);
	}

	[Fact]
	public void Start_ShowsSplashBuildsAndDestroysTheDefaultLevelThenTheMainMenu()
	{
		using var host = new Host();
		// Timeline: at 0.1 s the full-screen splash texture is drawn with no window; by 0.4 s
		// level_easy is built behind it; by 0.85 s that level is gone but the splash remains; by
		// 1.2 s the main menu is up and nothing cloned or splash-drawn is left.
		string splash = host.Send("wait 0.1").Screen();
		string built = host.Send("wait 0.3").Screen();
		string destroyed = host.Send("wait 0.45").Screen();
		string menu = host.Send("wait 0.35").Screen();

		Assert.Contains("gui DrawTexture (0, 0, 320, 480)", splash);
		Assert.DoesNotContain("window ", splash);
		Assert.Contains("renderer scene/level_easy(Clone)/basket", built);
		Assert.Contains("scene/level_easy(Clone)/wind/arrow", built);
		Assert.Contains("gui DrawTexture", built);
		Assert.DoesNotContain("level_easy", destroyed);
		Assert.DoesNotContain("window ", destroyed);
		Assert.Contains("gui DrawTexture", destroyed);
		Assert.Contains("window UI_WND_MAIN", menu);
		foreach (string level in new[] { "easy", "medium", "hard", "airport", "basement", "restroom" })
			Assert.Contains("button UI_WND_MAIN/" + level + "\n", menu);
		Assert.DoesNotContain("gui DrawTexture", menu);
		Assert.DoesNotContain("(Clone)", menu);
	}

	[Fact]
	public void StartLevel_EachOfTheSixOpensItsSceneWithItsSavedScoreBestStreakAndPoints()
	{
		string[] names = { "easy", "medium", "hard", "airport", "basement", "restroom" };
		string[] bars = { "gray", "blue", "green", "yellow", "orange", "red" };
		// Streaks 1, 2, 5, 13, 14 and 25 are expected to show tiers x1 to x6, drawn with the
		// matching colours in bars.
		int[] streaks = { 1, 2, 5, 13, 14, 25 };
		string prefs = "\"paper_points\":432";
		for (int id = 0; id < 6; id++)
			prefs += string.Format(",\"level_{0}_current\":{1},\"level_{0}_best\":{2},\"multiplier_score{0}_current\":{3}", id, 10 + id, 20 + id, streaks[id]);
		using var host = new Host(Host.NewPrefs(prefs));
		host.ToMenu();

		for (int id = 0; id < 6; id++)
		{
			string screen = host.Send("click UI_WND_MAIN/" + names[id], "wait 0.5").Screen();
			Assert.Contains("renderer scene/level_" + names[id] + "(Clone)/basket", screen);
			// Exactly one basket means the previous level was destroyed when the menu returned.
			Assert.Single(screen.Split('\n'), line => line.Contains("(Clone)/basket"));
			Assert.DoesNotContain("window UI_WND_MAIN", screen);
			Assert.Contains("label UI_WND_IN_GAME/score \"" + (10 + id) + "\"", screen);
			Assert.Contains("label UI_WND_IN_GAME/best \"" + (20 + id) + "\"", screen);
			Assert.Contains("label UI_WND_IN_GAME/points/label \"432\"", screen);
			Assert.Contains("sprite UI_WND_IN_GAME/colorbar/bar_" + id + " bar_" + bars[id], screen);
			Assert.Contains("sprite UI_WND_IN_GAME/colorball/ball_" + id + " ball_" + bars[id], screen);
			Assert.Contains("sprite UI_WND_IN_GAME/multiplier/art_" + id + " x" + (id + 1), screen);
			Assert.Single(screen.Split('\n'), line => line.Contains("UI_WND_IN_GAME/multiplier/art_"));
			// Going back to the menu each round keeps the next click on a main-menu button valid.
			Assert.Contains("window UI_WND_MAIN", host.Send("click UI_WND_IN_GAME/menu", "wait 0.2").Screen());
		}
	}

	[Fact]
	public void Toss_BasketScoresPaysAndSavesTheBest_MissEndsTheStreak_EachTurnNewWind()
	{
		using var host = new Host(Host.NewPrefs("\"paper_points\":100,\"level_0_current\":1,\"level_0_best\":1"));
		host.ToMenu().Send("click UI_WND_MAIN/easy", "wait 0.5");
		string aimed = host.Screen();
		var winds = new System.Collections.Generic.List<float> { Host.Wind(aimed) };

		// The paper's camera draws over the basket's until half flight, then under it for the rest of the turn.
		string half = host.Send(Host.Aim(aimed), "wait 1").Screen();
		string hit = host.Send("wait 2.5").Screen();
		foreach (string screen in new[] { aimed, half, hit })
		{
			// Depth 2 means the paper's camera is on top; the half-flight screen is the only one
			// where it drops to 1.
			int paper = screen == half ? 1 : 2;
			Assert.Contains("camera_paper depth " + paper + "\n", screen);
			Assert.Contains("camera_basket depth " + (3 - paper) + "\n", screen);
		}
		winds.Add(Host.Wind(hit));
		// A basket from a streak of 1 gives score 2, pays +5 points (100 to 105), and saves the
		// new best 2 through the platform.
		Assert.Contains("label UI_WND_IN_GAME/score \"2\"", hit);
		Assert.Contains("label UI_WND_IN_GAME/popup_score \"+5\"", hit);
		Assert.Contains("label UI_WND_IN_GAME/points/label \"105\"", hit);
		Assert.Contains("label UI_WND_IN_GAME/best \"2\"", hit);
		Assert.Contains("Android: saveBestScore 2 level 0", host.Log);
		Assert.Contains("Sound: in", host.Log);

		// Remembering the log length lets later asserts see only what the miss produced.
		int mark = host.Log.Length;
		Assert.DoesNotContain("water_splash", host.Miss(2.2f).Screen());
		string miss = host.Send("wait 1.3").Screen();
		winds.Add(Host.Wind(miss));
		Assert.Contains("label UI_WND_IN_GAME/score \"0\"", miss);
		Assert.Contains("label UI_WND_IN_GAME/best \"2\"", miss);
		Assert.Contains("label UI_WND_IN_GAME/points/label \"105\"", miss);
		Assert.Contains("Sound: aww", Since(host, mark));
		// A miss leaves the best and the points as they were and writes no best score.
		Assert.DoesNotContain("saveBestScore", Since(host, mark));
		Assert.DoesNotContain("Assertion failed", host.Log);

		winds.Add(Host.Wind(host.Toss().Screen()));
		// Four readings, one per turn, must contain at least three different values, so each turn
		// draws a new wind.
		Assert.True(winds.Distinct().Count() >= 3, "the wind arrow stayed put: " + string.Join(", ", winds));

		// On a water level a miss splashes where it bounces, on the floor (basement: 220 - 30).
		string splash = host.Send("click UI_WND_IN_GAME/menu", "wait 0.2", "click UI_WND_MAIN/basement", "wait 0.5").Miss(2.2f).Screen();
		// The paper's x is taken from its renderer line so the splash can be checked at the same x
		// and at floor height 190.
		string x = Regex.Match(splash, @"renderer scene/paper/paper\(Clone\) \((-?[\d.]+),").Groups[1].Value;
		Assert.Contains("renderer scene/water_splash(Clone) (" + x + ", 190.00,", splash);
	}

	[Fact]
	public void Multiplier_StreakRaisesTheTierWithShockwaveAndSound_MissLosesIt()
	{
		using var host = new Host(Host.NewPrefs("\"paper_points\":0,\"level_0_current\":4,\"multiplier_score0_current\":4"));
		host.ToMenu().Send("click UI_WND_MAIN/easy", "wait 0.5");
		string before = host.Screen();
		// Saved streak 4 starts at tier x2, drawn blue.
		Assert.Contains("sprite UI_WND_IN_GAME/multiplier/art_1 x2", before);
		Assert.Contains("sprite UI_WND_IN_GAME/colorbar/bar_1 bar_blue", before);

		int mark = host.Log.Length;
		string gained = host.Send(Host.Aim(before), "wait 2.1").Screen();
		Assert.Contains("label UI_WND_IN_GAME/score \"5\"", gained);
		// This basket pays +10, twice the +5 of a tier x1 basket, and the new streak of 5 raises
		// the tier to x3 in green, with a shockwave and a sound.
		Assert.Contains("label UI_WND_IN_GAME/popup_score \"+10\"", gained);
		Assert.Contains("sprite UI_WND_IN_GAME/colorbar/bar_2 bar_green", gained);
		Assert.Contains("sprite UI_WND_IN_GAME/colorball/ball_2 ball_green", gained);
		Assert.Contains("sprite UI_WND_IN_GAME/multiplier/art_2 x3", gained);
		Assert.Contains("sprite UI_WND_IN_GAME/multiplier/shockwave_1 shockwave_2", gained);
		Assert.DoesNotContain("bar_blue", gained);
		Assert.DoesNotContain("multiplier/art_1", gained);
		Assert.Contains("Sound: multiplier_gained", Since(host, mark));
		// The shockwave is gone 1.5 s later.
		Assert.DoesNotContain("shockwave", host.Send("wait 1.5").Screen());

		mark = host.Log.Length;
		// A miss drops straight back to tier x1 in gray and plays the loss sound, never the gain
		// sound.
		string lost = host.Miss().Screen();
		Assert.Contains("label UI_WND_IN_GAME/score \"0\"", lost);
		Assert.Contains("sprite UI_WND_IN_GAME/colorbar/bar_0 bar_gray", lost);
		Assert.Contains("sprite UI_WND_IN_GAME/colorball/ball_0 ball_gray", lost);
		Assert.Contains("sprite UI_WND_IN_GAME/multiplier/art_0 x1", lost);
		Assert.DoesNotContain("bar_green", lost);
		Assert.Contains("Sound: multiplier_lost", Since(host, mark));
		Assert.DoesNotContain("multiplier_gained", Since(host, mark));
	}

	[Fact]
	public void Store_PausesTheScene_CloseBackKeyAndPurchaseEachResumePlay()
	{
		using var host = new Host(Host.NewPrefs("\"level_0_current\":3"));
		host.ToMenu().Send("click UI_WND_MAIN/easy", "wait 0.5");

		string open = host.Send("click UI_WND_IN_GAME/store").Screen();
		Assert.Contains("window UI_WND_STORE", open);
		Assert.Contains("sprite UI_WND_IN_GAME/store_mark store_mark", open);
		int mark = host.Log.Length;
		// While the store is open a full swipe and 3.5 s change nothing: the score stays 3, the
		// paper stays at rest, and no sound plays.
		string paused = host.Send("swipe 160 60 160 260", "wait 3.5").Screen();
		Assert.Contains("label UI_WND_IN_GAME/score \"3\"", paused);
		Assert.Contains("renderer scene/paper/paper(Clone) (160.00, 32.00, 0.00)", paused);
		Assert.DoesNotContain("Sound:", Since(host, mark));

		// Close button, Escape and buying an item are each expected to close the store and resume
		// play; each following toss scores one more, 4 to 6.
		string[][] closes = { new[] { "click UI_WND_STORE/close" }, new[] { "key Escape" }, new[] { "click UI_WND_STORE/items/1" } };
		for (int i = 0; i < closes.Length; i++)
		{
			Assert.Contains("window UI_WND_STORE", host.Send("click UI_WND_IN_GAME/store").Screen());
			string resumed = host.Send(closes[i]).Screen();
			Assert.DoesNotContain("window UI_WND_STORE", resumed);
			Assert.DoesNotContain("store_mark", resumed);
			Assert.Contains("renderer scene/level_easy(Clone)/basket", resumed);
			Assert.Contains("label UI_WND_IN_GAME/score \"" + (4 + i) + "\"", host.Toss().Screen());
		}
		Assert.DoesNotContain("nothing visible", host.Log);
	}

	[Fact]
	public void Back_LeavesTheLevelButNotMidThrow_MenuButtonLeaves_InTheMenuAsksThePlatformAndQuits()
	{
		using var host = new Host();
		host.ToMenu().Send("click UI_WND_MAIN/easy", "wait 0.5", "key Escape");
		string menu = host.Screen();
		Assert.Contains("window UI_WND_MAIN", menu);
		Assert.DoesNotContain("UI_WND_IN_GAME", menu);
		Assert.DoesNotContain("level_easy", menu);

		// Escape pressed mid-throw is ignored: the level and its window stay.
		string throwing = host.Send("click UI_WND_MAIN/easy", "wait 0.5", "swipe 160 60 160 260", "key Escape").Screen();
		Assert.Contains("window UI_WND_IN_GAME", throwing);
		Assert.Contains("renderer scene/level_easy(Clone)/basket", throwing);
		Assert.DoesNotContain("window UI_WND_MAIN", throwing);

		// After the throw has finished, the menu button leaves the level.
		menu = host.Send("wait 3.5", "click UI_WND_IN_GAME/menu").Screen();
		Assert.Contains("window UI_WND_MAIN", menu);
		Assert.DoesNotContain("UI_WND_IN_GAME", menu);
		Assert.DoesNotContain("level_easy", menu);

		int mark = host.Log.Length;
		// Escape in the menu asks the platform to go back and show its quit notice; the echoed
		// "wait 0.1" never appears, so no further command was run.
		host.Send("key Escape", "wait 0.1", "screen");
		string log = host.Quit().Substring(mark);
		Assert.Contains("Android: onUnityBackPressed", log);
		Assert.Contains("Android: showQuitNotify", log);
		Assert.DoesNotContain("> wait 0.1", log);
	}
}
