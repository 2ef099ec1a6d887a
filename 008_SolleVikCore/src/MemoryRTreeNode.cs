/*
 * Acts as a movable cursor over an in-memory R-tree whose pages live in the MemoryRTree.Pages
 * dictionary, keyed by integer oid. Read moves the cursor to a stored page and Write stores the
 * current page back. Searches descend by calling Read on child oids and climb back by calling Read
 * on the saved oid. Insert splits a page once it holds 56 entries, and Delete hands entries off
 * for reinsertion when a non-root page falls below 20. Propagate and Compact walk Parent links
 * upward to refresh ancestor rectangles. A page whose Parent is -1 is the root.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SolleVik.Core
{
  public class MemoryRTreeNode
  {
    private MemoryRTree _RTree;
    private Int32 _Oid;
    private RTreePage _Page = new RTreePage();

    public MemoryRTreeNode(MemoryRTree rtree)
    {
      _RTree = rtree;
    }

    public MemoryRTree RTree
    {
      get { return _RTree; }
      set { _RTree = value; }
    }

    public Int32 Oid
    {
      get { return _Oid; }
      set { _Oid = value; }
    }

    public RTreePage Page
    {
      get { return _Page; }
      set { _Page = value; }
    }

    /// <summary>
    /// If the oid is not in the dictionary, both Oid and Page keep their previous values.
    /// </summary>
    public void Read(Int32 oid)
    {
      RTreePage mm;
      if (_RTree.Pages.TryGetValue(oid, out mm))
      {
        _Page = mm;
        _Oid = oid;
      }
    }

    public void Write()
    {
      _RTree.Pages[_Oid] = _Page;
    }

    /// <summary>
    /// Takes the next counter value as this page's oid (a counter of 7 gives oid 8) and registers
    /// the page. Dictionary.Add throws if that key is already present.
    /// </summary>
    public void InsertThisNode()
    {
      _RTree.OidCounter++;
      _Oid = _RTree.OidCounter;
      _RTree.Pages.Add(_Oid, _Page);
    }

    public void DeleteThisNode()
    {
      _RTree.Pages.Remove(_Oid);
    }

    /// <summary>
    /// Picks the entry with the smallest Delta_rect against r, breaking ties by the smaller
    /// Area_rect, and returns that entry's child oid. Example: Delta values 4, 2, 2 with areas 10,
    /// 30, 20 choose index 1 over index 0, then index 2 on the tie, because 20 &lt; 30. The page
    /// needs at least one entry.
    /// </summary>
    public Int32 BestEntry(RectReal r)
    {
      Int32 mm = 0;
      double a0 = SolleVik.Core.RTree.Area_rect(Page.Entries[0].R);
      double a1 = SolleVik.Core.RTree.Delta_rect(Page.Entries[0].R, r);
      for (Int32 i = 1; i < Page.FullEntries; i++)
      {
        Double t = SolleVik.Core.RTree.Delta_rect(Page.Entries[i].R, r);
        if (t < a1 || (t == a1 && a0 > SolleVik.Core.RTree.Area_rect(Page.Entries[i].R)))
        {
          mm = i; a0 = SolleVik.Core.RTree.Area_rect(Page.Entries[i].R); a1 = t;
        }
      }
      return Page.Entries[mm].Child;
    }

    /// <summary>
    /// Returns 0 if a leaf reachable through entries whose rectangles pass Contains_rect holds oid
    /// o, and -1 otherwise. On success the cursor is left on that leaf, not restored, so the caller
    /// can act on it directly.
    /// </summary>
    public Int32 FindLeaf(RectReal r, Int32 o)
    {
      if (Page.IsLeaf)
        return Locate(o) == -1 ? -1 : 0;
      else
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
          if (SolleVik.Core.RTree.Contains_rect(Page.Entries[i].R, r))
          {
            Int32 bk = Oid;
            Read(Page.Entries[i].Child);
            if (FindLeaf(r, o) == 0) return 0;
            Read(bk);
          }
        return -1;
      }
    }

    /// <summary>
    /// Both Page and Oid are saved before descending and put back afterwards, so the loop continues
    /// over this page's entries.
    /// </summary>
    public void ContainsSearch(RectReal r, List<Int32> ol)
    {
      if (Page.IsLeaf)
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
          if (SolleVik.Core.RTree.Contains_rect(Page.Entries[i].R, r)) ol.Add(Page.Entries[i].Child);
      }
      else
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
        {
          if (SolleVik.Core.RTree.Contains_rect(Page.Entries[i].R, r))
          {
            Int32 bk = Oid;
            RTreePage bp = Page;
            Read(Page.Entries[i].Child);
            ContainsSearch(r, ol);
            Page = bp;
            Oid = bk;
            Read(bk);
          }
        }
      }
    }

    /// <summary>
    /// Lazy variant: the cursor moves into child pages while the caller enumerates. Other calls on
    /// this node between yields see whichever page is current at that moment.
    /// </summary>
    public virtual IEnumerable<Int32> OverlapSearch(RectReal r)
    {
      if (Page.IsLeaf)
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
          if (SolleVik.Core.RTree.Overlaps_rect(Page.Entries[i].R, r))
          {
            yield return Page.Entries[i].Child;
          }
      }
      else
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
          if (SolleVik.Core.RTree.Overlaps_rect(Page.Entries[i].R, r))
          {
            Int32 bk = Oid;
            Read(Page.Entries[i].Child);
            foreach (Int32 m in OverlapSearch(r))
              yield return m;
            Read(bk);
          }
      }
    }

    public void OverlapSearch(RectReal r, List<Int32> ol)
    {
      if (Page.IsLeaf)
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
        {
          if (SolleVik.Core.RTree.Overlaps_rect(Page.Entries[i].R, r))
          {
            ol.Add(Page.Entries[i].Child);
          }
        }
      }
      else
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
        {
          if (SolleVik.Core.RTree.Overlaps_rect(Page.Entries[i].R, r))
          {
            Int32 bk = Oid;
            Read(Page.Entries[i].Child);
            OverlapSearch(r, ol);
            Read(bk);
          }
        }
      }
    }

    /// <summary>
    /// When useMinDrawLimit is false, every leaf entry under an overlapping internal entry is added
    /// without testing the leaf rectangle itself. When it is true, a leaf entry needs both
    /// Globals.IsRectVisible and an overlap.
    /// </summary>
    public void OverlapSearch(RectReal r, List<Int32> ol, bool useMinDrawLimit)
    {
      if (Page.IsLeaf)
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
        {
          if (useMinDrawLimit)
          {
            if (Globals.IsRectVisible(Page.Entries[i].R, r) && SolleVik.Core.RTree.Overlaps_rect(Page.Entries[i].R, r))
            {
              ol.Add(Page.Entries[i].Child);
            }
          }
          else
          {
            ol.Add(Page.Entries[i].Child);
          }

        }
      }
      else
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
        {
          if (SolleVik.Core.RTree.Overlaps_rect(Page.Entries[i].R, r))
          {
            Int32 bk = Oid;
            Read(Page.Entries[i].Child);
            OverlapSearch(r, ol, useMinDrawLimit);
            Read(bk);
          }
        }
      }
    }

    /// <summary>
    /// Builds the union of all entry rectangles; an empty page reports Globals.INVALID_EXTENSION.
    /// </summary>
    public RectReal GetNodeMbb()
    {
      if (Page.FullEntries == 0) return Globals.INVALID_EXTENSION;
      RectReal mbb = Page.Entries[0].R;
      for (int i = 1; i < Page.FullEntries; i++) mbb = SolleVik.Core.RTree.Extent_rect(mbb, Page.Entries[i].R);
      return mbb;
    }

    /// <summary>
    /// Collects every leaf entry's child oid in the subtree, with no rectangle filter, restoring
    /// the cursor after each child.
    /// </summary>
    public void GetAllLeafNodes(List<int> ol)
    {
      if (Page.IsLeaf)
      {
        for (Int32 i = 0; i < Page.FullEntries; i++) ol.Add(Page.Entries[i].Child);
      }
      else
      {
        for (Int32 i = 0; i < Page.FullEntries; i++)
        {
          Int32 bk = Oid;
          Read(Page.Entries[i].Child);
          GetAllLeafNodes(ol);
          Read(bk);
        }
      }
    }

    public bool IsLeaf()
    {
      return Page.IsLeaf;
    }

    public bool IsRoot()
    {
      return Page.Parent == -1;
    }

    /// <summary>
    /// Removes the entry pointing at oid and throws if it is absent. On an internal page the
    /// child's page is also removed from the dictionary. Returns 1 only when a root left with one
    /// child hands the root role to that child, and 0 otherwise. A non-root page left with fewer
    /// than 20 entries pushes its remaining entries into rl at this level, then deletes itself from
    /// its parent one level up.
    /// </summary>
    public Int32 Delete(Int32 oid, Int32 level, ObjList rl)
    {
      MemoryRTreeNode c1 = new MemoryRTreeNode(this._RTree), c0 = null;
      Int32 Result = 0;
      Int32 buffer = Locate(oid);
      if (buffer == -1) throw new InvalidDataException("Unrecoverable error! Aborting.");
      if (!Page.IsLeaf)
      {
        c0 = new MemoryRTreeNode(_RTree);
        c0.Read(Page.Entries[buffer].Child);
        c0.DeleteThisNode();
      }
      // The last entry fills the gap, so entry order is not kept. For example, deleting index 1
      // from 5 entries moves entry 4 into slot 1, leaving 4 entries.
      Page.FullEntries--;
      Page.Entries[buffer] = Page.Entries[Page.FullEntries]; // overwrite deleted entry
      Write();
      if (Page.FullEntries < 20)
      {
        if (IsRoot())
        {
          if (Page.FullEntries != 1) return 0;
          if (!Page.IsLeaf)
          {
            c0 = new MemoryRTreeNode(_RTree);
            c0.Read(Page.Entries[0].Child);
            c0.Page.Parent = -1;
            c0.Write();
            return 1;
          }
          return 0;
        }
        else
        {
          for (Int32 i = 0; i < Page.FullEntries; i++)
          {
            rl.Insertl(Page.Entries[i].Child, Page.Entries[i].R, level);
          }
          c1.Read(Page.Parent);
          Result = c1.Delete(Oid, level + 1, rl);
        }
      }
      else
      {
        // Without underflow, only the ancestor rectangles shrink to fit the remaining entries.
        Compact();
      }
      return Result;
    }

    /// <summary>
    /// Adds (r, oid) to this page. Returns 0 normally, 1 when a split created a new root somewhere
    /// along the way, and -1 if the parent insert failed. When this page splits, newoid receives
    /// the oid of the new sibling page.
    /// </summary>
    public Int32 Insert(RectReal r, Int32 oid, ref Int32 newoid)
    {
      Int32 f, i, fa, fb, l, m, n;
      MemoryRTreeNode s0, p, d0;
      RTreeEntry[] ea = new RTreeEntry[57];
      m = 0; fa = 0; fb = 0;
      if (Page.FullEntries < 56)
      {
        Page.Entries[Page.FullEntries].R = r;
        Page.Entries[Page.FullEntries].Child = oid;
        Page.FullEntries++;
        Write();
        // A child page moved under an internal page must have its Parent link pointed back at this
        // page.
        if (!Page.IsLeaf)
        {
          d0 = new MemoryRTreeNode(this._RTree);
          d0.Read(Page.Entries[Page.FullEntries - 1].Child);
          d0.Page.Parent = Oid;
          d0.Write();
        }
        // Propagate leaves the cursor on the root, so the oid is saved and re-read to return the
        // cursor to this page.
        Int32 Oi = Oid;
        Propagate(Page.FullEntries - 1);
        Read(Oi);
        return 0;
      }
      else
      {
        // A full root cannot split under a parent, so a new root is created first with this page
        // as its only child, and the result becomes 1.
        if (IsRoot())
        {
          p = new MemoryRTreeNode(this._RTree);
          p.Page.Parent = -1;
          p.Page.IsLeaf = false;
          p.Page.FullEntries = 1;
          p.Page.Entries[0].Child = Oid;
          p.InsertThisNode();
          Page.Parent = p.Oid;
          m = 1;
        }
        s0 = new MemoryRTreeNode(this._RTree);
        p = new MemoryRTreeNode(this._RTree);
        s0.Page.IsLeaf = Page.IsLeaf;
        s0.Page.FullEntries = 0;
        s0.Page.Parent = Page.Parent;
        s0.InsertThisNode();
        newoid = s0.Oid;
        p.Read(Page.Parent);
        l = p.Locate(Oid);
        if (l == -1) throw new InvalidDataException("Insert");
        // Both halves get NULL_RECT in the parent. Their parent rectangles are then widened by
        // Propagate as the entries are re-inserted below.
        p.Page.Entries[l].R = SolleVik.Core.RTree.NULL_RECT;
        p.Write();
        Int32 Pt = -1;
        // The parent may itself split. Pt then holds the parent's new sibling, and whichever of
        // this page or s0 moved there gets its Parent link corrected.
        n = p.Insert(SolleVik.Core.RTree.NULL_RECT, s0.Oid, ref Pt);
        if (n == -1) return -1;
        else
        {
          if (Pt >= 0)
          {
            if (p.Locate(Oid) == -1) { Page.Parent = Pt; Write(); }
            if (p.Locate(s0.Oid) == -1) { s0.Page.Parent = Pt; s0.Write(); }
          }
          if (n == 1) m = n;
          // The 56 existing entries plus the new one make 57 in ea. This page is emptied, and
          // after PickSeed the entries at positions 55 and 56 become the seeds for this page and
          // s0.
          Page.Entries.CopyTo(ea, 0);
          ea[56].R = r;
          ea[56].Child = oid;
          Page.FullEntries = 0;
          SolleVik.Core.RTree.PickSeed(ea, 57);
          RectReal bx;
          RectReal by;
          int ix, iy;
          ix = 55; iy = 56;
          bx = ea[ix].R; by = ea[iy].R;
          n = Insert(bx, ea[ix].Child, ref Pt);
          if (n == 1) m = n;
          n = s0.Insert(by, ea[iy].Child, ref Pt);
          if (n == 1) m = n;
          // Distributes ea[54] down to ea[0]. Once one side has taken 28 entries in this loop,
          // every remaining entry goes to the other side; otherwise PickNext chooses using the two
          // growing bounding boxes.
          int remain = 55;
          int rgMin = 56 >> 1;
          for (i = remain; i != 0; i--)
          {
            if (fa == rgMin)
              f = 1;
            else if (fb == rgMin)
              f = 0;
            else
              f = SolleVik.Core.RTree.PickNext(ea, i, bx, by);

            if (f != 0)
            {
              n = s0.Insert(ea[i - 1].R, ea[i - 1].Child, ref Pt);
              if (n == 1) m = n;
              by = SolleVik.Core.RTree.Extent_rect(by, ea[i - 1].R); fb++;
            }
            else
            {
              n = Insert(ea[i - 1].R, ea[i - 1].Child, ref Pt);
              if (n == 1) m = n;
              bx = SolleVik.Core.RTree.Extent_rect(bx, ea[i - 1].R); fa++;
            }
          }
          return m;
        }
      }
    }

    /// <summary>
    /// Linear scan by child oid; -1 means not found.
    /// </summary>
    public Int32 Locate(Int32 oid)
    {
      for (Int32 i = 0; i < Page.FullEntries; i++) if (Page.Entries[i].Child == oid) return i;
      return -1;
    }

    /// <summary>
    /// Recomputes this page's rectangle as the union of its entries, stores it in the parent's
    /// entry, and repeats up to the root. It reads Entries[0], so the page must hold at least one
    /// entry. The cursor ends on the root.
    /// </summary>
    public void Compact()
    {
      if (IsRoot()) return;
      Int32 i;
      Int32 oi = Oid;
      Int32 op = Page.Parent;
      RectReal r = Page.Entries[0].R;
      for (i = 1; i < Page.FullEntries; i++) r = SolleVik.Core.RTree.Extent_rect(r, Page.Entries[i].R);
      Read(op);
      i = Locate(oi);
      if (i == -1) throw new InvalidDataException("Compact");
      Page.Entries[i].R = r;
      Write();
      Compact();
    }

    /// <summary>
    /// Only widens: the parent's entry for this page is extended by entry n, and the step repeats
    /// with the parent's updated entry index. The cursor ends on the root, so callers re-read their
    /// own page afterwards.
    /// </summary>
    public void Propagate(Int32 n)
    {
      if (IsRoot()) return;
      Int32 oi = Oid;
      Int32 op = Page.Parent;
      RectReal r = Page.Entries[n].R;
      Read(op);
      Int32 i = Locate(oi);
      if (i == -1) throw new InvalidDataException("propagate");
      Page.Entries[i].R = SolleVik.Core.RTree.Extent_rect(Page.Entries[i].R, r);
      Write();
      Propagate(i);
    }
  }
}
