using System;
using System.Collections.Generic;
using System.IO;

namespace SolleVik.Core
{
    /// <summary>
    /// One entry of an R-tree page: the bounding box and the oid of the child page (or of the
    /// shape, on a leaf page).
    /// </summary>
    public struct RTreeEntry
    {
        public RectReal R;
        public int Child;

        public void LoadFromStream(BinaryReader reader)
        {
            R = new RectReal(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble());
            Child = reader.ReadInt32();
        }

        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write(R.Xmin);
            writer.Write(R.Ymin);
            writer.Write(R.Xmax);
            writer.Write(R.Ymax);
            writer.Write(Child);
        }
    }

    /// <summary>
    /// One page (node) of an R-tree as the layer storages keep it: up to RTree.BUCKET_SIZE entries.
    /// </summary>
    public class RTreePage
    {
        public int Parent = -1;
        public bool IsLeaf = true;
        public int FullEntries;
        public RTreeEntry[] Entries = new RTreeEntry[RTree.BUCKET_SIZE];

        public void Clear()
        {
            Parent = -1;
            IsLeaf = true;
            FullEntries = 0;
            Array.Clear(Entries, 0, Entries.Length);
        }

        public void LoadFromStream(BinaryReader reader)
        {
            Parent = reader.ReadInt32();
            IsLeaf = reader.ReadBoolean();
            FullEntries = reader.ReadInt32();
            for (int i = 0; i < Entries.Length; i++)
                Entries[i].LoadFromStream(reader);
        }

        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write(Parent);
            writer.Write(IsLeaf);
            writer.Write(FullEntries);
            for (int i = 0; i < Entries.Length; i++)
                Entries[i].SaveToStream(writer);
        }
    }

    /// <summary>
    /// Stack of orphaned entries (oid, box, level) collected while condensing a tree after a delete.
    /// </summary>
    public class ObjList
    {
        private struct Orphan { public int Oid; public RectReal R; public int Level; }
        private readonly Stack<Orphan> _Items = new Stack<Orphan>();

        public void Insertl(int oid, RectReal r, int level)
        {
            _Items.Push(new Orphan { Oid = oid, R = r, Level = level });
        }

        public bool IsEmpty()
        {
            return _Items.Count == 0;
        }

        public void FetchORL(out int oid, out RectReal r, out int level)
        {
            Orphan o = _Items.Pop();
            oid = o.Oid;
            r = o.R;
            level = o.Level;
        }
    }

    /// <summary>
    /// How an R-tree search walks the tree.
    /// </summary>
    public enum SearchType { Overlap, Complement, InsideRoot, OutsideRoot }

    /// <summary>
    /// One cell of the sorted list of the k nearest neighbours found so far.
    /// </summary>
    internal class NN
    {
        public int oid;
        public double dist;
        public NN next;
    }

    /// <summary>
    /// A child of a node with its distance to the query point, sorted by that distance.
    /// </summary>
    internal class Branch : IComparable<Branch>
    {
        public int Oid;
        public double Min;

        public int CompareTo(Branch other)
        {
            return Min.CompareTo(other.Min);
        }
    }
}
