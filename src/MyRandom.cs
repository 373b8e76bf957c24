/*
 * Two static helpers drawing from one shared System.Random: randomi over whole numbers, and
 * randomf scaling NextDouble into the span from min to max.
 */
using System;

[Serializable]
public class MyRandom
{
    [NonSerialized]
    private static Random m_random = new Random();

    /// <summary>
    /// Both ends included: randomi(0, 1) gives 0 or 1.
    /// </summary>
    public static int randomi(int min, int max)
    {
        return m_random.Next(min, max + 1);
    }

    public static float randomf(float min, float max)
    {
        return min + (float)m_random.NextDouble() * (max - min);
    }
}
