using System;

/// <summary>
/// A 3D float vector with public mutable fields; the arithmetic returns new vectors.
/// </summary>
[Serializable]
public class v3f
{
    public float x;
    public float y;
    public float z;

    public v3f(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public v3f(v3f other)
    {
        this.x = other.x;
        this.y = other.y;
        this.z = other.z;
    }

    public v3f plus(v3f other)
    {
        return new v3f(this.x + other.x, this.y + other.y, this.z + other.z);
    }

    /// <summary>
    /// Adds a 2D vector to x and y; z is kept.
    /// </summary>
    public v3f plus(v2f other)
    {
        return new v3f(this.x + other.x, this.y + other.y, this.z);
    }

    public v3f minus(v3f other)
    {
        return new v3f(this.x - other.x, this.y - other.y, this.z - other.z);
    }

    public v3f times(float f)
    {
        return new v3f(this.x * f, this.y * f, this.z * f);
    }
}
