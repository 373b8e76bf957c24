/*
 * Drives Level directly on level 0 and watches its events. A Recorder registered once in the
 * static constructor appends "event=payload" to the shared Log, and Toss presses, releases, clears
 * the log, then steps 1/30 s frames until START_NEW_TURN, noting the ball's x when END_FLIGHT
 * first appears. Because Log is shared and cleared only by Toss, the Has and Sound checks after a
 * toss see just that toss's events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Level's toss rules on level 0 (basket x 160, edges 119 and 200, rim zone about 21 px either side of an edge).</summary>
public class LevelTests
{
	class Recorder : EvtListener
	{
		public override void run(object payload)
		{
			Log.Add(getEventName() + "=" + payload);
		}
	}

	static readonly List<string> Log = new List<string>();

	/// <summary>
	/// Runs once, so each event has a single Recorder however many levels the tests build.
	/// </summary>
	static LevelTests()
	{
		foreach (string name in new[] { Evt.UPDATE_SCORE_EVENT, Evt.UPDATE_BEST_SCORE_EVENT, Evt.PLAY_SOUND_EVENT, Evt.END_FLIGHT, Evt.DESTROY_ON_COLLISION, Evt.START_NEW_TURN })
			Evt.getInstance().subscribe(name, new Recorder());
	}

	/// <summary>
	/// PaperType is set before create so the new level starts with that object; score and best are
	/// the starting current and best values.
	/// </summary>
	static Level NewLevel(int paperType, int score, int best)
	{
		Fresh.Game();
		Level level = new Level(0);
		level.PaperType = paperType;
		level.create(LevelDefs.level_info[0], score, best);
		return level;
	}

	static bool Has(string evt, object payload)
	{
		return Log.Contains(evt + "=" + payload);
	}

	static bool Sound(string name)
	{
		return Has(Evt.PLAY_SOUND_EVENT, name);
	}

	/// <summary>A quick swipe aimed to land at x without wind, flown to the next turn; returns where the flight ended.</summary>
	static float Toss(Level level, float x, float windSpeed = 0f, int windDir = 0)
	{
		level.setWind(windSpeed, windDir);
		// nx is the horizontal aim scaled by BALL_CURVE; the release sits 200 px from the press
		// along the unit vector (nx, sqrt(1 - nx²)), so every swipe is 200 px long and only its
		// direction changes, and |nx| must stay at most 1 or the square root is NaN.
		float nx = (x - 160f) / Level.BALL_CURVE;
		level.OnPtrDown(new v2f(160f, 100f));
		Assert.True(level.OnPtrUp(new v2f(160f + 200f * nx, 100f + 200f * (float)Math.Sqrt(1f - nx * nx))));
		// Clearing after the release drops events from the press and from earlier tosses.
		Log.Clear();
		float landed = float.NaN;
		// 300 frames caps a flight at 10 s; the assertion below fails if the next turn never
		// starts.
		for (int i = 0; i < 300 && !Log.Exists(e => e.StartsWith(Evt.START_NEW_TURN)); i++)
		{
			level.update(1f / 30);
			// Only the first END_FLIGHT is recorded, so later frames of the turn cannot move the
			// landing point.
			if (float.IsNaN(landed) && Log.Exists(e => e.StartsWith(Evt.END_FLIGHT)))
				landed = level.m_ball_pos.x;
		}
		Assert.Contains(Log, e => e.StartsWith(Evt.START_NEW_TURN));
		return landed;
	}

	[Fact]
	public void BasketScoresRimEdgesRattleAndMissesEndTheStreak()
	{
		Level level = NewLevel(0, 0, 1);

		// 160 is the basket centre, a clean "in" with no rim; score 1 does not beat the saved best
		// of 1, so no best-score event.
		Assert.Equal(160f, Toss(level, 160f), 2);
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 1) && Has(Evt.START_NEW_TURN, 1) && Has(Evt.END_FLIGHT, true));
		Assert.True(Sound("in"));
		Assert.False(Sound("rim"));
		Assert.DoesNotContain(Log, e => e.StartsWith(Evt.UPDATE_BEST_SCORE_EVENT));

		// 130 is within 21 px inside the 119 edge: rim then in, and score 2 beats the best of 1,
		// bringing applause.
		Assert.Equal(130f, Toss(level, 130f), 2);
		Assert.True(Sound("rim") && Sound("in") && Sound("applause"));
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 2) && Has(Evt.UPDATE_BEST_SCORE_EVENT, 2));

		// 210 is within the rim zone but outside the 200 edge: rim, out and aww, and the streak
		// drops to 0; 240 is a plain miss.
		Toss(level, 210f);
		Assert.True(Sound("rim") && Sound("out") && Sound("aww"));
		Assert.False(Sound("in"));
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 0) && Has(Evt.START_NEW_TURN, 0));

		Toss(level, 240f);
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 0) && Sound("out"));
		Assert.False(Sound("rim") || Sound("aww") || Sound("in"));
	}

	[Fact]
	public void BiggerBasketWidensTheEdges()
	{
		Level level = NewLevel(0, 0, 5);
		// Scaling by 1.5 moves the edges out to roughly 99 and 220, so 210 and 105 now hit the rim
		// inside the basket and 190 goes clean in.
		level.UpdateDefaultBasket(1.5f);

		Toss(level, 210f);
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 1) && Sound("rim"));

		Toss(level, 105f);
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 2) && Sound("rim"));

		Toss(level, 190f);
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 3) && Sound("in"));
		Assert.False(Sound("rim"));
	}

	[Fact]
	public void SwipeNeedsAverageOffsetOver50WithinOneSecond()
	{
		Level level = NewLevel(0, 0, 0);
		// A release with no press is refused.
		Assert.False(level.OnPtrUp(new v2f(160f, 300f)));

		level.OnPtrDown(new v2f(160f, 100f));
		Assert.False(level.OnPtrUp(new v2f(160f, 150f)));

		level.OnPtrDown(new v2f(160f, 100f));
		level.OnPtrMove(new v2f(160f, 101f));
		// The offsets are averaged: 1 at the move and 98 at the release give 49.5, not over 50;
		// below, 10 and 95 give 52.5 and are accepted.
		Assert.False(level.OnPtrUp(new v2f(160f, 198f)));

		level.OnPtrDown(new v2f(160f, 100f));
		// 31 frames is about 1.03 s, past the one-second limit, so the swipe is refused and the
		// level keeps waiting; 29 frames (about 0.97 s) is in time.
		for (int i = 0; i < 31; i++) Engine.Frame(1f / 30);
		Assert.False(level.OnPtrUp(new v2f(160f, 300f)));
		Assert.True(level.isWaitingInput());

		level.OnPtrDown(new v2f(160f, 100f));
		level.OnPtrMove(new v2f(160f, 110f));
		for (int i = 0; i < 29; i++) Engine.Frame(1f / 30);
		Assert.True(level.OnPtrUp(new v2f(160f, 195f)));
		Assert.True(level.isTossing());
	}

	[Fact]
	public void WindCarriesTheTossByItsSpeedAndTheObjectsEffectivenessButNotPastAMagnet()
	{
		Level level = NewLevel(0, 0, 0);
		level.setWind(3f, 0);
		Assert.Equal(3f, level.getWindSpeed());
		level.setWind(3f, 1);
		// Direction 1 negates the speed.
		Assert.Equal(-3f, level.getWindSpeed());

		// Wind 3 shifts a centre toss by 100 px either way; paper type 2 shifts it by only 80.
		Assert.Equal(260f, Toss(level, 160f, 3f, 0), 2);
		Assert.Equal(60f, Toss(level, 160f, 3f, 1), 2);
		level.PaperType = 2;
		Assert.Equal(240f, Toss(level, 160f, 3f, 0), 2);

		level.PaperType = 0;
		level.m_magnet_active = true;
		// An active magnet pulls a toss that wind would carry well past the basket back to 144.5
		// and scores it, then clears itself; the mirrored case lands at 175.5.
		Assert.Equal(144.5f, Toss(level, 190f, 6f, 0), 2);
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 1));
		Assert.False(level.m_magnet_active);
		level.m_magnet_active = true;
		Assert.Equal(175.5f, Toss(level, 130f, 6f, 1), 2);
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 2));
	}

	[Fact]
	public void DestroyOnCollisionObjectBreaksAndLosesTheStreakOnTheRim()
	{
		Level level = NewLevel(4, 3, 10);

		Toss(level, 160f);
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 4) && Has(Evt.END_FLIGHT, true));
		// A clean basket still breaks this object once, with an obj_hit sound, and keeps the
		// streak (3 to 4).
		Assert.Single(Log, e => e.StartsWith(Evt.DESTROY_ON_COLLISION));
		Assert.True(Sound("obj_hit"));

		Toss(level, 190f);
		// A rim hit at 190 ends the flight unsuccessfully and resets the score to 0; the single
		// destroy event counts only this toss because Toss cleared the log.
		Assert.True(Has(Evt.UPDATE_SCORE_EVENT, 0) && Has(Evt.END_FLIGHT, false) && Has(Evt.START_NEW_TURN, 0));
		Assert.Single(Log, e => e.StartsWith(Evt.DESTROY_ON_COLLISION));
		Assert.True(Sound("obj_hit"));
	}
}
