/*
 * These end-to-end tests drive a running game through a `Host` that takes script commands
 * ("click", "wait", "notify", "swipe") and hands back a text dump of the screen and a log of
 * sounds and Android calls. Most tests reach a level through `InLevel` with a prefs file seeded
 * from a JSON "ints" fragment, then act and check labels, renderers, sprites and log lines. Later
 * checks depend on state left by earlier steps in the same test, so the order of `Send` calls
 * matters. `RewardCoins_PaysAPendingFreePointsClickOnce` instead builds a game in-process through
 * `Fresh` and calls the store and notifier directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The store, items, power-ups, free points, platform services, remote data, saved data and sounds.</summary>
public class ServiceJobTests
{
	const string Points = "UI_WND_IN_GAME/points/label";
	const string Popup = "UI_WND_STORE/popup/text";

	/// <summary>
	/// Writes a new prefs file from the ints fragment unless a ready prefs path is given, goes to
	/// the main menu, picks the level button and waits one second so the level is on screen before
	/// the caller acts.
	/// </summary>
	static Host InLevel(string ints, string level = "easy", string prefs = null)
	{
		return new Host(prefs ?? Host.NewPrefs(ints)).ToMenu().Send("click UI_WND_MAIN/" + level, "wait 1");
	}

	/// <summary>
	/// Builds one screen-dump line for a label exactly as the host prints it, ending in a newline,
	/// so a match can't accept a longer text that only begins with the expected one.
	/// </summary>
	static string Label(string path, string text)
	{
		return "label " + path + " \"" + text + "\"\n";
	}

	/// <summary>
	/// Reads the saved value from the "ints" object of the prefs JSON on disk, which lets a test
	/// tell what has been written out apart from what the screen shows.
	/// </summary>
	static int Saved(string prefs, string key)
	{
		using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(prefs));
		return doc.RootElement.GetProperty("ints").GetProperty(key).GetInt32();
	}

	/// <summary>
	/// Takes the whole wind arrow entry, coordinates included, so two screens can be compared for
	/// the same wind; it yields an empty string when no arrow is shown.
	/// </summary>
	static string Arrow(string screen)
	{
		return Regex.Match(screen, @"wind/arrow \([^)]*\)").Value;
	}

	/// <summary>
	/// Uses the compile-time path of this source file: two directory steps up from
	/// tests/ServiceJobTests.cs gives the repository root that holds the stubs folder.
	/// </summary>
	static string RepoRoot([CallerFilePath] string source = "")
	{
		return Path.GetDirectoryName(Path.GetDirectoryName(source));
	}

	[Fact]
	public void Items_BuyWithPointsAfterConfirming_ShortPointsRefused_OwnedSelected_ObjectAndHitSoundFollow()
	{
		using Host host = InLevel("\"paper_points\":600");
		// Button items/5 stands for item_4 (buttons count from 1, objects from 0), and 600 points
		// covers its 500 price.
		host.Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/items/5", "wait 0.5");
		Assert.Contains(Label(Popup, "Buy this item for 500 Paper Points?"), host.Screen());
		string bought = host.Send("click UI_WND_STORE/popup/yes", "wait 0.2").Screen();
		// 600 − 500 = 100 is left after the purchase.
		Assert.Contains(Label(Points, "100"), bought);
		Assert.Contains("renderer scene/paper/item_4(Clone)", bought);
		Assert.DoesNotContain("Sound: hit_glass", host.Log);

		// Glass breaks on the basket: from the hit until the next turn it is no longer drawn.
		Assert.DoesNotContain("item_4(Clone)", host.Send(Host.Aim(host.Screen(), 0.7f), "wait 2").Screen());
		// The store is opened again after the throw has settled, and items/3 is asked for with
		// only 100 points left, so the store refuses it.
		host.Send("wait 1.5", "click UI_WND_IN_GAME/store", "click UI_WND_STORE/items/3", "wait 0.5");
		string store = host.Screen();
		Assert.Contains("Sound: hit_glass", host.Log);
		Assert.Contains("sprite UI_WND_STORE/items/5/selected selected", store);
		Assert.DoesNotContain("UI_WND_STORE/items/5/lock", store);
		Assert.DoesNotContain("UI_WND_STORE/items/1/selected", store);
		Assert.Contains(Label(Popup, "Not enough Paper Points"), store);
		Assert.DoesNotContain("UI_WND_STORE/popup/yes", store);

		// Choosing items/1 (the plain paper) is free; the points it shows are kept to prove the
		// later switch back costs nothing.
		string paper = host.Send("click UI_WND_STORE/popup/ok", "wait 0.5", "click UI_WND_STORE/items/1", "wait 0.2").Screen();
		Assert.Contains("renderer scene/paper/paper(Clone)", paper);
		string points = Regex.Match(paper, "points/label \"(\\d+)\"").Groups[1].Value;
		string owned = host.Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/items/5", "wait 0.2").Screen();
		Assert.Contains("renderer scene/paper/item_4(Clone)", owned);
		// Selecting an item that is already owned closes the store at once, with no popup and no
		// charge.
		Assert.DoesNotContain("window UI_WND_STORE", owned);
		Assert.Contains(Label(Points, points), owned);
	}

	[Fact]
	public void PowerUps_ChargeTheirPrice_ShowOnTheNextToss_AreSpentByIt()
	{
		using Host host = InLevel("\"paper_points\":800");
		host.Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/tab_powerups", "click UI_WND_STORE/powerups/5", "wait 0.5");
		// Before any toss there is nothing to rewind, so the store refuses with a message.
		Assert.Contains(Label(Popup, "no shot to rewind"), host.Screen());

		// The rewind replays the last toss backwards, from the basket to the player, and brings its wind back.
		string aimed = host.Send("click UI_WND_STORE/popup/ok", "wait 0.5", "click UI_WND_STORE/close").Screen();
		host.Send(Host.Aim(aimed), "wait 3.5", "click UI_WND_IN_GAME/store", "click UI_WND_STORE/powerups/5", "wait 0.3");
		string replay = host.Screen();
		// The rewind's price has come off the points after the first toss.
		Assert.Contains(Label(Points, "605"), replay);
		Assert.Equal(Arrow(aimed), Arrow(replay));
		Func<string, float> depth = screen => float.Parse(Regex.Match(screen, @"renderer scene/paper\(Clone\) \([^,]+, [^,]+, ([^)]+)\)").Groups[1].Value);
		// The paper's z coordinate must drop by 1 to 3 units in 0.8 seconds, which shows it
		// travelling from the basket back toward the player.
		Assert.InRange(depth(replay) - depth(host.Send("wait 0.8").Screen()), 1f, 3f);
		Assert.DoesNotContain("scene/paper(Clone)", host.Send("wait 1.5").Screen());

		string off = host.Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/powerups/6", "wait 0.2").Screen();
		// The off switch moves the arrow to x = 160, and 605 − 75 = 530 points remain.
		Assert.Contains("wind/arrow (160.00,", off);
		Assert.Contains(Label(Points, "530"), off);
		host.Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/powerups/6", "wait 0.5");
		Assert.Contains(Label(Popup, "wind already off"), host.Screen());

		// Buys the cheat sheet (2), multiplier (4) and bigger basket (1) in turn; 530 − 35 − 30 −
		// 20 = 445.
		host.Send("click UI_WND_STORE/popup/ok", "wait 0.5", "click UI_WND_STORE/powerups/2", "click UI_WND_IN_GAME/store", "click UI_WND_STORE/powerups/4");
		host.Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/powerups/1", "wait 0.4");
		string ready = host.Send("click UI_WND_IN_GAME/store", "wait 0.2").Screen();
		Assert.Contains(Label(Points, "445"), ready);
		Assert.Contains("sprite UI_WND_IN_GAME/multiplier/art_1 x2", ready);
		Assert.Contains("Sound: multiplier_gained", host.Log);
		// After one multiplier has been bought, the store asks 45 for the next.
		Assert.Contains(Label("UI_WND_STORE/powerups/4/price", "45"), ready);
		// With the cheat sheet active, 13 finger-path dots are drawn; the toss that follows hides
		// them.
		Assert.Equal(13, Regex.Matches(ready, @"sprite UI_WND_IN_GAME/finger_path/\w+ dot").Count);
		Assert.Contains("basket (160.00, 150.00, 3.00) scale (1.50, 1.50, 1.50)", ready);

		string flying = host.Send("click UI_WND_STORE/close", "swipe 160 60 160 260").Screen();
		Assert.DoesNotContain("finger_path", flying);
		string next = host.Send("wait 3.5").Screen();
		Assert.Contains("Sound: in", host.Log);
		Assert.DoesNotContain("wind/arrow (160.00,", next);
		// The toss spends both the off switch and the bigger basket, so the wind comes back and
		// the basket scale returns to 1.
		Assert.Contains("basket (160.00, 150.00, 3.00) scale (1.00, 1.00, 1.00)", next);

		// The magnet shows its effect at the basket until the toss spends it.
		string magnet = host.Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/powerups/3", "wait 0.2").Screen();
		Assert.Contains("renderer scene/vacuum_particle(Clone) (160.00, 150.00, 3.00)", magnet);
		Assert.DoesNotContain("vacuum_particle", host.Send("swipe 160 60 160 260").Screen());
	}

	[Fact]
	public void FreePoints_TheButtonAsksTheVideoWhoseRewardIsCreditedOnce()
	{
		using Host host = InLevel("\"paper_points\":20");
		// The red tags in the label are colour markup that the host prints unchanged.
		Assert.Contains(Label("UI_WND_STORE/freepoints/text", "Get [ff0000]50[-] Free Points!"), host.Send("click UI_WND_IN_GAME/store").Screen());
		string paid = host.Send("click UI_WND_STORE/freepoints", "wait 0.5").Screen();
		// The host's video answers by paying at once, so one click moves the points from 20 to 70
		// and closes the store.
		Assert.Contains("Android: showFreePointsNotify", host.Log);
		Assert.Contains(Label(Points, "70"), paid);
		Assert.DoesNotContain("window UI_WND_STORE", paid);

		// A second RewardPaperPoints call after the reward has already been paid must leave 70
		// unchanged and must not lead to a second save.
		Assert.Contains(Label(Points, "70"), host.Send("notify RewardPaperPoints 50", "wait 0.5").Screen());
		Assert.Single(Regex.Matches(host.Log, "Android: savePaperPoints"));
	}

	[Fact]
	public void MenuServices_SignInShareLeaderboardMoreGamesRateDeepLinksAndExit()
	{
		// With sign-in returning 0, the sign-in is treated as cancelled, so the button stays and
		// each click opens the dialog again.
		using (var cancelled = new Host(null, "--sign-in-result", "0"))
		{
			string again = cancelled.ToMenu().Send("click UI_WND_MAIN/signin", "wait 0.1", "click UI_WND_MAIN/signin").Screen();
			Assert.Equal(2, Regex.Matches(cancelled.Log, "Android: showSignInDialog").Count);
			Assert.Contains("button UI_WND_MAIN/signin\n", again);
		}

		using var host = new Host();
		string before = host.ToMenu().Screen();
		Assert.Contains("button UI_WND_MAIN/signin\n", before);
		Assert.Contains("sprite UI_WND_MAIN/highscores/disabled", before);
		Assert.DoesNotContain("UI_WND_MAIN/share", before);

		// A successful sign-in swaps the sign-in button for share and plus and turns on the
		// high-scores button.
		string signed = host.Send("click UI_WND_MAIN/signin", "wait 0.1").Screen();
		Assert.Contains("Android: showSignInDialog", host.Log);
		Assert.DoesNotContain("UI_WND_MAIN/signin", signed);
		Assert.Contains("button UI_WND_MAIN/share\n", signed);
		Assert.Contains("sprite UI_WND_MAIN/plus btn_plus", signed);
		Assert.Contains("sprite UI_WND_MAIN/highscores/enabled", signed);
		Assert.DoesNotContain("highscores/disabled", signed);

		host.Send("click UI_WND_MAIN/share", "click UI_WND_MAIN/highscores", "click UI_WND_MAIN/moregames", "click UI_WND_MAIN/rate");
		// Three deep links arrive, one of them twice; each handled link brings up the friendshare
		// popup, which is dismissed before the next is shown.
		host.Send("notify ReceiveNewDeepLink aaa", "notify ReceiveNewDeepLink bbb", "notify ReceiveNewDeepLink aaa", "wait 3.5");
		Assert.Contains("sprite UI_WND_MAIN/friendshare popup_bg", host.Screen());
		Assert.DoesNotContain("friendshare", host.Send("click UI_WND_MAIN/friendshare/ok").Screen());
		Assert.Contains("sprite UI_WND_MAIN/friendshare popup_bg", host.Send("wait 3.5").Screen());
		Assert.DoesNotContain("friendshare", host.Send("click UI_WND_MAIN/friendshare/ok", "wait 3.5").Screen());

		string log = host.Send("click UI_WND_MAIN/exit").Quit();
		foreach (string call in new[] { "showShareDialog", "showLeaderboard", "showMoreGames", "showRateView", "showQuitNotify" })
			Assert.Contains("Android: " + call, log);
		string[] handled = log.Split('\n').Where(line => line.StartsWith("Android: handleDeepLink")).ToArray();
		// Of the three notifications only two are handled, in the order bbb then aaa.
		Assert.Equal(new[] { "Android: handleDeepLink bbb", "Android: handleDeepLink aaa" }, handled);
		// The exit button only asks the platform through showQuitNotify; the log is expected to
		// hold no "> quit" line.
		Assert.DoesNotContain("> quit", log);
	}

	[Fact]
	public void PlatformCallbacks_RewardCoinsOnlyForAClick_SaveImmediatelyWritesThePrefsInALevel()
	{
		using Host host = InLevel("\"paper_points\":20");
		// The first RewardCoins comes before any click and must pay nothing, and the video has
		// already paid the click, so the second adds nothing either: 20 + 50 = 70.
		host.Send("notify RewardCoins 50", "click UI_WND_IN_GAME/store", "click UI_WND_STORE/freepoints", "notify RewardCoins 50", "wait 0.5");
		Assert.Contains(Label(Points, "70"), host.Screen());
		// The prefs file on disk still holds the old 20 until a save is forced.
		Assert.Equal(20, Saved(host.Prefs, "paper_points"));

		host.Send("notify SaveImmediately 1").Screen();
		Assert.Equal(70, Saved(host.Prefs, "paper_points"));
		// total_paper_points counts only earned points, which here means the 50 from the video.
		Assert.Equal(50, Saved(host.Prefs, "total_paper_points"));
	}

	/// <summary>The host's video pays at once through RewardPaperPoints; here no notifier takes that call, so RewardCoins pays the pending click.</summary>
	[Fact]
	public void RewardCoins_PaysAPendingFreePointsClickOnce()
	{
		// Level index 0 is entered with 0 points saved.
		GameManager game = Fresh.InLevel(0);
		game.PausePlayScene();
		var store = (UIStoreWnd)UIManager.GetInstance().GetWindowClass(UIWndConfigs.Store_Window, typeof(UIStoreWnd));
		store.onClickFreePoints();
		var notifier = (MobileNotifier)new UnityEngine.GameObject("MobileNotifier").AddComponent(typeof(MobileNotifier));
		// The second call must find no pending click, so only 30 is credited.
		notifier.RewardCoins("30");
		notifier.RewardCoins("30");
		Assert.Equal(30, Scores.readPoints());
		Assert.Equal(30, UnityEngine.PlayerPrefs.GetInt("total_paper_points", 0));
	}

	[Fact]
	public void RemoteData_DocumentsFetchedAndHanded_ProductsLocalWithinTheQueryHours_NoServerNoData()
	{
		string remote = Path.Combine(RepoRoot(), "stubs", "remote");
		// The byte lengths of the stub files are the character counts the Android log lines are
		// expected to report.
		long slide = new FileInfo(Path.Combine(remote, "GameHomeAds", "SlideAd", "droid")).Length;
		long products = new FileInfo(Path.Combine(remote, "GameHomeAds", "Android", "Products")).Length;
		string prefs = Host.NewPrefs();
		string first, second, offline;
		string icon = Path.Combine(remote, "promo_icon.png");
		using (var host = new Host(prefs, "--remote", "file://" + remote, "--promo-apps", "org.example.kite|org.example.sail", "--promo-icons", icon + "|"))
			first = host.ToMenu().Send("wait 0.5").Quit();
		// The second run shares the first run's prefs, so it falls within the product query hours:
		// slides are fetched again, but products come from the local copy.
		using (var host = new Host(prefs, "--remote", "file://" + remote)) second = host.ToMenu().Send("wait 0.5").Quit();
		// With no remote source there is no data, and neither update is made.
		using (var host = new Host()) offline = host.ToMenu().Send("wait 1").Quit();

		Assert.Contains("Android: getPromptApkName 2 -> org.example.kite|org.example.sail", first);
		Assert.Contains("Android: getIconPath org.example.kite -> " + icon, first);
		Assert.Contains("Android: updateSlideData (" + slide + " chars)", first);
		Assert.Contains("Android: updateProductData (" + products + " chars)", first);
		Assert.DoesNotContain("updateProductDataLocal", first);
		Assert.Contains("Android: updateSlideData (" + slide + " chars)", second);
		Assert.Contains("Android: updateProductDataLocal (" + products + " chars)", second);
		Assert.DoesNotContain("updateProductData (", second);
		Assert.DoesNotContain("updateSlideData", offline);
		Assert.DoesNotContain("updateProductData", offline);
	}

	[Fact]
	public void SavedData_ScoresPointsTotalStreakWindAndItemsSurviveARestart()
	{
		string prefs = Host.NewPrefs("\"paper_points\":600");
		string before, firstLog;
		using (Host first = InLevel(null, prefs: prefs))
		{
			first.Toss().Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/items/2", "wait 0.5", "click UI_WND_STORE/popup/yes", "wait 0.2");
			before = first.Screen();
			// Unknown commands are echoed and reported as "bad command", and the script carries on
			// past them.
			firstLog = first.Send("key Foo", "wait x").Quit();
		}
		Assert.Contains("bad command: key Foo\n> wait x\nbad command: wait x\n", firstLog);
		Assert.Contains(Label("UI_WND_IN_GAME/score", "1"), before);
		// The saved total is what the toss earned; item 2 costs 100, so the points shown are 600 +
		// total − 100.
		int total = int.Parse(Regex.Match(firstLog, @"savePaperPoints (\d+)").Groups[1].Value);
		int points = int.Parse(Regex.Match(before, "points/label \"(\\d+)\"").Groups[1].Value);
		Assert.Equal(600 + total - 100, points);

		using Host second = InLevel(null, prefs: prefs);
		string after = second.Screen();
		Assert.Contains(Label("UI_WND_IN_GAME/score", "1"), after);
		Assert.Contains(Label("UI_WND_IN_GAME/best", "1"), after);
		Assert.Contains(Label(Points, points.ToString()), after);
		// The wind, like the score, best score, points and chosen item, is restored on restart.
		Assert.Equal(Arrow(before), Arrow(after));
		Assert.Contains("renderer scene/paper/item_1(Clone)", after);
		Assert.Contains("sprite UI_WND_STORE/items/2/selected selected", second.Send("click UI_WND_IN_GAME/store").Screen());
		Assert.DoesNotContain("UI_WND_STORE/items/2/lock", second.Screen());

		string tossed = second.Send("click UI_WND_STORE/close").Toss().Screen();
		Assert.Contains(Label("UI_WND_IN_GAME/score", "2"), tossed);
		int gained = int.Parse(Regex.Match(tossed, "points/label \"(\\d+)\"").Groups[1].Value) - points;
		// After one more toss, the saved total grows by exactly the points that toss earned.
		Assert.Contains("Android: savePaperPoints " + (total + gained) + "\n", second.Log);
	}

	[Fact]
	public void Sounds_LevelLoop_SavedObjectsHitSound_PapersBasketAndRimSoundsOnceItIsSelected()
	{
		using Host host = InLevel("\"item_4\":1,\"item_selected\":4", "medium");
		host.Screen();
		Assert.Contains("Sound: loop_medium", host.Log);
		Assert.DoesNotContain("Sound: loop_easy", host.Log);
		// The glass hits the basket and breaks, so the in sound must not play.
		host.Toss(0.7f).Screen();
		Assert.Contains("Sound: hit_glass", host.Log);
		Assert.DoesNotContain("Sound: in\n", host.Log);

		// Only the log written after this point is checked, so the earlier glass sound can't
		// satisfy or fail the later checks.
		int mark = host.Log.Length;
		// After switching back to the paper, one toss goes in and the second toss, with the other
		// arguments, is expected to hit the rim.
		host.Send("click UI_WND_IN_GAME/store", "click UI_WND_STORE/items/1").Toss().Toss(1f, 40f).Screen();
		string paper = host.Log.Substring(mark);
		Assert.Contains("Sound: in\n", paper);
		Assert.Contains("Sound: applause", paper);
		Assert.Contains("Sound: rim", paper);
		Assert.DoesNotContain("hit_glass", paper);
	}
}
