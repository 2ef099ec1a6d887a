using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.TrackItems
{
    /// <summary>An open line through its points (guides, volume lines, rubber lines).</summary>
    public class PolylineTrackItem : OpenedTrackItem
    {
        public PolylineTrackItem() : this(2) { }
        public PolylineTrackItem(int numPoints) : base(numPoints, true) { }
        public PolylineTrackItem(PointReal[] points) : base(points, true) { }
        public PolylineTrackItem(PointReal p1, PointReal p2) : base(new PointReal[] { p1, p2 }, true) { }
    }

    /// <summary>A closed area through its points (selection frames, spatial query areas).</summary>
    public class PolygonTrackItem : ClosedTrackItem
    {
        public PolygonTrackItem() : this(3) { }
        public PolygonTrackItem(int numPoints) : base(numPoints, true) { }
        public PolygonTrackItem(PointReal[] points) : base(points, true) { }
    }
}
