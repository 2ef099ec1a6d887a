namespace VideoTimeline.RTreeCore
{
    // The k-nearest-neighbour search of TrackRTree uses these two records; the library's own
    // (Lorbefen.BrimeNia.Core.NN and Branch) are internal to it.

    /// <summary>One slot of the k nearest neighbours list (sorted, farthest first).</summary>
    internal class NN
    {
        public int oid;
        public double dist;
        public NN next;
    }

    /// <summary>A branch of the active branch list of the k-NN search, ordered by its distance bound.</summary>
    internal class Branch : System.IComparable<Branch>
    {
        public int Oid;
        public double Min;

        public int CompareTo(Branch other)
        {
            return Min.CompareTo(other.Min);
        }
    }
}
