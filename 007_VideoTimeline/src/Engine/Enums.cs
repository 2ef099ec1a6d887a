namespace VideoTimeline.Engine
{
    /// <summary>How a selection frame picks items: Normal and Window take items inside it, Intersect items it touches; GroupMode_AdditionalAll adds to the selection.</summary>
    public enum GroupMode { Normal, Window, Intersect, GroupMode_AdditionalAll }
}

namespace VideoTimeline.CommanderCore
{
    /// <summary>Axes a scaling drag acts on.</summary>
    public enum ScaleAxis { XY, X, Y }
}

namespace VideoTimeline.MediaDraw.DrawTracks
{
    /// <summary>Axes a scaling drag acts on.</summary>
    public enum ScaleAxis { AxisAll, AxisX, AxisY }

    /// <summary>The transformation a drag of the default action applies.</summary>
    public enum TransformType { None, Translation, Rotation, Scaling }
}

namespace VideoTimeline.Engine
{
    /// <summary>Point counts of timeline items: every timed item is a start and an end point.</summary>
    public static class TrackItemPhases
    {
        public const int Points = 2;
    }
}
