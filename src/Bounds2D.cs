using System.Runtime.CompilerServices;
using Unity.Mathematics;

public struct Bounds2D
{
    float2 m_Center, m_Extents;

    // center of the bounds
    public float2 center
    {
        get { return m_Center; }
        set { m_Center = value; }
    }

    // size of the bounds
    public float2 size
    {
        get { return m_Extents * 2.0f; }
        set { m_Extents = value * 0.5f; }
    }

    // extents of the bounds
    public float2 extents
    {
        get { return m_Extents; }
        set { m_Extents = value; }
    }

    // minimal point for the bounds
    public float2 min
    {
        get { return center - extents; }
        // The current max is kept while min is replaced.
        set { SetMinMax(value, max); }
    }

    // maximal point for the bounds
    public float2 max
    {
        get { return center + extents; }
        set { SetMinMax(min, value); }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Bounds2D(float2 center, float2 size)
    {
        this.m_Center = center;
        this.m_Extents = size * 0.5f;
    }
    public Bounds2D(UnityEngine.Bounds rendererBounds)
    {
        // The Z centre and depth are dropped.
        this.m_Center = new float2(rendererBounds.center.x,rendererBounds.center.y);
        this.m_Extents = new float2(rendererBounds.extents.x,rendererBounds.extents.y);
    }

    public static bool operator ==(Bounds2D lhs, Bounds2D rhs)
    {
        return lhs.center.x == rhs.center.x && lhs.center.y == rhs.center.y && lhs.extents.x == rhs.extents.x && lhs.extents.y == rhs.extents.y;
    }

    public static bool operator !=(Bounds2D lhs, Bounds2D rhs)
    {
        return !(lhs == rhs);
    }
    
    public override int GetHashCode()
    {
        return center.GetHashCode() ^ (extents.GetHashCode()) << 2;
    }

    public override bool Equals(object other)
    {
        if (!(other is Bounds2D)) return false;

        var otherBounds = (Bounds2D)other;
        if (center.Equals(otherBounds.center) && extents.Equals(otherBounds.extents))
            return true;
        else
            return false;
    }


    /// <summary>
    /// Sets the bounds to the min and max value of the box.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetMinMax(float2 min, float2 max)
    {
        // Min and max are not reordered, so a max below min gives negative extents. From min (0,0)
        // and max (4,2) the result is extents (2,1) and center (2,1).
        extents = (max - min) * 0.5f;
        center = min + extents;
    }

    /// <summary>
    /// Grows the Bounds to include the point.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Encapsulate(float2 point)
    {
        SetMinMax(math.min(min, point), math.max(max, point));
    }

    /// <summary>
    /// Grow the bounds to encapsulate the bounds.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Encapsulate(Bounds2D bounds)
    {
        // Taking in both corners grows the box to cover the whole other box.
        Encapsulate(bounds.center - bounds.extents);
        Encapsulate(bounds.center + bounds.extents);
    }


    /// <summary>
    /// Expand the bounds by increasing its size by amount along each side.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Expand(float amount)
    {
        // Amount is the growth of the whole size, split over the two opposite sides. Expand(2) on
        // a size of 4 gives a size of 6, with each edge moving out by 1.
        amount *= .5f;
        extents += new float2(amount,amount);
    }

    /// <summary>
    /// Expand the bounds by increasing its size by amount along each side.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Expand(float2 amount)
    {
        extents += amount * .5f;
    }

    /// <summary>
    /// Does another bounding box intersect with this bounding box?
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Intersects(Bounds2D bounds)
    {
        // Comparisons are strict, so boxes whose edges only touch count as intersecting. Each axis
        // is rejected on its own, and overlap needs both.
        if ((min.x > bounds.max.x) || (max.x < bounds.min.x))
            return false;

        if ((min.y > bounds.max.y) || (max.y < bounds.min.y))
            return false;

        return true;
    }
}
