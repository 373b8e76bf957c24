/*
 * Persists per-level best and current scores, paper points and multiplier scores in PlayerPrefs
 * under keys built from the level number. Every read returns 0 when its key is missing.
 */
using System;
using UnityEngine;
using Utils = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class Scores {
	[NonSerialized]
	static string keyForPaperPoints = "paper_points";
	
	[NonSerialized]
	static string keyForTotalPaperPoints = "total_paper_points";
	
	static string keyForLevelBest(int level) {
		// Level 3 gives the key level_3_best.
		return Utils.op_Addition(Utils.op_Addition("level_", level), "_best");
	}
	
	public static int readBest(int level) {
		return PlayerPrefs.GetInt(keyForLevelBest(level), 0);
	}
	
	/// <summary>
	/// Writes nothing unless both the GameManager singleton and the object from GetMI() exist; the
	/// score is then stored locally and passed to saveBestScore. It does not compare against the
	/// stored value, so callers decide whether the score is a new best.
	/// </summary>
	public static void saveBest(int score, int level) {
		if (GameManager.GetSingleton() == null) {
			return;
		}
		
		I_Mobile mi = GameManager.GetSingleton().GetMI();
		if (Utils.EqualityOperator(mi, null)) {
			return;
		}
		
		PlayerPrefs.SetInt(keyForLevelBest(level), score);
		mi.saveBestScore(score, level);
	}
	
	static string keyForLevelCurrent(int level) {
		return Utils.op_Addition(Utils.op_Addition("level_", level), "_current");
	}
	
	public static int readCurrent(int level) {
		return PlayerPrefs.GetInt(keyForLevelCurrent(level), 0);
	}
	
	public static void saveCurrent(int score, int level) {
		if (GameManager.GetSingleton() == null) {
			return;
		}
		
		PlayerPrefs.SetInt(keyForLevelCurrent(level), score);
	}
	
	public static int readPoints() {
		return PlayerPrefs.GetInt(keyForPaperPoints, 0);
	}
	
	/// <summary>
	/// points replaces the stored value, while a positive updatePoints is added to the running
	/// total: a total of 100 plus 25 stores 125 and passes 125 to savePaperPoints.
	/// </summary>
	public static void savePoints(int points, int updatePoints) {
		if (GameManager.GetSingleton() == null) {
			return;
		}
		
		I_Mobile mi = GameManager.GetSingleton().GetMI();
		if (Utils.EqualityOperator(mi, null)) {
			return;
		}
		
		PlayerPrefs.SetInt(keyForPaperPoints, points);
		if (updatePoints > 0) {
			int total_points = PlayerPrefs.GetInt(keyForTotalPaperPoints, 0);
			total_points += updatePoints;
			PlayerPrefs.SetInt(keyForTotalPaperPoints, total_points);
			mi.savePaperPoints(total_points);
		}
	}
	
	public static void clearPoints() {
		PlayerPrefs.DeleteKey(keyForPaperPoints);
	}
	
	static string keyForMultiplierScore(int level) {
		return Utils.op_Addition(Utils.op_Addition("multiplier_score", level), "_current");
	}
	
	public static int readMultiplierScore(int level) {
		return PlayerPrefs.GetInt(keyForMultiplierScore(level), 0);
	}
	
	public static void saveMultiplierScore(int score, int level) {
		PlayerPrefs.SetInt(keyForMultiplierScore(level), score);
	}
}
