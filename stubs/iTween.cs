// Stand-in for iTween's ease types and the two quadratic easing curves the actions call.
public class iTween
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
    }

    /// <summary>Accelerates from start: start + (end - start) * t^2.</summary>
    public static float easeInQuad(float start, float end, float value)
    {
        end -= start;
        return end * value * value + start;
    }

    /// <summary>Decelerates to end: start + (end - start) * t * (2 - t).</summary>
    public static float easeOutQuad(float start, float end, float value)
    {
        end -= start;
        return -end * value * (value - 2f) + start;
    }
}
