using System;

namespace VideoTimeline.CommanderCore
{
    /// <summary>What the control draws for the mouse while an action runs (flags).</summary>
    [Flags]
    public enum MouseDrawElements
    {
        None = 0,
        FullScreenCursor = 1,
        Line = 2,
        PolyLineConstantFirstPoint = 4,
        /// <summary>The action's own cursor is shown instead of the draw cross.</summary>
        ActionCursor = 8
    }
}
