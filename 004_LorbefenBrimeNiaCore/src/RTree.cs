/*
 * Indexes rectangles by integer object ids in a paged R-tree. Insert, Delete and Update descend
 * from RootOid and let the node code change pages; when it reports ROOT_CHANGED, they adjust
 * Depth, move RootOid to the new root and persist both through the layer. Searches reload the
 * shared RootNode first, because other calls reuse it to read other pages. The k-nearest and
 * radius searches walk the tree with MinDist and MaxDist. The static helpers give rectangle tests,
 * with MIN_VALUE in Xmin marking an empty box, and the seed and next picks for splitting a full
 * node.
 */
using System;
using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Disk-backed R-tree over one layer's features: nodes are read by page oid through
    /// RTreeNode.Read, and the root oid and depth are written back via the layer header
    /// whenever the root changes.
    /// </summary>
    public class RTree
    {

        #region "Types and Constants"

        public const short TREE_VERSION = 1001;
        public const byte BUCKET_SIZE = 56;
        public const byte LOWER_BOUND = 20;
        /// <summary>
        /// Half of BUCKET_SIZE (56 / 2).
        /// </summary>
        public const int HALF_BUCKET = 28;

        /// <summary>
        /// Every bound is MIN_VALUE; Extent_rect, Area_rect and Margin_rect read an Xmin of
        /// MIN_VALUE as an empty box.
        /// </summary>
        public static RectReal NULL_RECT = new RectReal(MIN_VALUE, MIN_VALUE, MIN_VALUE, MIN_VALUE);
        /// <summary>
        /// TREE_ERROR and NOT_FOUND share the value -1, so a result of -1 alone does not say which
        /// was meant.
        /// </summary>
        public const int TREE_ERROR = -1;
        public const int NOT_FOUND = -1;
        /// <summary>
        /// When a node operation returns this value, the tree updates Depth and RootOid and
        /// rewrites the header.
        /// </summary>
        public const int ROOT_CHANGED = 1;
        public const double MIN_VALUE = (-9.99999999999E+11);
        #endregion

        private int _BucketSize = BUCKET_SIZE;
        private int _LowerBound = LOWER_BOUND;
        private Layer _Layer;
        /// <summary>
        /// A reused page buffer: each Read replaces its contents, so methods reload RootOid before
        /// treating it as the root.
        /// </summary>
        private RTreeNode _RootNode;
        private int _RootOid;
        private int _Depth;

        public Layer Layer
        {
            get { return _Layer; }
            set { _Layer = value; }
        }

        public RTreeNode RootNode
        {
            get { return _RootNode; }
            set { _RootNode = value; }
        }

        public int RootOid
        {
            get { return _RootOid; }
            set{ _RootOid=value;}
        }

        public int Depth
        {
            get { return _Depth; }
            set { _Depth = value; }
        }

        public int BucketSize
        {
            get { return _BucketSize; }
            set { _BucketSize = value; }
        }

        public int LowerBound
        {
            get { return _LowerBound; }
            set { _LowerBound = value; }
        }

        #region "Constructor/Destructor"

        public RTree(Layer layer)
        {
            this.Layer = layer;
            this.RootNode = new RTreeNode(this);
            // -1 stands for no root page until RootOid is assigned.
            RootOid = -1;
        }

        public void WriteHeader()
        {
            _Layer.RTreeWriteHeader();
        }

        #endregion

        #region "Public Methods"

        //---------------------------------------------------------------------------
        //                              ChooseLeaf
        //---------------------------------------------------------------------------

        RTreeNode ChooseLeaf(RectReal r)
        {
            // Works on its own node so RootNode keeps its page; BestEntry picks the child for r at
            // each level until a leaf page is loaded.
            RTreeNode node = new RTreeNode(this);
            node.Read(RootOid);

            while (!node.IsLeaf())
            {
                int childPageNo = node.BestEntry(r);
                node.Read(childPageNo);
            }
            return node;
        }

        #region IntChooseNode

        /// <summary>
        /// Stops after Depth - lev steps instead of at a leaf: Depth 3 with lev 1 takes two
        /// BestEntry steps, and lev equal to Depth returns the root page.
        /// </summary>
        RTreeNode ChooseNode(RectReal r, int lev)
        {
            RTreeNode node = new RTreeNode(this);
            node.Read(RootOid);

            int i = Depth;

            while (i > lev)
            {
                int childPageNo = node.BestEntry(r);
                node.Read(childPageNo);
                i--;
            }
            return node;
        }


        #region IntInsert

        //---------------------------------------------------------------------------
        //					IntInsert
        //---------------------------------------------------------------------------

        int IntInsert(RectReal r, int o, int lev)
        {
            RTreeNode p = ChooseNode(r, lev);
            int newNode = NOT_FOUND;
            int success = p.Insert(r, o, ref newNode);
            p = null;

            if (success == TREE_ERROR)
                return (TREE_ERROR);
            // Same root handling as Insert, so orphans reinserted above leaf level can also grow
            // the tree.
            if (success == ROOT_CHANGED) {
                Depth++;
                RootNode.Read(RootOid);
                RootOid = RootNode.Page.Parent;	// new root node
                WriteHeader();
            }
            return 0;
        }


         #endregion


        #endregion

        //---------------------------------------------------------------------------
        //					Tr_Insert
        //---------------------------------------------------------------------------

        public bool Insert(RectReal r, int o)
        {
            RTreeNode l = ChooseLeaf(r);
            int node_out = NOT_FOUND;
            int result = l.Insert(r, o, ref node_out );

            if (result == TREE_ERROR)
                return false;

            l = null; // done with this node

            // After a root split the old root's Parent holds the new root page, so the old root is
            // read once to find it before the header is rewritten.
            if (result == ROOT_CHANGED) {
                Depth++;
                RootNode.Read(RootOid);
                RootOid = RootNode.Page.Parent;// new root node
                                   
                WriteHeader();
            }
            return true;
        }

        //---------------------------------------------------------------------------
        //                              Tr_Delete
        //---------------------------------------------------------------------------
        //        
        //This function removes data object oid from the R-tree. It returns 
        //true iff the object was removed.
        
        public bool Delete(RectReal r, int o)
        {
            int PathCount;
            int OrphOid;
            RectReal OrphRect;
            int OrphLev;

            // find the leaf node containing the object to delete
            RTreeNode l = new RTreeNode(this);
            ObjList OrphList = new ObjList();
            
            l.Read(this.RootOid);
            
            if (l.FindLeaf(r, o) == NOT_FOUND)
                return false; // object not found

            // Delete the object from the leaf node and store
            // any orphan objects, found by condensing, on a local stack

            int result = l.Delete(o, 0, OrphList);
            
            if (result == TREE_ERROR)
                return false;

            // The child of the root's first entry becomes the root, the old root page is deleted,
            // and RootNode is reloaded on the new root before the header is written.
            if (result == ROOT_CHANGED) {
                Depth--;
                RootNode.Read(RootOid);
                RootOid = RootNode.Page.Entries[0].Child;// new root node
                RootNode.DeleteThisNode();
                RootNode.Read(RootOid); // new root node

                WriteHeader();
            }

            // reinsert orphans
            while (!OrphList.IsEmpty()) {
                // Each orphan returns at its recorded level: level 0 goes through Insert to a
                // leaf, and higher levels go through IntInsert to a node at that level, measured
                // against the Depth already updated above.
                OrphList.FetchORL(out OrphOid, out OrphRect, out OrphLev);
                if (OrphLev == 0) Insert(OrphRect, OrphOid);
                else IntInsert(OrphRect, OrphOid, OrphLev);
            }
            return true; // object found and deleted
        }

        //---------------------------------------------------------------------------
        //                              Tr_Update
        //---------------------------------------------------------------------------
        public bool Update(RectReal r, int o, RectReal newr)
        {
    
            // A failed delete means nothing is inserted, so an unknown (r, o) leaves the tree as
            // it was.
            if (Delete(r, o) == false) return false;
            return (Insert(newr, o));
        }

        
        public static SearchType GetSearchTypeFrom(SpatialRelation relation)
        {
            // Outside and FullyOutside map to OutsideRoot; every other relation maps to
            // InsideRoot.
            return (relation == SpatialRelation.Outside || relation== SpatialRelation.FullyOutside ? SearchType.OutsideRoot : SearchType.InsideRoot);
        }

        public bool Search(RectReal r, List<int> ol, bool useMinDrawLimit)
        {
            // ol is appended to, not cleared, and the sort also covers anything already in it; the
            // result is true whenever ol ends non-empty, prior contents included.
            RootNode.Read(RootOid);
            RootNode.OverlapSearch(r, ol, useMinDrawLimit);
            ol.Sort(); // the tree keeps no row order: oids ascending are the drawing order
            return (ol.Count > 0);
        }

        public bool Search(RectReal r, List<int> ol)
        {
            RootNode.Read(this.RootOid);
            RootNode.OverlapSearch(r, ol);
            ol.Sort(); // the tree keeps no row order: oids ascending are the drawing order
            return (ol.Count > 0);
        }


        #region KNN Spatial Search
        double MinDist(PointReal p, PointReal a,  PointReal b)
        {
            double dist = 0.0;

            // Distance from p to the nearest point of box a-b, adding nothing on an axis where p
            // lies within it: p (0, 0) and box (1, 1)-(3, 2) give √2 ≈ 1.414.
            if (p.X > b.X)
            {
                dist += (p.X - b.X) * (p.X - b.X);
            }

            else if (p.X < a.X)
            {
                dist += (a.X - p.X) * (a.X - p.X);
            }

            if (p.Y > b.Y)
            {
                dist += (p.Y - b.Y) * (p.Y - b.Y);
            }

            else if (p.Y < a.Y)
            {
                dist += (a.Y - p.Y) * (a.Y - p.Y);
            }

            return Math.Sqrt(dist);
        }

        /// <summary>
        /// For each axis where p lies outside the box, takes the distance to the far side; on an
        /// axis where p lies within the box, takes the distance to the farther side.
        /// </summary>
        double MaxDist(PointReal p, PointReal a, PointReal b)
        {
            // For p (0, 0) and box (1, 1)-(2, 2) this gives √8 ≈ 2.83, the distance to the
            // farthest corner.
            double dist = 0.0;

            if (p.X > b.X)
            {
                dist += (p.X - a.X) * (p.X - a.X);
            }

            else if (p.X < a.X)
            {
                dist += (b.X - p.X) * (b.X - p.X);
            }

            else
            {
                double fx = Math.Max(p.X - a.X, b.X - p.X);
                dist += fx * fx;
            }

            if (p.Y > b.Y)
            {
                dist += (p.Y - a.Y) * (p.Y - a.Y);
            }

            else if (p.Y < a.Y)
            {
                dist += (b.Y - p.Y) * (b.Y - p.Y);
            }

            else
            {
                double fy = Math.Max(p.Y - a.Y, b.Y - p.Y);
                dist += fy * fy;
            }

            return Math.Sqrt(dist);
        }

        /// <summary>
        /// Measures to the nearest point of the box, which for point features is the point itself.
        /// </summary>
        double Calc_Euclidean(RectReal bounds, PointReal query)
        {
            return MinDist(query, bounds.Emin, bounds.Emax);
        }
        
        void NN_update(NN nn, double dist, int oid, int k)
        {
            // The list runs from the worst kept distance at the head to the best at the tail.
            // Values at least dist shift one place toward the head, dropping the head's old value,
            // and dist lands in the freed slot. With k = 3, inserting 5, 2 and then 7 into empty
            // slots gives [max, max, 5], then [max, 5, 2], then [7, 5, 2].
            int i = 0;

            while (i < k-1 && nn.next.dist >= dist )
            {
                nn.dist = nn.next.dist;
                nn.oid =  nn.next.oid;
                nn = nn.next;
                i++;
            };

            nn.dist = dist;
            nn.oid = oid;
        }

        void Gen_ABL(RTreeNode node, List<Branch> branchList, PointReal query, bool max)
        {
            for (int i = 0; i < node.Page.FullEntries; i++)
            {
                Branch br = new Branch();
                br.Oid = node.Page.Entries[i].Child;
                RectReal arec = node.Page.Entries[i].R;

                if (max)
                    br.Min = MaxDist(query, arec.Emin, arec.Emax);
                else
                    br.Min = MinDist(query, arec.Emin, arec.Emax);
                
                branchList.Add(br);
            }
            
            branchList.Sort();
        }

        void K_NN_NodeSearch(RTreeNode curr_node, PointReal query, NN nn, int k)
        {
            int i;
            if (curr_node.IsLeaf())
            {
                for (i = 0; i < curr_node.Page.FullEntries; i++)
                {
                    double nneuc = Calc_Euclidean(curr_node.Page.Entries[i].R, query);
                    // The head holds the current k-th best distance, so an entry gets in only if
                    // it beats the worst one kept.
                    if (nneuc < nn.dist)
                    {
                        NN_update(nn, nneuc, curr_node.Page.Entries[i].Child, k); //already in indexdata
                    }
                }
            }
            else
            {
                List<Branch> ABL = new List<Branch>();
                Gen_ABL(curr_node, ABL, query, false);

                for (i = 0; i < ABL.Count; i++)
                {
                    Branch tmpBr = ABL[i];
                    // Stops at the first branch whose MinDist reaches the k-th best distance held
                    // in the head.
                    if (tmpBr.Min >= nn.dist)
                    {
                        break;
                    }
                    RTreeNode newNode = new RTreeNode(this);
                    newNode.Read(tmpBr.Oid);
                    K_NN_NodeSearch(newNode, query, nn, k);
                }
                ABL.Clear();
                ABL = null;
            }
            
        }

        #region K_NN_Search
        /// <summary>
        /// Returns k oids ordered from the k-th nearest down to the nearest, with -3 in slots no
        /// entry filled; a k of zero or less still builds one slot and returns one oid.
        /// </summary>
        public IntegerList K_NN_Search(PointReal query, int k)
        {
            RootNode.Read(RootOid);

            NN nn = new NN();
            nn.oid = -3; //-3 is empty
            nn.dist = double.MaxValue;
            NN head = nn;

            for (int i = 0; i < k-1; i++)
            {
                nn.next = new NN();
                nn.next.oid = -3; //-3 is empty
                nn.next.dist = double.MaxValue;
                nn = nn.next;
            }
            nn.next = null;
            
            K_NN_NodeSearch(RootNode, query, head, k);

            nn = head;

            IntegerList res = new IntegerList();
            for (; nn != null; nn = nn.next)
            {
                res.Add(nn.oid); //already in indexdata
            }
           
            return res;          

        }

        public int K_NN_Search(PointReal query)
        {
            RootNode.Read(RootOid);

            NN nn = new NN();
            nn.oid = -3; //-3 is empty
            nn.dist = double.MaxValue; 

            NN head = nn;

            K_NN_NodeSearch(RootNode, query, head, 1);

            // Gives the nearest oid, or -3 when no leaf entry was reached.
            return ((head != null) ? head.oid : 0);
        }
        #endregion

        #region K_NN_Search_Dist
        void K_NN_NodeSearch_Dist(RTreeNode curr_node, PointReal query, double dist, List<int> list)
        {
            int i;
            if (curr_node.IsLeaf())
            {
                for (i = 0; i < curr_node.Page.FullEntries; i++)
                {
                    RectReal r = curr_node.Page.Entries[i].R;
                    // Leaf entries count only if their whole box lies within dist (MaxDist), while
                    // branches are entered on MinDist: with query (0, 0), box (1, 1)-(2, 2) and
                    // dist 2, the branch is visited (1.414) but the entry is left out (2.83).
                    double tdist = MaxDist(query, r.Emin, r.Emax);
                    if (tdist <= dist)
                        list.Add(curr_node.Page.Entries[i].Child);
                }
            }
            else
            {
                List<Branch> ABL = new List<Branch>();
                Gen_ABL(curr_node, ABL, query, false);
                for (i = 0; i < ABL.Count; i++)
                {
                    Branch tmpBr = ABL[i];
                    // Branches here are sorted by MinDist, so once one lies beyond dist no later
                    // one can hold a qualifying entry.
                    if (tmpBr.Min > dist)
                    {
                        break;
                    }
                    RTreeNode newNode = new RTreeNode(this);
                    newNode.Read(tmpBr.Oid);
                    K_NN_NodeSearch_Dist(newNode, query, dist, list);
                }
                ABL.Clear();
                ABL = null;
            }

        }

        /// <summary>
        /// Returns matching oids in the order the walk finds them, unsorted, unlike Search.
        /// </summary>
        public IntegerList K_NN_Search_Dist(PointReal query, double dist)
        {
            RootNode.Read(RootOid);

            IntegerList list = new IntegerList();

            K_NN_NodeSearch_Dist(RootNode, query, dist, list);

            return list;
        }

        #endregion KNN-Search

        #endregion KNN Spatial Operations

        public void GetAllLeafNodes(IntegerList ol)
        {
            // Unlike Search, the list is cleared first.
            ol.Clear();
            RootNode.Read(RootOid);
            RootNode.GetAllLeafNodes(ol);
        }


        //---------------------------------------------------------------------------
        //                              RootExtent
        //---------------------------------------------------------------------------

        public RectReal RootExtent()
        {
            RootNode.Read(RootOid);
            return RootNode.GetNodeMbb();
        }

       //---------------------------------------------------------------------------
       //                             FillFactor
       //---------------------------------------------------------------------------

        public double FillFactor(ref int nodeCount, ref int entries)
        {
            RootNode.Read(RootOid);
            nodeCount = 0;
            entries = 0;
            RootNode.FillFactor(ref nodeCount, ref entries);
            // Integer division: 130 entries over 3 nodes give 43, not 43.33, and zero nodes give
            // 0.
            return (nodeCount==0?0:entries / nodeCount);
        }

        public void FindArea(CompareOperator compare, double area1, double area2, List<int> ol)
        {
            RootNode.Read(RootOid);
            RootNode.FindArea(compare, area1, area2, ol);
        }

        //---------------------------------------------------------------------------
        //                             IsEmpty
        //---------------------------------------------------------------------------
        public bool IsEmpty()
        {
            RootNode.Read(RootOid);
            // True when the root page holds no entries.
            return RootNode.Page.FullEntries == 0;
        }

        #endregion

        #region Helper Functions

        //---------------------------------------------------------------------------
        //				Generic Helper functions 
        //---------------------------------------------------------------------------

        public static void SwapEntry(ref RTreeEntry Source, ref RTreeEntry Dest)
        {
            RTreeEntry Temp = Source;
            Source = Dest;
            Dest = Temp;

        }


        public static RectReal Extent_rect(RectReal r1, RectReal r2)
        {
            RectReal r = r1;

            // An Xmin of MIN_VALUE marks an empty box: an empty r1 returns r2 as is, and an empty
            // r2 leaves r1 unchanged.
            if (r1.Xmin == MIN_VALUE)

                r = r2;

            else

                if (!(r2.Xmin == MIN_VALUE))
                {
                    r.Xmin = Math.Min(r1.Xmin, r2.Xmin);
                    r.Ymin = Math.Min(r1.Ymin, r2.Ymin);
                    r.Xmax = Math.Max(r1.Xmax, r2.Xmax);
                    r.Ymax = Math.Max(r1.Ymax, r2.Ymax);
                }
            return r;
        }

        public static double Area_rect(RectReal r)
        {
            if (r.Xmin == MIN_VALUE)
                return 0;

            double rx = r.Xmax - r.Xmin;
            double ry = r.Ymax - r.Ymin;

            return Math.Abs(rx * ry);
        }

        public static double Margin_rect(RectReal r)
        {
            // The perimeter, 2·(width + height), or 0 for an empty box.
            return (r.Xmin == MIN_VALUE ? 0 : 2.0 * (Math.Abs(r.Xmax - r.Xmin) + Math.Abs(r.Ymax - r.Ymin)));
        }

        public static double Delta_rect(RectReal r1, RectReal r2)
        {
            // The area r1 gains by growing to cover r2: r1 (0, 0)-(2, 2) and r2 (3, 0)-(4, 1)
            // extend to (0, 0)-(4, 2), so the result is 8 - 4 = 4.
            return (Area_rect(Extent_rect(r1, r2)) - Area_rect(r1));
        }

        public static RectReal Intersect_rect(RectReal r1, RectReal r2)
        {
            RectReal r = RectReal.Empty;

            r.Xmin = Math.Max(r1.Xmin, r2.Xmin);
            r.Ymin = Math.Max(r1.Ymin, r2.Ymin);
            r.Xmax = Math.Min(r1.Xmax, r2.Xmax);
            r.Ymax = Math.Min(r1.Ymax, r2.Ymax);


            // Touching edges still give a box of zero width or height; only a real gap returns
            // RectReal.Invalid.
            if ((r.Xmin > r.Xmax) || (r.Ymin > r.Ymax))
                r = RectReal.Invalid;

            return r;

        }

        public static bool Inside_rect(RectReal r1, RectReal r2)
        {
            // The same test as CoveredBy_rect: r1 lies within r2.
            return r1.Xmin >= r2.Xmin && r1.Xmax <= r2.Xmax && r1.Ymin >= r2.Ymin && r1.Ymax <= r2.Ymax;
        }

        public static bool Overlaps_rect(RectReal r1, RectReal r2)
        {
            // Bounds are closed, so rectangles that only share an edge or corner overlap;
            // Disjoint_rect is the exact negation.
            return (r1.Xmin <= r2.Xmax) && (r2.Xmin <= r1.Xmax) && (r1.Ymin <= r2.Ymax) && (r2.Ymin <= r1.Ymax);
        }

        public static bool Contains_rect(RectReal r1, RectReal r2)
        {
            // For boxes whose min is not above their max, this gives the same result as
            // Covers_rect: r2 within r1.
            return r2.Xmin >= r1.Xmin && r2.Xmin <= r1.Xmax && r2.Xmax >= r1.Xmin && r2.Xmax <= r1.Xmax
                        && r2.Ymin >= r1.Ymin && r2.Ymin <= r1.Ymax && r2.Ymax >= r1.Ymin && r2.Ymax <= r1.Ymax;
        }

        public static bool Covers_rect(RectReal r1, RectReal r2)
        {
            return r1.Xmin <= r2.Xmin && r1.Xmax >= r2.Xmax && r1.Ymin <= r2.Ymin && r1.Ymax >= r2.Ymax;
        }

        public static bool CoveredBy_rect(RectReal r1, RectReal r2)
        {
            return r1.Xmin >= r2.Xmin && r1.Xmax <= r2.Xmax && r1.Ymin >= r2.Ymin && r1.Ymax <= r2.Ymax;
        }

        public static bool Disjoint_rect(RectReal r1, RectReal r2)
        {
            return (r1.Xmin > r2.Xmax || r2.Xmin > r1.Xmax || r1.Ymin > r2.Ymax || r2.Ymin > r1.Ymax);
        }

        public static bool Meet_rect(RectReal r1, RectReal r2)
        {
            // Compares only opposite edges: (0, 0)-(1, 1) and (1, 0)-(2, 1) meet, but a box nested
            // against one side of another does not.
            return Overlaps_rect(r1, r2) && (r1.Xmin == r2.Xmax || r2.Xmin == r1.Xmax || r1.Ymin == r2.Ymax || r2.Ymin == r1.Ymax);
        }

        public static bool Equal_rect(RectReal r1, RectReal r2)
        {
            return r1 == r2;
        }

        public static void PickSeed(RTreeEntry[] r, int n)
        {
            
            int i, j;
            int choice1 = 0;
            int choice2 =1;
            // A pair's waste is the area of their joint box minus both areas; the pair with the
            // most waste becomes the two seeds.
            double maxloss = Area_rect(Extent_rect(r[0].R, r[1].R));
                
            maxloss -= Area_rect(r[0].R) + Area_rect(r[1].R);

            for (i = 1; i < n-1; i++)
            {
                for (j = i + 1; j < n; j++)
                {
                    double tmploss = Area_rect(Extent_rect(r[i].R, r[j].R));
                    tmploss -= Area_rect(r[i].R) + Area_rect(r[j].R);
                    if (tmploss > maxloss)
                    {
                        choice1 = i;
                        choice2 = j;
                        maxloss = tmploss;
                    }
                }
            }
            // The seeds move to the last two slots. If the second seed sat at n - 2, the first
            // swap moved it to choice1: with n = 5 and seeds 1 and 3, r[1]↔r[3] puts it at 1, and
            // r[1]↔r[4] then leaves the seeds at 3 and 4.
            SwapEntry(ref r[choice1], ref r[n-2]);
            if (choice2 == n-2)
                choice2 = choice1;
            SwapEntry(ref r[choice2], ref r[n-1]);
        }

        //---------------------------------------------------------------------------
        //                              D_next
        //---------------------------------------------------------------------------
        //
        // The standard pickNext() algorithm
        //
        // PickNext decides which of the two partially formed groups should get
        // the next entry, based on which group will be least enlarged by adding the entry.
        //

        public static int PickNext(RTreeEntry[] r, int n, RectReal mbr0, RectReal mbr1)
        {
            int nextEntryIndex=0;
            int minNodeIndex;
            double minRectArea;

            // Delta_rect is given the group box first, so it measures growth of the group box.
            double newDelta0 = Delta_rect(mbr0, r[0].R);
            double newDelta1 = Delta_rect(mbr1, r[0].R);

            // Ties go to group 1.
            if (newDelta0 < newDelta1)
            {
                minRectArea = newDelta0;
                minNodeIndex = 0;
            }
            else
            {
                minRectArea = newDelta1;
                minNodeIndex = 1;
            }

            for (int index = 1; index < n; ++index)
            {
                newDelta0 = Delta_rect(mbr0, r[index].R);
                newDelta1 = Delta_rect(mbr1, r[index].R);

                // The strict comparison keeps the earliest entry when several share the smallest
                // growth.
                if (Math.Min(newDelta0, newDelta1) < minRectArea)
                {
                    nextEntryIndex = index;

                    if (newDelta0 < newDelta1)
                    {
                        minRectArea = newDelta0;
                        minNodeIndex = 0;

                    }
                    else
                    {
                        minRectArea = newDelta1;
                        minNodeIndex = 1;
                    }

                }
            }

            // The chosen entry ends in r[n - 1]; the return value names the group, 0 or 1, whose
            // box grows least.
            SwapEntry(ref r[(n - 1)], ref r[nextEntryIndex]);
            return minNodeIndex;
        }

        #endregion
    }
}
