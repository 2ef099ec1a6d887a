/*
 * In-memory R-tree spatial index. Its nodes are RTreePage objects kept in a dictionary keyed by
 * integer page oid, and RootOid names the root. MemoryRTreeNode reads a page by oid and does the
 * per-node insert, delete and search work. It reports back through return codes: -1 for failure,
 * and 1 when the root overflowed or underflowed, after which this class adjusts Depth and RootOid.
 * Call CreateIndex before use, since the constructor leaves RootOid at -1 and adds no pages.
 * Delete gathers the entries orphaned by underflow and reinserts each at its original level.
 */
using System;
using System.Collections.Generic;

namespace SolleVik.Core
{
    public class MemoryRTree
    {
        private MemoryRTreeNode _RootNode;
        private int _RootOid;
        private int _Depth;
        private int _OidCounter = 0;
        /// <summary>
        /// Pages keyed by oid; the SortedDictionary keeps them in ascending id order.
        /// </summary>
        private SortedDictionary<int, RTreePage> _Pages = new SortedDictionary<int, RTreePage>();
        /// <summary>
        /// Node capacity and minimum fill, 56 and 20 by default.
        /// </summary>
        private int _BucketSize = 56;
        private int _LowerBound = 20;

        public int OidCounter
        {
            get { return _OidCounter; }
            set { _OidCounter = value; }
        }

        public SortedDictionary<int, RTreePage> Pages
        {
            get { return _Pages; }
        }

        public MemoryRTreeNode RootNode
        {
            get { return _RootNode; }
            set { _RootNode = value; }
        }

        public int RootOid
        {
            get { return _RootOid; }
            set { _RootOid = value; }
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

        public MemoryRTree()
        {
            RootNode = new MemoryRTreeNode(this);
            RootOid = -1;
        }

        /// <summary>
        /// Walks down from the root, each step following the entry BestEntry picks for r, until it
        /// reaches a leaf. A fresh node is used as the cursor so the shared RootNode is left
        /// untouched. BestEntry's result is read as a page oid.
        /// </summary>
        private MemoryRTreeNode ChooseLeaf(RectReal r)
        {
            MemoryRTreeNode TmpTree = new MemoryRTreeNode(this);
            TmpTree.Read(RootOid);

            while (!TmpTree.IsLeaf())
            {
                int BestIndx = TmpTree.BestEntry(r);
                TmpTree.Read(BestIndx);
            }
            return TmpTree;
        }

        /// <summary>
        /// Same descent but stops at level lev, counting down from Depth. Leaves are level 0, so
        /// lev 0 stops at a leaf and lev equal to Depth stops at the root.
        /// </summary>
        private MemoryRTreeNode ChooseNode(RectReal r, int lev)
        {
            Int32 BestIndx;
            MemoryRTreeNode TmpTree;
            int TmpDepth;

            TmpTree = new MemoryRTreeNode(this);
            TmpTree.Read(RootOid);
            TmpDepth = Depth;
            while (TmpDepth > lev)
            {
                BestIndx = TmpTree.BestEntry(r);
                TmpTree.Read(BestIndx);
                TmpDepth--;
            }
            return TmpTree;
        }

        /// <summary>
        /// Inserts an entry at a given level rather than at a leaf; Delete uses it to reinsert
        /// orphaned subtree entries.
        /// </summary>
        private int IntInsert(RectReal r, int o, int lev)
        {
            MemoryRTreeNode BTree;

            BTree = ChooseNode(r, lev);
            
            int dummy = -1;
            int rtval = BTree.Insert(r, o, ref dummy);
            BTree = null;
            if (rtval == -1)
                return -1;


            // After a root split, the old root page has gained a parent, and that parent becomes
            // the new root; e.g. depth 2 becomes 3.
            if (rtval == 1)
            {
                //
                // root overflow
                // we have to re-write the root local identifier
                //
                Depth += 1;
                RootNode.Read(RootOid);
                RootOid = RootNode.Page.Parent;
            }
            return 0;
        }

        /// <summary>
        /// Resets to an empty tree: all pages are dropped and a single empty leaf with oid 1
        /// becomes the root at depth 0.
        /// </summary>
        public void CreateIndex()
        {
            _Pages.Clear();
            RootNode = new MemoryRTreeNode(this);
            RootNode.Page.Clear();
            RootNode.Page.Parent = -1;
            RootNode.Page.IsLeaf = true;
            Depth = 0;
            _OidCounter = 1; //0 is for temp trees (bulk operations)
            Pages.Add(_OidCounter, RootNode.Page);
            RootOid = _OidCounter;
        }

        /// <summary>
        /// Returns false only when the node insert reports -1; a root split raises Depth and moves
        /// RootOid up to the new parent.
        /// </summary>
        public bool Insert(RectReal r, int o)
        {
            int dummy;

            MemoryRTreeNode BTree = ChooseLeaf(r);
            dummy = -1;
            int rtval = BTree.Insert(r, o, ref dummy);
            if (rtval == -1) return false;

            BTree = null;
            if (rtval == 1)
            {
                Depth += 1;
                RootNode.Read(RootOid);
                RootOid = RootNode.Page.Parent;
            }
            return true;
        }

        public bool Delete(RectReal r, int o)
        {
            int delLev;
            RectReal chbox;
            int chptr = -1;
            MemoryRTreeNode BTree = new MemoryRTreeNode(this);
            ObjList Ghost = new ObjList();

            BTree.Read(RootOid);
            // When (r, o) is not found, nothing is removed and the method returns false.
            if (BTree.FindLeaf(r, o) == -1) //if not found
                return false;

            int rtval = BTree.Delete(o, 0, Ghost);
            if (rtval == -1) //could`t delet it
                return false;

            // The root now holds a single entry, so its child at Entries[0] becomes the root and
            // the old root page is deleted.
            if (rtval == 1) //root underflow happened
            {
                //
                //decresed tree depth by one
                //
                Depth -= 1;
                RootNode.Read(RootOid); //get root
                RootOid = RootNode.Page.Entries[0].Child;
                RootNode.DeleteThisNode();
                RootNode.Read(RootOid); //get the new root
                //
                //     replace the root with its only children
                //
            }

            //
            // reinsert all children the deleted underflow nodes at their levels
            //
            while (!Ghost.IsEmpty())
            {
                // Entries at level 0 are data objects and take the normal leaf path. Entries at
                // higher levels are subtrees, reinserted at the same level so all leaves stay at
                // one depth.
                Ghost.FetchORL(out chptr, out chbox, out delLev);

                if (delLev == 0)
                    Insert(chbox, chptr);
                else
                    IntInsert(chbox, chptr, delLev);
            }
            return true;
        }

        /// <summary>
        /// Runs a delete and then an insert. If Delete fails, nothing changes. If Insert fails
        /// after a successful Delete, the entry is no longer in the tree.
        /// </summary>
        public bool Update(RectReal r, int o, RectReal newr)
        {
            if (!Delete(r, o))
                return false;

            return Insert(newr, o);
        }

        /// <summary>
        /// Outside and FullyOutside need the entries not overlapping the rectangle; every other
        /// relation searches by overlap.
        /// </summary>
        public static SearchType GetSearchTypeFrom(SpatialRelation relation)
        {
            switch (relation)
            {
                case SpatialRelation.Outside:
                case SpatialRelation.FullyOutside:
                    return SearchType.Complement;
                default:
                    return SearchType.Overlap;
            }
        }

        /// <summary>
        /// Results are appended to ol, which is not cleared here, and then sorted into ascending
        /// oid order. Returns whether ol ends up with anything.
        /// </summary>
        public bool Search(RectReal r, List<int> ol, bool useMinDrawLimit)
        {
            RootNode.Read(RootOid);
            RootNode.OverlapSearch(r, ol, useMinDrawLimit);
            
            //If the list is not empty, we sort it to draw 
            //the objects follow the drawing order of object list
            //which will make the objects appears on top of each other correctly.
            if(ol.Count > 0) ol.Sort();

            return ol.Count > 0;
        }

        /// <summary>
        /// Same search without the minimum-draw option and without sorting.
        /// </summary>
        public bool Search(RectReal r, List<int> ol)
        {
            RootNode.Read(RootOid);
            RootNode.OverlapSearch(r, ol);
            return ol.Count > 0;
        }

        /// <summary>
        /// Clears ol first, unlike Search.
        /// </summary>
        public void GetAllLeafNodes(IntegerList ol)
        {
            ol.Clear();
            RootNode.Read(RootOid);
            RootNode.GetAllLeafNodes(ol);
        }

        public RectReal RootExtent()
        {
            RootNode.Read(RootOid);
            return RootNode.GetNodeMbb();
        }

        /// <summary>
        /// The tree counts as empty when the root page has no filled entries.
        /// </summary>
        public bool IsEmpty()
        {
            RootNode.Read(RootOid);
            return RootNode.Page.FullEntries == 0;
        }
    }
}
