/*
 * Keeps a map layer's display settings and moves them to and from a storage header, and stores
 * shapes as records in an ILayerStorage while keeping an R-tree index and the layer extent in step
 * with them. Adding, updating or deleting a shape writes the storage record first and then adjusts
 * the R-tree with the record's oid and box. Queries collect oids from the R-tree or take every
 * stored record, wrap them in ShapeItem, and narrow them with a parsed expression and then exact
 * geometry tests. Storage must be assigned before any record, page or query method is called,
 * because those methods use it directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
    /// <summary>
    /// A layer of a map: its properties, its attribute columns, its R-tree, and its records kept
    /// by a layer storage (ILayerStorage), which holds each shape as an IShapeStorage record
    /// whose Geometry is the shape's own stream form.
    /// </summary>
    public class Layer
    {
        /// <summary>
        /// The owning layer list; Gis and Index are read through it, so a detached layer has no Gis
        /// and index -1.
        /// </summary>
        private Layers _Layers;
        private string _Name;
        private int _ZOrder;
        /// <summary>
        /// Starts invalid so that the first stored shape sets the extent outright instead of being
        /// merged with an empty box.
        /// </summary>
        private RectReal _Bounds = RectReal.Invalid;
        private bool _IsOpened;
        private ILayerStorage _Storage;
        private readonly RTree _RTree;
        private readonly CustomFields _CustomFields;
        private readonly List<int> _FilteredOids = new List<int>();
        private readonly Thematics _Thematics = new Thematics();
        private ZoomRange _ZoomRange;

        /// <summary>
        /// Makes a layer and appends it to the given list (the map's layers).
        /// </summary>
        public Layer(Layers layers, string name)
        {
            _Layers = layers;
            _Name = name;
            // The R-tree and custom fields receive this layer and are built before SetDefaults and
            // before the layer joins the list.
            _RTree = new RTree(this);
            _CustomFields = new CustomFields(this);
            SetDefaults();
            // A null list is allowed; the layer then stays detached.
            if (layers != null) layers.Add(this);
        }

        #region Properties

        public Layers Layers { get { return _Layers; } set { _Layers = value; } }

        public Gis Gis { get { return _Layers != null ? _Layers.Gis : null; } }

        public string Name { get { return _Name; } set { _Name = value; } }

        /// <summary>Position in the map's layer list; -1 when not in one.</summary>
        public int Index { get { return _Layers != null ? _Layers.IndexOf(this) : -1; } }

        public int ZOrder { get { return _ZOrder; } set { _ZOrder = value; } }

        /// <summary>Extent of the records (RectReal.Invalid while there are none).</summary>
        public RectReal Bounds { get { return _Bounds; } set { _Bounds = value; } }

        public bool IsOpened { get { return _IsOpened; } set { _IsOpened = value; } }

        public ILayerStorage Storage { get { return _Storage; } set { _Storage = value; } }

        public RTree RTree { get { return _RTree; } }

        public CustomFields CustomFields { get { return _CustomFields; } }

        /// <summary>When not empty, only these oids are drawn and searched.</summary>
        public List<int> FilteredOids { get { return _FilteredOids; } }

        public Thematics Thematics { get { return _Thematics; } }

        public bool Visible { get; set; }
        public bool Selectable { get; set; }
        public bool Editable { get; set; }
        public LayerShapeType ShapeType { get; set; }
        public CoordSystem CoordSystem { get; set; }
        public CoordUnits CoordUnits { get; set; }
        public float Tolerance { get; set; }
        public SizeF MarkerSize { get; set; }
        public ZoomRange ZoomRange { get { return _ZoomRange; } set { _ZoomRange = value; } }
        public bool UsePen { get; set; }
        public Color PenColor { get; set; }
        public float PenWeight { get; set; }
        public bool UseBrush { get; set; }
        public Color BrushColor { get; set; }

        /// <summary>Number of records the storage holds (deleted ones included).</summary>
        public int RecordCount
        {
            // Gives 0 while no storage is assigned, so GetRowCount also gives 0.
            get { return _Storage != null ? _Storage.GetRecordCount() : 0; }
        }

        public int GetRowCount()
        {
            return RecordCount;
        }

        #endregion

        #region Header

        /// <summary>
        /// Assigns a new ZoomRange object, so a ZoomRange reference taken from this layer earlier
        /// no longer follows the layer.
        /// </summary>
        public void SetDefaults()
        {
            Visible = true;
            Selectable = true;
            Editable = true;
            ShapeType = LayerShapeType.AnyShape;
            CoordSystem = CoordSystem.Cartesian;
            CoordUnits = CoordUnits.m;
            Tolerance = 0;
            MarkerSize = SizeF.Empty;
            _ZoomRange = new ZoomRange();
            UsePen = false;
            PenColor = Color.Black;
            PenWeight = 0;
            UseBrush = false;
            BrushColor = Color.White;
        }

        /// <summary>
        /// Mirror of UpdateHeaderFromProperties: a header field added to one method has to be added
        /// to the other, or it will not survive a save and reload.
        /// </summary>
        public void UpdatePropertiesFromHeader(ILayerHeader header)
        {
            _Name = header.Name;
            _ZOrder = header.ZOrder;
            ShapeType = header.ShapeType;
            _Bounds = new RectReal(header.Xmin, header.Ymin, header.Xmax, header.Ymax);
            Visible = header.Visible;
            Selectable = header.Selectable;
            Editable = header.Editable;
            CoordSystem = header.CoordSystem;
            CoordUnits = header.CoordUnits;
            Tolerance = header.Tolerance;
            MarkerSize = new SizeF(header.MarkerWidth, header.MarkerHeight);
            // Sets the existing ZoomRange object in place instead of replacing it.
            _ZoomRange.Enabled = header.ZoomRange_Enabled;
            _ZoomRange.RangeMin = header.ZoomRange_RangeMin;
            _ZoomRange.RangeMax = header.ZoomRange_RangeMax;
            UsePen = header.UsePen;
            PenColor = Color.FromArgb(header.PenColor);
            PenWeight = header.PenWeight;
            UseBrush = header.UseBrush;
            BrushColor = Color.FromArgb(header.BrushColor);
            // The R-tree's root, depth, bucket size and lower bound are stored in the layer
            // header, so loading the header also restores where the tree starts.
            _RTree.RootOid = header.RootOid;
            _RTree.Depth = header.Depth;
            _RTree.BucketSize = header.BucketSize;
            _RTree.LowerBound = header.LowerBound;
        }

        public void UpdateHeaderFromProperties(ILayerHeader header)
        {
            header.Name = _Name;
            header.ZOrder = _ZOrder;
            header.ShapeType = ShapeType;
            header.Xmin = _Bounds.Xmin;
            header.Ymin = _Bounds.Ymin;
            header.Xmax = _Bounds.Xmax;
            header.Ymax = _Bounds.Ymax;
            header.Visible = Visible;
            header.Selectable = Selectable;
            header.Editable = Editable;
            header.CoordSystem = CoordSystem;
            header.CoordUnits = CoordUnits;
            header.Tolerance = Tolerance;
            header.MarkerWidth = MarkerSize.Width;
            header.MarkerHeight = MarkerSize.Height;
            header.ZoomRange_Enabled = _ZoomRange.Enabled;
            header.ZoomRange_RangeMin = _ZoomRange.RangeMin;
            header.ZoomRange_RangeMax = _ZoomRange.RangeMax;
            header.UsePen = UsePen;
            // ToArgb keeps the alpha channel, so Color.FromArgb in UpdatePropertiesFromHeader
            // gives back the same colour.
            header.PenColor = PenColor.ToArgb();
            header.PenWeight = PenWeight;
            header.UseBrush = UseBrush;
            header.BrushColor = BrushColor.ToArgb();
            header.RootOid = _RTree.RootOid;
            header.Depth = _RTree.Depth;
            header.BucketSize = _RTree.BucketSize;
            header.LowerBound = _RTree.LowerBound;
        }

        /// <summary>Writes the layer header (and through it the R-tree header) to the storage.</summary>
        public void Save()
        {
            // Does nothing while no storage is assigned.
            if (_Storage != null) _Storage.SaveLayerHeader();
        }

        #endregion

        #region R-tree pages

        /// <summary>
        /// Page reads fill a fresh RTreePage from storage by oid; these page methods only forward
        /// to the storage.
        /// </summary>
        public RTreePage RTreePageRead(int oid)
        {
            RTreePage page = new RTreePage();
            _Storage.LoadRTreePage(oid, page);
            return page;
        }

        public int RTreePageInsert(RTreePage page)
        {
            return _Storage.AddRTreePage(page);
        }

        public void RTreePageUpdate(int oid, RTreePage page)
        {
            _Storage.UpdateRTreePage(oid, page);
        }

        public void RTreePageDelete(int oid)
        {
            _Storage.DeleteRTreePage(oid);
        }

        /// <summary>The R-tree header travels with the layer header.</summary>
        public void RTreeWriteHeader()
        {
            // Same call as Save, so writing the R-tree header also writes every other layer header
            // field.
            if (_Storage != null) _Storage.SaveLayerHeader();
        }

        #endregion

        #region Records

        /// <summary>
        /// Stores a shape as a new record, indexes it and widens the layer bounds; returns its oid.
        /// </summary>
        public int AddShape(Shape shape)
        {
            // The storage supplies the record object, and WriteShape fills it before it is added.
            object obj = _Storage.InstantiateShapeStorageObject();
            WriteShape(obj as IShapeStorage, shape);
            int oid = _Storage.AddShapeStorageObject(obj);
            // The R-tree entry needs the oid, so the storage add must come first; shape.Bounds is
            // current because WriteShape refreshed it.
            _RTree.Insert(shape.Bounds, oid);
            // The extent only grows here; the first shape added to an empty layer sets it
            // directly.
            _Bounds = _Bounds.IsInvalid ? shape.Bounds : RTree.Extent_rect(_Bounds, shape.Bounds);
            return oid;
        }

        /// <summary>Replaces the geometry of a record and re-indexes it.</summary>
        public void UpdateShape(int oid, Shape shape)
        {
            object obj = _Storage.LoadShapeStorageObject(oid);
            IShapeStorage s = obj as IShapeStorage;
            // An unknown oid returns quietly and changes nothing.
            if (s == null) return;
            // The old box is read before WriteShape overwrites the record, because the R-tree
            // needs it to find the existing entry.
            RectReal old = new RectReal(s.Xmin, s.Ymin, s.Xmax, s.Ymax);
            WriteShape(s, shape);
            _Storage.UpdateShapeStorageObject(obj);
            _RTree.Update(old, oid, shape.Bounds);
            // The extent can only widen here, so shrinking a shape does not shrink the layer
            // bounds.
            _Bounds = _Bounds.IsInvalid ? shape.Bounds : RTree.Extent_rect(_Bounds, shape.Bounds);
        }

        /// <summary>Marks a record deleted and takes it out of the R-tree.</summary>
        public void DeleteShape(int oid)
        {
            object obj = _Storage.LoadShapeStorageObject(oid);
            IShapeStorage s = obj as IShapeStorage;
            // A record that is already deleted is left alone, so a second delete does not touch
            // the R-tree again.
            if (s == null || s.Deleted) return;
            s.Deleted = true;
            _Storage.UpdateShapeStorageObject(obj);
            // The record stays in storage with the flag set, and its stored box locates the R-tree
            // entry; the layer bounds are not reduced.
            _RTree.Delete(new RectReal(s.Xmin, s.Ymin, s.Xmax, s.Ymax), oid);
        }

        /// <summary>The shape of a record; null for an unknown oid.</summary>
        public Shape LoadShape(int oid)
        {
            // Also null when the stored geometry is missing or the type ID makes no shape.
            return ShapeFromStorage(_Storage.LoadShapeStorageObject(oid) as IShapeStorage);
        }

        public void CopyCustomFields(int sourceOid, int destOid)
        {
            _Storage.CopyCustomFields(sourceOid, destOid);
        }

        private static void WriteShape(IShapeStorage s, Shape shape)
        {
            // Refreshing the bounds first makes the stored box match the geometry, and callers
            // then read the same Bounds.
            shape.UpdateBounds();
            s.TypeID = shape.TypeID;
            s.Deleted = false;
            s.Xmin = shape.Bounds.Xmin;
            s.Ymin = shape.Bounds.Ymin;
            s.Xmax = shape.Bounds.Xmax;
            s.Ymax = shape.Bounds.Ymax;
            s.NumPoints = shape.Points.Count;
            s.NumParts = shape.Points.Parts.Count;
            // The geometry is the shape's own SaveToStream output, which ShapeFromStorage reads
            // back with LoadFromStream, so the two must stay in step.
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryWriter w = new BinaryWriter(ms);
                shape.SaveToStream(w);
                w.Flush();
                s.Geometry = ms.ToArray();
            }
        }

        internal static Shape ShapeFromStorage(IShapeStorage s)
        {
            if (s == null || s.Geometry == null) return null;
            // The stored point count is passed along with the type ID so the shape is created at
            // that size before its stream is read.
            Shape shape = Globals.CreateShape(s.TypeID, s.NumPoints);
            if (shape == null) return null;
            using (MemoryStream ms = new MemoryStream(s.Geometry))
                shape.LoadFromStream(new BinaryReader(ms));
            return shape;
        }

        #endregion

        #region Queries

        private ShapeItem Item(object obj)
        {
            return new ShapeItem(this, obj);
        }

        public ShapeItem GetShapeItem(int oid)
        {
            object obj = _Storage.LoadShapeStorageObject(oid);
            // Null when the storage has no record for the oid.
            return obj == null ? null : Item(obj);
        }

        /// <summary>Every record that is not deleted.</summary>
        public ShapeItems GetShapeItems()
        {
            ShapeItems items = new ShapeItems();
            foreach (object obj in _Storage.GetAllShapeStorageObjects())
                items.Add(Item(obj));
            return items;
        }

        /// <summary>The records of the given oids, in that order.</summary>
        public ShapeItems GetShapeItems(List<int> oids)
        {
            ShapeItems items = new ShapeItems();
            foreach (object obj in _Storage.LoadShapeStorageObjects(oids))
                items.Add(Item(obj));
            return items;
        }

        /// <summary>The records whose boxes overlap the area (R-tree search).</summary>
        public ShapeItems GetShapeItems(RectReal area)
        {
            List<int> oids = new List<int>();
            // The R-tree compares boxes only, so the oids found can include shapes whose geometry
            // does not reach the area.
            _RTree.Search(area, oids);
            return GetShapeItems(oids);
        }

        /// <summary>The records for which a boolean expression holds (all when it is empty).</summary>
        public ShapeItems GetShapeItems(string expression)
        {
            // Every record is loaded even when the expression turns out to be empty.
            ShapeItems all = GetShapeItems();
            if (string.IsNullOrEmpty(expression)) return all;
            // The expression is parsed once; each item is then bound to the solver in turn and the
            // same parsed expression is evaluated against it.
            ExpressionSolver solver = new ExpressionSolver(this);
            solver.ParseExpression(expression);
            ShapeItems items = new ShapeItems();
            foreach (ShapeItem item in all)
            {
                solver.ShapeItem = item;
                if (solver.Expression.AsBoolean) items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// The records in the given spatial relation to a polygon or polyline (Contains, FullyContains
        /// and ContainsCentroid: the polygon holds the shape; Intersects, Outside and FullyOutside:
        /// the shape meets or avoids the polygon) that also satisfy the expression.
        /// </summary>
        public ShapeItems GetShapeItems(Shape polygon, string expression, SpatialRelation relation)
        {
            // The bounds are refreshed because the R-tree search below uses them.
            polygon.UpdateBounds();
            // For the outside relations a box search would miss shapes lying away from the
            // polygon's box, so every record is scanned; the other relations start from the box
            // search and the expression filter.
            ShapeItems candidates = (relation == SpatialRelation.Outside || relation == SpatialRelation.FullyOutside)
                ? GetShapeItems(expression) : Filter(GetShapeItems(polygon.Bounds), expression);
            ShapeItems items = new ShapeItems();
            foreach (ShapeItem item in candidates)
            {
                // Deleted records are skipped here before their geometry is loaded.
                if (item.IsDeleted) continue;
                Shape shape = item.LoadShape();
                if (shape == null) continue;
                bool ok = false;
                switch (relation)
                {
                    case SpatialRelation.Contains: ok = polygon.Contains(shape); break;
                    case SpatialRelation.FullyContains: ok = polygon.FullyContains(shape); break;
                    case SpatialRelation.ContainsCentroid: ok = polygon.ContainsCentroid(shape); break;
                    // Either direction of the intersection test is enough to count the shape.
                    case SpatialRelation.Intersects: ok = shape.Intersects(polygon) || polygon.Intersects(shape); break;
                    case SpatialRelation.Outside: ok = shape.Outside(polygon); break;
                    case SpatialRelation.FullyOutside: ok = shape.FullyOutside(polygon); break;
                }
                if (ok) items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// With an empty expression the same collection is returned, not a copy.
        /// </summary>
        private ShapeItems Filter(ShapeItems items, string expression)
        {
            if (string.IsNullOrEmpty(expression)) return items;
            ExpressionSolver solver = new ExpressionSolver(this);
            solver.ParseExpression(expression);
            ShapeItems result = new ShapeItems();
            foreach (ShapeItem item in items)
            {
                solver.ShapeItem = item;
                if (solver.Expression.AsBoolean) result.Add(item);
            }
            return result;
        }

        /// <summary>The extent of the given records.</summary>
        public RectReal GetBoundsForRecords(List<int> oids)
        {
            // Stays invalid when no oid gives a record; otherwise the first box is taken as is and
            // each further box widens it.
            RectReal r = RectReal.Invalid;
            foreach (object obj in _Storage.LoadShapeStorageObjects(oids))
            {
                IShapeStorage s = obj as IShapeStorage;
                // Entries that are not shape records are passed over.
                if (s == null) continue;
                RectReal b = new RectReal(s.Xmin, s.Ymin, s.Xmax, s.Ymax);
                r = r.IsInvalid ? b : RTree.Extent_rect(r, b);
            }
            return r;
        }

        #endregion

        public override string ToString()
        {
            return _Name;
        }
    }
}
