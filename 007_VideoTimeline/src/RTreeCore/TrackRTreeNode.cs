using System;
using System.Collections.Generic;
using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.RTreeCore
{
	/// <summary>
	/// Description of RTreeNode.
	/// </summary>
	public class TrackRTreeNode
	{
		// Max entries of a page
		private const int MAXCAP = 56;

		// Parent tree
		private TrackRTree _RTree;

		// Table PrimeKey
		private int _Oid;

		// Page, Member of RTree
		private RTreePage _Page = new RTreePage();
		
		//Constructor
		public TrackRTreeNode(TrackRTree rtree)
		{
			_RTree = rtree;
		}

		public TrackRTree RTree
		{
			get
			{
				return _RTree;
			}
			set
			{
				_RTree = value;
			}
		}
		
		public int	Oid
		{
			get
			{
				return _Oid;
			}
			set
			{
				_Oid = value;
			}
		}

		public RTreePage Page
		{
			get
			{
				return _Page;
			}
			set
			{
				_Page = value;
			}
		}

		/// <summary>
		/// Read the node from db
		/// </summary>
		/// <param name="oid">Row Id</param>	

		public void ReadFromDb(int oid)
		{
			_Page = _RTree.Track.RTreePageRead(oid);
			_Oid = oid;
		}

		/// <summary>
		/// Save the node to db
		/// </summary>

		public void UpdateToDb()
		{
			_RTree.Track.RTreePageUpdate(this._Oid, this._Page);
		}

		/// <summary>
		/// Insert the node to db
		/// </summary>
		public void InsertToDb()
		{
			this._Oid = _RTree.Track.RTreePageInsert(_Page);
		}

		public void DeleteFromDb()
		{
			_RTree.Track.RTreePageDelete(_Oid);
		}

		/// <summary>
		/// Page and point to the best entry of the node
		/// </summary>
		/// <param name="r">Request rectangle</param>
		/// <returns>Best leaf entry</returns>
		public int BestEntry(RectReal r)
		{
			// Chooses the entry needing the least enlargement to cover r and breaks ties by the
			// smaller current area. The node must hold at least one entry.
			int Best = 0;
			double minArea;
			double minDelta;

			minArea = TrackRTree.Area_rect(this.Page.Entries[0].R);
			minDelta = TrackRTree.Delta_rect(this.Page.Entries[0].R, r);

			for (int i = 1; i < this.Page.FullEntries; i++)
			{
				double Delta = TrackRTree.Delta_rect(this.Page.Entries[i].R, r);

				if (Delta < minDelta || (Delta == minDelta && minArea > TrackRTree.Area_rect(this.Page.Entries[i].R)))
				{
					Best = i;
                    minArea = TrackRTree.Area_rect(this.Page.Entries[i].R);
					minDelta = Delta;					
				}
			}

			return (this.Page.Entries[Best].Child);
		}

		/// <summary>
		/// Exact match search. Locates the leaf hold the entry request.
		/// </summary>
		/// <param name="r">Request entry</param>
		/// <param name="o">Primary Key</param>
		/// <returns>0 when found</returns>
		public int FindLeaf(RectReal r, int o)
		{
			if (this.Page.IsLeaf)
			{
				return (this.Locate(o) == -1 ? -1 : 0);
			}
			else
			{
				for (int i = 0; i < this.Page.FullEntries; i++)
				{
					if (TrackRTree.Contains_rect(this.Page.Entries[i].R, r))
					{
						// The recursion reloads this same object with child pages, so the node's
						// own page is read back before the scan goes on.
						int Oid = this.Oid;
						this.ReadFromDb(this.Page.Entries[i].Child);

						if (this.FindLeaf(r, o) == 0)
							return (0);

						this.ReadFromDb(Oid);
					}
				}
			}

			return (-1);
		}

		/// <summary>
		/// Contains search.
		/// </summary>
		/// <param name="r">Request entry</param>
		/// <param name="ol">Output list. The list holds the primary keys of the
		/// response objects</param>
		public void ContainsSearch(RectReal r, List<int> ol)
		{
            if (this.Page.IsLeaf)
            {
                for (int i = 0; i < this.Page.FullEntries; i++)
                    if (TrackRTree.Contains_rect(this.Page.Entries[i].R, r))
                        ol.Add(this.Page.Entries[i].Child);
            }
            else
            {
                for (int i = 0; i < this.Page.FullEntries; i++)
                {
                    if (TrackRTree.Contains_rect(this.Page.Entries[i].R, r))
                    {
                        int Oid = this.Oid;
                        RTreePage tmpPage = this.Page;

                        this.ReadFromDb(this.Page.Entries[i].Child);
                        this.ContainsSearch(r, ol);

                        this.Page = tmpPage;
                        this.Oid = Oid;

                        this.ReadFromDb(Oid);
                    }
                }
            }
		}

        /// <summary>
        /// Overlap search.
        /// </summary>
        /// <param name="r">Request entry</param>
        /// <returns>The primary keys of the response objects</returns>
        public IEnumerable<int> OverlapSearch(RectReal r)
        {
            // This is a lazy iterator: the node's page is swapped while a caller enumerates, and
            // it is restored after each child subtree is consumed or the enumeration is disposed.
            if (this.Page.IsLeaf)
            {
                for (int i = 0; i < this.Page.FullEntries; i++)
                {
                    if (TrackRTree.Overlaps_rect(this.Page.Entries[i].R, r))
                        yield return this.Page.Entries[i].Child;
                }
            }
            else
            {
                for (int i = 0; i < this.Page.FullEntries; i++)
                {
                    if (TrackRTree.Overlaps_rect(this.Page.Entries[i].R, r))
                    {
                        int Oid = this.Oid;

                        this.ReadFromDb(this.Page.Entries[i].Child);
                        try
                        {
                            foreach (var a in this.OverlapSearch(r))
                            {
                                yield return a;
                            }
                        }
                        finally
                        {
                            this.ReadFromDb(Oid);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Overlap search.
		/// </summary>
		/// <param name="r">Request entry</param>
		/// <param name="ol">Output list. The list holds the primary keys of the
		/// response objects</param>
		public void OverlapSearch(RectReal r, List<int> ol)
		{
			if (this.Page.IsLeaf)
			{
				for (int i = 0; i < this.Page.FullEntries; i++)
				{
					if (TrackRTree.Overlaps_rect(this.Page.Entries[i].R, r))
					{
						ol.Add(this.Page.Entries[i].Child);
					}
				}
			}
			else
			{
				for (int i = 0; i < this.Page.FullEntries; i++)
				{
					if (TrackRTree.Overlaps_rect(this.Page.Entries[i].R, r))
					{
						int Oid = this.Oid;

						this.ReadFromDb(this.Page.Entries[i].Child);
						this.OverlapSearch(r, ol);

						this.ReadFromDb(Oid);
					}
				}
			}
		}

		/// <summary>
		/// Overlap search.
		/// </summary>
		/// <param name="r">Request entry</param>
		/// <param name="ol">Output list. The list holds the primary keys of the
		/// response objects</param>
        /// <param name="useMinDrawLimit">To check min max draw precs. Select On/Off</param>
        public void OverlapSearch(RectReal r, List<int> ol, bool useMinDrawLimit)
        {
            if (this.Page.IsLeaf)
            {
                for (int i = 0; i < this.Page.FullEntries; i++)
                {
                    // With useMinDrawLimit set, a leaf entry must also pass Globals.IsRectVisible,
                    // not just overlap r.
                    if (useMinDrawLimit)
                    {
                        if (Globals.IsRectVisible(this.Page.Entries[i].R, r) &&
                            TrackRTree.Overlaps_rect(this.Page.Entries[i].R, r))
                        {
                            ol.Add(this.Page.Entries[i].Child);
                        }
                    }
                    else
                    {
                        if (TrackRTree.Overlaps_rect(this.Page.Entries[i].R, r))
                        {
                            ol.Add(this.Page.Entries[i].Child);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < this.Page.FullEntries; i++)
                {
                    if (TrackRTree.Overlaps_rect(this.Page.Entries[i].R, r))
                    {
                        int Oid = this.Oid;

                        this.ReadFromDb(this.Page.Entries[i].Child);
                        this.OverlapSearch(r, ol, useMinDrawLimit);

                        this.ReadFromDb(Oid);
                    }
                }
            }            
        }

		/// <summary>
		/// Calculate the Mbr of the node
		/// </summary>
		/// <returns>The node's Mbr</returns>
		public RectReal GetNodeMbb()
		{
			// An empty node has no extent, so the INVALID_EXTENSION marker is returned instead of
			// reading Entries[0].
			if (this.Page.FullEntries == 0)
			{
				return Globals.INVALID_EXTENSION;
			}

			RectReal nodeRect = this.Page.Entries[0].R;

			for (int i = 1; i < this.Page.FullEntries; i++)
				nodeRect = TrackRTree.Extent_rect(nodeRect, this.Page.Entries[i].R);

			return nodeRect;
		}

		/// <summary>
		/// Calculate the fill factor of the tree
		/// </summary>
		/// <param name="nodeCount">Set to zero before calling for the first time</param>
		/// <param name="entries">Set to zero before calling for the first time</param>
		public void FillFactor(ref int nodeCount, ref int entries)
		{
			if (!this.Page.IsLeaf)
			{
				for (int i = 0; i < this.Page.FullEntries; i++)
				{
					RTreePage tmpPage = this.Page;
					int Oid = this.Oid;
					this.ReadFromDb(this.Page.Entries[i].Child);

					this.FillFactor(ref nodeCount, ref entries);

					this.Oid = Oid;
					this.Page = tmpPage;
				}
			}

			// Only leaves are counted. nodeCount is the number of leaves and entries is the number
			// of items, so entries / nodeCount gives the mean leaf fill.
			if (this.Page.IsLeaf)
			{
				entries += this.Page.FullEntries;
				nodeCount++;
			}
		}

		/// <summary>
		/// Find all the objects that have area Operater
		/// </summary>
		/// <param name="Compare">The logical Operater</param>
		/// <param name="Area1">Area1</param>
		/// <param name="Area2">Area2. Used only when BETWEEN is the Operater</param>
		/// <param name="ol">The output list</param>
		public void FindArea(CompareOperator Compare, double Area1, double Area2, List<int> ol)
		{
			double area = 0;
            bool addToResponse;

			if (this.Page.IsLeaf)
			{
				for (int i = 0; i < this.Page.FullEntries; i++)
				{
					area = TrackRTree.Area_rect(this.Page.Entries[i].R);
					switch (Compare)
					{

						// BETWEEN is inclusive at both ends.
						case CompareOperator.BETWEEN:
							addToResponse = (area >= Area1 && area <= Area2);
							break;
						case CompareOperator.EQUAL:
							addToResponse = (area == Area1);
							break;
                        case CompareOperator.HIGHER:
                            addToResponse = (area > Area1);
                            break;
                        case CompareOperator.HIGHER_OR_EQUAL:
                            addToResponse = (area >= Area1);
                            break;
                        case CompareOperator.LOWER:
                            addToResponse = (area < Area1);
                            break;
                        case CompareOperator.LOWER_OR_EQUAL:
                            addToResponse = (area <= Area1);
                            break;
                        default:
                            addToResponse = false;
                            break;
					}

					if (addToResponse)					
						ol.Add(this.Page.Entries[i].Child);
				}
			}
			else
			{
				for (int i = 0; i < this.Page.FullEntries; i++)
				{
					area = TrackRTree.Area_rect(this.Page.Entries[i].R);
					// Subtrees whose box area is below Area1 are not visited, except for the
					// lower-than operators.
					if (area >= Area1 || Compare == CompareOperator.LOWER || Compare == CompareOperator.LOWER_OR_EQUAL)
					{
						int Oid = this.Oid;
						RTreePage tmpPage = this.Page;

						this.ReadFromDb(this.Page.Entries[i].Child);
						this.FindArea(Compare, Area1, Area2, ol);

						this.Oid = Oid;
						this.Page = tmpPage;
					}
				}
			}
		}

		/// <summary>
		/// Find All leaf nodes
		/// </summary>
		/// <param name="ol">list of leaf node Oids</param>
		public void GetAllLeafNodes(List<int> ol)
		{
			if (this.Page.IsLeaf)
			{
				for (int i = 0; i < this.Page.FullEntries; i++)
					ol.Add(this.Page.Entries[i].Child);
			}
			else
			{
				for (int i = 0; i < this.Page.FullEntries; i++)
				{
					int Oid = this.Oid;

					this.ReadFromDb(this.Page.Entries[i].Child);
					this.GetAllLeafNodes(ol);

					this.ReadFromDb(Oid);
				}
			}
		}

		public bool IsLeaf()
		{
			return (this.Page.IsLeaf);
		}

		public bool IsRoot()
		{
			return (this.Page.Parent == -1);
		}

		public int Delete(int oid, int level, ObjList rl)
		{
			TrackRTreeNode tmpNode = new TrackRTreeNode(_RTree);
			int			result = 0;
			int			i = 0;
			int			n = this.Locate(oid);

			if (n == -1)
				throw new InvalidDataException("Unrecoverable error! Aborting.");

			if (!this.Page.IsLeaf)
			{
				TrackRTreeNode tmp = new TrackRTreeNode(_RTree);
				tmp.ReadFromDb(this.Page.Entries[n].Child);
				tmp.DeleteFromDb();
			}

			// The removed slot is filled with the last entry, so entry order is not kept.
			this.Page.FullEntries--;
			this.Page.Entries[n] = this.Page.Entries[this.Page.FullEntries];
			this.UpdateToDb();

			// A node with fewer than 20 entries is treated as underfull.
			if (this.Page.FullEntries < 20)
			{
				// The root is never dissolved. It is only replaced when it is a non-leaf with a
				// single child.
				if (this.IsRoot())	/* root reject will */
				{
					if (this.Page.FullEntries == 1) /* decrease treeheight */
					{
						if (!this.Page.IsLeaf)
						{
							// The only child becomes the new root by clearing its Parent; the
							// return value of 1 reports that the tree got lower.
							int Oid = this.Page.Entries[0].Child;
							TrackRTreeNode tmp = new TrackRTreeNode(_RTree);
							tmp.ReadFromDb(Oid);
							tmp.Page.Parent = -1;
							tmp.UpdateToDb();
							return (1);
						}
					}

					return (0);
				}

				// The remaining entries of the underfull node are queued in rl with their level
				// for reinsertion. The node is then removed from its parent, whose Delete also
				// deletes this page from storage.
				for(i=0; i<this.Page.FullEntries; i++) 
					rl.Insertl(this.Page.Entries[i].Child, this.Page.Entries[i].R, level);

				tmpNode.ReadFromDb(this.Page.Parent);
				result = tmpNode.Delete(this.Oid, level + 1, rl);
			}
			else
			{
				// Enough entries remain, so only the bounding boxes up to the root are tightened.
				this.Compact();
			}

			return (result);
		}

		/// <summary>
		/// Insert an entry to the node
		/// </summary>
		/// <param name="r">Entry's rectangle</param>
		/// <param name="o">Row Id of the entry
		/// or a the node OID when non-leaf</param>
		/// <param name="newo">Oid of the node created by a split</param>
		/// <returns>-1 on failure, 1 if there is a new root, 0 ok</returns>
		public int Insert(RectReal r, int o, ref int newo)
		{
			int				i,j;			// Local variables
			int				Oid;
			int				treeHeight = 0;
			int				result;
			TrackRTreeNode	Node, newNode, parent;
			RTreeEntry[]	arr = new RTreeEntry[MAXCAP+1];
			int				n;
			int				gcount, scount, divider;
			RectReal		parentR;		// parent's extent
			RectReal		curR;			// current extent

			n =0;
			scount = 0;
			gcount = 0;

			// There is room, so the entry is appended at FullEntries and no split is needed.
			if (this.Page.FullEntries < MAXCAP)
			{
				this.Page.Entries[this.Page.FullEntries].R = r;
				this.Page.Entries[this.Page.FullEntries].Child = o;
				this.Page.FullEntries++;
				this.UpdateToDb();

				if (!this.Page.IsLeaf)
				{
					Node = new TrackRTreeNode(_RTree);
					Node.ReadFromDb(this.Page.Entries[this.Page.FullEntries-1].Child);
					Node.Page.Parent = this.Oid;
					Node.UpdateToDb();
				}

				Oid = this.Oid;
				// Propagate walks this same object up to the root, reloading ancestor pages into
				// it, so this node is read back afterwards.
				this.Propagate(this.Page.FullEntries-1);
				this.ReadFromDb(Oid);

				return (0);
			}
			else
			{
				// Splitting the root first creates a new root with one entry pointing at this
				// node, so the parent read below exists; the tree grows by one level.
				if (this.IsRoot())
				{
					newNode = new TrackRTreeNode(_RTree);
                    newNode.Page.Parent = -1;
                    newNode.Page.IsLeaf = false;
					newNode.Page.FullEntries = 1;
					newNode.Page.Entries[0].Child = this.Oid;
					newNode.InsertToDb();
					this.Page.Parent = newNode.Oid;
					treeHeight = 1;
				}

				Node = new TrackRTreeNode(_RTree);
				parent = new TrackRTreeNode(_RTree);
				
				Node.Page.IsLeaf = this.Page.IsLeaf;
				Node.Page.FullEntries = 0;
				Node.Page.Parent = this.Page.Parent;
				Node.InsertToDb();
				newo = Node.Oid;

				parent.ReadFromDb(this.Page.Parent);

                //Find node child index
				n = parent.Locate(this.Oid);

				if (n == -1)
					throw new InvalidDataException("Insert");

				// The parent's box for this node is reset to NULL_RECT so the reinserts below
				// rebuild it from the entries actually kept, through Propagate, instead of only
				// growing the old box.
				parent.Page.Entries[n].R = TrackRTree.NULL_RECT;
				parent.UpdateToDb();

				Oid = -1;
				// The new sibling is added to the parent, which may split in turn; a split returns
				// the new parent page's oid in Oid.
				result = parent.Insert(TrackRTree.NULL_RECT, Node.Oid, ref Oid);

				if (result == -1)
					return (-1);

				// After a parent split, this node or its sibling may now sit in the new parent
				// page, so each Parent pointer is moved there when the old parent no longer holds
				// it.
				if (Oid >= 0)
				{
					if (parent.Locate(this.Oid) == -1)
					{
						this.Page.Parent = Oid;
						this.UpdateToDb();
					}

					if (parent.Locate(Node.Oid) == -1)
					{
						Node.Page.Parent = Oid;
						Node.UpdateToDb();
					}
				}

				if (result == 1)
					treeHeight = result;

				// arr holds the MAXCAP full entries plus the incoming one: 56 + 1 = 57.
				this.Page.Entries.CopyTo(arr, 0);
				arr[MAXCAP].R = r;
				arr[MAXCAP].Child = o;

				// This node is emptied and refilled through Insert, so every reinsert also updates
				// the parent boxes.
				this.Page.FullEntries = 0;

				// After PickSeed, the two seeds are expected in the last two slots, arr[55] and
				// arr[56]; one starts this node and the other starts the sibling.
				TrackRTree.PickSeed(arr, MAXCAP+1);

				n = MAXCAP-1;
				// divider = 57 >> 1 = 28. Once either group has taken 28 of the remaining entries,
				// all later ones go to the other group.
				divider = ((MAXCAP+1) >> 1);

				parentR = arr[n].R;
				curR = arr[n+1].R;

				result = this.Insert(parentR, arr[n].Child, ref Oid);

				if (result == 1) 
					treeHeight = result;

				result = Node.Insert(curR, arr[n+1].Child, ref Oid);

				if (result == 1) 
					treeHeight = result;

				// Walks arr[54] down to arr[0], placing each remaining entry. curR and parentR
				// track each group's extent for PickNext.
				for(j=MAXCAP-1; j>0; j--)
				{
					if (scount == divider)
						i = 1;
					else if (gcount == divider)
						i = 0;
					else 
					{
						i = TrackRTree.PickNext(arr, j, parentR, curR);
					}

					if (i != 0) 
					{
						result = Node.Insert(arr[j-1].R, arr[j-1].Child, ref Oid);
						if (result == 1) 
							treeHeight = result;

						curR = TrackRTree.Extent_rect(curR, arr[j-1].R);
						gcount++;
					}
					else
					{
						result = this.Insert(arr[j-1].R, arr[j-1].Child, ref Oid);
						if (result == 1)
							treeHeight = result;

						parentR = TrackRTree.Extent_rect(parentR, arr[j-1].R);
						scount++;
					}
				}

				// 1 when any split along the way created a new root, otherwise 0.
				return (treeHeight);
			}
		}

		public int Locate(int oid)
		{
			// Linear scan of the live entries; -1 means this node does not hold oid.
			for(int i=0; i<this.Page.FullEntries; i++)
				if (this.Page.Entries[i].Child == oid)
					return (i);

			return (-1);
		}

		/// <summary>
		/// Recalculates the tree MBR
		/// </summary>
		public void Compact()
		{
			// Stops at the root, which has no parent entry to update.
			if (this.IsRoot())
				return;

			int Oid = this.Oid;
			int parentOid = this.Page.Parent;
			// The box is recomputed from all the entries, so it can shrink as well as grow. This
			// needs at least one entry.
			RectReal r = this.Page.Entries[0].R;

			for(int i=1; i<this.Page.FullEntries; i++)
				r = TrackRTree.Extent_rect(r, this.Page.Entries[i].R);

			this.ReadFromDb(parentOid);

			int n = this.Locate(Oid);
			if (n == -1)
				throw new InvalidDataException("Compact");

			this.Page.Entries[n].R = r;
			this.UpdateToDb();
			// This object now holds the parent page, so the recursion continues one level up.
			this.Compact();
		}

		/// <summary>
		/// Recalculates the tree MBR. Unlike Compact method, it starts from the storage
		/// level and not from the root.
		/// </summary>
		/// <param name="n">Where new entry was inserted</param>
		public void Propagate(int n)
		{
			if (this.IsRoot())
				return;

			int oidCurrent = this.Oid;
			int oidParent = this.Page.Parent;
			// Unlike Compact, this only enlarges each ancestor box by the box of one entry.
			RectReal nodeR = this.Page.Entries[n].R;
			
			this.ReadFromDb(oidParent);

			int n2 = this.Locate(oidCurrent);
			if (n2 == -1)
				throw new InvalidDataException("propagate");
			
			this.Page.Entries[n2].R = TrackRTree.Extent_rect(this.Page.Entries[n2].R, nodeR);
			this.UpdateToDb();
			this.Propagate(n2);
		}
	}
}
