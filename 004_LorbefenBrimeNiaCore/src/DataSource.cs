/*
 * Defines the abstract base for a map document that owns a set of layers and the map-wide settings
 * around them: coordinate system and units, bounds, last view, grid, guides, current layer and
 * progress counters. A storage backend supplies the abstract methods, which read and write shapes,
 * R-tree pages, column values and filtered row cursors for each layer. The concrete members build
 * on that layer API for several jobs: attribute and spatial queries, polygon clipping between two
 * shapes, bounds recomputation, unit conversion and progress reporting. A large set of events lets
 * host code veto or adjust inserts, deletes, drags, transforms, painting, coordinate conversion
 * and expression evaluation. Each event handler is stored in the component's shared Events list
 * under its own static key, and raise methods copy ref arguments into the event args and read them
 * back afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Lorbefen.BrimeNia.Core.Expressions;
using Lorbefen.BrimeNia.StringManager;


namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Derives from Component so a designer or an IContainer can own and dispose it; the concrete
    /// subclass decides where layers and shapes are stored.
    /// </summary>
    public abstract class DataSource : System.ComponentModel.Component  
    {
        /// <summary>
        /// Backing store for Layers; created on first read of the property, with this data source
        /// passed as owner.
        /// </summary>
        private Layers _layers;
        private string _FileName;
        private List<GraphicMaster> _graphicMasters;
        /// <summary>
        /// The three progress fields hold the range and last reported position shared by
        /// StartProgress, UpdateProgress, UpdateProgressCaption and EndProgress.
        /// </summary>
        private int _progressMax;
        private int _progressMin;
        private int _progressPosition;
        /// <summary>
        /// Only read and written through ReadOnly here; nothing shown in this class checks it
        /// before a write.
        /// </summary>
        private bool _readOnly;
        private string _aerialViewLayerName;
        private CoordUnits _coordUnits;
        private CoordSystem _coordSystem;
        /// <summary>
        /// Gates CurrentLayer and CopyFrom: both do nothing useful until this is true, and it is
        /// set only through IsOpened.
        /// </summary>
        private bool _isOpened;
        private object _tag;
        /// <summary>
        /// Defaults to true; exposed only as AutoSetLastView and not read by any other member shown
        /// here.
        /// </summary>
        private bool _autoSetLastView = true;
        private DoubleList _HorizontalGuides = new DoubleList();
        private DoubleList _VerticalGuides = new DoubleList();
        private StringList _projectionParams = new StringList();
        private bool _showHourglass = true;
        /// <summary>
        /// Default values only, exposed through PrintFrequency and RefreshFrequency; no unit is
        /// fixed by this class.
        /// </summary>
        private int _PrintFrequency = 500;
        private long _RefreshFrequency = 5000L;
        private string _currentLayerName = string.Empty;
        /// <summary>
        /// The system Window colour is the default background, exposed as MapControlColor.
        /// </summary>
        private Color _mapViewerColor = Color.FromKnownColor(KnownColor.Window);
        /// <summary>
        /// Both rectangles start as default(RectReal); SetDefaults later replaces them with
        /// RectReal.Default, which may differ.
        /// </summary>
        private RectReal _bounds = default(RectReal);
        private RectReal _lastView = default(RectReal);
        /// <summary>
        /// Grid spacing and snap start at one map unit on each axis with no offset.
        /// </summary>
        private PointReal _GridSeparation = new PointReal(1d, 1d);
        private PointReal _GridOffset = new PointReal(0d, 0d);
        private PointReal _GridSnap = new PointReal(1d, 1d);

        #region abstract storage methods

        /// <summary>
        /// The storage contract every backend must fulfil: opening, saving and closing the whole
        /// source, plus per-layer operations keyed by the integer object id (oid) of a row.
        /// </summary>
        public abstract void Save();
        public abstract void Open();
        public abstract void Close();
        /// <summary>
        /// The R-tree is persisted as pages addressed by oid; insert returns the oid assigned to
        /// the new page so the tree can link to it.
        /// </summary>
        public abstract void RTreeWriteHeader(Layer layer);
        public abstract RTreePage RTreePageRead(Layer layer, int oid);
        public abstract void RTreePageUpdate(Layer layer, int oid, RTreePage page);
        public abstract int RTreePageInsert(Layer layer, RTreePage page);
        public abstract void RTreePageDelete(Layer layer, int oid);
        /// <summary>
        /// Filter overloads restrict the rows an EnumeratorData cursor will visit, by an oid list,
        /// a single oid or a backend SQL text with parameters; LayerCancelFilter undoes them.
        /// </summary>
        public abstract void LayerSetFilter(Layer layer, List<int> ol, EnumeratorData enumData);
        public abstract void LayerSetFilter(Layer layer, int oid, EnumeratorData enumData);
        public abstract void LayerSetEngineSQLFilter(Layer layer, EnumeratorData enumData, string sql, params object[] parameters);
        /// <summary>
        /// Returns the oid the backend assigned to the newly stored shape and its column values.
        /// </summary>
        public abstract int LayerAddShape(Layer layer, BaseShape shape, DBColumnCollection columns);
        public abstract void LayerZap(Layer layer);
        public abstract void LayerCopyDBColumnsValues(Layer layer, int sourceOid, int destOid);
        public abstract int LayerGetCurrentRowOid(Layer layer, EnumeratorData enumData);
        public abstract int LayerGetRowCount(Layer layer);
        /// <summary>
        /// The four z-order moves each take an oid and return an int from the backend, so drawing
        /// order is a storage concern.
        /// </summary>
        public abstract int LayerBringShapeToFront(Layer layer, int oid);
        public abstract int LayerSendShapeToBack(Layer layer, int oid);
        public abstract int LayerMoveShapeForward(Layer layer, int oid);
        public abstract int LayerMoveShapeBackwards(Layer layer, int oid);
        public abstract void LayerCancelFilter(Layer layer, EnumeratorData enumData);
        public abstract BaseShape LayerLoadShape(Layer layer, int oid);
        public abstract RectReal LayerGetShapeBounds(Layer layer, int oid);
        public abstract bool LayerDeleteShape(Layer layer, int oid);
        public abstract RectReal LayerUpdateBounds(Layer layer, Grapher grapher);
        public abstract RectReal LayerQuickUpdateBounds(Layer layer, Grapher grapher);
        public abstract void LayerRebuildTree(Layer layer);
        public abstract bool LayerRecall(Layer layer, int oid);
        /// <summary>
        /// CurrentRow members read or write the row the given EnumeratorData cursor is positioned
        /// on, so they are only meaningful between LayerFirst/LayerNext calls while LayerEof is
        /// false.
        /// </summary>
        public abstract int LayerCurrentRowGetShapeIndex(Layer layer, EnumeratorData enumData);
        public abstract int LayerCurrentRowGetNumPoints(Layer layer, EnumeratorData enumData);
        public abstract RectReal LayerCurrentRowGetBounds(Layer layer, EnumeratorData enumData);
        public abstract bool LayerCurrentRowGetIsDeleted(Layer layer, EnumeratorData enumData);
        public abstract BaseShape LayerCurrentRowLoadShape(Layer layer, EnumeratorData enumData);
        public abstract void LayerCurrentRowUpdateShape(Layer layer, BaseShape shape, EnumeratorData enumData);
        public abstract void LayerCurrentRowLoadShape(Layer layer, BaseShape shape, EnumeratorData enumData);
        public abstract void LayerUpdateShape(Layer layer, int oid, BaseShape shape, DBColumnCollection columns);
        public abstract bool LayerGetIsDeleted(Layer layer, int oid);
        public abstract RectReal LayerGetBoundsForRecords(Layer layer, List<int> list);
        public abstract void LayerSetGraphicFilter(Layer layer, RectReal visualArea, EnumeratorData enumData);
        public abstract void LayerSetGraphicFilter(Layer layer, RectReal visualArea, bool useMinDrawLimit, EnumeratorData enumData);
        /// <summary>
        /// LayerFirst, LayerNext and LayerEof together form the cursor walk that layer enumerators
        /// drive.
        /// </summary>
        public abstract bool LayerEof(Layer layer, EnumeratorData enumData);
        public abstract void LayerFirst(Layer layer, EnumeratorData enumData);
        public abstract void LayerNext(Layer layer, EnumeratorData enumData);
        public abstract int LayerGetShapeIndex(Layer layer, int oid);
        public abstract void LayerPack(Layer layer);
        /// <summary>
        /// Column edits on the current row are written by LayerCurrentRowSaveDBColumnsChanges,
        /// which callers invoke after setting values.
        /// </summary>
        public abstract object LayerCurrentRowGetColumnValue(Layer layer, string columnName, EnumeratorData enumData);
        public abstract void LayerCurrentRowSetColumnValue(Layer layer, string columnName, object value, EnumeratorData enumData);
        public abstract void LayerCurrentRowSaveDBColumnsChanges(Layer layer, EnumeratorData enumData);
        public abstract void LayerSave(Layer layer);
        /// <summary>
        /// Gives each enumeration its own cursor state, which is why the cursor methods all take an
        /// EnumeratorData instead of keeping one position per layer.
        /// </summary>
        public abstract EnumeratorData LayerGetEnumeratorData(Layer layer);

        #endregion

        /// <summary>
        /// Standard component dispose: only on an explicit Dispose call is the private components
        /// container released before the base Component runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases; both constructors call this so components
        /// is never left null after construction.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public DataSource()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registers with the given container first, so disposing that container also disposes this
        /// data source; a null container throws before initialisation.
        /// </summary>
        public DataSource(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Resets the view rectangles and grid offset and snap only; GridSeparation, guides, units,
        /// coordinate system and layers keep their current values.
        /// </summary>
        public void SetDefaults()
        {
            _bounds = RectReal.Default;
            _lastView = RectReal.Default;
            _GridOffset = new PointReal(0d, 0d);
            _GridSnap = new PointReal(1d, 1d);
        }

        /// <summary>
        /// Out-of-range positions, including negatives and any index when there are no layers, give
        /// null instead of throwing.
        /// </summary>
        public Layer this[int index]
        {
            get
            {
                if (index < 0 || index >= Layers.Count) return null;
                return Layers[index];
            }
        }

        /// <summary>
        /// Lookup by name is left entirely to the Layers collection, so its behaviour for an
        /// unknown name applies here.
        /// </summary>
        public Layer this[string name]
        {
            get { return Layers[name]; }
        }

        /// <summary>
        /// Browsable(false) hides the property from the property grid and
        /// DesignerSerializationVisibility.Hidden keeps the designer from writing it into generated
        /// code; the same pair recurs on the properties below.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Layers Layers
        {
            // Lazily built so the collection exists on first access; assigning null through the
            // setter makes the next read build a fresh empty collection.
            get { return _layers ?? (_layers = new Layers(this)); }
            set { _layers = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        public string Name
        {
            // Derived from FileName each time; a null FileName gives null, and "maps/city.map"
            // would give "city".
            get { return System.IO.Path.GetFileNameWithoutExtension(_FileName); }
        }

        /// <summary>
        /// Converts a distance given in sourceUnits into this map's CoordUnits, taking CoordSystem
        /// into account; coordinate systems other than the three handled cases return the input
        /// unchanged.
        /// </summary>
        public double DistanceToMapUnits(double distance, CoordUnits sourceUnits)
        {
            double result = distance;
            PointReal center;
            double meters, sourceMeters;
            switch (CoordSystem)
            {
                case CoordSystem.Cartesian:
                case CoordSystem.Projection:
                    // Degrees have no fixed length in a projected map, so the degree span is
                    // measured as a great-circle distance across the middle of Bounds and then
                    // expressed in map units.
                    if (sourceUnits == CoordUnits.degrees)
                    {
                        center = Bounds.Center;
                        // A horizontal span of `distance` degrees centred on the bounds centre; at
                        // a latitude where that span measures 111000 and the map unit's to_meter
                        // is 1000, the result is 111.
                        meters = Misc.GetGreatCircleDistance(center.X - distance / 2d, center.Y, center.X + distance / 2d, center.Y);
                        result = meters / Globals.ProjectionUnits[(int)CoordUnits].to_meter;
                    }
                    else
                    {
                        // Linear units convert through their to_meter factors; with a source
                        // factor of 1000 and a map factor of 1, a distance of 2 becomes 2000, and
                        // equal units leave it unchanged.
                        result = distance * (Globals.ProjectionUnits[(int)sourceUnits].to_meter / Globals.ProjectionUnits[(int)CoordUnits].to_meter);
                    }
                    break;
                // A lat/lon map is measured in degrees, so a degree source needs no change and
                // falls straight through to the return.
                case CoordSystem.LatLon:
                    if (sourceUnits != CoordUnits.degrees)
                    {
                        center = Bounds.Center;
                        // Measures one degree of longitude at the bounds centre latitude, giving
                        // the length that a single map unit covers there.
                        meters = Misc.GetGreatCircleDistance(center.X - 0.5, center.Y, center.X + 0.5, center.Y);
                        sourceMeters = distance * Globals.ProjectionUnits[(int)sourceUnits].to_meter;
                        // Source length in meters over meters per degree gives degrees: 500 source
                        // units with to_meter 1 and a degree spanning 100000 give 0.005.
                        result = sourceMeters / meters;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Inverse of DistanceToMapUnits: turns a distance in map units into destUnits, with the
        /// same switch on CoordSystem and the same pass-through for unhandled systems.
        /// </summary>
        public double DistanceFromMapUnits(double distance, CoordUnits destUnits)
        {
            double result = distance;
            PointReal center;
            double meters;
            switch (CoordSystem)
            {
                case CoordSystem.Cartesian:
                case CoordSystem.Projection:
                    if (destUnits == CoordUnits.degrees)
                    {
                        center = Bounds.Center;
                        // One degree of longitude measured across the bounds centre; dividing the
                        // map distance in meters by it gives degrees, so the answer depends on the
                        // latitude of Bounds.
                        meters = Misc.GetGreatCircleDistance(center.X - 0.5, center.Y, center.X + 0.5, center.Y);
                        double mapMeters = distance * Globals.ProjectionUnits[(int)CoordUnits].to_meter;
                        result = mapMeters / meters;
                    }
                    else
                    {
                        // Factor ratio is the reverse of DistanceToMapUnits: map to_meter over
                        // destination to_meter.
                        result = distance * (Globals.ProjectionUnits[(int)CoordUnits].to_meter / Globals.ProjectionUnits[(int)destUnits].to_meter);
                    }
                    break;
                case CoordSystem.LatLon:
                    if (destUnits != CoordUnits.degrees)
                    {
                        center = Bounds.Center;
                        // Treats the map distance as degrees of longitude centred on the bounds
                        // centre and measures that span, then expresses it in the destination
                        // unit.
                        meters = Misc.GetGreatCircleDistance(center.X - distance / 2d, center.Y, center.X + distance / 2d, center.Y);
                        result = meters / Globals.ProjectionUnits[(int)destUnits].to_meter;
                    }
                    break;
            }
            return result;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<GraphicMaster> GraphicMasters
        {
            // Lazily created and never replaced, so callers may hold on to the returned list; the
            // repaint and cancel loops below walk it.
            get { return _graphicMasters ?? (_graphicMasters = new List<GraphicMaster>()); }
        }

        [Browsable(false)]
        public bool AutoSetLastView
        {
            get { return _autoSetLastView; }
            set { _autoSetLastView = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DoubleList HorizontalGuides
        {
            // Guide and projection-parameter lists are created with the object and have no setter,
            // so callers edit their contents in place.
            get { return _HorizontalGuides; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DoubleList VerticalGuides
        {
            get { return _VerticalGuides; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public StringList ProjectionParams
        {
            get { return _projectionParams; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        public bool ShowHourglass
        {
            get { return _showHourglass; }
            set { _showHourglass = value; }
        }

        public int PrintFrequency
        {
            get { return _PrintFrequency; }
            set { _PrintFrequency = value; }
        }

        public long RefreshFrequency
        {
            get { return _RefreshFrequency; }
            set { _RefreshFrequency = value; }
        }

        #region interface
        
        #region "Events"



        /// <summary>
        /// Each event gets its own static key object; handlers live in the component's shared
        /// Events list under that key, so one list stores every event of the instance.
        /// </summary>
        private static readonly object ConvertPointEventKey = new object();
        [Description("This event is fired to convert points to other coordinate system.")]
        public event ConvertPointEventHandler ConvertPoint
        {
            add { Events.AddHandler(ConvertPointEventKey, value); }
            remove { Events.RemoveHandler(ConvertPointEventKey, value); }
        }
        /// <summary>
        /// When no handler is attached pt is returned unchanged; otherwise pt receives whatever
        /// point the handler left in the args.
        /// </summary>
        public void OnConvertPoint(ref PointReal pt)
        {
            ConvertPointEventHandler handler = Events[ConvertPointEventKey] as ConvertPointEventHandler;
            if (handler != null)
            {
                ConvertPointEventArgs e = new ConvertPointEventArgs(pt);
                handler(this, e);
                pt = e.Point;
            }
        }

        /// <summary>
        /// ConvertDistance and ConvertArea follow the same ref pattern as ConvertPoint, so a
        /// handler can replace the measure and an absent handler leaves it as passed.
        /// </summary>
        private static readonly object ConvertDistanceEventKey = new object();
        [Description("This event is fired to convert distance to other coordinate system.")]
        public event ConvertMeasureEventHandler ConvertDistance
        {
            add { Events.AddHandler(ConvertDistanceEventKey, value); }
            remove { Events.RemoveHandler(ConvertDistanceEventKey, value); }
        }
        public void OnConvertDistance(ref double distance)
        {
            ConvertMeasureEventHandler handler = Events[ConvertDistanceEventKey] as ConvertMeasureEventHandler;
            if (handler != null)
            {
                ConvertMeasureEventArgs e = new ConvertMeasureEventArgs(distance);
                handler(this, e);
                distance = e.Measure;
            }
        }

        private static readonly object ConvertAreaEventKey = new object();
        [Description("This event is fired to convert distance to other coordinate system.")]
        public event ConvertMeasureEventHandler ConvertArea
        {
            add { Events.AddHandler(ConvertAreaEventKey, value); }
            remove { Events.RemoveHandler(ConvertAreaEventKey, value); }
        }
        public void OnConvertArea(ref double area)
        {
            ConvertMeasureEventHandler handler = Events[ConvertAreaEventKey] as ConvertMeasureEventHandler;
            if (handler != null)
            {
                ConvertMeasureEventArgs e = new ConvertMeasureEventArgs(area);
                handler(this, e);
                area = e.Measure;
            }
        }


        /// <summary>
        /// The Revert events mirror the Convert events with separate keys, so conversion and its
        /// reverse can be handled by different code.
        /// </summary>
        private static readonly object RevertPointEventKey = new object();
        [Description("This event is fired to convert points to other coordinate system.")]
        public event ConvertPointEventHandler RevertPoint
        {
            add { Events.AddHandler(RevertPointEventKey, value); }
            remove { Events.RemoveHandler(RevertPointEventKey, value); }
        }
        public void OnRevertPoint(ref PointReal pt)
        {
            ConvertPointEventHandler handler = Events[RevertPointEventKey] as ConvertPointEventHandler;
            if (handler != null)
            {
                ConvertPointEventArgs e = new ConvertPointEventArgs(pt);
                handler(this, e);
                pt = e.Point;
            }
        }

        private static readonly object RevertDistanceEventKey = new object();
        [Description("This event is fired to convert distance to other coordinate system.")]
        public event ConvertMeasureEventHandler RevertDistance
        {
            add { Events.AddHandler(RevertDistanceEventKey, value); }
            remove { Events.RemoveHandler(RevertDistanceEventKey, value); }
        }
        public void OnRevertDistance(ref double distance)
        {
            ConvertMeasureEventHandler handler = Events[RevertDistanceEventKey] as ConvertMeasureEventHandler;
            if (handler != null)
            {
                ConvertMeasureEventArgs e = new ConvertMeasureEventArgs(distance);
                handler(this, e);
                distance = e.Measure;
            }
        }

        private static readonly object RevertAreaEventKey = new object();
        [Description("This event is fired to convert distance to other coordinate system.")]
        public event ConvertMeasureEventHandler RevertArea
        {
            add { Events.AddHandler(RevertAreaEventKey, value); }
            remove { Events.RemoveHandler(RevertAreaEventKey, value); }
        }
        public void OnRevertArea(ref double area)
        {
            ConvertMeasureEventHandler handler = Events[RevertAreaEventKey] as ConvertMeasureEventHandler;
            if (handler != null)
            {
                ConvertMeasureEventArgs e = new ConvertMeasureEventArgs(area);
                handler(this, e);
                area = e.Measure;
            }
        }




        /// <summary>
        /// Container released by Dispose; created in InitializeComponent.
        /// </summary>
        private IContainer components = null;

        private static readonly object ShapeChangedEventKey = new object();
        [Description("This event is fired when the shape has changed some of its information.")]
        public event ShapeEventHandler ShapeChanged
        {
            add { Events.AddHandler(ShapeChangedEventKey, value); }
            remove { Events.RemoveHandler(ShapeChangedEventKey, value); }
        }
        /// <summary>
        /// Plain notification with no result; nothing happens when no handler is attached.
        /// </summary>
        public void OnShapeChanged(Layer layer, int oid)
        {
            ShapeEventHandler handler = Events[ShapeChangedEventKey] as ShapeEventHandler;
            if (handler != null) handler(this, new ShapeEventArgs(layer, oid));
        }

        private static readonly object BeforeInsertShapeEventKey = new object();
        [Description("This event is fired before a shape is added to the storage media.")]
        public event BeforeInsertEventHandler BeforeInsertShape
        {
            add { Events.AddHandler(BeforeInsertShapeEventKey, value); }
            remove { Events.RemoveHandler(BeforeInsertShapeEventKey, value); }
        }
        /// <summary>
        /// The caller's accept value seeds the args, so a handler that does nothing keeps the
        /// caller's default; with no handler accept stays as passed.
        /// </summary>
        public void OnBeforeInsertShape(Layer layer, BaseShape shape, ref bool accept)
        {
            BeforeInsertEventHandler handler = Events[BeforeInsertShapeEventKey] as BeforeInsertEventHandler;
            if (handler != null)
            {
                BeforeInsertEventArgs e = new BeforeInsertEventArgs(layer, shape, accept);
                handler(this, e);
                accept = e.Accept;
            }
        }
        /// <summary>
        /// Lets callers test whether anyone listens before building a shape and args; the other
        /// OnIs methods below serve the same purpose for their events.
        /// </summary>
        public bool OnIsBeforeInsertShape()
        {
            return (Events[BeforeInsertShapeEventKey] as BeforeInsertEventHandler) != null;
        }

        private static readonly object AfterInsertShapeEventKey = new object();
        [Description("This event is fired after the shape has been added to a layer.")]
        public event ShapeEventHandler AfterInsertShape
        {
            add { Events.AddHandler(AfterInsertShapeEventKey, value); }
            remove { Events.RemoveHandler(AfterInsertShapeEventKey, value); }
        }
        public void OnAfterInsertShape(Layer layer, int oid)
        {
            ShapeEventHandler handler = Events[AfterInsertShapeEventKey] as ShapeEventHandler;
            if (handler != null) handler(this, new ShapeEventArgs(layer, oid));
        }
        public bool OnIsAfterInsertShape()
        {
            return (Events[AfterInsertShapeEventKey] as ShapeEventHandler) != null;
        }


        private static readonly object BeforeDeleteShapeEventKey = new object();
        [Description("This event is fired before a shape in one of the _layers of the map is deleted.")]
        public event ShapeAcceptEventHandler BeforeDeleteShape
        {
            add { Events.AddHandler(BeforeDeleteShapeEventKey, value); }
            remove { Events.RemoveHandler(BeforeDeleteShapeEventKey, value); }
        }
		/// <summary>
		/// Same accept round-trip as OnBeforeInsertShape: the caller's default goes in and the
		/// handler's decision comes back out.
		/// </summary>
		public void OnBeforeDeleteShape(Layer layer, int oid, ref bool accept)
		{
            ShapeAcceptEventHandler eh = Events[BeforeDeleteShapeEventKey] as ShapeAcceptEventHandler;
			if (eh != null)
			{
                ShapeAcceptEventArgs e = new ShapeAcceptEventArgs(layer, oid, accept);
                eh(this, e);
                accept = e.Accept;
            }
		}
		


        private static readonly object ShapeChangingEventKey = new object();
        [Description("This event is fired when a shape is changing (move, rotate, reshape, and so on.")]
        public event ShapeChangingEventHandler ShapeChanging
        {
            add { Events.AddHandler(ShapeChangingEventKey, value); }
            remove { Events.RemoveHandler(ShapeChangingEventKey, value); }
        }
        /// <summary>
        /// Passes the shape in its changing state along with its oid, so handlers can inspect it
        /// before it is stored.
        /// </summary>
        public void OnShapeChanging(Layer layer, int oid, BaseShape shape)
        {
            ShapeChangingEventHandler handler = Events[ShapeChangingEventKey] as ShapeChangingEventHandler;
            if (handler != null) handler(this, new ShapeChangingEventArgs(layer, oid, shape));
        }


        private static readonly object AfterDeleteShapeEventKey = new object();
        [Description("This event is fired after one shape in one of the _layers of the map is deleted.")]
        public event ShapeEventHandler AfterDeleteShape
        {
            add { Events.AddHandler(AfterDeleteShapeEventKey, value); }
            remove { Events.RemoveHandler(AfterDeleteShapeEventKey, value); }
        }
		public void OnAfterDeleteShape(Layer layer, int oid)
		{
			ShapeEventHandler handler = Events[AfterDeleteShapeEventKey] as ShapeEventHandler;
			if (handler != null) handler(this, new ShapeEventArgs(layer, oid));
		}



        private static readonly object AfterDragDropEventKey = new object();
        [Description("This event is fired after a shape has been dragged and dropped.")]
        public event ShapeEventHandler AfterDragDrop
        {
            add { Events.AddHandler(AfterDragDropEventKey, value); }
            remove { Events.RemoveHandler(AfterDragDropEventKey, value); }
        }
		public void OnAfterDragDrop(Layer layer, int oid)
		{
			ShapeEventHandler handler = Events[AfterDragDropEventKey] as ShapeEventHandler;
			if (handler != null) handler(this, new ShapeEventArgs(layer, oid));
		}


        private static readonly object AfterPaintShapeEventKey = new object();
        [Description("This event is added after a shape is painted.")]
        public event AfterPaintShapeEventHandler AfterPaintShape
        {
            add { Events.AddHandler(AfterPaintShapeEventKey, value); }
            remove { Events.RemoveHandler(AfterPaintShapeEventKey, value); }
        }
		/// <summary>
		/// Gives handlers the live Graphics and Grapher after a shape is drawn, so they can paint
		/// on top of it within the clip rectangle.
		/// </summary>
		public void OnAfterPaintShape(Layer layer, int oid, BaseShape shape, Grapher grapher, 
            Graphics graphics, RectReal clip, ShapeDrawMode drawMode)
		{
            AfterPaintShapeEventHandler eh = Events[AfterPaintShapeEventKey] as AfterPaintShapeEventHandler;
			if (eh != null)
			{
                AfterPaintShapeEventArgs e = new AfterPaintShapeEventArgs(layer, oid, shape, grapher, graphics, clip, drawMode);
                eh(this, e);
            }
		}
		public bool OnIsAfterPaintShape()
		{
			return (Events[AfterPaintShapeEventKey] as AfterPaintShapeEventHandler) != null;
		}




        private static readonly object AfterPaintLayersEventKey = new object();
        [Description("This event after all _layers of the map were painted.")]
        public event PaintLayersEventHandler AfterPaintLayers
        {
            add { Events.AddHandler(AfterPaintLayersEventKey, value); }
            remove { Events.RemoveHandler(AfterPaintLayersEventKey, value); }
        }
        public void OnAfterPaintLayers(RectReal worldRect, Graphics graphics, Grapher grapher)
        {
            PaintLayersEventHandler handler = Events[AfterPaintLayersEventKey] as PaintLayersEventHandler;
            if (handler != null) handler(this, new PaintLayersEventArgs(worldRect, graphics, grapher));
        }

        private static readonly object AfterTransformEventKey = new object();
        [Description("This event is fired after a shape was transformed.")]
        public event ShapeEventHandler AfterTransform
        {
            add { Events.AddHandler(AfterTransformEventKey, value); }
            remove { Events.RemoveHandler(AfterTransformEventKey, value); }
        }
		public void OnAfterTransform(Layer layer, int oid)
		{
			ShapeEventHandler handler = Events[AfterTransformEventKey] as ShapeEventHandler;
			if (handler != null) handler(this, new ShapeEventArgs(layer, oid));
		}
		public bool OnIsAfterTransform()
		{
			return (Events[AfterTransformEventKey] as ShapeEventHandler) != null;
		}



        private static readonly object BeforeCloseEventKey = new object();
        [Description("This event is fired before the map is closed.")]
        public event EventHandler BeforeClose
        {
            add { Events.AddHandler(BeforeCloseEventKey, value); }
            remove { Events.RemoveHandler(BeforeCloseEventKey, value); }
        }
		public void OnBeforeClose()
		{
			EventHandler handler = Events[BeforeCloseEventKey] as EventHandler;
			if (handler != null) handler(this, EventArgs.Empty);
		}


        private static readonly object BeforeDragDropEventKey = new object();
        [Description("This event is fired before a drag and drop of a shape is done.")]
        public event ShapeAcceptEventHandler BeforeDragDrop
        {
            add { Events.AddHandler(BeforeDragDropEventKey, value); }
            remove { Events.RemoveHandler(BeforeDragDropEventKey, value); }
        }
		/// <summary>
		/// The result goes back through accept only when a handler is attached; OnIsBeforeDragDrop
		/// reports whether one is.
		/// </summary>
		public void OnBeforeDragDrop(Layer layer, int oid, ref bool accept)
		{
			ShapeAcceptEventHandler handler = Events[BeforeDragDropEventKey] as ShapeAcceptEventHandler;
			if (handler != null)
			{
				ShapeAcceptEventArgs e = new ShapeAcceptEventArgs(layer, oid, accept);
				handler(this, e);
				accept = e.Accept;
			}
		}
		public bool OnIsBeforeDragDrop()
		{
			return (Events[BeforeDragDropEventKey] as ShapeAcceptEventHandler) != null;
		}


        private static readonly object BeforeOpenEventKey = new object();
        [Description("This event is fired before to open the map.")]
        public event EventHandler BeforeOpen
        {
            add { Events.AddHandler(BeforeOpenEventKey, value); }
            remove { Events.RemoveHandler(BeforeOpenEventKey, value); }
        }
		public void OnBeforeOpen()
		{
			EventHandler handler = Events[BeforeOpenEventKey] as EventHandler;
			if (handler != null) handler(this, EventArgs.Empty);
		}



        private static readonly object BeforePaintShapeEventKey = new object();
        [Description("This event is fired before a shape is painted.")]
        public event BeforePaintShapeEventHandler BeforePaintShape
        {
            add { Events.AddHandler(BeforePaintShapeEventKey, value); }
            remove { Events.RemoveHandler(BeforePaintShapeEventKey, value); }
        }
		/// <summary>
		/// canShow follows the accept pattern: a handler can clear it to stop this shape from being
		/// drawn, and without a handler it is left unchanged.
		/// </summary>
		public void OnBeforePaintShape(Layer layer, int oid, BaseShape shape, Grapher grapher, 
            Graphics graphics, RectReal clip, ShapeDrawMode drawMode, ref bool canShow)
		{
            BeforePaintShapeEventHandler eh = Events[BeforePaintShapeEventKey] as BeforePaintShapeEventHandler;
			if (eh != null)
			{
                BeforePaintShapeEventArgs e = new BeforePaintShapeEventArgs(layer, oid, shape, grapher, graphics, clip, drawMode, canShow);
                eh(this, e);
                canShow = e.CanShow;
            }
		}
		public bool OnIsBeforePaintShape()
		{
			return (Events[BeforePaintShapeEventKey] as BeforePaintShapeEventHandler) != null;
		}



        private static readonly object OwnerDrawLayerPaintEventKey = new object();
        [Description("This event is fired before an owner draw layer is painted.")]
        public event OwnerDrawLayerPaintEventHandler OwnerDrawLayerPaint
        {
            add { Events.AddHandler(OwnerDrawLayerPaintEventKey, value); }
            remove { Events.RemoveHandler(OwnerDrawLayerPaintEventKey, value); }
        }
		/// <summary>
		/// Owner-draw layers depend on this event for their content; OnIsOwnerDrawLayerPaint tells
		/// whether any handler will paint them.
		/// </summary>
		public void OnOwnerDrawLayerPaint(Layer layer, Grapher grapher, Graphics graphics, RectReal visualWindow)
		{
            OwnerDrawLayerPaintEventHandler eh = Events[OwnerDrawLayerPaintEventKey] as OwnerDrawLayerPaintEventHandler;
			if (eh != null)
			{
                eh(this, new OwnerDrawLayerPaintEventArgs(layer, grapher, graphics, visualWindow));
            }
		}
		public bool OnIsOwnerDrawLayerPaint()
		{
            return (Events[OwnerDrawLayerPaintEventKey] as OwnerDrawLayerPaintEventHandler) != null;
		}


        private static readonly object BeforePaintLayersEventKey = new object();
        [Description("This event is fired before all _layers of the map start painting.")]
        public event PaintLayersEventHandler BeforePaintLayers
        {
            add { Events.AddHandler(BeforePaintLayersEventKey, value); }
            remove { Events.RemoveHandler(BeforePaintLayersEventKey, value); }
        }
		public void OnBeforePaintLayers(RectReal worldRect, Graphics graphics, Grapher grapher)
		{
            PaintLayersEventHandler handler = Events[BeforePaintLayersEventKey] as PaintLayersEventHandler;
			if (handler != null) handler(this, new PaintLayersEventArgs(worldRect, graphics, grapher));
		}



        private static readonly object BeforeTransformEventKey = new object();
        [Description("This event is fired before a shape is transformed.")]
        public event BeforeTransformEventHandler BeforeTransform
        {
            add { Events.AddHandler(BeforeTransformEventKey, value); }
            remove { Events.RemoveHandler(BeforeTransformEventKey, value); }
        }
		public void OnBeforeTransform(Layer layer, int oid, BaseShape shape, TransformType transformType, ref bool accept)
		{
			BeforeTransformEventHandler handler = Events[BeforeTransformEventKey] as BeforeTransformEventHandler;
			if (handler != null)
			{
				BeforeTransformEventArgs e = new BeforeTransformEventArgs(layer, oid, shape, transformType, accept);
				handler(this, e);
				accept = e.Accept;
			}
		}
		public bool OnIsBeforeTransform()
		{
			return (Events[BeforeTransformEventKey] as BeforeTransformEventHandler) != null;
		}



        private static readonly object CurrentLayerChangeEventKey = new object();
        [Description("This event is fired when the current layer is changed.")]
        public event LayerNameEventHandler CurrentLayerChange
        {
            add { Events.AddHandler(CurrentLayerChangeEventKey, value); }
            remove { Events.RemoveHandler(CurrentLayerChangeEventKey, value); }
        }
		/// <summary>
		/// Raised only by callers of this method; the fallback in CurrentLayer changes
		/// CurrentLayerName without raising it.
		/// </summary>
		public void OnCurrentLayerChange(string layerName)
		{
            LayerNameEventHandler handler = Events[CurrentLayerChangeEventKey] as LayerNameEventHandler;
			if (handler != null) handler(this, new LayerNameEventArgs(layerName));
		}
		public bool OnisCurrentLayerChange()
		{
			return (Events[CurrentLayerChangeEventKey] as LayerNameEventHandler) != null;
		}



        private static readonly object ErrorEventKey = new object();
        [Description("This event is fired when an error is detected.")]
        public event ErrorEventHandler Error
        {
            add { Events.AddHandler(ErrorEventKey, value); }
            remove { Events.RemoveHandler(ErrorEventKey, value); }
        }
		/// <summary>
		/// canContinue seeds the args and is replaced by the handler's answer; with no handler the
		/// caller's value stands.
		/// </summary>
		public void OnError(string message, ref bool canContinue)
		{
			ErrorEventHandler handler = Events[ErrorEventKey] as ErrorEventHandler;
			if (handler != null) 
			{
				ErrorEventArgs e = new ErrorEventArgs(message, canContinue);
				handler(this, e);
				canContinue = e.CanContinue;
			}
		}




        private static readonly object RepaintTimerEventKey = new object();
        [Description("This event is fired when the TimerFrequency has elapsed when painting the shapes.")]
        public event TimerEventHandler RepaintTimer
        {
            add { Events.AddHandler(RepaintTimerEventKey, value); }
            remove { Events.RemoveHandler(RepaintTimerEventKey, value); }
        }
		/// <summary>
		/// Same round-trip for cancel: the incoming value reaches the handler and the handler's
		/// choice comes back.
		/// </summary>
		public void OnRepaintTimer(ref bool cancel)
		{
			TimerEventHandler handler = Events[RepaintTimerEventKey] as TimerEventHandler;
			if (handler != null) 
			{
				TimerEventArgs e = new TimerEventArgs(cancel);
				handler(this, e);
				cancel = e.Cancel;
			}
		}
		public bool OnIsRepaintTimer()
		{
			return (Events[RepaintTimerEventKey] as TimerEventHandler) != null;
		}


        private static readonly object PrintBeginEventKey = new object();
        [Description("This event is fired before the map begin printing.")]
        public event EventHandler PrintBegin
        {
            add { Events.AddHandler(PrintBeginEventKey, value); }
            remove { Events.RemoveHandler(PrintBeginEventKey, value); }
        }
		public void OnPrintBegin()
		{
			EventHandler handler = Events[PrintBeginEventKey] as EventHandler;
			if (handler != null) handler(this, EventArgs.Empty);
		}
		public bool OnIsPrintBegin()
		{
			return (Events[PrintBeginEventKey] as EventHandler) != null;
		}


        private static readonly object PrintEndEventKey = new object();
        [Description("This event is fired when the printing of shapes of the map has finished.")]
        public event EventHandler PrintEnd
        {
            add { Events.AddHandler(PrintEndEventKey, value); }
            remove { Events.RemoveHandler(PrintEndEventKey, value); }
        }
		public void OnPrintEnd()
		{
			EventHandler handler = Events[PrintEndEventKey] as EventHandler;
			if (handler != null) handler(this, EventArgs.Empty);
		}
		public bool OnIsPrintEnd()
		{
			return (Events[PrintEndEventKey] as EventHandler) != null;
		}



        private static readonly object PrintProgressEventKey = new object();
        [Description("This event is fired when the PrinTimerFrequency has elapsed.")]
        public event PrintProgressEventHandler PrintProgress
        {
            add { Events.AddHandler(PrintProgressEventKey, value); }
            remove { Events.RemoveHandler(PrintProgressEventKey, value); }
        }
		/// <summary>
		/// Unlike the other ref raisers, the incoming cancel value is not put into the args; with a
		/// handler attached, cancel becomes whatever e.Cancel holds after the call.
		/// </summary>
		public void OnPrintProgress(int percent, ref bool cancel)
		{
			PrintProgressEventHandler handler = Events[PrintProgressEventKey] as PrintProgressEventHandler;
			if (handler != null) 
			{
				PrintProgressEventArgs e = new PrintProgressEventArgs(percent);
				handler(this, e);
				cancel = e.Cancel;
			}
		}
		public bool OnIsPrintProgress()
		{
			return (Events[PrintProgressEventKey] as PrintProgressEventHandler) != null;
		}



        private static readonly object ProgressEventKey = new object();
        [Description("This event is fired then the TimerFrequency has elapsed.")]
        public event ProgressEventHandler Progress
        {
            add { Events.AddHandler(ProgressEventKey, value); }
            remove { Events.RemoveHandler(ProgressEventKey, value); }
        }
        /// <summary>
        /// Single channel for every progress stage; the args carry the stage, caption and the min,
        /// max and position the caller passes.
        /// </summary>
        public void OnProgress(ProgressStage stage, string caption, 
            int min, int max, int position)
		{
			ProgressEventHandler handler = Events[ProgressEventKey] as ProgressEventHandler;
			if (handler != null) handler(this, new ProgressEventArgs(stage, caption, min, max, position));
		}


        private static readonly object IsControlPointSelectableEventKey = new object();
        [Description("This event queries for if a control point is selectable.")]
        public event IsControlPointSelectableEventHandler IsControlPointSelectable
        {
            add { Events.AddHandler(IsControlPointSelectableEventKey, value); }
            remove { Events.RemoveHandler(IsControlPointSelectableEventKey, value); }
        }
		/// <summary>
		/// accept is passed by value here, so nothing the handler sets is returned to the caller
		/// through this method.
		/// </summary>
		public void OnIsControlPointSelectable(BaseShape shape, Layer layer, int oid, 
			int index, ControlPointType controlPointType, bool accept)
		{
			IsControlPointSelectableEventHandler handler = Events[IsControlPointSelectableEventKey] as IsControlPointSelectableEventHandler;
			if (handler != null) handler(this, new IsControlPointSelectableEventArgs(
				shape, layer, oid, index, controlPointType, accept));
		}
		public bool IsControlPointSelectableDefined()
		{
			return (Events[IsControlPointSelectableEventKey] as IsControlPointSelectableEventHandler) != null;
		}

        private static readonly object ControlPointChangedEventKey = new object();
        [Description("This event is fired after a control point was changed.")]
        public event ControlPointChangedEventHandler ControlPointChanged
        {
            add { Events.AddHandler(ControlPointChangedEventKey, value); }
            remove { Events.RemoveHandler(ControlPointChangedEventKey, value); }
        }
        /// <summary>
        /// Reports the index and type of the moved control point with its new position after the
        /// change.
        /// </summary>
        public void OnControlPointChanged(BaseShape shape, Layer layer, int oid,
            int index, ControlPointType controlPointType, 
            PointReal newPosition)
        {
            ControlPointChangedEventHandler handler = Events[ControlPointChangedEventKey] as ControlPointChangedEventHandler;
            if (handler != null) handler(this, new ControlPointChangedEventArgs(
                shape, layer, oid, index, controlPointType, newPosition));
        }
        public bool OnIsControlPointChanged()
        {
            return (Events[ControlPointChangedEventKey] as ControlPointChangedEventHandler) != null;
        }


        private static readonly object UdfCheckEdEventKey = new object();
        [Description("Check for an unknown expression.")]
        public event UdfCheckEventHandler UdfCheck
        {
            add { Events.AddHandler(UdfCheckEdEventKey, value); }
            remove { Events.RemoveHandler(UdfCheckEdEventKey, value); }
        }
        /// <summary>
        /// Both accept and dataType come back from the handler, so an unknown identifier in an
        /// expression can be declared valid together with its result type.
        /// </summary>
        public void OnUdfCheck( string layerName, string identifier,  ParameterCollection parameters,
            ref ExpressionType dataType, ref bool accept, IShapeEnumerator enumerator)
        {
            UdfCheckEventHandler eh = Events[UdfCheckEdEventKey] as UdfCheckEventHandler;
            if (eh != null)
            {
                UdfCheckEventArgs e = new UdfCheckEventArgs( layerName, identifier, 
                    parameters, dataType, accept, enumerator);
                eh(this, e);
                accept = e.Accept;
                dataType = e.DataType;
            }
        }
		public bool OnIsUdfCheck()
		{
            return (Events[UdfCheckEdEventKey] as UdfCheckEventHandler) != null;
		}



        private static readonly object UdfSolveEventKey = new object();
        [Description("Gives a value to an unknown identifier.")]
        public event UdfSolveEventHandler UdfSolve
        {
            add { Events.AddHandler(UdfSolveEventKey, value); }
            remove { Events.RemoveHandler(UdfSolveEventKey, value); }
        }

        /// <summary>
        /// value is replaced by the handler's result only when a handler exists; otherwise the
        /// caller's value is kept.
        /// </summary>
        public void OnUdfSolve( string identifier, ParameterCollection parameters, 
            Layer layer, int oid, ref String value, IShapeEnumerator enumerator)
        {
            UdfSolveEventHandler eh = Events[UdfSolveEventKey] as UdfSolveEventHandler;
            if (eh != null)
            {
                UdfSolveEventArgs e = new UdfSolveEventArgs( 
                    identifier, parameters, layer, oid, value, enumerator);
                eh(this, e);
                value = e.Value;
            }
        }
		public bool OnIsUdfSolve()
		{
            return (Events[UdfSolveEventKey] as UdfSolveEventHandler) != null;
		}

        /// <summary>
        /// Both unit-name helpers index the ProjectionUnits table by the numeric value of
        /// CoordUnits, so table order must match the enum order.
        /// </summary>
        public string UnitsLongVerb()
        {
            return Globals.ProjectionUnits[(int)CoordUnits].name;
        }
        public string UnitsVerb()
        {
            return  Globals.ProjectionUnits[(int)CoordUnits].id.ToString();
        }



        #endregion        

        #endregion

        /// <summary>
        /// The settings properties below simply store values; none of them checks its input or
        /// raises an event when changed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string AerialViewLayerName
        {
            get { return _aerialViewLayerName; }
            set { _aerialViewLayerName = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public CoordUnits CoordUnits
        {
            get { return _coordUnits; }
            set { _coordUnits = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CoordSystem CoordSystem
        {
            get { return _coordSystem; }
            set { _coordSystem = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentLayerName
        {
            get { return _currentLayerName; }
            set { _currentLayerName = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Color MapControlColor
        {
            get { return _mapViewerColor; }
            set { _mapViewerColor = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public RectReal Bounds
        {
            get { return _bounds; }
            set { _bounds = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RectReal LastView
        {
            get { return _lastView; }
            set { _lastView = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PointReal GridSeparation
        {
            get { return _GridSeparation; }
            set { _GridSeparation = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PointReal GridOffset
        {
            get { return _GridOffset; }
            set { _GridOffset = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public PointReal GridSnap
        {
            get { return _GridSnap; }
            set { _GridSnap = value; }
        }

        /// <summary>
        /// Returns null when the source is not opened or has no layers; if CurrentLayerName matches
        /// no layer, the first layer becomes current and its name is stored as a side effect.
        /// </summary>
        public Layer CurrentLayer()
        {
            if (!_isOpened) return null;
            int index = Layers.IndexOf(CurrentLayerName);
            if (index < 0)
            {
                if (Layers.Count > 0)
                {
                    CurrentLayerName = Layers[0].Name;
                    index = 0;
                }
                else return null;
            }
            return Layers[index];
        }

        /// <summary>
        /// Shared worker for the shape set operations: both shapes need a brush style, which serves
        /// as the test for closed shapes, and each must have fewer than two parts; on either
        /// failure it reports through GisError and returns null.
        /// </summary>
        private BaseShape InternalPolyClipEx(BaseShape shape1, BaseShape shape2, PolygonClipOperation operation)
        {
            if (shape1.BrushStyle == null || shape2.BrushStyle == null)
            {
                Globals.GisError(Strings.DataSource_NotClosed);
                return null;
            }
            ShapeList subjects = new ShapeList();
            ShapeList clips = new ShapeList();
            ShapeList results = new ShapeList();
            // Clipping runs on single-part shapes only, each wrapped in a one-item list as subject
            // and clip.
            if (shape1.Points.Parts.Count < 2 && shape2.Points.Parts.Count < 2)
            {
                subjects.Add(shape1);
                clips.Add(shape2);
            }
            else
            {
                Globals.GisError(Strings.DataSource_NoMultiPart);
                return null;
            }
            if (operation == PolygonClipOperation.Split)
            {
                ClipPolygon.PolygonClip(PolygonClipOperation.Difference, subjects, clips, results, null);
                results = new ShapeList();
                ClipPolygon.PolygonClip(PolygonClipOperation.Intersection, clips, subjects, results, null);
            }
            else ClipPolygon.PolygonClip(operation, subjects, clips, results, null);

            BaseShape part;
            int pointCount;
            // Joins every result piece into one polygon, recording where each piece starts: pieces
            // of 4, 5 and 6 points give Parts [0, 4, 9] over 15 points, and a single piece adds no
            // part entries.
            BaseShape polygon = new PolygonShape(0);
            pointCount = 0;
            for (int i = 0; i < results.Count; i++)
            {
                if (i > 0)
                {
                    // The opening part offset 0 is only written once a second piece exists, so a
                    // one-piece result keeps the plain single-part layout.
                    if (i == 1) polygon.Points.Parts.Add(0);
                    polygon.Points.Parts.Add(pointCount);
                }
                part = results[i];
                for (int k = 0; k < part.Points.Count; k++)
                {
                    polygon.Points.Add(part.Points[k]);
                    pointCount++;
                }
                if (polygon.Points.Count == 0) polygon = null;
            }
            // When the clipping produced no pieces, the loop never runs and an empty polygon is
            // returned with the first shape's styles.
            if (polygon != null)
            {
                // The result takes its pen and brush from the first shape, not the second.
                polygon.PenStyle.CopyFrom(shape1.PenStyle);
                polygon.BrushStyle.CopyFrom(shape1.BrushStyle);
            }
            return polygon;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsOpened
        {
            get { return _isOpened; }
            set { _isOpened = value; }
        }

        public BaseShape CreateBufferShape(BaseShape shape, int curvePoints, double distance)
        {
            // Delegates to the global buffer builder; curvePoints controls how many points
            // approximate rounded ends and corners.
            return Globals.CreateBufferFromShape(shape, curvePoints, distance);
        }

        /// <summary>
        /// Reports Ending with the last stored range and position; StartProgress also calls it to
        /// close any earlier run.
        /// </summary>
        public void EndProgress()
        {
            OnProgress(ProgressStage.Ending, string.Empty, _progressMin, _progressMax, _progressPosition);
        }

        public bool ShapesRelate(BaseShape shape1, BaseShape shape2, SpatialRelation relation)
        {
            // Relation testing is done by the first shape, so argument order may matter for
            // non-symmetric relations.
            return shape1.CompareTo(shape2, relation);
        }

        public BaseShape ShapeDifference(BaseShape shape1, BaseShape shape2)
        {
            return InternalPolyClipEx(shape1, shape2, PolygonClipOperation.Difference);
        }

        public BaseShape ShapeIntersect(BaseShape shape1, BaseShape shape2)
        {
            return InternalPolyClipEx(shape1, shape2, PolygonClipOperation.Intersection);
        }

        public BaseShape ShapeSplit(BaseShape shape1, BaseShape shape2)
        {
            return InternalPolyClipEx(shape1, shape2, PolygonClipOperation.Difference);
        }

        public BaseShape ShapeUnion(BaseShape shape1, BaseShape shape2)
        {
            return InternalPolyClipEx(shape1, shape2, PolygonClipOperation.Union);
        }

        public BaseShape ShapeXor(BaseShape shape1, BaseShape shape2)
        {
            return InternalPolyClipEx(shape1, shape2, PolygonClipOperation.Xor);
        }

        /// <summary>
        /// The symbol file name is stored even when the file is missing; only an existing file is
        /// opened.
        /// </summary>
        public void LoadSymbolsFile(string _fileName)
        {
            Globals.Symbols.FileName = _fileName;
            if (System.IO.File.Exists(_fileName)) Globals.Symbols.Open();
        }

        /// <summary>
        /// Returns the corners of Bounds as they stand; call one of the bounds update methods first
        /// for current values.
        /// </summary>
        public void MaxMinExtents(out double xmin, out double ymin, out double xmax, out double ymax)
        {
            xmin = Bounds.Emin.X;
            ymin = Bounds.Emin.Y;
            xmax = Bounds.Emax.X;
            ymax = Bounds.Emax.Y;
        }

        /// <summary>
        /// Turns a line or other shape into a buffer polygon at the given distance, then runs a
        /// polygon query with it.
        /// </summary>
        public IntegerList QueryBuffer(BaseShape polyline, string layerName, string queryExpression, SpatialRelation relation, int curvePoints, double distance)
        {
            BaseShape buffer = Globals.CreateBufferFromShape(polyline, curvePoints, distance);
            return QueryPolygon(buffer, layerName, queryExpression, relation);
        }

        /// <summary>
        /// Returns the oids of non-deleted rows matching the expression; an unknown layer or a
        /// failed DefineScope yields an empty list, not null.
        /// </summary>
        public IntegerList QueryExpression(string layerName, string expression)
        {
            IntegerList result = new IntegerList();
            Layer layer = Layers.LayerByName(layerName);
            if (layer == null)
            {
                Globals.GisError(Strings.Database_LayerNotFound);
                return result;
            }
            if (!layer.DefineScope(expression)) return result;
            IShapeEnumerator enumerator = layer.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                // Deleted rows can still be visited by the enumerator, so they are skipped here.
                if (!enumerator.IsDeleted) result.Add(enumerator.Oid);
            }
            // Drops the scope set by DefineScope so later enumerations of the layer see all rows
            // again.
            layer.CancelScope();
            return result;
        }

        /// <summary>
        /// Same walk as QueryExpression, but the scope combines a spatial relation to the polygon
        /// with the expression.
        /// </summary>
        private IntegerList DoQueryPolygon(BaseShape polygon, string expression, SpatialRelation relation, Layer layer)
        {
            IntegerList result = new IntegerList();
            if (!layer.DefinePolygonScope(polygon, expression, relation)) return result;
            IShapeEnumerator enumerator = layer.GetEnumerator();
            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                if (!enumerator.IsDeleted) result.Add(enumerator.Oid);
            }
            layer.CancelScope();
            return result;
        }

        /// <summary>
        /// Returns null, not an empty list, when the layer name is unknown, unlike QueryExpression.
        /// </summary>
        public IntegerList QueryPolygon(BaseShape polygon, string layerName, string expression, SpatialRelation relation)
        {
            Layer layer = Layers.LayerByName(layerName);
            if (layer == null)
            {
                Globals.GisError(Strings.Database_LayerNotFound);
                return null;
            }
            return DoQueryPolygon(polygon, expression, relation, layer);
        }

        /// <summary>
        /// Polyline queries always use the Intersects relation.
        /// </summary>
        public IntegerList QueryPolyline(BaseShape polyline, string layerName, string queryExpression)
        {
            return QueryPolygon(polyline, layerName, queryExpression, SpatialRelation.Intersects);
        }

        public IntegerList QueryRectangle(RectReal r, string layerName, string queryExpression, SpatialRelation relation)
        {
            // Builds a closed ring from the rectangle corners, counter-clockwise from (Emin.X,
            // Emin.Y), with the first point repeated at the end.
            BaseShape polygon = new PolygonShape(new PointReal[] {
                Globals.Point2D(r.Emin.X, r.Emin.Y),
                Globals.Point2D(r.Emax.X, r.Emin.Y),
                Globals.Point2D(r.Emax.X, r.Emax.Y),
                Globals.Point2D(r.Emin.X, r.Emax.Y),
                Globals.Point2D(r.Emin.X, r.Emin.Y) });
            return QueryPolygon(polygon, layerName, queryExpression, relation);
        }

        /// <summary>
        /// Recomputes Bounds from each opened layer's quick bounds, skipping layers whose bounds
        /// are invalid or empty; if none qualify, Bounds ends as RectReal.Invalid.
        /// </summary>
        public void QuickUpdateBounds(Grapher grapher)
        {
            // Starting from Invalid lets the first qualifying layer set the extent through
            // MaxBound and MinBound.
            RectReal bounds = RectReal.Invalid;
            for (int i = 0; i < _layers.Count; i++)
            {
                Layer layer = _layers[i];
                if (!layer.IsOpened) continue;
                layer.QuickUpdateBounds(grapher);
                // Layers with nothing to show are left out so they cannot pull the combined extent
                // toward an invalid or empty rectangle.
                if (layer.Bounds.IsInvalid() || layer.Bounds.IsEmpty()) continue;
                Globals.MaxBound(ref bounds.Emax, layer.Bounds.Emax);
                Globals.MinBound(ref bounds.Emin, layer.Bounds.Emin);
            }
            Bounds = bounds;
        }

        /// <summary>
        /// Asks every layer to rebuild its spatial index, opened or not.
        /// </summary>
        public void RebuildTree()
        {
            for (int i = 0; i < _layers.Count; i++) _layers[i].RebuildTree();
        }

        public void RepaintGraphicMasters()
        {
            for (int i = 0; i < GraphicMasters.Count; i++) GraphicMasters[i].Repaint();
        }

        /// <summary>
        /// The useThread flag is forwarded unchanged to each graphic master.
        /// </summary>
        public void RepaintGraphicMasters(bool useThread)
        {
            for (int i = 0; i < GraphicMasters.Count; i++) GraphicMasters[i].Repaint(useThread);
        }

        /// <summary>
        /// Closes any earlier run first, then stores the new range and raises Starting at the
        /// minimum.
        /// </summary>
        public void StartProgress(string caption, int min, int max)
        {
            EndProgress();
            _progressMin = min;
            _progressPosition = min;
            _progressMax = max;
            OnProgress(ProgressStage.Starting, caption, min, max, min);
        }

        public void UpdateProgressCaption(string caption)
        {
            OnProgress(ProgressStage.Updating, caption, _progressMin, _progressMax, _progressPosition);
        }

        /// <summary>
        /// Full recompute of each opened layer's bounds; unlike QuickUpdateBounds, every opened
        /// layer's result is merged, including invalid or empty ones.
        /// </summary>
        public void UpdateBounds(Grapher grapher)
        {
            RectReal bounds = RectReal.Invalid;
            for (int i = 0; i < _layers.Count; i++)
            {
                if (!_layers[i].IsOpened) continue;
                _layers[i].UpdateBounds(grapher);
                Globals.MaxBound(ref bounds.Emax, _layers[i].Bounds.Emax);
                Globals.MinBound(ref bounds.Emin, _layers[i].Bounds.Emin);
            }
            Bounds = bounds;
        }

        /// <summary>
        /// Reads extents from each layer's R-tree root instead of scanning shapes, skipping closed
        /// and empty layers; with no such layer Bounds stays Invalid.
        /// </summary>
        public void UpdateBoundsWithRtree()
        {
            RectReal bounds = RectReal.Invalid;
            for (int i = 0; i < Layers.Count; i++)
            {
                Layer layer = Layers[i];
                if (!layer.IsOpened || layer.GetRowCount() == 0) continue;
                RectReal extent = layer.RTree.RootExtent();
                Globals.MaxBound(ref bounds.Emax, extent.Emax);
                Globals.MinBound(ref bounds.Emin, extent.Emin);
            }
            Bounds = bounds;
        }

        /// <summary>
        /// Raises a Message only when the new percentage is more than five points above the last
        /// reported one; smaller or backward steps update nothing.
        /// </summary>
        public void UpdateProgress(int position)
        {
            int range = _progressMax - _progressMin;
            // A zero or negative range is forced to 1 so the division below cannot fail.
            if (!(range > 0)) range = 1;
            int oldPercent = _progressPosition * 100 / range;
            int newPercent = position * 100 / range;
            // With min 0 and max 200 after reporting 0: position 10 gives 5 percent and is
            // skipped, position 12 gives 6 percent and is reported and stored.
            if (newPercent > oldPercent + 5)
            {
                _progressPosition = position;
                OnProgress(ProgressStage.Message, string.Empty, _progressMin, _progressMax, position);
            }
        }

        public bool VectIntersect(Vector vector1, Vector vector2, Vector intersectVector)
        {
            // Both boolean flags are fixed to true for this wrapper.
            return Globals.VectIntersect(vector1, vector2, intersectVector, true, true);
        }

        public bool WithinDistance(BaseShape shape1, BaseShape shape2, double distance)
        {
            double minDistance;
            PointReal point1, point2;
            // Uses the drawn points of both shapes, so the test follows what is displayed.
            Globals.GetMinimumDistance2D(shape1.DrawPoints, shape2.DrawPoints, out minDistance, out point1, out point2);
            // The comparison is inclusive: shapes exactly distance apart count as within it.
            return minDistance <= distance;
        }

        /// <summary>
        /// Does nothing unless this source is opened; copies only bounds, current and aerial layer
        /// names, last view, units and coordinate system, leaving grid, guides and colour as they
        /// are.
        /// </summary>
        public void CopyFrom(DataSource source)
        {
            if (!IsOpened) return;
            Bounds = source.Bounds;
            CurrentLayerName = source.CurrentLayerName;
            AerialViewLayerName = source.AerialViewLayerName;
            LastView = source.LastView;
            CoordUnits = source.CoordUnits;
            CoordSystem = source.CoordSystem;
        }

        public void RepaintAsyncCancelAll()
        {
            for (int i = 0; i < GraphicMasters.Count; i++)
            {
                GraphicMasters[i].RepaintAsyncCancel();
            }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Stores the name before calling the abstract Open, so implementations can read FileName
        /// to find their data.
        /// </summary>
        public void Open(string fileName)
        {
            FileName = fileName;
            Open();
        }

        /// <summary>
        /// Expects "layer.shape", e.g. "Roads.Main" looks in layer Roads for a shape named Main;
        /// the shape name is compared without case and parts after the second are ignored.
        /// </summary>
        public BaseShape FindShapeByName(string shapeName, out Layer layer, out int oid)
        {
            layer = null;
            oid = -1;
            if (string.IsNullOrEmpty(shapeName)) return null;
            string[] nameParts = shapeName.Split(new char[] { '.' });
            // layer is set before the shape search, so it can be non-null even when no shape is
            // found; oid stays -1 in that case.
            layer = Layers[nameParts[0]];
            oid = -1;
            if (layer == null) return null;
            // A name with only a layer part finds no shape but still returns the layer through the
            // out parameter.
            if (nameParts.Length < 2) return null;
            BaseShape found = null;
            IShapeEnumerator enumerator = layer.GetEnumerator();
            enumerator.Reset();
            try
            {
                while (enumerator.MoveNext())
                {
                    if (enumerator.IsDeleted) continue;
                    // Each non-deleted row is loaded in full until the first match, so the cost
                    // grows with the layer size.
                    BaseShape shape = enumerator.LoadShape();
                    if (string.Compare(shape.Name, nameParts[1], true) == 0)
                    {
                        oid = enumerator.Oid;
                        found = shape;
                        break;
                    }
                }
            }
            finally
            {
                // The finally block cancels the enumerator's filter even when loading a shape
                // throws.
                enumerator.CancelFilter();
            }
            return found;
        }

        /// <summary>
        /// Bounds are recomputed with the grapher before the shape is handed to the layer, so the
        /// stored shape carries current bounds.
        /// </summary>
        public void UpdateShape(Grapher grapher, BaseShape shape, Layer layer, int oid)
        {
            shape.UpdateBounds(grapher);
            layer.UpdateShape(oid, shape);
        }

    }


}
