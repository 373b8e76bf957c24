using System;

/// <summary>
/// A 2D float vector with public mutable fields; the arithmetic returns new vectors, except
/// normalize, which works in place.
/// </summary>
[Serializable]
public class v2f
{
    public float x;
    public float y;

    public v2f(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public v2f plus(v2f other)
    {
        return new v2f(this.x + other.x, this.y + other.y);
    }

    public v2f minus(v2f other)
    {
        return new v2f(this.x - other.x, this.y - other.y);
    }

    public v2f times(float f)
    {
        return new v2f(this.x * f, this.y * f);
    }

    public v2f dividedBy(float f)
    {
        return new v2f(this.x / f, this.y / f);
    }

    public float length()
    {
        return (float)Math.Sqrt(this.x * this.x + this.y * this.y);
    }

    /// <summary>
    /// A zero vector is left as it is.
    /// </summary>
    public void normalize()
    {
        float len = length();
        if (len > 0.0f)
        {
            this.x /= len;
            this.y /= len;
        }
    }

    /// <summary>
    /// Rotated counter-clockwise by the angle in radians.
    /// </summary>
    public v2f rotated(float radians)
    {
        float c = (float)Math.Cos(radians);
        float s = (float)Math.Sin(radians);
        return new v2f(this.x * c - this.y * s, this.x * s + this.y * c);
    }

    public bool equals(v2f other)
    {
        return other != null && this.x == other.x && this.y == other.y;
    }

    /// <summary>
    /// The angle in radians that rotates the vector back onto the positive x axis: -atan2(y, x),
    /// so straight up, (0, 1), gives -PI/2.
    /// </summary>
    public static float getNegativeRotation(v2f v)
    {
        return -(float)Math.Atan2(v.y, v.x);
    }
}
