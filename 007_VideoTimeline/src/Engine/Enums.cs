namespace VideoTimeline.Engine
{
    /// <summary>How a selection frame picks items: Normal and Window take items inside it, Intersect items it touches.</summary>
    public enum GroupMode { Normal, Window, Intersect }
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
