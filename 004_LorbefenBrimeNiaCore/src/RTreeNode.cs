using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// R*Tree node.
    /// </summary>
    public class RTreeNode
    {
        /// <summary>
        /// Reference to RTree.
        /// </summary>
        private RTree _RTree = null;
        /// <summary>
        /// Object Identifier of this node.
        /// </summary>
        private int _Oid;
        /// <summary>
        /// In-memory copy of the actual RTree Page being abstracted by this node.
        /// </summary>
        private RTreePage _Page = new RTreePage();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="rtree">Creating RTree</param>
        public RTreeNode(RTree rtree)
        {
            // The node starts with an empty page and no Oid; callers must Read or InsertThisNode
            // before Write or DeleteThisNode refer to a stored page.
            this._RTree = rtree;
        }

        /// <summary>
        /// The RTree holding this node.
        /// </summary>
        public RTree RTree
        {
            get { return _RTree; }
            set { _RTree = value; }
        }
        /// <summary>
        /// Object Identifier of this node.
        /// </summary>
        public int Oid
        {
            get { return _Oid; }
            set { _Oid = value; }
        }
        /// <summary>
        /// In-memory copy with actual page content.
        /// </summary>
        public RTreePage Page
        {
            get { return _Page; }
            set { _Page = value; }
        }
        /// <summary>
        /// Populate node with content specified by Object Identifier
        /// </summary>
        /// <param name="oid">Object Identifier</param>
        public void Read(int oid)
        {
            // Read tree node (page) from disk and store it locally (not really in-memory)
            _Page = _RTree.Layer.Layers.DataSource.RTreePageRead(this.RTree.Layer, oid);
            // Read replaces both page and Oid, so recursive searches reuse this one node as a
            // cursor and must re-read or restore the parent before moving to the next entry.
            _Oid = oid;
        }
        /// <summary>
        /// Save in-memory copy of node (page) to disk.
        /// </summary>
        public void Write()
        {
            // Write RTree page
            _RTree.Layer.Layers.DataSource.RTreePageUpdate(this.RTree.Layer, _Oid, _Page);
        }
        /// <summary>
        /// Save node (page) to disk as new object.
        /// </summary>
        public void InsertThisNode()
        {
            // The data source assigns the Oid; any parent entry pointing at this page can only be
            // filled in after this call.
            _Oid = _RTree.Layer.Layers.DataSource.RTreePageInsert(this.RTree.Layer, _Page);
        }
        /// <summary>
        /// Delete node (page) from disk/database.
        /// </summary>
        public void DeleteThisNode()
        {
            // Only the stored page is removed; entries in other pages that still name this Oid are
            // left to the caller.
            _RTree.Layer.Layers.DataSource.RTreePageDelete(this.RTree.Layer, _Oid);
        }
        /// <summary>
        /// For R*Tree, insert b entries so that the total area is minimized, overlap is
        /// minimized, and entries are evenly distributed between nodes.
        /// </summary>
        /// <param name="r">Entries rectangle</param>
        /// <returns>Child of the best entry</returns>
        public int BestEntry(RectReal r)
        {
            int i, best_entry;
            double best_area, best_delta, candidate_delta, candidate_area;
            // Initialize values
            best_entry = 0;
            // Entry 0 seeds the best choice, so the page must hold at least one entry or this
            // index fails.
            best_area = RTree.Area_rect(Page.Entries[0].R);
            // this delta is area of the rect needed to add in order to contain the rectangle r
            best_delta = RTree.Delta_rect(Page.Entries[0].R, r);
            for (i = 1; i < Page.FullEntries; i++)
            {
                candidate_delta = RTree.Delta_rect(Page.Entries[i].R, r);
                candidate_area = RTree.Area_rect(Page.Entries[i].R);
                // Least enlargement wins; on equal enlargement the smaller existing rectangle
                // wins. Example: deltas 4 and 4 with areas 10 and 6 pick the area 6 entry.
                if (candidate_delta < best_delta ||
                   (candidate_delta == best_delta && best_area > candidate_area))
                {
                    best_entry = i;
                    best_area = candidate_area;
                    best_delta = candidate_delta;
                }
            }
            return Page.Entries[best_entry].Child;
        }
        /// <summary>
        /// Returns 0 and leaves this node positioned on the leaf that holds o, or NO_POSITION with
        /// the node back on the page it started from.
        /// </summary>
        public int FindLeaf(RectReal r, int o)
        {
            int i, olda;
            if (Page.IsLeaf) // Leaf node
                return Locate(o) == LayerDef.NO_POSITION ? LayerDef.NO_POSITION : 0;
            else
            {
                // R*Tree never does this. The name is misleading.
                //This method is also used by Delete, in which there more than one page could contain the oid in the
                //entries' rectangle relationship.
                // Inner node, so find all children that contain this rect
                for (i = 0; i < Page.FullEntries; i++)
                    if (RTree.Contains_rect(Page.Entries[i].R, r))
                    {   // Should search this child
                        // Every child whose rectangle contains r is tried in turn, because more
                        // than one subtree may cover r; the first hit stops the search.
                        olda = Oid;
                        Read(Page.Entries[i].Child);
                        if (FindLeaf(r, o) == 0)
                            return 0; // Found
                        // Restore this page before the next entry is read, since the recursive
                        // call left the node on the child.
                        Read(olda);
                    }
                return LayerDef.NO_POSITION;
            };
        }
        /// <summary>
        /// Select all entries that contain r.
        /// </summary>
        /// <param name="r"></param>
        public void ContainsSearch(RectReal r, List<int> ol)
        {
            // Results are appended to ol; the list is not cleared, so repeated calls add
            // duplicates.
            int i, olda;
            RTreePage pnoda = null;
            if (Page.IsLeaf)
            {
                // Leaf node 
                for (i = 0; i < Page.FullEntries; i++)
                    if (RTree.Contains_rect(Page.Entries[i].R, r))
                        ol.Add(Page.Entries[i].Child);
            }
            else
            {
                // Inner node, find all children that contain this rect
                for (i = 0; i < Page.FullEntries; i++)
                {
                    if (RTree.Contains_rect(Page.Entries[i].R, r))
                    {   // This branch should be searched
                        olda = Oid;
                        pnoda = Page;
                        Read(Page.Entries[i].Child);
                        ContainsSearch(r, ol);
                        // Restoring the saved page and then re-reading it leaves the node on the
                        // parent's stored content before the loop reads the next entry.
                        Page = pnoda;
                        Oid = olda;
                        Read(olda);
                    }
                }
            };
        }

        /// <summary>
        /// A lazy iterator: the node moves from page to page as items are pulled, so the node must
        /// not be used for anything else until enumeration ends. If enumeration stops early the
        /// node is left on a child page.
        /// </summary>
        public virtual IEnumerable<int> OverlapSearch(RectReal r)
        {
            if (Page.IsLeaf)
            {
                for (int i = 0; i < Page.FullEntries; i++)
                {
                    if (RTree.Overlaps_rect(Page.Entries[i].R, r))
                    {
                        yield return Page.Entries[i].Child;
                    }
                }
            }
            else
            {
                for (int i = 0; i < Page.FullEntries; i++)
                {
                    if (RTree.Overlaps_rect(Page.Entries[i].R, r))
                    {
                        int olda = Oid;
                        Read(Page.Entries[i].Child);
                        foreach (int candidate in OverlapSearch(r))
                        {
                            yield return candidate;
                        }
                        // Only reached after the child's items are all consumed; it brings the
                        // node back so Page.Entries[i] refers to the parent again.
                        Read(olda);
                    }
                }
            }
        }

        /// <summary>
        /// Select all entries that overlap r.
        /// </summary>
        /// <param name="r"></param>
        public void OverlapSearch(RectReal r, List<int> ol)
        {
            int i;
            if (Page.IsLeaf)
            {
                // Leaf node 
                for (i = 0; i < Page.FullEntries; i++)
                {
                    if (RTree.Overlaps_rect(Page.Entries[i].R, r))
                    {
                        ol.Add(Page.Entries[i].Child);
                    }
                }
            }
            else
            {
                // Inner node, find all children that overlap this rect
                int olda;
                for (i = 0; i < Page.FullEntries; i++)
                {
                    if (RTree.Overlaps_rect(Page.Entries[i].R, r))
                    {   // This branch should be searched
                        olda = Oid;
                        Read(Page.Entries[i].Child);
                        OverlapSearch(r, ol);
                        Read(olda);
                    }
                }
            }
        }

        /// <summary>
        /// Select all entries that overlap r along with minimum visibility conditions.
        /// </summary>
        /// <param name="r"></param>
        public void OverlapSearch(RectReal r, List<int> ol, bool useMinDrawLimit)
        {
            int i;
            if (Page.IsLeaf)
            {
                // Leaf node 
                for (i = 0; i < Page.FullEntries; i++)
                {
                    // With the limit off, leaf entries are tested for overlap only; inner
                    // pages are still pruned by overlap.
                    if (useMinDrawLimit)
                    {
                        if (Globals.IsRectVisible(Page.Entries[i].R, r) && RTree.Overlaps_rect(Page.Entries[i].R, r))
                        {
                            ol.Add(Page.Entries[i].Child);
                        }
                    }
                    else if (RTree.Overlaps_rect(Page.Entries[i].R, r))
                    {
                        ol.Add(Page.Entries[i].Child);
                    }
                }
            }
            else
            {
                int olda;
                // Inner node, find all children that overlap this rect along with minimum visibility conditions
                for (i = 0; i < Page.FullEntries; i++)
                {
                    if (RTree.Overlaps_rect(Page.Entries[i].R, r))
                    {   // This branch should be searched
                        olda = Oid;
                        Read(Page.Entries[i].Child);
                        OverlapSearch(r, ol, useMinDrawLimit);
                        Read(olda);
                    }
                }
            }
        }

        /// <summary>
        /// Get minimal rectangle of node's t-enrtries.
        /// </summary>
        /// <returns>Minimal rectangle</returns>
        public RectReal GetNodeMbb()
        {
            // An empty page has no bounding box, so the invalid extension marker is returned
            // instead.
            if (Page.FullEntries == 0)
                return Globals.INVALID_EXTENSION;
            RectReal mbb = Page.Entries[0].R;
            for (int i = 1; i < Page.FullEntries; i++)
                mbb = RTree.Extent_rect(mbb, Page.Entries[i].R);
            return mbb;
        }
        /// <summary>
        /// Compute fill factor of tree
        /// </summary>
        /// <param name="nodeCount">Number of nodes within tree</param>
        /// <param name="entries">Number of entries in tree</param>
        public void FillFactor(ref int nodeCount, ref int entries)
        {
            // Only leaves are counted: nodeCount becomes the number of leaf pages and entries the
            // number of leaf entries, so their ratio gives the mean leaf fill.
            if (!Page.IsLeaf)
            {
                for (int i = 0; i < Page.FullEntries; i++)
                {
                    RTreePage pnoda = Page;
                    int olda = Oid;
                    Read(Page.Entries[i].Child);
                    FillFactor(ref nodeCount, ref entries);
                    // Putting back the saved page object avoids a second disk read of the parent.
                    Oid = olda;
                    Page = pnoda;
                }
            }
            if (Page.IsLeaf)
            {
                entries += Page.FullEntries;
                nodeCount++;
            }
        }
        /// <summary>
        /// Output all areas of all leaf nodes in this (sub)tree
        /// </summary>
        /// <param name="Compare">Comparison operator</param>
        /// <param name="Area1">First area bound</param>
        /// <param name="Area2">Second area bound (for BT)</param>
        /// <param name="ol">Output list of children</param>
        public void FindArea(CompareOperator Compare, double Area1, double Area2, List<int> ol)
        {
            double area;
            bool include;
            if (Page.IsLeaf)
            {
                for (int i = 0; i < Page.FullEntries; i++)
                {
                    area = RTree.Area_rect(Page.Entries[i].R);
                    switch (Compare)
                    {
                        // BT is inclusive at both ends; Area2 is used only here.
                        case CompareOperator.BT: include = area >= Area1 && area <= Area2; break;
                        case CompareOperator.EQ: include = area == Area1; break;
                        case CompareOperator.GT: include = area > Area1; break;
                        case CompareOperator.GE: include = area >= Area1; break;
                        case CompareOperator.LT: include = area < Area1; break;
                        case CompareOperator.LE: include = area <= Area1; break;
                        default: include = false; break;
                    }
                    if (include)
                        ol.Add(Page.Entries[i].Child);
                }
            }
            else
            {
                for (int i = 0; i < Page.FullEntries; i++)
                {
                    area = RTree.Area_rect(Page.Entries[i].R);
                    // A parent's rectangle covers its children, so a branch smaller than Area1
                    // cannot hold a large enough leaf entry; LT and LE search every branch.
                    if (area >= Area1 || Compare == CompareOperator.LT || Compare == CompareOperator.LE)
                    {   // This branch should be searched
                        int oldoid = Oid;
                        RTreePage oldpage = Page;
                        Read(Page.Entries[i].Child);
                        FindArea(Compare, Area1, Area2, ol);
                        Oid = oldoid;
                        Page = oldpage;
                    }
                }
            }
        }
        /// <summary>
        /// Output all leaf nodes  in tree
        /// </summary>
        /// <param name="ol">Output list of children</param>
        public void GetAllLeafNodes(List<int> ol)
        {
            if (Page.IsLeaf)
            {
                for (int i = 0; i < Page.FullEntries; i++)
                    ol.Add(Page.Entries[i].Child);
            }
            else
            {
                for (int i = 0; i < Page.FullEntries; i++)
                {   // This branch should be searched
                    int oldoid = Oid;
                    Read(Page.Entries[i].Child);
                    GetAllLeafNodes(ol);
                    // Re-read the parent so the next entry index refers to this page and not to
                    // the child.
                    Read(oldoid);
                }
            }
        }
        /// <summary>
        /// Is this node a leaf?
        /// </summary>
        /// <returns>True if node is a leaf</returns>
        public bool IsLeaf()
        {
            return Page.IsLeaf;
        }
        /// <summary>
        /// Is this node the root?
        /// </summary>
        /// <returns>True if node is tree's root</returns>
        public bool IsRoot()
        {
            // The root is marked by a parent of ROOT rather than by its Oid.
            return Page.Parent == RTreePage.ROOT;
        }

        /// <summary>
        /// Deletes an entry with oid and specified bounding rectangle.
        /// </summary>
        /// <param name="oid">Object to be removed</param>
        /// <param name="level">Level of this node.</param>
        /// <param name="rl">List of entries that could not be deleted immediately after this deletion.</param>
        /// <returns>Returns 1 if the root was replaced by its only child, 0 otherwise.</returns>
        public int Delete(int oid, int level, ObjList rl)
        {
            int index;
            RTreeNode node, par;
            int tmp_offset;
            // Initializing variables.
            RTreeNode parent = new RTreeNode(_RTree);
            int return_value = 0;
            // The entry must be in this page; if it is missing the tree is treated as damaged and
            // the delete aborts.
            index = Locate(oid);
            if (index == LayerDef.NO_POSITION)
            {
                throw new InvalidDataException("Unrecoverable error! Aborting.");
            }
            // In an inner page the removed entry points to a child page that is being dropped, so
            // that page is deleted from storage as well.
            if (!Page.IsLeaf)
            {
                node = new RTreeNode(_RTree);
                node.Read(Page.Entries[index].Child);
                node.DeleteThisNode();
            }
            // The last entry is moved into the hole, so entry order is not kept. Deleting the only
            // entry leaves FullEntries at 0 and copies the slot onto itself.
            Page.FullEntries--;
            // Copy last entry or compact array.
            // Entry of inner node doesn't need to have area computed since node will be deleted anyway.
            Page.Entries[index] = Page.Entries[Page.FullEntries];
            Write();
            // Fewer than 20 entries counts as underfull here; the page is dissolved and its
            // remaining entries are queued in rl with their level for reinsertion.
            if (Page.FullEntries < 20)
            {	// This node needs recalculation. Delete node from tree if under minimum.
                if (IsRoot())
                {   // If I am the root there are 2 possibilities:
                    //  a) This node has only a single child left and this child becomes new root while this node is deleted.
                    //  b) Otherwise just return.
                    if (Page.FullEntries == 1)
                    {
                        // A root inner page left with one child makes that child the root; the
                        // return value 1 tells the caller the root changed.
                        if (!(Page.IsLeaf))
                        {
                            tmp_offset = Page.Entries[0].Child;
                            par = new RTreeNode(_RTree);
                            par.Read(tmp_offset);
                            par.Page.Parent = RTreePage.ROOT;
                            par.Write();
                            return 1;
                        }
                        return 0;
                    }
                    return 0;
                }
                for (index = 0; index < Page.FullEntries; index++)
                    rl.Insertl(Page.Entries[index].Child, Page.Entries[index].R, level);
                parent.Read(Page.Parent);
                // The underfull page is then removed from its parent in the same way, one level
                // up, which may cascade up to the root.
                return_value = parent.Delete(Oid, level + 1, rl);
            }
            else Compact();
            return return_value;
        }

        /// <summary>
        /// Inserts a new entry rectangle. Calls InsertR entry method if node is non-full, SplitR this node if node is full.
        /// To adapt tree, expand nodes if internal node, add to list if leaf node.
        /// </summary>
        /// <param name="r">Entry's rectangle</param>
        /// <param name="o">Descendant or object ID</param>
        /// <param name="newo">Node offset</param>
        /// <returns>-1 on Error, 0 on Success, 1 on Success and New Node Created</returns>
        public int Insert(RectReal r, int o, ref int newo)
        {	// The algorithm here follows Guttman's and my algorithm.
            int k, q;
            int r1_index, r2_index;
            int r1_count, r2_count;
            int return_value, new_node;
            RTreeNode tmp_node, par, parent_node;
            // One slot larger than a page, so the full page plus the new entry can be split
            // together.
            RTreeEntry[] tmp_r = new RTreeEntry[RTreePage.MaxEntries + 1];
            RectReal new_r1, new_r2;
            new_node = 0;
            return_value = 0;
            if (Page.FullEntries < RTreePage.MaxEntries)
            {	/* Simply add the rectangle. */
                // node is non-full and thus doesn't have to be split
                Page.Entries[Page.FullEntries].R = r;
                Page.Entries[Page.FullEntries].Child = o;
                Page.FullEntries++;
                Write();
                // A child page added to an inner page must point back to it, or later Locate calls
                // from that child fail.
                if (!Page.IsLeaf)
                {	// In Guttman's source: (child_access(insert_node))->father_node = node_number;
                    tmp_node = new RTreeNode(_RTree);
                    tmp_node.Read(Page.Entries[Page.FullEntries - 1].Child);
                    tmp_node.Page.Parent = Oid;
                    tmp_node.Write();
                }
                {
                    // Propagate walks up by re-reading this node, so the Oid is saved and the page
                    // reloaded afterwards.
                    int tmpOid = Oid;
                    Propagate(Page.FullEntries - 1);
                    Read(tmpOid);
                }
                return 0;
            }
            else
            {	// If this node is the root, have to make new root
                // Splitting the root first creates a new root above it holding this page as its
                // only child; the result 1 reports that the root changed.
                if (IsRoot())
                {	/* Create new root. */
                    par = new RTreeNode(_RTree);
                    par.Page.Parent = RTreePage.ROOT;   // Root has number -1 as father node.
                    par.Page.IsLeaf = false;			// Surely has children.
                    par.Page.FullEntries = 1;           // Only child is me.
                    par.Page.Entries[0].Child = Oid;
                    par.InsertThisNode();               // Save to give id
                    Page.Parent = par.Oid;		        // Now I have a father node so update information.
                    return_value = 1;           // I had to split a child of root, so I return 1
                }
                /* Copy the node so it can be split. */
                tmp_node = new RTreeNode(_RTree);
                parent_node = new RTreeNode(_RTree);
                tmp_node.Page.IsLeaf = Page.IsLeaf;        // Copy if node is leaf or non-leaf node!
                tmp_node.Page.FullEntries = 0;
                tmp_node.Page.Parent = Page.Parent;        // Copy that parent node is the same as this one's!
                // The sibling is stored empty at first to get an Oid, which the parent needs for
                // its new entry.
                tmp_node.InsertThisNode();
                newo = tmp_node.Oid;
                // Get father and update covering rectangle of this node and add a new entry, corresponding to the new node n2->Oid. 
                parent_node.Read(Page.Parent);
                k = parent_node.Locate(Oid);		// Find Child entry in father node.
                if (k == LayerDef.NO_POSITION) throw new InvalidDataException("Insert");
                /* Set covering rectangle to null because father is group of two new nodes. */
                parent_node.Page.Entries[k].R = RTree.NULL_RECT;
                parent_node.Write();
                int newoTmp = LayerDef.NO_POSITION;
                // Adding the sibling can split the parent as well; newoTmp then names the parent's
                // new sibling.
                int tmpRet = parent_node.Insert(RTree.NULL_RECT, tmp_node.Oid, ref newoTmp);
                if (tmpRet == -1)
                    return -1;
                if (newoTmp >= 0)
                {
                    // If the parent split moved this page or the sibling into the new parent page,
                    // their parent links are redirected to it.
                    if (parent_node.Locate(Oid) == LayerDef.NO_POSITION)
                    {
                        this.Page.Parent = newoTmp;
                        this.Write();
                    }

                    if (parent_node.Locate(tmp_node.Oid) == LayerDef.NO_POSITION)
                    {
                        tmp_node.Page.Parent = newoTmp;
                        tmp_node.Write();
                    }
                }
                if (tmpRet == 1)
                    return_value = tmpRet;

                /* Divide entries into (node) and (*new_node). */
                Page.Entries.CopyTo(tmp_r, 0);
                tmp_r[RTreePage.MaxEntries].R = r;
                tmp_r[RTreePage.MaxEntries].Child = o;
                // The page is emptied and refilled below by recursive Insert calls, which also
                // update the parent rectangles.
                Page.FullEntries = 0;
                // PickSeed is expected to place the two seed entries in the last two slots, which
                // become the first entries of each half.
                RTree.PickSeed((RTreeEntry[])tmp_r, RTreePage.MaxEntries + 1);
                r1_index = RTreePage.MaxEntries - 1;
                r2_index = RTreePage.MaxEntries;
                new_r1 = tmp_r[r1_index].R;
                new_r2 = tmp_r[r2_index].R;
                // Re-insert both new entries, should never give a SPLIT error!
                tmpRet = Insert(new_r1, tmp_r[r1_index].Child, ref newoTmp);
                if (tmpRet == 1)
                    return_value = tmpRet;
                tmpRet = tmp_node.Insert(new_r2, tmp_r[r2_index].Child, ref newoTmp);
                if (tmpRet == 1)
                    return_value = tmpRet;

                /* Insert each rectangle of array tmp_r into one of the new nodes.
                 * This is where the R*-Tree algorithm differs most from Guttman's.
                 * Choose group that needs least area enlargement to be inserted into.
                 */
                r1_count = 0;
                r2_count = 0;
                // Once a half holds MaxEntries/2 entries the rest go to the other half, so neither
                // half can overflow while reinsertion runs.
                for (q = RTreePage.MaxEntries - 2; q >= 0; q--)
                {	// Leaf node equal as inner node since connecting to father, treat different!
                    /* Decide which group to insertR. */
                    if (r1_count == RTreePage.MaxEntries / 2)
                        new_node = 1;
                    else if (r2_count == RTreePage.MaxEntries / 2)
                        new_node = 0;
                    else
                        new_node = RTree.PickNext((RTreeEntry[])tmp_r, q + 1, new_r1, new_r2);
                    if (new_node != 0)
                    {
                        tmpRet = tmp_node.Insert(tmp_r[q].R, tmp_r[q].Child, ref newoTmp);
                        if (tmpRet == 1)
                            return_value = tmpRet;
                        new_r2 = RTree.Extent_rect(new_r2, tmp_r[q].R);
                        r2_count++;
                    }
                    else
                    {
                        tmpRet = Insert(tmp_r[q].R, tmp_r[q].Child, ref newoTmp);
                        if (tmpRet == 1)
                            return_value = tmpRet;
                        new_r1 = RTree.Extent_rect(new_r1, tmp_r[q].R);
                        r1_count++;
                    }
                }	// End of insertR array entries.
                return return_value;
            }	// End of insert rectangle
        }	// End of method

        /// <summary>
        /// Get index of entry containing link to specified object
        /// </summary>
        /// <param name="oid">Object being sought</param>
        /// <returns>Index of entry containing link or NO_POSITION if not found</returns>
        public int Locate(int oid)
        {
            for (int i = 0; i < Page.FullEntries; i++)
                if (Page.Entries[i].Child == oid)
                    return i;
            return LayerDef.NO_POSITION;
        }
        /// <summary>
        /// Recompute coverage rectangle from the entries and
        /// put values in father node. Call compact on father node as well. So on...
        /// </summary>
        public void Compact()
        {
            // The walk stops at the root, whose rectangle is kept by no other page.
            if (IsRoot())
                return; /* Its the node itself. */
            int thisoid = Oid;
            int par = Page.Parent;
            // Entry 0 is read without a count check, so the page must not be empty.
            RectReal mbb = Page.Entries[0].R;
            for (int i = 1; i < Page.FullEntries; i++)
                mbb = RTree.Extent_rect(mbb, Page.Entries[i].R);
            // The node itself moves up to the parent and stays there, so after Compact it no
            // longer holds the page it started on.
            Read(par);
            int index = Locate(thisoid);
            if (index == LayerDef.NO_POSITION)
            {
                throw new InvalidDataException("Compact");
            }
            Page.Entries[index].R = mbb;
            Write();
            Compact();
        }
        /// <summary>
        /// Propagate values of entry n to father node, then call propagate with father node.
        /// </summary>
        /// <param name="n">Index into entries</param>
        public void Propagate(int n)
        {
            if (IsRoot())
                return; /* Its the node itself. */
            int thisoid = Oid;
            int par = Page.Parent;
            RectReal mbb = Page.Entries[n].R;
            Read(par);
            int index = Locate(thisoid);
            if (index == LayerDef.NO_POSITION)
            {
                throw new InvalidDataException("propagate");
            }
            // Only grows the parent rectangle to include the new entry; shrinking after a delete
            // is done by Compact.
            Page.Entries[index].R = RTree.Extent_rect(Page.Entries[index].R, mbb);
            Write();
            Propagate(index);
        }
    }

}
