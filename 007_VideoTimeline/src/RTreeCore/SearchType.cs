namespace VideoTimeline.RTreeCore
{
    /// <summary>R-tree search: entries inside the rectangle, or overlapping it.</summary>
    public enum SearchType { INSIDE, OVERLAP }
}
