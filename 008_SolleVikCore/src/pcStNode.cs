/*
 * Holds a pcEdgeNode reference, three doubles, and a link back to a previous node, forming a
 * chain.
 */
namespace SolleVik.Core
{
    internal class pcStNode
    {
        internal pcEdgeNode edge;
        internal double xb;
        internal double xt;
        internal double dx;
        internal pcStNode prev;
    }
}
