/*
 * Provides node-level R-tree operations over pages read from and written to storage through
 * RTree.Layer by integer oid. One RTreeNode instance usually walks the tree itself: traversals
 * load a child page into the same object, recurse, then reload or restore the saved page and oid,
 * so where the node is left after a call matters. Insert appends to a page, widens ancestor
 * rectangles with Propagate and splits full pages with PickSeed and PickNext, adding a root when
 * the root splits. Delete removes an entry, then either hands an underfull non-root page's entries
 * to an ObjList and removes the page from its parent, or tightens ancestors with Compact.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
	public class RTreeNode
	{
		private RTree _RTree;
		private int _Oid;
		private RTreePage _Page = new RTreePage();
		public RTreeNode(RTree rtree)
		{
			_RTree = rtree;
		}
		#region 属性
		public RTree RTree
		{
			get { return _RTree; }
			set { _RTree = value; }
		}
		public int Oid
		{
			get { return _Oid; }
			set { _Oid = value; }
		}
		public RTreePage Page
		{
			get { return _Page; }
			set { _Page = value; }
		}
		#endregion
		#region 公开方法
		/// <summary>
		/// Replaces both page and oid; this is how traversals move this same instance to a child
		/// page and back.
		/// </summary>
		public void ReadFromDb(int oid)
		{
			_Page = _RTree.Layer.RTreePageRead(oid);
			_Oid = oid;
		}
		public void UpdateToDb()
		{
			_RTree.Layer.RTreePageUpdate(_Oid, _Page);
		}
		public void InsertToDb()
		{
			_Oid = _RTree.Layer.RTreePageInsert(_Page);
		}
		public void DeleteFromDb()
		{
			_RTree.Layer.RTreePageDelete(_Oid);
		}
		
		/// <summary>
		/// Returns the child oid, not the index, of the entry with the smallest Delta_rect against
		/// r, with ties going to the smaller Area_rect; needs at least one entry. Example: deltas
		/// 4, 2, 2 with areas 10, 8, 6 pick entry 1 at i = 1 (2 &lt; 4), then entry 2 at i = 2
		/// (equal delta, 8 &gt; 6).
		/// </summary>
		public int BestEntry(RectReal r)
		{
			int tryChild = 0;
			double tryA1 = RTree.Area_rect(Page.Entries[0].R);
			double tryD = RTree.Delta_rect(Page.Entries[0].R, r);
			int i;

			for (i = 1; i < Page.FullEntries; ++i)
			{
				double tryD1;
				tryD1 = RTree.Delta_rect(Page.Entries[i].R, r);
				if (tryD1 < tryD || (tryD1 == tryD && tryA1 > RTree.Area_rect(Page.Entries[i].R)))
				{
					tryChild = i;
					tryA1 = RTree.Area_rect(Page.Entries[i].R);
					tryD = tryD1;
				}
			}
			return Page.Entries[tryChild].Child;
		}

		/// <summary>
		/// Returns 0 when oid o is an entry of a leaf reached through inner entries passing
		/// Contains_rect(entry, r), else -1. On success the node stays on that leaf page, because
		/// the saved oid is reloaded only after a failed branch.
		/// </summary>
		public int FindLeaf(RectReal r,int o)
		{
			if (Page.IsLeaf)
			{
				if (Locate(o) == -1)
					return -1;
				else
					return 0;
			}
			else
			{
				for (int i = 0; i < Page.FullEntries; i++)
				{
					if (RTree.Contains_rect(Page.Entries[i].R, r))
					{
						int oldOid = this.Oid;
						this.ReadFromDb(Page.Entries[i].Child);
						if (FindLeaf(r, o) == 0)
							return 0;
						this.ReadFromDb(oldOid);
					}
				}
				return -1;
			}
		}
		/// <summary>
		/// Adds children of leaf entries passing Contains_rect(entry, r) and descends only inner
		/// entries passing the same test, restoring page and oid after each child.
		/// </summary>
		public void ContainsSearch(RectReal r, List<int> ol)
		{
			int i;

			if (Page.IsLeaf)
			{
				for (i = 0; i < Page.FullEntries; ++i)
					if (RTree.Contains_rect(Page.Entries[i].R, r))
						ol.Add(Page.Entries[i].Child);
			}
			else
			{
				for (i = 0; i < Page.FullEntries; ++i)
				{
					if (RTree.Contains_rect(Page.Entries[i].R, r))
					{
						int savedOid = Oid;
						RTreePage savedPage = Page;
						ReadFromDb(Page.Entries[i].Child);
						ContainsSearch(r, ol);
						Page = savedPage;
						Oid = savedOid;
						ReadFromDb(savedOid);
					}
				}
			}
		}
		/// <summary>
		/// Lazy: results are yielded while this node moves through child pages, so it must not be
		/// used elsewhere until enumeration ends, and stopping early leaves it on a child page. A
		/// non-empty Layer.FilteredOids keeps only listed oids; Globals.IsRectVisible is tested
		/// only at leaves.
		/// </summary>
		public IEnumerable<int> OverlapSearch(RectReal r,bool useMinDrawLimit)
		{
			if (Page.IsLeaf)
			{
				for (int i = 0; i < Page.FullEntries; i++)
				{
					if (useMinDrawLimit)
					{
						if (Globals.IsRectVisible(Page.Entries[i].R, r) && RTree.Overlaps_rect(Page.Entries[i].R, r))
						{
							if (RTree.Layer.FilteredOids.Count > 0)
							{
								if (RTree.Layer.FilteredOids.IndexOf(Page.Entries[i].Child) >= 0)
								{
									yield return Page.Entries[i].Child;
								}
							}
							else
							{
								yield return Page.Entries[i].Child;
							}
						}
					}
					else
					{
						if (RTree.Overlaps_rect(Page.Entries[i].R, r))
						{
							if (RTree.Layer.FilteredOids.Count > 0)
							{
								if (RTree.Layer.FilteredOids.IndexOf(Page.Entries[i].Child) >= 0)
								{
									yield return Page.Entries[i].Child;
								}
							}
							else
							{
								yield return Page.Entries[i].Child;
							}
						}
					}
					
				}
			}
			else
			{
				for (int i = 0; i < Page.FullEntries; ++i)
				{
					if (RTree.Overlaps_rect(Page.Entries[i].R, r))
					{
						int savedOid = Oid;
						ReadFromDb(Page.Entries[i].Child);
						foreach(int oid in OverlapSearch(r, useMinDrawLimit))
						{
							if (RTree.Layer.FilteredOids.Count > 0)
							{
								if (RTree.Layer.FilteredOids.IndexOf(oid) >= 0)
									yield return oid;
							}
							else
							{
								yield return oid;
							}
						}
						ReadFromDb(savedOid);
					}
				}
			}
		}
		public void OverlapSearch(RectReal r, List<int> ol)
		{
			int i;

			if (Page.IsLeaf)
			{
				for (i = 0; i < Page.FullEntries; i++)
				{
					if (RTree.Overlaps_rect(Page.Entries[i].R, r))
					{
						if (this.RTree.Layer.FilteredOids.Count > 0)
						{
							if (this.RTree.Layer.FilteredOids.IndexOf(Page.Entries[i].Child) < 0)
								continue;
						}
						ol.Add(Page.Entries[i].Child);
					}
				}

			}
			else
			{
				for (i = 0; i < Page.FullEntries; ++i)
				{
					if (RTree.Overlaps_rect(Page.Entries[i].R, r))
					{
						int savedOid = Oid;

						ReadFromDb(Page.Entries[i].Child);
						OverlapSearch(r, ol);
						ReadFromDb(savedOid);
					}
				}
			}
		}

		/// <summary>
		/// Same as the two-argument overload, plus the Globals.IsRectVisible test on leaf entries
		/// when useMinDrawLimit is set.
		/// </summary>
		public void OverlapSearch(RectReal r, List<int> ol, bool useMinDrawLimit)
		{
			int i;

			if (Page.IsLeaf)
			{
				for (i = 0; i < Page.FullEntries; i++)
				{
					if (useMinDrawLimit)
					{
						if (Globals.IsRectVisible(Page.Entries[i].R, r) && RTree.Overlaps_rect(Page.Entries[i].R, r))
						{
							if (this.RTree.Layer.FilteredOids.Count > 0)
							{
								if (this.RTree.Layer.FilteredOids.IndexOf(Page.Entries[i].Child) < 0)
									continue;
							}
							ol.Add(Page.Entries[i].Child);
						}
					}
					else
					{
						if (RTree.Overlaps_rect(Page.Entries[i].R, r))
						{
							if (this.RTree.Layer.FilteredOids.Count > 0)
							{
								if (this.RTree.Layer.FilteredOids.IndexOf(Page.Entries[i].Child) < 0)
									continue;
							}
							ol.Add(Page.Entries[i].Child);
						}
					}
				}
			}
			else
			{
				for (i = 0; i < Page.FullEntries; ++i)
				{
					if (RTree.Overlaps_rect(Page.Entries[i].R, r))
					{
						int savedOid = Oid;

						ReadFromDb(Page.Entries[i].Child);
						OverlapSearch(r, ol, useMinDrawLimit);
						ReadFromDb(savedOid);
					}
				}
			}
		}
		/// <summary>
		/// Folds all entry rectangles together with Extent_rect; an empty page gives
		/// Globals.INVALID_EXTENSION.
		/// </summary>
		public RectReal GetNodeMbb()
		{
			if (Page.FullEntries == 0)
				return Globals.INVALID_EXTENSION;
			RectReal r;
			r = Page.Entries[0].R;
			for (int i = 1; i < Page.FullEntries; i++)
				r = RTree.Extent_rect(r, Page.Entries[i].R);
			return r;
		}
		/// <summary>
		/// Adds the leaf page count to nodeCount and leaf entry count to entries, so callers start
		/// both at zero; inner pages are not counted.
		/// </summary>
		public void FillFactor(ref int nodeCount, ref int entries)
		{
			if (!Page.IsLeaf)
			{
				for (int i = 0; i < Page.FullEntries; i++)
				{
					RTreePage pPage = Page;
					int pOid = Oid;
					ReadFromDb(Page.Entries[i].Child);
					FillFactor(ref nodeCount, ref entries);
					Oid = pOid;
					Page = pPage;
				}
			}
			if (Page.IsLeaf)
			{
				entries += Page.FullEntries;
				nodeCount++;
			}
		}
		/// <summary>
		/// BT is inclusive at both ends and is the only operator that uses Area2. Inner entries are
		/// descended only when their area is at least Area1, except for LT and LE, which descend all.
		/// </summary>
		public void FindArea(CompareOperator Compare, double Area1, double Area2, List<int> ol)
		{
			double AValue;
			bool Accept;
			int i;

			if (Page.IsLeaf)
			{
				for (i = 0; i < Page.FullEntries; i++)
				{
					AValue = RTree.Area_rect(Page.Entries[i].R);
					switch (Compare)
					{
						case CompareOperator.BT:
							Accept = AValue >= Area1 && AValue <= Area2;
							break;
						case CompareOperator.EQ:
							Accept = AValue == Area1;
							break;
						case CompareOperator.GT:
							Accept = AValue > Area1;
							break;
						case CompareOperator.GE:
							Accept = AValue >= Area1;
							break;
						case CompareOperator.LT:
							Accept = AValue < Area1;
							break;
						case CompareOperator.LE:
							Accept = AValue <= Area1;
							break;
						default:
							Accept = false;
							break;
					}
					if (Accept)
						ol.Add(Page.Entries[i].Child);
				}
			}
			else
			{
				for (i = 0; i < Page.FullEntries; i++)
				{
					AValue = RTree.Area_rect(Page.Entries[i].R);
					// An inner entry with area below Area1 is skipped, so for BT, EQ, GT and GE
					// only subtrees whose box reaches Area1 are searched.
					if (AValue >= Area1 || Compare == CompareOperator.LT || Compare == CompareOperator.LE)
					{
						int tmpOid = Oid;
						RTreePage pPage = Page;
						
						ReadFromDb(Page.Entries[i].Child);
						FindArea(Compare, Area1, Area2, ol);
						Oid = tmpOid;
						Page = pPage;
					}		
				}
			}
		}
		/// <summary>
		/// Collects every leaf entry's child oid below this node, depth first in entry order.
		/// </summary>
		public void GetAllLeafNodes(List<int> ol)
		{
			int i;

			if (Page.IsLeaf)
			{
				for (i = 0; i < Page.FullEntries; ++i)
					ol.Add(Page.Entries[i].Child);
			}
			else
			{
				for (i = 0; i < Page.FullEntries; ++i)
				{
					int savedOid = Oid;

					ReadFromDb(Page.Entries[i].Child);
					GetAllLeafNodes(ol);
					ReadFromDb(savedOid);
				}
			}
		}
		public bool IsLeaf()
		{
			return Page.IsLeaf;
		}
		public bool IsRoot()
		{
			// Parent -1 marks the root; Insert gives a new root that value, and Delete gives it to
			// a child pulled up to the root.
			return Page.Parent == -1;
		}
		/// <summary>
		/// Throws if this page has no entry for oid. Returns 1 only when a root left with one inner
		/// entry hands the root role to that child; an underfull page passes back its parent's
		/// result; otherwise 0.
		/// </summary>
		public int Delete(int oid, int level, ObjList rl)
		{
			int ret = 0;
			int i = Locate(oid);

			if (i == -1)
				throw new InvalidDataException("Unrecoverable error! Aborting.");

			if (!Page.IsLeaf) // if not a leaf we delete child node
			{
				RTreeNode childNode = new RTreeNode(this._RTree);
				childNode.ReadFromDb(Page.Entries[i].Child);
				childNode.DeleteFromDb();
			}

			// Moving last to current. 
			Page.FullEntries--;
			// The last entry fills the gap, so entry order is not kept.
			Page.Entries[i] = Page.Entries[Page.FullEntries];
			UpdateToDb();

			if (Page.FullEntries < 20) // merge or reinsert 
			{
				if (IsRoot())
				{
					if (Page.FullEntries == 1)
					{ // no reinserts are possible, so pull a child up to the root
						if (!Page.IsLeaf)
						{
							// The child becomes root by getting Parent -1; the result 1 tells the
							// caller the root changed.
							int coid = Page.Entries[0].Child;
							RTreeNode childNode = new RTreeNode(this._RTree);
							childNode.ReadFromDb(coid);
							childNode.Page.Parent = -1;
							childNode.UpdateToDb();
							return 1;
						}
						return 0;
					}
					else
						return 0;
				}
				else
				{
					// Deleting a node 

					for (i = 0; i < Page.FullEntries; i++)
						rl.Insertl(Page.Entries[i].Child, Page.Entries[i].R, level);

					// The remaining entries were queued in rl with their level; deleting this
					// page's entry from the parent also removes this page from storage and may
					// cascade upwards.
					RTreeNode parentNode = new RTreeNode(this._RTree);
					parentNode.ReadFromDb(Page.Parent);
					ret = parentNode.Delete(Oid, level + 1, rl);
				}
			}
			else
				Compact();

			return ret;
		}
		/// <summary>
		/// Returns 0 when the entry fits, 1 when a split here or below created a new root, and -1
		/// when the parent's insert returned -1; newo receives the oid of the sibling made when
		/// this page splits.
		/// </summary>
		public int Insert(RectReal r, int o, ref int newo)     //成功插入 返回0 需要分裂 返回1
		{  // o is the child element id to be inserted
			int i, m, j, k, q, w, l;
			int rc;
			RTreeNode oldn;
			RTreeNode n;
			RTreeNode nn;
			RTreeEntry[] partition = new RTreeEntry[57];

			rc = 0;
			j = 0;
			k = 0;
			if (Page.FullEntries < 56) 	// 如果此节点的Entry数目小于56 将待插入对象的r o 插入到此节点 同时调整其parent 的exent 对象 
			{
				Page.Entries[Page.FullEntries].R = r;
				Page.Entries[Page.FullEntries].Child = o;
				Page.FullEntries++;
				UpdateToDb();
				// The child page of a new inner entry is repointed to this page.
				if (!Page.IsLeaf)
				{
					nn = new RTreeNode(this._RTree);
					nn.ReadFromDb(Page.Entries[Page.FullEntries - 1].Child);
					nn.Page.Parent = Oid;
					nn.UpdateToDb();
				}

				//  Fix the Extent bounds of our parent's entry box 
				int TmpOid = Oid;
				Propagate(Page.FullEntries - 1);
				// Propagate leaves this instance on the root, so this page is read back.
				ReadFromDb(TmpOid);
				return 0;
			}
			else // No room in ths node, so need to split it
			{
				if (IsRoot()) //  if this is the root then we need a new parent
				{
					// The new root starts with one entry pointing at this page; rc = 1 reports the
					// root change.
					n = new RTreeNode(this._RTree);
					n.Page.Parent = -1;
					n.Page.IsLeaf = false;
					n.Page.FullEntries = 1;
					n.Page.Entries[0].Child = Oid;
					n.InsertToDb();
					Page.Parent = n.Oid;
					rc = 1;
				}

				// Now split this node in half keeping the record in its
				// existing place in the tree
				nn = new RTreeNode(this._RTree);
				oldn = new RTreeNode(this._RTree);
				nn.Page.IsLeaf = Page.IsLeaf;
				nn.Page.FullEntries = 0;
				nn.Page.Parent = Page.Parent;
				// The empty sibling is stored first so its oid exists before the parent gets an
				// entry for it.
				nn.InsertToDb();
				newo = nn.Oid;

				oldn.ReadFromDb(Page.Parent);

				if ((m = oldn.Locate(Oid)) == -1)
					throw new InvalidDataException("Insert");

				// This page's rectangle in the parent is reset to NULL_RECT, to be rebuilt by
				// Propagate as entries are reinserted below.
				oldn.Page.Entries[m].R = RTree.NULL_RECT;
				oldn.UpdateToDb();

				int newoid = -1;
				// This may split the parent too; newoid then holds the parent's new sibling.
				w = oldn.Insert(RTree.NULL_RECT, nn.Oid, ref newoid);

				if (w == -1)
					return -1;

				if (newoid >= 0)
				{
					// After a parent split, this page or the sibling may sit in the new parent
					// page, so its Parent is moved there.
					if (oldn.Locate(Oid) == -1)
					{
						Page.Parent = newoid;
						UpdateToDb();
					}
					if (oldn.Locate(nn.Oid) == -1)
					{
						nn.Page.Parent = newoid;
						nn.UpdateToDb();
					}
				}
				if (w == 1)
					rc = w;

				// The stored entries plus the new one make 57 candidates; the page is emptied so
				// all are reinserted.
				Page.Entries.CopyTo(partition, 0);
				partition[56].R = r;
				partition[56].Child = o;
				Page.FullEntries = 0;

				// The code then uses indices 55 and 56 of the reordered partition as the two
				// seeds.
				RTree.PickSeed(partition, 57);

				i = 55;
				l = 56;

				RectReal r1, r2;

				r1 = partition[i].R;
				r2 = partition[l].R;

				w = Insert(r1, partition[i].Child, ref newoid);
				if (w == 1)
					rc = w;
				w = nn.Insert(r2, partition[l].Child, ref newoid);
				if (w == 1)
					rc = w;

				i = 55;
				// q is 28; j and k count entries sent here and to the sibling after the seeds, and
				// once one reaches q the rest go to the other. Example: if the first 28 come here,
				// the other 27 go to the sibling, giving 29 and 28 entries.
				q = (57 - 1) >> 1;

				while (i != 0)
				{
					if (j == q)
						m = 1;
					else if (k == q)
						m = 0;
					else
						m = RTree.PickNext(partition, i, r1, r2);
					// Nonzero m sends the entry to the sibling; r1 and r2 track each side's
					// growing extent for PickNext.
					if (m != 0)
					{
						w = nn.Insert(partition[i - 1].R, partition[i - 1].Child, ref newoid);
						if (w == 1)
							rc = w;

						r2 = RTree.Extent_rect(r2, partition[i - 1].R);
						k++;
					}
					else
					{
						w = Insert(partition[i - 1].R, partition[i - 1].Child, ref newoid);
						if (w == 1)
							rc = w;
						r1 = RTree.Extent_rect(r1, partition[i - 1].R);
						j++;
					}
					i--;
				}
				return rc;
			}
		}
		public int Locate(int oid)
		{
			for (int i = 0; i < Page.FullEntries; ++i)
				if (Page.Entries[i].Child == oid)
					return i;
			return -1;
		}
		/// <summary>
		/// Writes this page's extent over all entries into its parent entry and repeats up to the
		/// root, leaving this instance there. Reads Entries[0]; Delete calls it only for pages with
		/// at least 20 entries.
		/// </summary>
		public void Compact()
		{  // Remove some area that may be empty after deletes
			if (IsRoot())
				return;
			int oid = Oid;
			int parent = Page.Parent;
			RectReal r = Page.Entries[0].R;
			for (int t = 1; t < Page.FullEntries; ++t)
				r = RTree.Extent_rect(r, Page.Entries[t].R);

			ReadFromDb(parent);
			int n = Locate(oid);
			if (n == -1)
				throw new InvalidDataException("Compact");

			Page.Entries[n].R = r;
			UpdateToDb();
			Compact();
		}
		/// <summary>
		/// Widens only, taking Extent_rect of the parent entry and entry n, so shrinking needs
		/// Compact; repeats up to the root and leaves this instance there.
		/// </summary>
		public void Propagate(int n)
		{  // Make sure all the bounding rectangles are right
			if (IsRoot())
				return;
			int oid = Oid;
			int parent = Page.Parent;
			RectReal r = Page.Entries[n].R;
			ReadFromDb(parent);
			int t = Locate(oid);
			if (t == -1)
				throw new InvalidDataException("propagate");
			Page.Entries[t].R = RTree.Extent_rect(Page.Entries[t].R, r);
			UpdateToDb();
			Propagate(t);
		}
		#endregion
	}
}
