using System;
using UnityEngine;

[Serializable]
public class Util
{
    /// <summary>
    /// Logs an error when the condition is false; never throws.
    /// </summary>
    public static void ASSERT(bool condition)
    {
        if (!condition)
        {
            Debug.LogError("Assertion failed");
        }
    }

    public static float radians(float degrees)
    {
        return degrees * (float)Math.PI / 180.0f;
    }

    public static float degrees(float radians)
    {
        return radians * 180.0f / (float)Math.PI;
    }

    /// <summary>
    /// Game time in seconds (Time.time), so a swipe's duration follows the frames.
    /// </summary>
    public static float getTime()
    {
        return Time.time;
    }
}
