/*
 * Declares a 2D zone that tests whether a point lies inside it, yields a location and reports its
 * area; the two enums name axes and corners.
 */
using System.Drawing;

namespace VideoTimeline.FlintSharp.Zones
{
    public interface IZone
    {
        bool Contains(float x, float y);
        PointF GetLocation();
        float GetArea();
    }

    public enum ZoneDirection
    {
        Horizontal,
        Vertical
    }

    public enum ZonePosition
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
