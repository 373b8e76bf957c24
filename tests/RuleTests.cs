/*
 * Tests game rules in-process. Run is the shared frame driver, also used by the other test
 * classes: it turns seconds into whole 1/30 s frames. Lua builds LuaAction objects whose callbacks
 * append a tag to log, and Steps calls a step a given number of times, then returns and clears
 * what was logged, so each assertion sees only the tags fired by its own steps. The remaining
 * tests check multiplier tiers, saved keys, rewind refusals and remote loading through
 * PlayerPrefs, the GameManager singleton and local files.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Actions, multipliers, saved data, the rewind's refusals and remote loading, in-process.</summary>
public class RuleTests
{
	sealed class Callback : Boo.Lang.ICallable
	{
		readonly Action<object> action;
		public Callback(Action<object> action) { this.action = action; }
		/// <summary>
		/// Passes the first argument, or null when there is none, and returns null.
		/// </summary>
		public object Call(object[] args) { action(args.Length > 0 ? args[0] : null); return null; }
	}

	sealed class Listener : ActionListener
	{
		public int destroys;
		public override void Run(int actType, int actId, object obj) { destroys++; }
	}

	internal static void Run(float seconds)
	{
		// The frame count is rounded: 0.6 s becomes 18 frames and 1.5 s becomes 45.
		for (int i = (int)Math.Round(seconds * 30); i > 0; i--) Engine.Frame(1f / 30);
	}

	readonly StringBuilder log = new StringBuilder();

	Actions Lua(float duration, string tag) { return new ObjectActions.LuaAction(duration, new Callback(arg => log.Append(tag))); }

	string Steps(int count, Action step)
	{
		for (int i = 0; i < count; i++) step();
		string text = log.ToString();
		log.Clear();
		return text;
	}

	[Fact]
	public void ActionContainersRunInOrder()
	{
		var array = new UnityScript.Lang.Array(Lua(0.5f, "a"), Lua(0.5f, "b"));
		// A null array is accepted without error.
		ObjectActions.IteratorActionArray(null, 1f);
		// Only the head runs: three 0.25 s steps fire "a" at its 0.5 s mark and start "b", a
		// fourth brings "b" to 0.5 s, and one entry remains in the array afterwards.
		Assert.Equal("a", Steps(3, () => ObjectActions.IteratorActionArray(array, 0.25f)));
		Assert.Equal("b", Steps(1, () => ObjectActions.IteratorActionArray(array, 0.25f)));
		Assert.Single(array);

		Actions sequence = new ObjectActions.SequenceAction(), split = new ObjectActions.SplitAction(), loop = new ObjectActions.LoopAction();
		sequence.addAction(Lua(0.5f, "c"));
		sequence.addAction(Lua(0.5f, "d"));
		Assert.Equal("c", Steps(1, () => sequence.update(0.5f)));
		Assert.False(sequence.isDone());
		Assert.Equal("d", Steps(1, () => sequence.update(0.5f)));
		Assert.True(sequence.isDone());
		// Adding to a finished sequence makes it unfinished again.
		sequence.addAction(Lua(0.5f, "i"));
		sequence.addAction(new ObjectActions.SleepAction(0f));
		Assert.False(sequence.isDone());

		split.addAction(Lua(0.5f, "e"));
		split.addAction(Lua(1f, "f"));
		// Split runs its children together: "e" fires at 0.5 s and "f" at 1 s, and it is done
		// after one more step.
		Assert.Equal("ef", Steps(2, () => split.update(0.5f)));
		split.update(0.5f);
		Assert.True(split.isDone());

		loop.addAction(Lua(0.5f, "g"));
		loop.addAction(Lua(0.5f, "h"));
		// Loop restarts its list after the last child, giving g, h, g, h, g over five steps, and
		// never finishes.
		Assert.Equal("ghghg", Steps(5, () => loop.update(0.5f)));
		Assert.False(loop.isDone());
	}

	[Fact]
	public void TimedActionsFireOnceAndEndOnTarget()
	{
		Actions lua = Lua(0.5f, "x"), early = Lua(5f, "y");
		Assert.Equal("", Steps(1, () => lua.update(0.25f)));
		Assert.Equal("x", Steps(3, () => lua.update(0.25f)));
		// finish() lets the next update fire "y" at once instead of after 5 s.
		Assert.Equal("y", Steps(1, () => { early.finish(); early.update(10f); }));
		Assert.True(early.isDone());
		new ObjectActions.LuaAction(0.5f, new Callback(arg => log.Append(arg)), "p").update(0.5f);
		Assert.Equal("p", log.ToString());

		var listener = new Listener();
		Actions destroy = new ObjectActions.DestroyAction(0.5f, listener);
		destroy.update(0.25f);
		Assert.Equal(0, listener.destroys);
		destroy.update(0.25f);
		destroy.update(0.25f);
		// The destroy fires once, at the 0.5 s mark, and not again on later updates.
		Assert.Equal(1, listener.destroys);

		Actions scale = new ObjectActions.ScaleAction(0.5f, iTween.EaseType.easeOutQuad, Vector3.one, new Vector3(2f, 3f, 5f));
		scale.update(0.25f);
		// At t = 0.5, easeOutQuad gives 1 - (1 - 0.5)² = 0.75, so each axis is 1 + 0.75 * (target
		// - 1): (1.75, 2.5, 4).
		Assert.Equal(new Vector3(1.75f, 2.5f, 4f), scale.result());
		scale.update(1f);
		Assert.Equal(new Vector3(2f, 3f, 5f), scale.result());
		Assert.True(scale.isDone());
	}

	[Fact]
	public void MultiplierTiersFromScore()
	{
		Assert.Equal(new float[] { 2f, 0.25f }, UIWndConfigs.MultiplierFromScore(6));
		Assert.Equal(new int[] { 5, 1, 3 }, UIWndConfigs.MultiplierFromScore(23));
	}

	[Fact]
	public void BoostFillsTierAndBasketListenerScales()
	{
		Fresh.InLevel(1);
		new BounsActions().BoostMultiplier(1, 6, 2);
		// Boosting on level 1 with these arguments is expected to store a multiplier score of 9.
		Assert.Equal(9, Scores.readMultiplierScore(1));

		var bouns = new BounsActions();
		GameObject basket = new GameObject("basket");
		bouns.SetBouns(BounsActions.BA_Basket, basket);
		ActionListener listener = bouns.CreateActionListener(BounsActions.BA_Basket);
		bouns.AddBounsAction(BounsActions.BA_Basket, new ObjectActions.ScaleAction(0.3f, iTween.EaseType.easeOutQuad, Vector3.one, new Vector3(1.5f, 1.5f, 1f), listener));
		// Twelve frames at 1/30 s make 0.4 s, past the 0.3 s scale; the listener is then called by
		// hand and the basket ends at the target scale.
		for (int i = 0; i < 12; i++) bouns.Update(1f / 30);
		listener.Run(7, 0, Vector3.zero);
		Assert.Equal(new Vector3(1.5f, 1.5f, 1f), basket.transform.localScale);
	}

	[Fact]
	public void SavedDataKeysAndDefaults()
	{
		GameManager game = Fresh.Game();
		Scores.savePoints(120, 20);
		Scores.savePoints(100, 15);
		Scores.savePoints(90, 0);
		// paper_points keeps the last value, 90, while the second argument accumulates into
		// total_paper_points: 20 + 15 + 0 = 35.
		Assert.Equal(new[] { 90, 35 }, new[] { PlayerPrefs.GetInt("paper_points", 0), PlayerPrefs.GetInt("total_paper_points", 0) });
		// clearPoints removes paper_points but leaves the total.
		Scores.clearPoints();
		Scores.saveBest(7, 3);
		Scores.saveCurrent(4, 3);
		Scores.saveMultiplierScore(5, 3);
		Assert.False(PlayerPrefs.HasKey("paper_points"));
		Assert.Equal(new[] { 35, 7, 4, 5 }, new[] { PlayerPrefs.GetInt("total_paper_points", 0), PlayerPrefs.GetInt("level_3_best", 0), PlayerPrefs.GetInt("level_3_current", 0), PlayerPrefs.GetInt("multiplier_score3_current", 0) });

		// With the GameManager singleton set to null by reflection, the save calls must write
		// nothing; the finally block puts the game back for later tests.
		FieldInfo singleton = typeof(GameManager).GetField("_singleton", BindingFlags.NonPublic | BindingFlags.Static);
		singleton.SetValue(null, null);
		try
		{
			Scores.saveBest(9, 4);
			Scores.saveCurrent(8, 4);
			Scores.savePoints(50, 50);
		}
		finally { singleton.SetValue(null, game); }
		Assert.False(PlayerPrefs.HasKey("level_4_best") || PlayerPrefs.HasKey("level_4_current") || PlayerPrefs.HasKey("paper_points"));
	}

	static void Swipe()
	{
		// Eight frames: the button is held for seven while the pointer climbs from y 60 to 260 in
		// six steps, then released on the eighth.
		for (int i = 0; i <= 7; i++)
		{
			Input.SetMousePosition(new Vector3(160f, 60f + 200f * Math.Min(i, 6) / 6, 0f));
			Input.SetMouseButton(0, i < 7);
			Run(1f / 30);
		}
	}

	[Fact]
	public void RewindRefusedBeforeALandedToss()
	{
		GameManager game = Fresh.InLevel(0);
		Paper paper = game.GetSceneManager().GetDragablePaper();
		Level level = game.GetCurLevel();
		Run(0.5f);
		// Rewind is refused before any toss has landed, and again while a second toss is in
		// flight.
		Assert.Equal(new object[] { false }, paper.startRewind());
		Swipe();
		Run(4f);
		Assert.True(level.m_has_one_shot && paper.IsReady());
		Swipe();
		Run(0.5f);
		Assert.True(paper.isThrowing());
		Assert.Equal(new object[] { false }, paper.startRewind());
	}

	[Fact]
	public void RemoteLoadingResults()
	{
		string dir = Directory.CreateTempSubdirectory("toss-remote").FullName, png = dir + "/icon.png", url = GameConfigs.RemoteDataURL;
		Directory.CreateDirectory(dir + "/GameHomeAds/Android");
		File.WriteAllText(dir + "/GameHomeAds/Android/Products", "remote");
		File.WriteAllBytes(png, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0, 0, 0, 0, 0 });
		// The listener never accepts, so an HTTP request to its port stays pending.
		var silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			GameManager game = Fresh.Game();
			// updateLoading codes as asserted: 0 for null, 3 for a finished read, 2 for a missing
			// file, 1 while still waiting.
			Assert.Equal(0, RomoteResources.updateLoading(null));
			var products = new ObjectActions.WWWAction("file://" + dir + "/GameHomeAds/Android/Products?country=US");
			Assert.Equal(3, RomoteResources.updateLoading(products));
			Assert.Equal("remote", RomoteResources.getTextFromResult(products));
			Assert.Equal(2, RomoteResources.updateLoading(new ObjectActions.WWWAction("file://" + dir + "/missing")));
			Assert.Equal(1, RomoteResources.updateLoading(new ObjectActions.WWWAction("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/x")));

			// Two pipe-separated app ids and a local icon file; RemoteDataURL now points at the
			// temp directory.
			I_Android.otherApps = "com.other.one|com.other.two";
			I_Android.otherAppIcons = png;
			GameConfigs.RemoteDataURL = "file://" + dir;
			PlayerPrefs.SetString(I_Android.ProductDataKey, "local");
			// Marking the saved product data as updated now is expected to keep "local" rather
			// than the remote "remote".
			PlayerPrefs.SetString(I_Android.ProductUpdatedTimeKey, DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
			var remote = new RomoteResources();
			remote.LoadResources();
			remote.UpdateLoading();
			// The pause icon is read from the 3x2 image written above.
			Assert.Equal(new[] { 3, 2 }, new[] { remote.GetPauseIconTex().width, remote.GetPauseIconTex().height });
			Assert.Equal("local", ((I_Android)game.GetMI()).productData);
		}
		finally
		{
			// Restores the URL and the platform settings and deletes the temp directory even when
			// an assertion fails.
			silent.Stop();
			GameConfigs.RemoteDataURL = url;
			I_Android.ResetSettings();
			Directory.Delete(dir, true);
		}
	}
}
