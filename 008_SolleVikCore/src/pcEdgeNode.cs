namespace SolleVik.Core
{
    /// <summary>
    /// Edge record of the scanbeam polygon clipper: the edge's vertex, its bottom and top points,
    /// x at the bottom and top of the current beam, slope, and the per-side bundle and output
    /// state, linked into the active edge table and the bound lists.
    /// </summary>
    internal class pcEdgeNode
    {
        internal PointReal vertex;
        internal PointReal bot;
        internal PointReal top;
        internal double xb;
        internal double xt;
        internal double dx;
        internal int type;
        internal int[,] bundle = new int[2, 2];
        internal int[] bside = new int[2];
        internal BundleState[] bstate = new BundleState[2];
        internal object[] outp = new object[2];
        internal pcEdgeNode prev;
        internal pcEdgeNode next;
        internal pcEdgeNode pred;
        internal pcEdgeNode succ;
        internal pcEdgeNode next_bound;
    }
}
