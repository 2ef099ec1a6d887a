/*
 * Keeps an R-tree of rectangles for a Track, with nodes loaded by oid through
 * TrackRTreeNode.ReadFromDb and the tree header written through the Track. Inserts walk down from
 * RootOid by BestEntry, either to a leaf or to a given level. When a node reports ROOT_CHANGED,
 * Depth and RootOid are adjusted and the header is rewritten. Delete collects displaced entries in
 * an ObjList and reinserts each at the leaf or at its recorded level. Queries reload RootNode from
 * RootOid before delegating to it. Static helpers give rectangle geometry, with NULL_RECT as the
 * empty rectangle, and choose split seeds and the next entry to place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lorbefen.BrimeNia.Core;
using VideoTimeline.TracksCore;

namespace VideoTimeline.RTreeCore
{
    public class TrackRTree
    {
        public const Int16 TREE_VERSION = 1001;
        /// <summary>
        /// Defaults for the BucketSize and LowerBound properties; HALF_BUCKET is 28.
        /// </summary>
        public const Byte BUCKET_SIZE = 56;
        public const Byte LOWER_BOUND = 20;
        public const Int32 HALF_BUCKET = BUCKET_SIZE / 2;
        /// <summary>
        /// TREE_ERROR and NOT_FOUND share the value -1, and ROOT_CHANGED is the status nodes return
        /// after the root has been replaced.
        /// </summary>
        public const Int32 TREE_ERROR = -1;
        public const Int32 NOT_FOUND = -1;
        public const Int32 ROOT_CHANGED = 1;
        /// <summary>
        /// Sentinel coordinate: a rectangle whose Xmin equals it is treated as empty by
        /// Extent_rect, Area_rect and Margin_rect.
        /// </summary>
        public const Double MIN_VALUE = -9.99999999999E+011;

        private Track _Track;
        /// <summary>
        /// Shared node buffer that most public methods reload from _RootOid before use, so its
        /// contents last only until the next such call.
        /// </summary>
        private TrackRTreeNode _RootNode;
        private Int32 _RootOid;
        /// <summary>
        /// Level count of the root, compared against the target level in ChooseNode.
        /// </summary>
        private Int32 _Depth;

        public Track Track
        {
            get { return _Track; }
            set { _Track = value;}
        }

        public TrackRTreeNode RootNode
        {
            get { return _RootNode; }
            set { _RootNode = value; }
        }

        public Int32 RootOid
        {
            get { return _RootOid; }
            set { _RootOid = value; }
        }

        public Int32 Depth
        {
            get { return _Depth; }
            set { _Depth = value; }
        }

        private Int32 _BucketSize = BUCKET_SIZE;

        public Int32 BucketSize
        {
            get { return _BucketSize; }
            set { _BucketSize = value; }
        }

        private Int32 _LowerBound = LOWER_BOUND;

        public Int32 LowerBound
        {
            get { return _LowerBound; }
            set { _LowerBound = value; }
        }


        /// <summary>
        /// RootOid starts at -1 and RootNode is an unread in-memory node until the caller sets a
        /// real root oid.
        /// </summary>
        public TrackRTree(Track track)
        {
            Track = track;
            RootNode = new TrackRTreeNode(this);
            RootOid = -1;
        }

        public void WriteHeader()
        {
            _Track.RTreeWriteHeader();
        }

        /// <summary>
        /// Uses a fresh node and reloads it down the path from RootOid, always following BestEntry,
        /// until IsLeaf holds; the returned node holds the leaf's page.
        /// </summary>
        private TrackRTreeNode ChooseLeaf(RectReal r)
        {
            TrackRTreeNode N = new TrackRTreeNode(this);
            
            N.ReadFromDb(RootOid);
            while (!N.IsLeaf())
            {
                Int32 oid = N.BestEntry(r);
                N.ReadFromDb(oid);
            }

            return N;
        }


        /// <summary>
        /// The root counts as level Depth, and each descent lowers it by one. For example, with
        /// Depth 3 and lev 1 it descends twice, and if lev is at least Depth the root itself is
        /// returned.
        /// </summary>
        private TrackRTreeNode ChooseNode(RectReal r, Int32 lev)
        {
            TrackRTreeNode N = new TrackRTreeNode(this);
            N.ReadFromDb(RootOid);

            Int32 clev = Depth;
            while (clev > lev)
            {
                Int32 oid = N.BestEntry(r);
                N.ReadFromDb(oid);
                clev--;
            }
            return N;
        }

        /// <summary>
        /// Places an entry at level lev rather than at a leaf; Delete uses it to reinsert entries
        /// whose recorded level is not 0.
        /// </summary>
        private Int32 IntInsert(RectReal r, Int32 o, Int32 lev)
        {
            // Error if no path can be found (i.e. at level lev)
            TrackRTreeNode N = ChooseNode(r, lev);
            Int32 droidNode = -1;
            Int32 res = N.Insert(r, o, ref droidNode);
            N = null;

            if (res == TREE_ERROR) return TREE_ERROR;
            // After a split reaches the root, the old root has a parent. RootNode must be read
            // from the old RootOid before RootOid is overwritten with that parent's oid.
            if (res == ROOT_CHANGED)
            {
                Depth++;
                RootNode.ReadFromDb(RootOid);
                RootOid = RootNode.Page.Parent;
                WriteHeader();
            }
            return 0;
        }

        /// <summary>
        /// Returns false only when the leaf insert reports TREE_ERROR; a root split adds one to
        /// Depth and moves RootOid up to the new parent.
        /// </summary>
        public bool Insert(RectReal r, Int32 o)
        {
            TrackRTreeNode N = ChooseLeaf(r);
            Int32 droidLeaf = -1;

            Int32 res = N.Insert(r, o, ref droidLeaf);
            if (res == TREE_ERROR)
                return false;

            N = null;
            if (res == ROOT_CHANGED)
            {
                Depth++;
                RootNode.ReadFromDb(RootOid);
                RootOid = RootNode.Page.Parent;
                WriteHeader();
            }

            return true;
        }

        /// <summary>
        /// Returns false when FindLeaf on the root finds no entry for o under r, or when the node
        /// delete fails; otherwise it finishes any root shrink and reinserts displaced entries.
        /// </summary>
        public bool Delete(RectReal r, Int32 o)
        {
            Int32 order;
            RectReal rect;
            Int32 node;
            TrackRTreeNode En = new TrackRTreeNode(this);

            ObjList ORList = new ObjList();
            En.ReadFromDb(RootOid);

            if (En.FindLeaf(r, o) == NOT_FOUND)
                return false;
            Int32 status = En.Delete(o, 0, ORList);
            if (status == TREE_ERROR)
                return false;
            
            // The root's first child becomes the new root. Its oid is read before the old root
            // page is deleted, and RootNode is then reloaded so it holds the new root.
            if (status == ROOT_CHANGED)
            {
                Depth--;
                RootNode.ReadFromDb(RootOid);
                RootOid = RootNode.Page.Entries[0].Child;
                RootNode.DeleteFromDb();
                RootNode.ReadFromDb(RootOid);
                WriteHeader();
            }

            // Entries displaced by the delete go back in: order 0 takes the leaf Insert path, and
            // any other order is inserted at that level through IntInsert.
            while (!ORList.IsEmpty())
            {
                ORList.FetchORL(out node, out rect, out order);
                if (order == 0)
                    Insert(rect, node);
                else
                    IntInsert(rect, node, order);
            }
            return true;
        }


        /// <summary>
        /// Delete then Insert; false from Delete leaves the tree unchanged, while false from Insert
        /// comes after the old entry is already removed.
        /// </summary>
        public bool Update(RectReal r, Int32 o, RectReal newr)
        {
            if (!Delete(r, o))
                return false;
            return Insert(newr, o);
        }

        /// <summary>
        /// INSIDE and COVEREDBY map to an inside search, and every other relation maps to an
        /// overlap search.
        /// </summary>
        public static SearchType GetSearchTypeFrom(SpatialRelation relation)
        {
            switch (relation)
            {
                case SpatialRelation.INSIDE:
                case SpatialRelation.COVEREDBY:
                    return SearchType.INSIDE;
                default:
                    return SearchType.OVERLAP;
            }
        }

        /// <summary>
        /// This method does not clear ol; the result only reports whether ol holds any ids after
        /// OverlapSearch.
        /// </summary>
        public bool Search(RectReal r, List<Int32> ol, bool useMinDrawLimit)
        {
            RootNode.ReadFromDb(RootOid);
            RootNode.OverlapSearch(r, ol, useMinDrawLimit);

            return ol.Count > 0;
        }

        public bool Search(RectReal r, List<Int32> ol)
        {
            RootNode.ReadFromDb(RootOid);
            RootNode.OverlapSearch(r, ol);

            return ol.Count > 0;
        }

        /// <summary>
        /// Per axis, the gap from p to the box [a,b] is 0 when p lies within it. For example,
        /// p=(5,1), a=(0,0), b=(2,3) gives an x gap of 3 and a y gap of 0, so the result is 3.
        /// </summary>
        private double MinDist(PointReal p, PointReal a, PointReal b)
        {
            double d = 0.0;

            if (p.X > b.X)
                d += (p.X - b.X) * (p.X - b.X);
            else if (p.X < a.X)
                d += (a.X - p.X) * (a.X - p.X);

            if (p.Y > b.Y)
                d += (p.Y - b.Y) * (p.Y - b.Y);
            else if (p.Y < a.Y)
                d += (a.Y - p.Y) * (a.Y - p.Y);

            return Math.Sqrt(d);
        }

        /// <summary>
        /// On an axis where p is past one side, the distance is measured to the opposite side, and
        /// the axis adds 0 when p lies within it. For example, p=(5,1), a=(0,0), b=(2,3) gives 5
        /// and 0, so the result is 5.
        /// </summary>
        private double MaxDist(PointReal p, PointReal a, PointReal b)
        {
            double d = 0.0;

            if (p.X > b.X)
                d += (p.X - a.X) * (p.X - a.X);
            else if (p.X < a.X)
                d += (b.X - p.X) * (b.X - p.X);

            if (p.Y > b.Y)
                d += (p.Y - a.Y) * (p.Y - a.Y);
            else if (p.Y < a.Y)
                d += (b.Y - p.Y) * (b.Y - p.Y);

            return Math.Sqrt(d);
        }

        /// <summary>
        /// Measures only to the rectangle's Emin corner, not to its nearest edge.
        /// </summary>
        private double Calc_Euclidean(RectReal bounds, PointReal query)
        {
            return Math.Sqrt( (bounds.Emin.X - query.X) * (bounds.Emin.X - query.X) +
                            (bounds.Emin.Y - query.Y) * (bounds.Emin.Y - query.Y));
        }

        /// <summary>
        /// Shifts values forward from the head while the next node's dist is at least the new one,
        /// for at most k-1 steps, then writes the new pair there. With dists 9,7,3, k=3 and new 5,
        /// the 9 is dropped and the list becomes 7,5,3; the list needs k-1 linked nodes after nn.
        /// </summary>
        private void NN_update(NN nn, double dist, Int32 oid, Int32 k)
        {
            Int32 n = 0;
            while (n < k-1 && nn.next.dist >= dist)
            {
                nn.dist = nn.next.dist;
                nn.oid = nn.next.oid;
                nn = nn.next;
                n++;
            }
            nn.dist = dist;
            nn.oid = oid;
        }

        /// <summary>
        /// Adds one Branch per filled entry of node, with Min set to MaxDist when max is true and
        /// to MinDist otherwise, then sorts with Branch's own ordering.
        /// </summary>
        private void Gen_ABL(TrackRTreeNode node, List<Branch> branchList, PointReal query, bool max)
        {
            for (Int32 i = 0; i < node.Page.FullEntries; i++)
            {
                Branch br = new Branch();
                br.Oid = node.Page.Entries[i].Child;
                RectReal p = node.Page.Entries[i].R;
                br.Min = max ? MaxDist(query, p.Emin, p.Emax) : MinDist(query, p.Emin, p.Emax);
                branchList.Add(br);
            }
            branchList.Sort();  
        }

        /// <summary>
        /// Empties ol before the root appends to it, so repeated calls do not accumulate.
        /// </summary>
        public void GetAllLeafNodes(IntegerList ol)
        {
            ol.Clear();

            this.RootNode.ReadFromDb(RootOid);

            this.RootNode.GetAllLeafNodes(ol);
        }

        public RectReal RootExtent()
        {
            this.RootNode.ReadFromDb(RootOid);
            return this.RootNode.GetNodeMbb();
        }

        /// <summary>
        /// Gives the average entries per node, or 0 when no node is counted; for example, 10 nodes
        /// and 230 entries give 23.
        /// </summary>
        public Double FillFactor(ref Int32 nodeCount, ref Int32 entries)
        {
            this.RootNode.ReadFromDb(RootOid);
            nodeCount = 0;
            entries = 0;

            this.RootNode.FillFactor(ref nodeCount, ref entries);

            return nodeCount != 0 ? (Double)entries / nodeCount : 0;
        }

        public void FindArea(CompareOperator compare, double area1, double area2, List<Int32> ol)
        {
            this.RootNode.ReadFromDb(RootOid);
            this.RootNode.FindArea(compare, area1, area2, ol);
        }

        public bool IsEmpty()
        {
            this.RootNode.ReadFromDb(RootOid);
            return this.RootNode.Page.FullEntries == 0;
        }

        public static void SwapEntry(ref RTreeEntry Source, ref RTreeEntry Dest)
        {
            RTreeEntry t = Source;
            Source = Dest;
            Dest = t;
        }

        public static RectReal NULL_RECT = new RectReal(MIN_VALUE, MIN_VALUE, MIN_VALUE, MIN_VALUE);

        /// <summary>
        /// NULL_RECT acts as an identity: a null r1 yields r2, and a null r2 leaves r1 unchanged.
        /// For example, (0,0,2,2) with (1,-1,3,1) yields (0,-1,3,2).
        /// </summary>
        public static RectReal Extent_rect(RectReal r1, RectReal r2)
        {
            RectReal result = r1;
            
            if (r1.Xmin == MIN_VALUE)
                result = r2;
            else if (r2.Xmin != MIN_VALUE)
            {
                result.Xmin = Math.Min(r1.Xmin, r2.Xmin);
                result.Ymin = Math.Min(r1.Ymin, r2.Ymin);
                result.Xmax = Math.Max(r1.Xmax, r2.Xmax);
                result.Ymax = Math.Max(r1.Ymax, r2.Ymax);
            }
            return result;
        }
        /// <summary>
        /// Abs keeps the area positive even when min and max are swapped; a null rectangle has area
        /// 0.
        /// </summary>
        public static double Area_rect(RectReal r)
        {
            if (r.Xmin == MIN_VALUE)
                return 0.0;

            Double xd = r.Xmax - r.Xmin;
            Double yd = r.Ymax - r.Ymin;
            return Math.Abs(xd * yd);
        }

        /// <summary>
        /// Perimeter, so (0,0)-(2,3) gives 10; a null rectangle gives 0.
        /// </summary>
        public static double Margin_rect(RectReal r)
        {
            return r.Xmin == MIN_VALUE ? 0.0 : 2.0 * (Math.Abs(r.Xmax - r.Xmin) + Math.Abs(r.Ymax - r.Ymin));
        }

        /// <summary>
        /// Growth in area r1 needs to take in r2. For example, r1=(0,0,2,2) and r2=(3,0,4,2) give
        /// an extent area of 8 minus 4, so the result is 4.
        /// </summary>
        public static double Delta_rect(RectReal r1, RectReal r2)
        {
            return Area_rect(Extent_rect(r1, r2)) - Area_rect(r1);
        }

        /// <summary>
        /// Gives RectReal.Invalid only when the boxes are separated; edges that merely touch give a
        /// zero-width rectangle.
        /// </summary>
        public static RectReal Intersect_rect(RectReal r1, RectReal r2)
        {
            RectReal rect = RectReal.Empty;
            rect.Xmin = Math.Max(r1.Xmin, r2.Xmin);
            rect.Ymin = Math.Max(r1.Ymin, r2.Ymin);
            rect.Xmax = Math.Min(r1.Xmax, r2.Xmax);
            rect.Ymax = Math.Min(r1.Ymax, r2.Ymax);

            if (rect.Xmin > rect.Xmax || rect.Ymin > rect.Ymax)
                rect = RectReal.Invalid;

            return rect;
        }

        /// <summary>
        /// Inclusive test that r1 lies within r2, the same comparison as CoveredBy_rect.
        /// </summary>
        public static bool Inside_rect(RectReal r1, RectReal r2)
        {
            return r1.Xmin >= r2.Xmin && r1.Xmax <= r2.Xmax && r1.Ymin >= r2.Ymin && r1.Ymax <= r2.Ymax;
        }

        /// <summary>
        /// Bounds are inclusive, so rectangles that share only an edge or corner count as
        /// overlapping; Disjoint_rect is its exact negation.
        /// </summary>
        public static bool Overlaps_rect(RectReal r1, RectReal r2)
        {
            return r1.Xmin <= r2.Xmax && r2.Xmin <= r1.Xmax && r1.Ymin <= r2.Ymax && r2.Ymin <= r1.Ymax;
        }

        /// <summary>
        /// True when both x and both y bounds of r2 fall within r1's ranges, inclusive.
        /// </summary>
        public static bool Contains_rect(RectReal r1, RectReal r2)
        {
            return r2.Xmin >= r1.Xmin && r2.Xmin<= r1.Xmax && r2.Xmax >= r1.Xmin && r2.Xmax <= r1.Xmax &&
                   r2.Ymin >= r1.Ymin && r2.Ymin <= r1.Ymax && r2.Ymax >= r1.Ymin && r2.Ymax <= r1.Ymax;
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
            return r1.Xmin > r2.Xmax || r2.Xmin > r1.Xmax || r1.Ymin > r2.Ymax || r2.Ymin > r1.Ymax;
        }

        /// <summary>
        /// True when at least one of the four pairs of opposite edge coordinates is exactly equal.
        /// </summary>
        public static bool Meet_rect(RectReal r1, RectReal r2)
        {
            return !(r1.Xmin != r2.Xmax && r2.Xmin != r1.Xmax && r1.Ymin != r2.Ymax && r2.Ymin != r1.Ymax);
        }

        public static bool Equal_rect(RectReal r1, RectReal r2)
        {
            return r1 == r2;
        }

        /// <summary>
        /// The starting seeds are entries 0 and 1, and later pairs start i at 1, keeping the pair
        /// whose joint extent wastes the most area. The chosen seeds are moved to slots n-2 and
        /// n-1.
        /// </summary>
        public static void PickSeed(RTreeEntry[] r, Int32 n)
        {
            Int32 i, j;
            Int32 seed0 = 0, seed1 = 1;
            double worst, waste;

            RectReal rect = Extent_rect(r[0].R, r[1].R);
            worst = Area_rect(rect);
            worst -= Area_rect(r[0].R) + Area_rect(r[1].R);
            
            for (i=1; i < n-1; i++)
            {
                for (j=i+1; j < n; j++)
                {
                    waste = Area_rect(Extent_rect(r[i].R, r[j].R));
                    waste -= Area_rect(r[i].R) + Area_rect(r[j].R);

                    if (waste > worst)
                    {
                        seed0 = i;
                        seed1 = j;
                        worst = waste;
                    }
                }
            }
            SwapEntry(ref r[seed0], ref r[n-2]);
            // If seed1 sat at n-2, the first swap moved it to seed0's slot. For example, with n=5
            // and seeds 1 and 3, seed1 becomes 1 and r[1] swaps with r[4].
            if (seed1 == n-2)
                seed1 = seed0;
            SwapEntry(ref r[seed1], ref r[n-1]);
        }

        /// <summary>
        /// Among the first n entries, finds the one that needs the least area growth to join either
        /// group and moves it to r[n-1]. It returns 0 for mbr0 or 1 for mbr1; equal growth goes to
        /// group 1, and among entries the earliest minimum wins.
        /// </summary>
        public static Int32 PickNext(RTreeEntry[] r, Int32 n, RectReal mbr0, RectReal mbr1)
        {
            Int32 index = 0;
            Int32 resultN;
            double area1, area2, area;
                       
            area1 = Delta_rect(mbr0, r[0].R);
            area2 = Delta_rect(mbr1, r[0].R);

            if (area1 < area2) // add E[0].R to MBR[0]
            {
                area = area1;
                resultN = 0;
            }
            else
            {
                area = area2;
                resultN = 1;
            }

            for (Int32 i = 1; i < n; i++)
            {
                area1 = Delta_rect(mbr0, r[i].R);
                area2 = Delta_rect(mbr1, r[i].R);

                if (Math.Min(area1, area2) < area)
                {
                    index = i;
                    if (area1 < area2)
                    {
                        area = area1;
                        resultN = 0;
                    }
                    else
                    {
                        area = area2;
                        resultN = 1;
                    }
                }
            }
            SwapEntry(ref r[n-1], ref r[index]);
            return resultN;
        }

    }
}
