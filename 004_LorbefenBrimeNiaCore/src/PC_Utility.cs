namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Node types used by polygon clipping: linked vertex lists, contours, active edges,
    /// local-minimum and scanbeam tables, and intersection nodes.
    /// </summary>
    internal class pcPointList
    {
        public pcPointList() {}
		internal int NumVertices;
		internal PointReal[] vertex;
    }
    internal class pcVertexNode
    {
        public pcVertexNode(){}
		internal double X;			   /* X coordinate component */
		internal double Y;             /* Y coordinate component */
		internal pcVertexNode next;       /* Pointer to next vertex in list */
    }
    internal class pcPolygonNode
    {
		public pcPolygonNode(){}
		/// <summary>
		/// This one field acts both as the active flag and as the vertex count.
		/// </summary>
		internal int active;			   /* Active flag / vertex count */
	   /// <summary>
	   /// The two slots hold the two ends of the contour's vertex list.
	   /// </summary>
	   internal pcVertexNode[] v = new pcVertexNode[2];	   /* Pointer to vertex list */
		internal bool hole;			   /* Hole / external contour flag */
		internal pcPolygonNode next;      /* Pointer to next polygon contour */
		/// <summary>
		/// When contours are merged, the proxy chain points to the structure actually in use.
		/// </summary>
		internal pcPolygonNode proxy;     /* Pointer to actual structure used */
    }
    internal class pcEdgeNode
	{
		internal PointReal vertex;	/* Piggy-backed contour vertex data */
		internal PointReal bot;  	/* Edge lower (x, y) coordinate */
		internal PointReal top;  	/* Edge upper (x, y) coordinate */
		internal double xb;              /* Scanbeam bottom x coordinate */
		internal double xt;              /* Scanbeam top x coordinate */
		internal double dx;              /* Change in x for a unit y increase */
		/// <summary>
		/// Marks whether the edge belongs to the clip polygon or the subject polygon.
		/// </summary>
		internal int istype;		/* Is Clip or Subject flag */

		/// <summary>
		/// The arrays have two slots, one for the clip side and one for the subject side, or one
		/// for the left side and one for the right side.
		/// </summary>
		internal int[,] bundle = new int[2,2];	/* Bundle edge flags */	
		internal int[] bside = new int[2];	/* Bundle left/right indicators */	
		internal BundleState[] bstate = new BundleState[2];	/* Edge bundle state */
		internal pcPolygonNode[] outp = new pcPolygonNode[2];/*left ? right*/
		internal pcEdgeNode prev;       	/* Previous edge in the AET */
		internal pcEdgeNode next;           /* Next edge in the AET */
		internal pcEdgeNode pred;           /* Edge connected at the lower end */
		internal pcEdgeNode succ;           /* Edge connected at the upper end */
		internal pcEdgeNode next_bound;	/* Pointer to next bound in LMT */
	}
    internal class pcLMTNode
    {
        public pcLMTNode(){}
		internal double Y;               /* Y coordinate at local minimum */
		internal pcEdgeNode first_bound;/* Pointer to bound list */
		internal pcLMTNode next;        /* Pointer to next local minimum */
    }
    internal class pcSBTree
    {
        public pcSBTree(){}
		internal double Y;               /* Scanbeam node y value */
		internal pcSBTree less;          /* Pointer to nodes with lower y */
		internal pcSBTree more;          /* Pointer to nodes with higher y */
    }
    internal class pcITNode
    {
        public pcITNode(){}
		internal pcEdgeNode[] ie = new pcEdgeNode[2];	/* Intersecting edge (bundle) pair */
		internal PointReal point;    /* Point of intersection */
		internal pcITNode next;      /* Next IT table node */
    }
    internal class pcStNode
	{
        public pcStNode() { }
		internal pcEdgeNode edge;	/* Edge node */
		internal double xb;              /* Scanbeam bottom x coordinate */
		internal double xt;              /* Scanbeam top x coordinate */
		internal double dx;              /* Change in x for a unit y increase */
		internal pcStNode prev;     /* Previous edge in sorted list */
    }
}
