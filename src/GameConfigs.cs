/*
 * Holds static, process-wide app settings and a helper that returns the current Unix time in whole
 * seconds.
 */
using System;
using Boo.Lang;
using UnityEngine;



[Serializable()]
public class GameConfigs
{
	[NonSerialized()]
	public static string DefaultPackageName = "com.selvitro.HappyToss";
	
	[NonSerialized()]
	public static bool PrintValidateHashCode = false;
	[NonSerialized()]
	public static string TargetCountry = string.Empty;
	
	[NonSerialized()]
	public static string RemoteDataURL = "http://www.melbetor.example";
	
	/// <summary>
	/// The local span minus the local UTC offset gives UTC; at UTC+2, local 02:00 on 1970-01-01
	/// yields 7200 - 7200 = 0. The cast drops fractional seconds.
	/// </summary>
	public static long GetLongTime()
	{
		System.DateTime epoch = new System.DateTime(1970, 1, 1); 
		System.DateTime nowTime = System.DateTime.Now;
		System.TimeSpan span = nowTime - epoch;
		System.TimeZone zone = System.TimeZone.CurrentTimeZone;
		System.TimeSpan offset = zone.GetUtcOffset(nowTime);
		span -= offset;
		return (long)span.TotalSeconds;
	}
}
