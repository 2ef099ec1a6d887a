namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>How a text box grows to fit its text: which edge moves (None keeps the box).</summary>
    public enum AutoSizeMode { None, GrowUp, GrowDown, GrowRight, GrowLeft }
}
