using System;

/// <summary>
/// A 2D int vector with public mutable fields.
/// </summary>
[Serializable]
public class v2i
{
    public int x;
    public int y;

    public v2i(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public bool equalsZero()
    {
        return this.x == 0 && this.y == 0;
    }
}
