/*
 * Represents one layer of a drawing and forwards every row operation to the DataSource, passing
 * itself and an EnumeratorData cursor. The layer's own cursor, made lazily by EnumData, is shared
 * by First/Next/Eof/Go, the filter methods and LayerRow, so all of these see the same current row.
 * Each LayerEnumerator asks for a separate cursor, so walking it does not move the current row.
 * DefineScope and DefinePolygonScope walk such an enumerator to collect oids, then SetScope stores
 * the list, filters the layer's cursor to a copy and moves it to the first record. New enumerators
 * apply Scope on their first MoveNext unless they were given a graphic filter of their own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Lorbefen.BrimeNia.Core.Expressions;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>How the shapes of a layer are drawn.</summary>
    public enum RenderMode : byte { Normal, Thematic }

    /// <summary>
    /// Walks the rows of a layer with its own cursor (filter and position), independent of the layer's current row.
    /// </summary>
    public interface IShapeEnumerator
    {
        /// <summary>
        /// The cursor state handed to the data source; LayerEnumerator gets a fresh one for each
        /// instance.
        /// </summary>
        EnumeratorData EnumData { get; }
        int Oid { get; }
        bool IsDeleted { get; }
        int ShapeIndex { get; }
        int NumPoints { get; }
        RectReal Bounds { get; }
        /// <summary>
        /// Returns the shape of the row the enumerator stands on; the overload below fills a shape
        /// the caller already has instead.
        /// </summary>
        BaseShape LoadShape();
        /// <summary>Loads the row's geometry into an existing shape of the row's kind.</summary>
        void LoadShape(BaseShape shape);
        /// <summary>Stores a changed shape in the row the enumerator stands on.</summary>
        void UpdateShape(BaseShape shape);
        /// <summary>
        /// In LayerEnumerator, the first call after creation, Reset or a filter change goes to the
        /// first row and later calls go to the next one; it returns false once past the end.
        /// </summary>
        bool MoveNext();
        void Reset();
        void CancelFilter();
        /// <summary>
        /// In LayerEnumerator this restarts the walk and stops it from applying the layer's scope.
        /// </summary>
        void SetGraphicFilter(RectReal visualArea);
        /// <summary>
        /// useMinDrawLimit is passed on to the data source; DefinePolygonScope passes false.
        /// </summary>
        void SetGraphicFilter(RectReal visualArea, bool useMinDrawLimit);
    }

    /// <summary>
    /// One layer of a drawing. Its rows (shape and column values) live in the data source; the layer holds the
    /// header (name, bounds, flags, R-tree) and a cursor (the current row) over its rows.
    /// </summary>
    public class Layer
    {
        /// <summary>
        /// The route to DataSource for every row and cursor call, so those calls need a layer built
        /// with a collection.
        /// </summary>
        private Layers _Layers;
        private string _Name;
        /// <summary>
        /// Holds RectReal.Default until it is set or refreshed by UpdateBounds or
        /// QuickUpdateBounds.
        /// </summary>
        private RectReal _Bounds = RectReal.Default;
        private DBColumnCollection _Columns;
        private RTree _RTree;
        /// <summary>
        /// The layer's own cursor, created on first read of EnumData and then kept.
        /// </summary>
        private EnumeratorData _EnumData;
        /// <summary>
        /// Reads through EnumData, so it follows whatever First, Next or Go did last.
        /// </summary>
        private LayerRow _CurrentRow;
        private Thematics _Thematics = new Thematics();
        /// <summary>
        /// Holds the four paint events' delegates under string keys; the add/remove accessors and
        /// the On... methods must use the same strings.
        /// </summary>
        private EventHandlerList _handlers = new EventHandlerList();

        /// <summary>Visibility range by map scale; a field so its members are set in place.</summary>
        public ZoomRange ZoomRange;

        /// <summary>
        /// Sets the defaults: visible, selectable and editable, with UsePen and UseBrush off, a
        /// black pen of weight 1 and a white brush. The columns, R-tree, current row and label
        /// renderer are each bound to this layer.
        /// </summary>
        public Layer(Layers layers, string name)
        {
            _Layers = layers;
            _Name = name;
            _Columns = new DBColumnCollection(this);
            _RTree = new RTree(this);
            _CurrentRow = new LayerRow(this);
            Visible = true;
            Selectable = true;
            Editable = true;
            UsePen = false;
            UseBrush = false;
            PenColor = Color.Black;
            PenWeight = 1;
            BrushColor = Color.White;
            LabelRenderer = new LabelRenderer(this);
            // A new layer joins its collection on top of the others.
            if (layers != null) layers.Add(this);
        }

        #region Header

        public Layers Layers { get { return _Layers; } }
        /// <summary>
        /// Read from the collection on each access.
        /// </summary>
        public DataSource DataSource { get { return _Layers.DataSource; } }
        public string Name { get { return _Name; } set { _Name = value; } }
        /// <summary>
        /// Computed with IndexOf on every read, so it follows any reordering of the collection.
        /// </summary>
        public int Index { get { return _Layers.IndexOf(this); } }
        /// <summary>
        /// UpdateBounds and QuickUpdateBounds also write this, storing what the data source
        /// computes.
        /// </summary>
        public RectReal Bounds { get { return _Bounds; } set { _Bounds = value; } }
        public DBColumnCollection Columns { get { return _Columns; } }
        public RTree RTree { get { return _RTree; } }
        public bool Visible { get; set; }
        public bool Selectable { get; set; }
        public bool Editable { get; set; }
        public bool IsOpened { get; set; }
        public int HeaderOid { get; set; }
        public RenderMode RenderMode { get; set; }
        public CoordSystem CoordSystem { get; set; }
        public CoordUnits CoordUnits { get; set; }
        public float Tolerance { get; set; }
        /// <summary>When not 0, the only shape kind (Globals.RegisteredShapes slot) the layer takes.</summary>
        public int UniqueShapeIndex { get; set; }
        /// <summary>When above 0, the height (points) every place symbol of the layer is drawn with.</summary>
        public float OverrideSymbolHeight { get; set; }
        /// <summary>A layer the host paints itself (DataSource.OwnerDrawLayerPaint).</summary>
        public bool IsOwnerDraw { get; set; }
        public bool UsePen { get; set; }
        public Color PenColor { get; set; }
        public float PenWeight { get; set; }
        public bool UseBrush { get; set; }
        public Color BrushColor { get; set; }
        public bool SetBrushTransparent { get; set; }
        public Thematics Thematics { get { return _Thematics; } }
        public LabelRenderer LabelRenderer { get; set; }

        /// <summary>True for the columns the storage keeps for itself (oid, geometry, bounds...).</summary>
        public static bool IsSystemColumn(string columnName)
        {
            // Compares case-insensitively, so "OID" and "Xmin" both count; a null name throws on
            // ToLowerInvariant.
            switch (columnName.ToLowerInvariant())
            {
                case "oid": case "shapeindex": case "isshapedeleted": case "xmin": case "ymin": case "xmax": case "ymax":
                case "numpoints": case "numparts": case "geometry":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True unless a visibility range is on and the map scale (the grapher's XScale, as for thematics) is outside
        /// it; a range whose maximum is not above its minimum counts as unset.
        /// </summary>
        public bool IsInZoomRange(Grapher grapher)
        {
            // A disabled range, no grapher, or a range such as min 5 and max 5 leaves the layer
            // visible.
            if (!ZoomRange.Enabled || grapher == null || ZoomRange.RangeMax <= ZoomRange.RangeMin) return true;
            // With range 1000 to 5000, an XScale of 2500 gives true and 6000 gives false; both
            // ends are inclusive.
            double scale = grapher.CurrentParams.XScale;
            return scale >= ZoomRange.RangeMin && scale <= ZoomRange.RangeMax;
        }

        public void RTreeWriteHeader()
        {
            // The data source writes the R-tree header for this layer.
            DataSource.RTreeWriteHeader(this);
        }

        #endregion

        #region Cursor

        /// <summary>The cursor data of the layer's own current row.</summary>
        public EnumeratorData EnumData
        {
            // Created once and reused, so every cursor method of the layer and LayerRow share one
            // cursor.
            get { return _EnumData ?? (_EnumData = DataSource.LayerGetEnumeratorData(this)); }
        }

        public LayerRow CurrentRow { get { return _CurrentRow; } }

        /// <summary>
        /// These move the layer's own cursor, which CurrentRow then reads.
        /// </summary>
        public void First() { DataSource.LayerFirst(this, EnumData); }
        public void Next() { DataSource.LayerNext(this, EnumData); }
        public bool Eof() { return DataSource.LayerEof(this, EnumData); }

        /// <summary>Positions the current row on one record.</summary>
        public void Go(int oid)
        {
            // Go filters the cursor to the single oid and then moves to its first row; that filter
            // remains set on the layer's cursor afterwards.
            DataSource.LayerSetFilter(this, oid, EnumData);
            DataSource.LayerFirst(this, EnumData);
        }

        public void CancelFilter() { DataSource.LayerCancelFilter(this, EnumData); }

        /// <summary>
        /// Filters only the layer's own cursor; Scope is unchanged, and new enumerators apply Scope
        /// rather than this list.
        /// </summary>
        public void SetFilter(List<int> ol) { DataSource.LayerSetFilter(this, ol, EnumData); }

        public void SetGraphicFilter(RectReal visualArea) { DataSource.LayerSetGraphicFilter(this, visualArea, EnumData); }

        /// <summary>
        /// Each call gives an independent cursor, so walking it leaves CurrentRow where it was.
        /// </summary>
        public IShapeEnumerator GetEnumerator() { return new LayerEnumerator(this); }

        /// <summary>
        /// Null when no scope is defined.
        /// </summary>
        private List<int> _Scope;

        /// <summary>The records the layer is limited to (by DefineScope/DefinePolygonScope), or null; new enumerators walk only these.</summary>
        public List<int> Scope { get { return _Scope; } }

        private void SetScope(List<int> ol)
        {
            // The filter receives a copy, so Scope and the list handed to the data source are
            // different objects.
            _Scope = ol;
            SetFilter(new List<int>(ol));
            // Places the current row on the first scoped record.
            First();
        }

        /// <summary>Limits the layer to the records for which <paramref name="expression"/> is true.</summary>
        public bool DefineScope(string expression)
        {
            // Cleared before walking, so the enumerator below does not pick up the old scope and
            // sees all rows.
            _Scope = null;
            List<int> ol = new List<int>();
            IShapeEnumerator en = GetEnumerator();
            // The solver is given en, and AsBoolean is read after each MoveNext, so the expression
            // is tested row by row.
            ExpressionSolver solver = new ExpressionSolver(this, en);
            // On a parse failure or a non-boolean expression it returns false; Scope is already
            // null by then, and the cursor's earlier filter is left as it was.
            if (!solver.ParseExpression(expression) || solver.Expression.ExpressionType != ExpressionType.Boolean) return false;
            en.Reset();
            while (en.MoveNext())
                if (!en.IsDeleted && solver.Expression.AsBoolean) ol.Add(en.Oid);
            SetScope(ol);
            return true;
        }

        /// <summary>Limits the current row to the records standing in <paramref name="relation"/> to the polygon (and matching the expression, when one is given).</summary>
        public bool DefinePolygonScope(BaseShape polygon, string expression, SpatialRelation relation)
        {
            // Cleared for the same reason as in DefineScope: the enumerator must walk unscoped
            // rows.
            _Scope = null;
            List<int> ol = new List<int>();
            IShapeEnumerator en = GetEnumerator();
            ExpressionSolver solver = null;
            // With a null or empty expression there is no attribute test, and solver stays null.
            if (!string.IsNullOrEmpty(expression))
            {
                solver = new ExpressionSolver(this, en);
                if (!solver.ParseExpression(expression) || solver.Expression.ExpressionType != ExpressionType.Boolean) return false;
            }
            // Refreshes the polygon's bounds first, because the graphic filter below uses them.
            polygon.UpdateBounds(null);
            // For the outside relations a matching shape need not touch the polygon's bounding
            // box, so every row is walked. For the other relations only rows inside the box are
            // candidates, without the minimum draw limit.
            if (relation == SpatialRelation.Outside || relation == SpatialRelation.FullyOutside) en.Reset();
            else en.SetGraphicFilter(polygon.Bounds, false);
            // The bounding-box filter only narrows the candidates; MeetsCondition makes the exact
            // test for each shape.
            ShapeFilter filter = new ShapeFilter(relation, polygon);
            while (en.MoveNext())
            {
                if (en.IsDeleted) continue;
                BaseShape shape = en.LoadShape();
                // Rows whose shape does not load are skipped.
                if (shape == null || !filter.MeetsCondition(shape)) continue;
                // The attribute test runs after the spatial one, so a row must pass both to be
                // kept.
                if (solver != null && !solver.Expression.AsBoolean) continue;
                ol.Add(en.Oid);
            }
            SetScope(ol);
            return true;
        }

        /// <summary>
        /// Clears Scope and the cursor's filter, so enumerators created afterwards walk all rows.
        /// </summary>
        public void CancelScope()
        {
            _Scope = null;
            CancelFilter();
        }

        #endregion

        #region Rows

        public int GetRowCount() { return DataSource.LayerGetRowCount(this); }
        public BaseShape LoadShape(int oid) { return DataSource.LayerLoadShape(this, oid); }
        public int AddShape(BaseShape shape, DBColumnCollection columns) { return DataSource.LayerAddShape(this, shape, columns); }
        public int AddShape(BaseShape shape) { return AddShape(shape, null); }
        public void UpdateShape(int oid, BaseShape shape) { DataSource.LayerUpdateShape(this, oid, shape, null); }
        public void UpdateShape(int oid, BaseShape shape, DBColumnCollection columns) { DataSource.LayerUpdateShape(this, oid, shape, columns); }
        /// <summary>
        /// DefineScope and DefinePolygonScope skip rows that IsDeleted reports, so deleted but
        /// recallable rows never enter a scope.
        /// </summary>
        public bool DeleteShape(int oid) { return DataSource.LayerDeleteShape(this, oid); }
        public bool Recall(int oid) { return DataSource.LayerRecall(this, oid); }
        public bool IsDeleted(int oid) { return DataSource.LayerGetIsDeleted(this, oid); }
        public RectReal GetShapeBounds(int oid) { return DataSource.LayerGetShapeBounds(this, oid); }
        public RectReal GetBoundsForRecords(List<int> list) { return DataSource.LayerGetBoundsForRecords(this, list); }
        public void Pack() { DataSource.LayerPack(this); }
        public void Zap() { DataSource.LayerZap(this); }
        public void Save() { DataSource.LayerSave(this); }
        public int BringShapeToFront(int oid) { return DataSource.LayerBringShapeToFront(this, oid); }
        public int SendShapeToBack(int oid) { return DataSource.LayerSendShapeToBack(this, oid); }
        public int MoveShapeForward(int oid) { return DataSource.LayerMoveShapeForward(this, oid); }
        public int MoveShapeBackwards(int oid) { return DataSource.LayerMoveShapeBackwards(this, oid); }
        public void CopyDBColumnsValues(int sourceOid, int destOid) { DataSource.LayerCopyDBColumnsValues(this, sourceOid, destOid); }
        /// <summary>
        /// Both bounds methods store the data source's result in Bounds as well as returning it.
        /// </summary>
        public RectReal UpdateBounds(Grapher grapher) { return _Bounds = DataSource.LayerUpdateBounds(this, grapher); }
        public RectReal QuickUpdateBounds(Grapher grapher) { return _Bounds = DataSource.LayerQuickUpdateBounds(this, grapher); }
        public void RebuildTree() { DataSource.LayerRebuildTree(this); }

        #endregion

        #region Paint events

        public event BeforePaintShapeEventHandler BeforePaintShape
        {
            // The key "BeforePaintShape" is shared with OnIsBeforePaintShape and
            // OnBeforePaintShape, so renaming it means changing all three.
            add { _handlers.AddHandler("BeforePaintShape", value); }
            remove { _handlers.RemoveHandler("BeforePaintShape", value); }
        }

        public event AfterPaintShapeEventHandler AfterPaintShape
        {
            add { _handlers.AddHandler("AfterPaintShape", value); }
            remove { _handlers.RemoveHandler("AfterPaintShape", value); }
        }

        public event PaintLayersEventHandler BeforePaintLayer
        {
            add { _handlers.AddHandler("BeforePaintLayer", value); }
            remove { _handlers.RemoveHandler("BeforePaintLayer", value); }
        }

        public event PaintLayersEventHandler AfterPaintLayer
        {
            add { _handlers.AddHandler("AfterPaintLayer", value); }
            remove { _handlers.RemoveHandler("AfterPaintLayer", value); }
        }

        /// <summary>
        /// These let the painter skip building event args when nothing is subscribed.
        /// </summary>
        public bool OnIsBeforePaintShape() { return _handlers["BeforePaintShape"] != null; }
        public bool OnIsAfterPaintShape() { return _handlers["AfterPaintShape"] != null; }
        public bool OnIsBeforePaintLayer() { return _handlers["BeforePaintLayer"] != null; }
        public bool OnIsAfterPaintLayer() { return _handlers["AfterPaintLayer"] != null; }

        /// <summary>
        /// canShow goes in as the args' starting CanShow and comes back as the value handlers
        /// leave. With no handler it is returned unchanged.
        /// </summary>
        public void OnBeforePaintShape(Layer layer, int oid, BaseShape shape, Grapher grapher, Graphics graphics, RectReal clip, ShapeDrawMode drawMode, ref bool canShow)
        {
            BeforePaintShapeEventHandler h = _handlers["BeforePaintShape"] as BeforePaintShapeEventHandler;
            if (h == null) return;
            BeforePaintShapeEventArgs e = new BeforePaintShapeEventArgs(layer, oid, shape, grapher, graphics, clip, drawMode, canShow);
            h(this, e);
            // Whichever handler in a multicast chain runs last decides, since all of them share
            // the same args.
            canShow = e.CanShow;
        }

        public void OnAfterPaintShape(Layer layer, int oid, BaseShape shape, Grapher grapher, Graphics graphics, RectReal clip, ShapeDrawMode drawMode)
        {
            AfterPaintShapeEventHandler h = _handlers["AfterPaintShape"] as AfterPaintShapeEventHandler;
            if (h != null) h(this, new AfterPaintShapeEventArgs(layer, oid, shape, grapher, graphics, clip, drawMode));
        }

        public void OnBeforePaintLayer(Grapher grapher, Graphics graphics, RectReal worldRect, ref bool continuePaint)
        {
            PaintLayersEventHandler h = _handlers["BeforePaintLayer"] as PaintLayersEventHandler;
            if (h == null) return;
            PaintLayersEventArgs e = new PaintLayersEventArgs(worldRect, graphics, grapher);
            h(this, e);
        }

        public void OnAfterPaintLayer(Grapher grapher, Graphics graphics, RectReal worldRect)
        {
            PaintLayersEventHandler h = _handlers["AfterPaintLayer"] as PaintLayersEventHandler;
            if (h != null) h(this, new PaintLayersEventArgs(worldRect, graphics, grapher));
        }

        #endregion
    }

    /// <summary>Draws the labels of a layer's shapes (the text its LabelCreator's expression gives for each shape).</summary>
    public class LabelRenderer
    {
        private Layer _layer;
        private LabelCreator _creator = new LabelCreator();
        /// <summary>
        /// The last label drawn; it is passed back to CreateLabelShape for the next shape and
        /// dropped by UnPrepare.
        /// </summary>
        private BaseShape _textShape;

        public LabelRenderer(Layer layer) { _layer = layer; }

        public LabelCreator LabelCreator { get { return _creator; } }

        /// <summary>Labels are drawn only while enabled (and the creator has an expression).</summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// True only when Enabled is set and the creator's LabelExpression is non-empty.
        /// </summary>
        public bool HasRenderer(Grapher grapher)
        {
            return Enabled && !string.IsNullOrEmpty(_creator.LabelExpression);
        }

        public bool Prepare(Grapher grapher, Graphics graphics, RectReal clipArea, IShapeEnumerator enumerator)
        {
            // Forwards to the creator with this renderer's layer and the enumerator being drawn.
            return _creator.Prepare(_layer, grapher, graphics, clipArea, enumerator);
        }

        public void Draw(int oid, BaseShape shape, Grapher grapher, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode mode)
        {
            // The previous label goes in; a null result means no label for this shape, and
            // _textShape keeps the older label.
            BaseShape label = _creator.CreateLabelShape(_textShape, _layer, oid, shape, grapher, graphics, clipArea);
            if (label == null) return;
            // A label shows its text only, without the box of the text shape.
            if (label.BrushStyle != null) label.BrushStyle.Style = FillStyle.None;
            if (label.PenStyle != null) label.PenStyle.Style = LineStyle.None;
            // Kept so the next Draw can hand it back to the creator.
            _textShape = label;
            // Draw needs a ref Bitmap; a local null one is passed and then discarded.
            Bitmap bitmap = null;
            // Labels are drawn in Normal mode, whatever mode the caller passed.
            label.Draw(grapher, ref bitmap, graphics, clipArea, region, ShapeDrawMode.Normal);
        }

        public void UnPrepare(Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            _creator.UnPrepare(_layer, grapher, graphics, clipArea);
            // Forgets the reused label, so the next Prepare and Draw run starts without one.
            _textShape = null;
        }
    }

    /// <summary>The current row of a layer.</summary>
    public class LayerRow
    {
        private Layer _layer;

        public LayerRow(Layer layer) { _layer = layer; }

        /// <summary>
        /// Every member reads through the layer's EnumData with nothing cached, so values change
        /// whenever First, Next or Go moves the cursor.
        /// </summary>
        public int Oid { get { return _layer.DataSource.LayerGetCurrentRowOid(_layer, _layer.EnumData); } }
        public bool IsDeleted { get { return _layer.DataSource.LayerCurrentRowGetIsDeleted(_layer, _layer.EnumData); } }
        public int ShapeIndex { get { return _layer.DataSource.LayerCurrentRowGetShapeIndex(_layer, _layer.EnumData); } }
        public int NumPoints { get { return _layer.DataSource.LayerCurrentRowGetNumPoints(_layer, _layer.EnumData); } }
        public RectReal Bounds { get { return _layer.DataSource.LayerCurrentRowGetBounds(_layer, _layer.EnumData); } }
        public BaseShape LoadShape() { return _layer.DataSource.LayerCurrentRowLoadShape(_layer, _layer.EnumData); }
        public void UpdateShape(BaseShape shape) { _layer.DataSource.LayerCurrentRowUpdateShape(_layer, shape, _layer.EnumData); }

        public object this[string columnName]
        {
            // Reads and writes column values of whichever row the layer's cursor is on;
            // SaveDBColumnsChanges is the separate call that asks the data source to save them.
            get { return _layer.DataSource.LayerCurrentRowGetColumnValue(_layer, columnName, _layer.EnumData); }
            set { _layer.DataSource.LayerCurrentRowSetColumnValue(_layer, columnName, value, _layer.EnumData); }
        }

        public void SaveDBColumnsChanges() { _layer.DataSource.LayerCurrentRowSaveDBColumnsChanges(_layer, _layer.EnumData); }
    }

    /// <summary>An enumerator over a layer's rows with a cursor of its own.</summary>
    public class LayerEnumerator : IShapeEnumerator
    {
        private Layer _layer;
        /// <summary>
        /// A cursor of its own from the data source, separate from the layer's EnumData.
        /// </summary>
        private EnumeratorData _data;
        /// <summary>
        /// False after creation, Reset or a filter change; MoveNext then goes to the first row
        /// instead of the next.
        /// </summary>
        private bool _started;
        /// <summary>
        /// Set by a graphic filter; while it is set, MoveNext does not put the layer's scope over
        /// that filter.
        /// </summary>
        private bool _ownFilter;

        public LayerEnumerator(Layer layer)
        {
            _layer = layer;
            _data = layer.DataSource.LayerGetEnumeratorData(layer);
        }

        public EnumeratorData EnumData { get { return _data; } }
        public int Oid { get { return _layer.DataSource.LayerGetCurrentRowOid(_layer, _data); } }
        public bool IsDeleted { get { return _layer.DataSource.LayerCurrentRowGetIsDeleted(_layer, _data); } }
        public int ShapeIndex { get { return _layer.DataSource.LayerCurrentRowGetShapeIndex(_layer, _data); } }
        public int NumPoints { get { return _layer.DataSource.LayerCurrentRowGetNumPoints(_layer, _data); } }
        public RectReal Bounds { get { return _layer.DataSource.LayerCurrentRowGetBounds(_layer, _data); } }
        public BaseShape LoadShape() { return _layer.DataSource.LayerCurrentRowLoadShape(_layer, _data); }
        public void LoadShape(BaseShape shape) { _layer.DataSource.LayerCurrentRowLoadShape(_layer, shape, _data); }
        public void UpdateShape(BaseShape shape) { _layer.DataSource.LayerCurrentRowUpdateShape(_layer, shape, _data); }

        /// <summary>
        /// For example, with a Scope of two oids and no own filter, the first call filters to a
        /// copy of them and goes to the first row. The second call goes to the next row, and the
        /// third returns false at Eof.
        /// </summary>
        public bool MoveNext()
        {
            if (!_started)
            {
                // Without a filter of its own, the enumerator walks the layer's scope.
                if (!_ownFilter && _layer.Scope != null) _layer.DataSource.LayerSetFilter(_layer, new List<int>(_layer.Scope), _data);
                _layer.DataSource.LayerFirst(_layer, _data);
                _started = true;
            }
            else _layer.DataSource.LayerNext(_layer, _data);
            // The result is read after moving, so a filter with no rows gives false on the first
            // call.
            return !_layer.DataSource.LayerEof(_layer, _data);
        }

        /// <summary>
        /// Only rewinds: the next MoveNext restarts from the first row and, without an own filter,
        /// applies Scope again.
        /// </summary>
        public void Reset() { _started = false; }

        /// <summary>
        /// Drops the filter and the own-filter mark, so the next MoveNext applies the layer's scope
        /// again.
        /// </summary>
        public void CancelFilter() { _layer.DataSource.LayerCancelFilter(_layer, _data); _started = false; _ownFilter = false; }

        /// <summary>
        /// A graphic filter takes the place of the scope for this enumerator and restarts it.
        /// </summary>
        public void SetGraphicFilter(RectReal visualArea) { _layer.DataSource.LayerSetGraphicFilter(_layer, visualArea, _data); _started = false; _ownFilter = true; }

        /// <summary>
        /// Same as above, with useMinDrawLimit passed through to the data source.
        /// </summary>
        public void SetGraphicFilter(RectReal visualArea, bool useMinDrawLimit) { _layer.DataSource.LayerSetGraphicFilter(_layer, visualArea, useMinDrawLimit, _data); _started = false; _ownFilter = true; }
    }
}
