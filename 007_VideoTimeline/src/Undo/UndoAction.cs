namespace VideoTimeline.Undo
{
    /// <summary>The kind of change one undo step reverts.</summary>
    public enum UndoAction { Insert, Delete, Transform }
}
