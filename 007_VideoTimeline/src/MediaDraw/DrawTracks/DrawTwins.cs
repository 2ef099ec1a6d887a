using VideoTimeline.TrackItems;

namespace VideoTimeline.MediaDraw.DrawTracks
{
    /// <summary>An item of the draw-track editor: a TrackItem under the name its editor files use.</summary>
    public abstract class DrawTrackItem : TrackItem
    {
        protected DrawTrackItem(int numPoints, bool canGrow) : base(numPoints, canGrow) { }
    }
}
