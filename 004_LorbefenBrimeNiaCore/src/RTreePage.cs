using System.Collections.Generic;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>One entry of an R-tree page: a rectangle and the oid of the child page (inner page) or of the shape (leaf).</summary>
    public struct RTreeEntry
    {
        public RectReal R;
        public int Child;
    }

    /// <summary>One page (node) of a layer's R-tree, as the data source stores it.</summary>
    public class RTreePage
    {
        /// <summary>Entries a page holds (the storage keeps this many entry columns).</summary>
        public const int MaxEntries = RTree.BUCKET_SIZE;
        /// <summary>Parent of the root page.</summary>
        public const int ROOT = -1;

        public int Parent = ROOT;
        public int FullEntries;
        public bool IsLeaf = true;
        public RTreeEntry[] Entries = new RTreeEntry[MaxEntries];

        /// <summary>Reads the page as SaveToStream writes it: parent, leaf flag, count, then each used entry.</summary>
        public void LoadFromStream(System.IO.BinaryReader r)
        {
            Parent = r.ReadInt32();
            IsLeaf = r.ReadBoolean();
            FullEntries = r.ReadInt32();
            for (int i = 0; i < FullEntries; i++)
            {
                Entries[i].R = new RectReal(r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
                Entries[i].Child = r.ReadInt32();
            }
        }

        public void SaveToStream(System.IO.BinaryWriter w)
        {
            w.Write(Parent);
            w.Write(IsLeaf);
            w.Write(FullEntries);
            for (int i = 0; i < FullEntries; i++)
            {
                w.Write(Entries[i].R.Xmin);
                w.Write(Entries[i].R.Ymin);
                w.Write(Entries[i].R.Xmax);
                w.Write(Entries[i].R.Ymax);
                w.Write(Entries[i].Child);
            }
        }
    }

    /// <summary>Constants of the layer storage.</summary>
    public static class LayerDef
    {
        /// <summary>Returned when a shape is not found in the tree.</summary>
        public const int NO_POSITION = -1;
    }

    /// <summary>Where a spatial search looks: inside the searched area, or outside it.</summary>
    public enum SearchType { InsideRoot, OutsideRoot }

    /// <summary>Linked list of the entries orphaned when a page under-fills on delete; they are inserted again.</summary>
    public class ObjList
    {
        private ObjListElem _head;

        public bool IsEmpty()
        {
            return _head == null;
        }

        public void Insertl(int oid, RectReal r, int level)
        {
            ObjListElem e = new ObjListElem();
            e.Oid = oid;
            e.R = r;
            e.Level = level;
            e.Next = _head;
            _head = e;
        }

        public void FetchORL(out int oid, out RectReal r, out int level)
        {
            ObjListElem e = _head;
            _head = e.Next;
            oid = e.Oid;
            r = e.R;
            level = e.Level;
        }
    }

    /// <summary>One slot of the k nearest neighbours list (sorted, farthest first).</summary>
    internal class NN
    {
        public int oid;
        public double dist;
        public NN next;
    }

    /// <summary>A branch of the active branch list of the k-NN search.</summary>
    internal class Branch : System.IComparable<Branch>
    {
        public int Oid;
        public double Min;

        public int CompareTo(Branch other)
        {
            return Min.CompareTo(other.Min);
        }
    }

    /// <summary>Region codes of a point against a clip rectangle.</summary>
    [System.Flags]
    public enum OutCode { center = 0, left = 1, right = 2, bottom = 4, top = 8 }

    /// <summary>How two lines lie against each other (flags, see Globals.LineRel).</summary>
    [System.Flags]
    public enum LineRelations
    {
        Parallel = 1,
        DivToRight = 2, DivToLeft = 4, OffDivStart = 8, AtDivStart = 16, OffDivEnd = 32, AtDivEnd = 64, BetweenDiv = 128,
        ParToRight = 256, ParToLeft = 512, OffParStart = 1024, AtParStart = 2048, OffParEnd = 4096, AtParEnd = 8192, BetweenPar = 16384
    }

    /// <summary>Settings of the polyline reduction done while drawing.</summary>
    public class PolyReductionParams
    {
        public bool Enabled = false;
        public int MinPoints = 100;
        public float Pixeles = 1;
    }
}

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>A shape of a layer, named by the layer and the shape's oid.</summary>
    public struct LayerOidPair : System.IComparable
    {
        private Layer _Layer;
        private int _Oid;

        public LayerOidPair(Layer layer, int oid)
        {
            _Layer = layer;
            _Oid = oid;
        }

        public Layer Layer { get { return _Layer; } }
        public int Oid { get { return _Oid; } }

        /// <summary>The layer name followed by the oid in 8 digits, so pairs sort by layer, then oid.</summary>
        public override string ToString()
        {
            return string.Format("{0}{1:00000000}", _Layer != null ? _Layer.Name : string.Empty, _Oid);
        }

        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(ToString(), obj.ToString());
        }
    }
}
