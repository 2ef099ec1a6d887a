namespace VideoTimeline.Engine
{
    /// <summary>How a selection frame picks items: Normal and Window take items inside it, Intersect items it touches.</summary>
    public enum GroupMode { Normal, Window, Intersect }

    /// <summary>Axes a scaling drag acts on.</summary>
    public enum ScaleAxis { AxisAll, AxisX, AxisY }
}
