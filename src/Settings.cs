/*
 * Stores per-level wind speed and direction, plus two ad settings, in PlayerPrefs. Missing keys
 * fall back to defaults: 1 for wind speed, DefaultLastWindDir for direction, and 0 for both ad
 * values.
 */
using System;
using UnityEngine;
using Utils = Boo.Lang.Runtime.RuntimeServices;

[Serializable]
public class Settings {
	static string keyForLastWindSpeed(int level) {
		// Level 2 gives wind_speed_2_last; direction keys follow the same form with wind_dir_.
		return Utils.op_Addition(Utils.op_Addition("wind_speed_", level), "_last");
	}
	
	[NonSerialized]
	public static int DefaultLastWindDir = -1;
	
	public static float readLastWindSpeed(int level) {
		return PlayerPrefs.GetFloat(keyForLastWindSpeed(level), 1);
	}
	
	public static void saveLastWindSpeed(float windSpeed, int level) {
		PlayerPrefs.SetFloat(keyForLastWindSpeed(level), windSpeed);
	}
	
	static string keyForLastWindDir(int level) {
		return Utils.op_Addition(Utils.op_Addition("wind_dir_", level), "_last");
	}
	
	public static int readLastWindDir(int level) {
		return PlayerPrefs.GetInt(keyForLastWindDir(level), DefaultLastWindDir);
	}
	
	public static void saveLastWindDir(int dir, int level) {
		PlayerPrefs.SetInt(keyForLastWindDir(level), dir);
	}
	
	[NonSerialized]
	static string keyForfFullAdForRevenueRate = "fullAdForRevenueRate";
	
	public static int readFullAdForRevenueRate() {
		return PlayerPrefs.GetInt(keyForfFullAdForRevenueRate, 0);
	}
	
	public static void saveFullAdForRevenueRate(int rate) {
		// Overwrites any previous rate; nothing here limits its range.
		PlayerPrefs.SetInt(keyForfFullAdForRevenueRate, rate);
	}
	
	[NonSerialized]
	static string keyForFullAdForNoRevenueAdType = "fullAdForNoRevenueAdType";
	
	public static int readFullAdForNoRevenueAdType() {
		return PlayerPrefs.GetInt(keyForFullAdForNoRevenueAdType, 0);
	}
	
	public static void saveFullAdForNoRevenueAdType(int type) {
		PlayerPrefs.SetInt(keyForFullAdForNoRevenueAdType, type);
	}
}
