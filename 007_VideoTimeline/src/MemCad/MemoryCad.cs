using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MemCad {

    #region MemoryCad
    /// <summary>
    /// MemoryCad is a particular sort of datasource which allows to proceed with all hierarchy of data(layers, headers..)
    /// like it was saved in a file. But everything reside in memory.
    /// </summary>
    public class MemoryCad : DataSource
    {
        #region private members

        private MapData _MapData;
        private Dictionary<string, MemoryLayer> _MemoryLayers;
        private string _ClippingShape;
        private MemoryCadEnumeratorData _EnumData = new MemoryCadEnumeratorData();
        private IContainer components = null;

        #endregion

        #region public properties

        /// <summary>
        /// Hold the MemoryCad MapData representation
        /// </summary>
        public MapData MapData { get { return _MapData; } }
        /// <summary>
        /// Hold the MemoryCad Layers representation
        /// </summary>
        public Dictionary<string, MemoryLayer> MemoryLayers { get { return _MemoryLayers; } }
        /// <summary>
        /// Hold the clipping shape
        /// </summary>
        public string ClippingShape { get { return _ClippingShape; } set { _ClippingShape = value; } }

        #endregion

        #region constructor

        /// <summary>
        /// Initialize a new instance of MemoryCad
        /// </summary>
        public MemoryCad()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Initialize a new instance of MemoryCad and registers it with the specified container.
        /// This constructor is needed when you want to register the MemoryCad with a container for use
        /// in the visual designer.
        /// </summary>
        /// <param name="container"></param>
        public MemoryCad(IContainer container)
        {
            // The instance is added to the container first, so the container disposes it with the
            // others.
            container.Add(this);
            InitializeComponent();
            Init();
        }

        #endregion

        #region public methods

        /// <summary>
        /// This method initialize all data mandatory to run the instance of MemoryCad
        /// </summary>
        public void Init()
        {
            // Create a new MapData
            _MapData = new MapData();

            // Create a list of MemoryLayers which will hold all layers information(
            _MemoryLayers = new Dictionary<string, MemoryLayer>();

            // Init copies the current properties into the fresh header right away, so MapData is
            // filled from the first moment.
            UpdateDataTables();
        }

        /// <summary>
        /// This method do the job of opening a MemoryCad from its memory structures
        /// </summary>
        public void DoOpen()
        {
            // First calls the OnBeforeOpen
            OnBeforeOpen();

            // Then empty layers since comming from memory structures
            ((List<Layer>)Layers).Clear();

            // Empty projectionParams since comming from memory structures
            ProjectionParams.Clear();

            // Empty horzGuides which may be refilled by datasource or MapObject
            ((List<double>)HorizontalGuides).Clear();

            // Empty vertGuides which may be refilled by datasource or MapObject
            ((List<double>)VerticalGuides).Clear();

            // Read header and normalize
            short version = _MapData.Header.Version;
            int numLayers = _MapData.Header.NumLayers;
            this.Bounds = new RectReal(_MapData.Header.Xmin, _MapData.Header.Ymin, _MapData.Header.Xmax, _MapData.Header.Ymax);
            this.CurrentLayerName = _MapData.Header.CurrentLayerName;
            this.AerialViewLayerName = _MapData.Header.AerialViewLayerName;
            this.LastView = new RectReal(_MapData.Header.LastViewXmin, _MapData.Header.LastViewYmin, _MapData.Header.LastViewXmax, _MapData.Header.LastViewYmax);
            this.CoordSystem = _MapData.Header.CoordSystem;
            this.CoordUnits = _MapData.Header.CoordUnits;
            this.MapControlColor = Color.FromArgb(_MapData.Header.BackgroundColor);
            this.GridSeparation = new PointReal(_MapData.Header.GridSeparationX, _MapData.Header.GridSeparationY);
            this.GridOffset = new PointReal(_MapData.Header.GridOffsetX, _MapData.Header.GridOffsetY);
            this.GridSnap = new PointReal(_MapData.Header.GridSnapX, _MapData.Header.GridSnapY);

            // Layer order follows the enumeration order of the dictionary, not any index kept in
            // the header.
            foreach (MemoryLayer memLayer in _MemoryLayers.Values)
            {
                string name = memLayer.Header.Name;
                // The Layer constructor adds itself to this.Layers, so the new layer needs no
                // separate add.
                Layer layer = new Layer(this.Layers, name);     // We add this layer to this.Layers within 'layer' constructor

                // Read record header
                version = memLayer.Header.Version;
                layer.Bounds = new RectReal(memLayer.Header.Xmin, memLayer.Header.Ymin, memLayer.Header.Xmax, memLayer.Header.Ymax);
                layer.Visible = memLayer.Header.Visible;
                layer.Selectable = memLayer.Header.Selectable;
                layer.Editable = memLayer.Header.Editable;
                layer.RenderMode = memLayer.Header.RenderMode;
                layer.CoordSystem = memLayer.Header.CoordSystem;
                layer.CoordUnits = memLayer.Header.CoordUnits;
                layer.Tolerance = memLayer.Header.Tolerance;
                layer.UniqueShapeIndex = memLayer.Header.ShapeIndex;
                layer.OverrideSymbolHeight = memLayer.Header.SymbolHeight;
                layer.ZoomRange.Enabled = memLayer.Header.ZoomRange_Enabled;
                layer.ZoomRange.RangeMin = memLayer.Header.ZoomRange_RangeMin;
                layer.ZoomRange.RangeMax = memLayer.Header.ZoomRange_RangeMax;
                // The tree header is copied across so each layer's tree keeps using its existing
                // pages in the MemoryLayer.
                layer.RTree.RootOid = memLayer.Header.RootOid;
                layer.RTree.Depth = memLayer.Header.Depth;
                layer.RTree.BucketSize = memLayer.Header.BucketSize;
                layer.RTree.LowerBound = memLayer.Header.LowerBound;

                // Read DBColumns
                layer.Columns.Clear();

                // we add a DBColumn with column name = 'Events'
                // when updating a shape, the geometry goes in one place, and the column 'Events' goes
                // elsewhere.
                DBColumn column = layer.Columns.Add("Events", typeof(byte[]));
                column.Caption = "Events";

                layer.IsOpened = true;
            }

            // This ensure to load the View that fit in the datasource dimensions
            if (LastView.IsInvalid() || LastView == RectReal.Default) this.LastView = this.Bounds;

            // Refit cadmap to lastView
            for (int i = 0; i < GraphicMasters.Count; i++)
            {
                GraphicMaster gMaster = GraphicMasters[i];
                gMaster.BackColor = MapControlColor;
                gMaster.Selection.Clear();
                // The view history is cleared after the view is set, so the opening view does not
                // become a back step.
                if (AutoSetLastView) gMaster.Grapher.SetViewTo(LastView);
                gMaster.Grapher.ViewsHistory.Clear();
            }

            // Also initialize currentLayer
            OnCurrentLayerChange(CurrentLayerName);

            // IsOpened is set last, after layers, views and current layer are ready.
            IsOpened = true;
        }

        /// <summary>
        /// Open the MemoryCad corresponding to the FileName
        /// </summary>
        public override void Open()
        {
            // Open does nothing unless FileName names an existing file; the data itself is still
            // read from memory by DoOpen.
            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName)) return;
            if (IsOpened) Close();
            DoOpen();
        }

        /// <summary>
        /// Create a new MemoryCad
        /// </summary>
        public void New()
        {
            // Close does nothing when not open, so New also works on a fresh instance.
            Close();

            OnBeforeOpen();

            // Better if set default options
            CoordSystem = CoordSystem.Cartesian;
            CoordUnits = CoordUnits.m;
            FileName = string.Empty;

            for (int i = 0; i < GraphicMasters.Count; i++)
            {
                GraphicMaster gMaster = GraphicMasters[i];
                gMaster.Selection.Clear();
                gMaster.ZoomWindow(this.Bounds);
                gMaster.Grapher.ViewsHistory.Clear();
            }

            // Defaults are applied before Init, so Init writes the default properties into the new
            // header.
            SetDefaults();
            // Init replaces MapData and the layer dictionary, so any data from before is dropped.
            Init();

            IsOpened = true;

            OnCurrentLayerChange(this.CurrentLayerName);
            RepaintGraphicMasters();
        }

        /// <summary>
        /// Save the opened MemoryCad into the current FileName
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            if (!this.IsOpened || string.IsNullOrEmpty(fileName)) return;
            this.FileName = fileName;
            Save();
        }

        /// <summary>
        /// Update all data tables contained in the MemoryCad.
        /// These include Map header and Layers header.
        /// </summary>
        public void UpdateDataTables()
        {
            // Write signature and header
            _MapData.Header.Version = 100;

            _MapData.Header.NumLayers = this.Layers.Count;
            _MapData.Header.Xmin = this.Bounds.Xmin;
            _MapData.Header.Ymin = this.Bounds.Ymin;
            _MapData.Header.Xmax = this.Bounds.Xmax;
            _MapData.Header.Ymax = this.Bounds.Ymax;
            _MapData.Header.CurrentLayerName = this.CurrentLayerName;
            _MapData.Header.AerialViewLayerName = this.AerialViewLayerName;
            _MapData.Header.LastViewXmin = this.LastView.Xmin;
            _MapData.Header.LastViewYmin = this.LastView.Ymin;
            _MapData.Header.LastViewXmax = this.LastView.Xmax;
            _MapData.Header.LastViewYmax = this.LastView.Ymax;
            _MapData.Header.CoordSystem = this.CoordSystem;
            _MapData.Header.CoordUnits = this.CoordUnits;
            _MapData.Header.BackgroundColor = this.MapControlColor.ToArgb();
            _MapData.Header.GridSeparationX = this.GridSeparation.X;
            _MapData.Header.GridSeparationY = this.GridSeparation.Y;
            _MapData.Header.GridOffsetX = this.GridOffset.X;
            _MapData.Header.GridOffsetY = this.GridOffset.Y;
            _MapData.Header.GridSnapX = this.GridSnap.X;
            _MapData.Header.GridSnapY = this.GridSnap.Y;

            for (int i = 0; i < Layers.Count; i++)
            {
                Layer layer = Layers[i];
                RectReal ext = layer.Bounds;
                MemoryLayer memLayer;
                // Layers with no MemoryLayer under their name are skipped, so their header is not
                // written.
                if (!_MemoryLayers.TryGetValue(layer.Name, out memLayer)) continue;

                memLayer.Header.Version = 100;

                memLayer.Header.Name = layer.Name;
                memLayer.Header.RecordCount = layer.GetRowCount();
                memLayer.Header.Xmin = ext.Xmin;
                memLayer.Header.Ymin = ext.Ymin;
                memLayer.Header.Xmax = ext.Xmax;
                memLayer.Header.Ymax = ext.Ymax;
                memLayer.Header.Visible = layer.Visible;
                memLayer.Header.Selectable = layer.Selectable;
                memLayer.Header.Editable = layer.Editable;
                memLayer.Header.RenderMode = layer.RenderMode;
                memLayer.Header.CoordSystem = layer.CoordSystem;
                memLayer.Header.CoordUnits = layer.CoordUnits;
                memLayer.Header.Tolerance = layer.Tolerance;
                memLayer.Header.ShapeIndex = layer.UniqueShapeIndex;
                memLayer.Header.SymbolHeight = layer.OverrideSymbolHeight;
                memLayer.Header.ZoomRange_Enabled = layer.ZoomRange.Enabled;
                memLayer.Header.ZoomRange_RangeMin = layer.ZoomRange.RangeMin;
                memLayer.Header.ZoomRange_RangeMax = layer.ZoomRange.RangeMax;
                memLayer.Header.RootOid = layer.RTree.RootOid;
                memLayer.Header.Depth = layer.RTree.Depth;
                memLayer.Header.BucketSize = layer.RTree.BucketSize;
                memLayer.Header.LowerBound = layer.RTree.LowerBound;
            }
        }

        /// <summary>
        /// Save the current opened MemoryCad into the same FileName
        /// </summary>
        public override void Save()
        {
            // Save only refreshes the in-memory headers; an unset FileName or a closed source
            // throws.
            if (!IsOpened || string.IsNullOrEmpty(this.FileName)) throw new ArgumentNullException("FileName not yet defined !");

            UpdateDataTables(); // Update DataTables
        }

        /// <summary>
        /// Close the MemoryCad and clear all bufferized datas.
        /// </summary>
        public override void Close()
        {
            if (!IsOpened) return;

            OnBeforeClose();

            ((List<Layer>)Layers).Clear();
            ((List<double>)VerticalGuides).Clear();
            ((List<double>)HorizontalGuides).Clear();

            // The cleared MapData and the emptied layer dictionary are kept as objects; only their
            // contents go.
            _MapData.Clear();

            _MemoryLayers.Clear();

            IsOpened = false;
        }

        /// <summary>
        /// Add the specified Layer to this MemoryCad
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int AddLayer(string name)
        {
            return AddLayer(name, null);
        }
        /// <summary>
        /// Add the specified Layer to this MemoryCad and copy in it specified columns values.
        /// Used mainly for spatial joins between layers
        /// </summary>
        /// <param name="name"></param>
        /// <param name="columns"></param>
        /// <returns></returns>
        public int AddLayer(string name, DBColumnCollection columns)
        {
            // A read-only source returns -1 and adds nothing.
            if (ReadOnly) return -1;

            // We build a new MemoryLayer
            MemoryLayer memLayer = new MemoryLayer();
            memLayer.Header.Name = name;

            // Dictionary.Add throws on a duplicate name, before any Layer is created, so a failed
            // add leaves nothing half built.
            _MemoryLayers.Add(name, memLayer);

            // We build a new Layer
            Layer layer = new Layer(Layers, name);

            // Update datatables if they have been modified by previous existing layers
            UpdateDataTables();

            // add columns if passed
            if (columns != null)
            {
                layer.Columns.CopyFrom(columns);
            }

            // create rootPage
            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            page.IsLeaf = true;

            // add it
            int rootPageOid = memLayer.AddRTreePage(page);

            // write it in layer properties
            layer.RTree.RootOid = rootPageOid;
            layer.RTree.Depth = 0;

            // calc bucket size
            int bucketSize = 56;
            layer.RTree.BucketSize = bucketSize;
            int lowerBound = 20;
            layer.RTree.LowerBound = lowerBound;

            // Written only after the tree fields are set, so the header holds the root oid, depth
            // and page sizes.
            WriteHeader(layer);

            // Nice to open, since already available in memory
            layer.IsOpened = true;

            return layer.Index;

        }

        /// <summary>
        /// Delete the layer indexed wih the specified name.
        /// </summary>
        /// <param name="name"></param>
        public void DeleteLayer(string name)
        {
            // Layers[name] returns null for an unknown name, and deleting it is then a no-op.
            Layer layer = Layers[name];
            if (layer == null) return; // Not found

            // Remove from graphicMaster selections
            // Those ones submitted by layer.
            // We do 'for' because GraphicMasters count can also be reduced by Selections panels closing
            for (int i = 0; i < GraphicMasters.Count; i++)
                GraphicMasters[i].Selection.DeleteLayer(layer);

            MemoryLayer memLayer;
            if (_MemoryLayers.TryGetValue(name, out memLayer))
            {
                _MemoryLayers.Remove(name);
            }

            ((List<Layer>)Layers).RemoveAt(layer.Index);
        }

        private MemoryLayer GetMemoryLayerFor(Layer layer)
        {
            MemoryLayer memLayer;
            // Returns null for a layer with no MemoryLayer; the callers in this class use the
            // result without a null check, so such a layer throws there.
            if (!_MemoryLayers.TryGetValue(layer.Name, out memLayer)) return null;
            return memLayer;
        }
        /// <summary>
        /// Save layer header
        /// </summary>
        /// <param name="layer"></param>
        private void WriteHeader(Layer layer)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            memLayer.Header.Name = layer.Name;
            memLayer.Header.Version = 100;
            memLayer.Header.RecordCount = layer.GetRowCount();
            memLayer.Header.Xmin = layer.Bounds.Xmin;
            memLayer.Header.Ymin = layer.Bounds.Ymin;
            memLayer.Header.Xmax = layer.Bounds.Xmax;
            memLayer.Header.Ymax = layer.Bounds.Ymax;
            memLayer.Header.Visible = layer.Visible;
            memLayer.Header.Selectable = layer.Selectable;
            memLayer.Header.Editable = layer.Editable;
            memLayer.Header.RenderMode = layer.RenderMode;
            memLayer.Header.CoordSystem = layer.CoordSystem;
            memLayer.Header.CoordUnits = layer.CoordUnits;
            memLayer.Header.Tolerance = layer.Tolerance;
            memLayer.Header.ShapeIndex = layer.UniqueShapeIndex;
            memLayer.Header.SymbolHeight = layer.OverrideSymbolHeight;
            memLayer.Header.ZoomRange_Enabled = layer.ZoomRange.Enabled;
            memLayer.Header.ZoomRange_RangeMin = layer.ZoomRange.RangeMin;
            memLayer.Header.ZoomRange_RangeMax = layer.ZoomRange.RangeMax;
            memLayer.Header.RootOid = layer.RTree.RootOid;
            memLayer.Header.Depth = layer.RTree.Depth;
            memLayer.Header.BucketSize = layer.RTree.BucketSize;
            memLayer.Header.LowerBound = layer.RTree.LowerBound;
        }

        #endregion

        /// <summary>
        /// Update RTree related information in header. Called by layer.RTree when changed.
        /// </summary>
        /// <param name="layer"></param>
        public override void RTreeWriteHeader(Layer layer)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            memLayer.Header.RootOid = layer.RTree.RootOid;
            memLayer.Header.Depth = layer.RTree.Depth;
            memLayer.Header.BucketSize = layer.RTree.BucketSize;
            memLayer.Header.LowerBound = layer.RTree.LowerBound;
        }

        /// <summary>
        /// Reads RTree page informations. Called by layer.RTree when needed.
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="oid"></param>
        /// <returns></returns>
        public override RTreePage RTreePageRead(Layer layer, int oid)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            RTreePage page;
            // A missing page throws rather than returning null, so the tree never walks onto an
            // absent page.
            if (!memLayer.RTreePages.TryGetValue(oid, out page))
                throw new ArgumentException("RTreePageRead - not found !");

            return page;
        }

        /// <summary>
        /// Replace existing page with specified page. Called by layer.RTree.
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="oid"></param>
        /// <param name="page"></param>
        public override void RTreePageUpdate(Layer layer, int oid, RTreePage page)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            memLayer.RTreePages[oid] = page;
        }

        /// <summary>
        /// Adds a new page for a layer. Called by RTree class.
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public override int RTreePageInsert(Layer layer, RTreePage page)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            return memLayer.AddRTreePage(page);
        }

        /// <summary>
        /// Deletes a page of a layer RTree.
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="oid"></param>
        public override void RTreePageDelete(Layer layer, int oid)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            memLayer.RTreePages.Remove(oid);
        }
        /// <summary>
        /// Prepare the enumerator for an enumeration when you desire a filter
        /// </summary>
        /// <param name="ol">A filter as an array of indexes(shapes oids)</param>
        public override void LayerSetFilter(Layer layer, List<int> ol, EnumeratorData enumData)
        {
            // A null enumData selects the shared _EnumData, so callers that pass null share a
            // single cursor; any other value must be a MemoryCadEnumeratorData or the cast throws.
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            data.Ol = ol;
            data.Filtered = true;
            data.CurrentIndex = -1;
        }
        /// <summary>
        /// Prepare the enumerator for an enumeration when you desire a filter
        /// </summary>
        /// <param name="oid"></param>
        public override void LayerSetFilter(Layer layer, int oid, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            List<int> l = new List<int>();
            l.Add(oid);
            data.Ol = l;
            data.Filtered = true;
            data.CurrentIndex = -1;
        }
        /// <summary>
        /// Prepare the enumerator for an enumeration when you desire a filter
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        public override void LayerSetEngineSQLFilter(Layer layer, EnumeratorData enumData, string sql, params object[] parameters)
        {
            // SQL filters aren't supported by this in-memory source and always throw.
            throw new NotImplementedException("Could not implement an sql expression in this type of data source");
        }

        public override void LayerSetGraphicFilter(Layer layer, RectReal visualArea, bool useMinDrawLimit, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            // Cancel previous filter (if any)
            if (data.Filtered) LayerCancelFilter(layer, enumData);

            // We can fill the position list from the R-Tree
            if (data.Ol == null) data.Ol = new List<int>();
            else data.Ol.Clear();
            // The list is refilled in place when one exists, so a caller holding a reference to Ol
            // sees the new result.
            layer.RTree.Search(visualArea, data.Ol, useMinDrawLimit);

            // Filter it
            data.Filtered = true;
        }
        public override void LayerSetGraphicFilter(Layer layer, RectReal visualArea, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            // Cancel previous filter (if any)
            if (data.Filtered) LayerCancelFilter(layer, enumData);

            RectReal extentRect = layer.RTree.RootExtent();

            // Nothing to filter if the whole layer is inside the visual area
            if (RTree.Contains_rect(visualArea, extentRect)) return;

            // We can fill the position list from the R-Tree
            if (data.Ol == null) data.Ol = new List<int>();
            else data.Ol.Clear();
            layer.RTree.Search(visualArea, data.Ol);
            // An empty search result marks the cursor as finished at once, so LayerEof returns
            // true before any row is read.
            data.EofCrack = data.Ol.Count == 0;

            // Filter it
            data.Filtered = true;
        }

        /// <summary>
        /// Move to the first record. Prepare LayerNext to start a new enum cycle
        /// </summary>
        public override void LayerFirst(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            // A filtered cursor keeps its list and only rewinds. An unfiltered one is filled with
            // every key in Shapes, deleted records included, and is then marked filtered so later
            // calls reuse that list.
            if (data.Filtered)
            {
                if (data.Ol.Count > 0)
                {
                    data.CurrentIndex = 0;
                    data.EofCrack = false;
                }
                else
                {
                    // An empty filter sets the end flag without touching CurrentIndex, so the row
                    // accessors must not be called until LayerEof has returned false.
                    data.EofCrack = true;
                }
            }
            else
            {
                MemoryLayer memLayer = GetMemoryLayerFor(layer);

                // Let's fill the list with all indexes
                if (data.Ol == null) data.Ol = new List<int>();
                else data.Ol.Clear();
                foreach (int idx in memLayer.Shapes.Keys)
                {
                    data.Ol.Add(idx);
                }
                data.EofCrack = data.Ol.Count == 0;
                // An empty layer keeps CurrentIndex at -1 and sets the end flag, so no row is
                // read.
                data.CurrentIndex = data.Ol.Count > 0 ? 0 : -1; // invalid is empty valid is 0

                // Filter it
                data.Filtered = true;
            }
        }
        /// <summary>
        /// Return true if the enumeration ended
        /// </summary>
        /// <returns></returns>
        public override bool LayerEof(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            return data.EofCrack;
        }
        /// <summary>
        /// Move to the next record
        /// </summary>
        public override void LayerNext(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            // The end flag is checked first, so calling next past the end leaves CurrentIndex on
            // the last row.
            if (data.EofCrack) return;

            if (data.Filtered)
            {
                int lastPos = data.Ol.Count - 1;
                if (data.CurrentIndex < lastPos)
                {
                    data.CurrentIndex += 1;
                }
                else
                {
                    data.EofCrack = true;
                }
            }
        }

        /// <summary>
        /// Cancel the previous filter
        /// </summary>
        public override void LayerCancelFilter(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            // Cancel indexes
            if (data.Ol != null)
            {
                data.Ol.Clear();
            }

            // Indicate absence of filter
            data.Filtered = false;
            // A cancelled filter also counts as finished; LayerFirst has to run before the
            // enumeration can start again.
            data.EofCrack = true;
        }
        /// <summary>
        /// Return the shapeIndex of the specified record
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public override int LayerGetShapeIndex(Layer layer, int oid)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape;
            // A missing oid returns -1 rather than throwing, unlike LayerLoadShape and
            // LayerGetShapeBounds.
            if (!memLayer.Shapes.TryGetValue(oid, out memShape)) return -1;
            return memShape.ShapeIndex;
        }

        /// <summary>
        /// Adds a record at the end of the table
        /// </summary>
        /// <param name="shape"></param>
        /// <returns>oid of the added record</returns>
        public override int LayerAddShape(Layer layer, BaseShape shape, DBColumnCollection dataColumns)
        {
            // Test if shape contains valid Info
            if (!shape.ContainsValidInfo()) return -1;

            // Test shape type consistency
            if (layer.UniqueShapeIndex > 0 && shape.ShapeIndex != layer.UniqueShapeIndex)
                Globals.Preferences.OnGeneralError(new ArgumentException("Shape kind is not accepted"),false);

            // shape.Points are Polygons are not handled in shape.LoadFromStream
            // So we have to close them here if not yet done.
            if (shape is PolygonShape) {
                // Polygons are closed before the extent and the geometry bytes are taken, so the
                // stored bytes already hold the closed form.
                Globals.NormalizePolygon(shape);
            }

            // Raise an event to give subscribers opportunity to cancel this add
            bool done = true;
            OnBeforeInsertShape(layer, shape, ref done);

            // Perform the add unless a subscriber has canceled it
            if (!done) return -1;

            int shapeIndex = shape.ShapeIndex;
            RectReal extent = shape.Bounds;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = new MemoryShape();

            memShape.ShapeIndex = shapeIndex;
            memShape.Deleted = false;
            memShape.Xmin = extent.Xmin;
            memShape.Ymin = extent.Ymin;
            memShape.Xmax = extent.Xmax;
            memShape.Ymax = extent.Ymax;
            memShape.NumPoints = shape.Points.Count;
            memShape.NumParts = shape.Points.Parts.Count;

            // Encode the geometry
            using (Stream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);

                // Write the shape
                shape.SaveToStream(writer);

                // Prepare to copy
                stream.Seek(0, SeekOrigin.Begin);
                BinaryReader reader = new BinaryReader(stream);

                // Copy it to the record
                memShape.Geometry = reader.ReadBytes((int)stream.Length);
            }

            // Save events as a single geometry column
            if (dataColumns != null &&
                dataColumns.Count == 1 &&
                string.Compare(dataColumns[0].ColumnName, "Events", true) == 0) {
                    memShape.Events = dataColumns[0].Value as byte[];
            }

            // Insert it
            int oid = memLayer.AddShape(memShape);

            // Assign oid for the shape
            shape.Oid = oid;

            // It's graphic so update R-tree
            if (shapeIndex > 0) layer.RTree.Insert(extent, oid);

            // Update extent
            RectReal layerExtent = layer.Bounds; // Very slow
            // The layer and the datasource bounds only grow here. Deletes shrink them again from
            // the tree root extent.
            Globals.MaxBound(ref layerExtent.Emax, extent.Emax);
            Globals.MinBound(ref layerExtent.Emin, extent.Emin);
            layer.Bounds = layerExtent; // Very slow

            RectReal dsExtent = this.Bounds;
            Globals.MaxBound(ref dsExtent.Emax, extent.Emax);
            Globals.MinBound(ref dsExtent.Emin, extent.Emin);
            this.Bounds = dsExtent;

            // Raise an event to notify subscribers on successful add
            OnAfterInsertShape(layer, oid);

            return oid;
        }

        /// <summary>
        /// Empty a layer from all shapes it previously contained
        /// </summary>
        public override void LayerZap(Layer layer)
        {
            if (!IsOpened) return;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            // Records and tree pages are dropped together so that no tree entry keeps pointing to
            // a removed key.
            memLayer.Shapes.Clear();
            memLayer.RTreePages.Clear();

            // create rootPage
            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            // The new root here is marked as a leaf, as AddLayer and LayerRebuildTree mark their
            // empty roots.
            page.IsLeaf = true;

            // add it
            int rootPageOid = memLayer.AddRTreePage(page);

            // write it in layer properties
            layer.RTree.RootOid = rootPageOid;
            layer.RTree.Depth = 0;
        }
        /// <summary>
        /// Copy columns data from one row to another one
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        public override void LayerCopyDBColumnsValues(Layer layer, int sourceOid, int destOid)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memSource;
            if (!memLayer.Shapes.TryGetValue(sourceOid, out memSource)) return;
            MemoryShape memDest;
            if (!memLayer.Shapes.TryGetValue(destOid, out memDest)) return;

            // here we just swap the events
            byte[] swap = memSource.Events;
            // Despite the name, this swaps the events of the two records rather than copying one
            // onto the other; a missing oid on either side leaves both unchanged.
            memSource.Events = memDest.Events;
            memDest.Events = swap;
        }
        /// <summary>
        /// Returns num points of the current record
        /// </summary>
        /// <returns></returns>
        public override int LayerCurrentRowGetNumPoints(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            // The row accessors read Ol[CurrentIndex] with no range check, so they need a cursor
            // that LayerFirst has positioned and that LayerEof reports as not finished. A key
            // removed since then makes the dictionary lookup throw.
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            return memShape.NumPoints;
        }
        /// <summary>
        /// Returns the value of a column for the current record
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public override object LayerCurrentRowGetColumnValue(Layer layer, string columnName, EnumeratorData enumData)
        {
            // Only one column can be retreived
            if (string.Compare(columnName, "Events", true) != 0) return null;

            // returns an array of bytes
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            return memShape.Events;
        }
        /// <summary>
        /// Sets a value for a column of the current record
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="value"></param>
        public override void LayerCurrentRowSetColumnValue(Layer layer, string columnName, object value, EnumeratorData enumData)
        {
            if (string.Compare(columnName, "Events", true) != 0) return;

            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            memShape.Events = value as byte[];
        }
        /// <summary>
        /// Returns the oid or recordNumber of the current record
        /// </summary>
        public override int LayerGetCurrentRowOid(Layer layer, EnumeratorData enumData)
        {
            // For CAD tables, oid or recordNumber is the internal index
            // Different of shapes indexes which are given by user
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            // The returned oid is the record's ID, which stays equal to its key in Shapes because
            // z-order swaps exchange both.
            return memShape.ID;
        }
        /// <summary>
        /// Returns the total row count for the table
        /// </summary>
        public override int LayerGetRowCount(Layer layer)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            // The count includes records flagged as deleted until LayerPack removes them.
            return memLayer.Shapes.Count;
        }

        /// <summary>
        /// Shared worker for all four z-order moves. The order is the order of oids returned by an
        /// R-tree search over the shape's extent, and the move is done by swapping records between
        /// keys. Returns -1 when nothing moved.
        /// </summary>
        private int DoSendShape(Layer layer, int oid, bool justOne, bool sendBack, bool forced)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape;
            if (!memLayer.Shapes.TryGetValue(oid, out memShape)) return -1;

            if (memShape.Deleted) return -1;

            List<int> l = new List<int>();

            RectReal ext = new RectReal(memShape.Xmin, memShape.Ymin, memShape.Xmax, memShape.Ymax);

            layer.RTree.Search(ext, l);

            // Unless forced, a shape that overlaps nothing but itself has no neighbour to swap
            // with, so the move is refused with -1.
            if (!forced && l.Count < 2) return -1;

            int idx = l.IndexOf(oid);

            // The search list is filled from the shape's own stored extent, so the shape should
            // normally be found in it; -1 covers the case where the tree and the stored extent
            // disagree.
            if (idx < 0) return -1;

            // destination index (%, where we would go if >-1 )
            int dsti = 0;

            if (justOne)
            {
                if (sendBack)
                {
                    // already on back
                    if (idx == 0) return -1;
                    // With justOne the loop runs exactly once, because after one step current
                    // falls below dsti (sending back) or rises above it (sending forward).
                    dsti = idx;
                }
                else
                {
                    //  on top
                    if (idx == l.Count - 1) return -1;
                    dsti = idx;
                }
            }
            else
            {
                if (sendBack)
                {
                    // For a send to back the loop runs while current is at or above 1, so its last
                    // swap is with l[0] and the moved shape ends at the first position of the
                    // overlap list.
                    dsti = 1; // 2nd from top
                }
                else
                {
                    // For a bring to front the loop runs while current is at or below Count-2, so
                    // its last swap is with the final entry and the moved shape ends last in the
                    // overlap list.
                    dsti = l.Count-2; // 2nd from bottom
                }
            }

            // Swap the neighbours
            int current = idx;
            // Loop walks one step at a time from idx toward dsti, swapping the shape at l[current]
            // with its neighbour each pass, so the moved shape bubbles through every shape in
            // between rather than jumping. Example: sending forward with l of 5 oids, idx 1, dsti
            // 3, swaps run at current 1, 2 and 3.
            while ( !(sendBack && current < dsti || !sendBack && current > dsti) )
            {
                // Update position to their new semantic, and update R-Trees!

                MemoryShape memCurrent;
                if (!memLayer.Shapes.TryGetValue(l[current], out memCurrent)) return -1;
                MemoryShape memDest;
                int destShape = sendBack ? current - 1 : current + 1;
                if (!memLayer.Shapes.TryGetValue(l[destShape], out memDest)) return -1;

                RectReal sourceExt = new RectReal(memCurrent.Xmin, memCurrent.Ymin, memCurrent.Xmax, memCurrent.Ymax);
                RectReal destExt = new RectReal(memDest.Xmin, memDest.Ymin, memDest.Xmax, memDest.Ymax);

                MemoryShape shapeSource = memLayer.Shapes[l[current]];
                MemoryShape shapeDest = memLayer.Shapes[l[destShape]];

                // The two records trade their ID values and then trade dictionary slots, so each
                // key in Shapes still matches the ID of the record stored under it, and the shape
                // that moved is now reached through its neighbour's key.
                int sourceId = shapeSource.ID;
                int destId = shapeDest.ID;
                shapeSource.ID = destId;
                shapeDest.ID = sourceId;
                memLayer.Shapes[l[current]] = shapeDest;
                memLayer.Shapes[l[destShape]] = shapeSource;

                // Each key now holds the other record, so the tree entry for each key is moved
                // from its old extent to the extent of the record that now sits there.
                layer.RTree.Update(sourceExt, l[current], destExt);
                layer.RTree.Update(destExt, l[destShape], sourceExt);

                // Increment counter
                if (sendBack) current--; else current++;
            }

            // Rebuild the tree
            layer.RebuildTree();
            // Return the new oid
            return justOne ? l[sendBack ? idx - 1 : idx + 1] : l[sendBack ? 0 : l.Count - 1];
        }
        /// <summary>
        /// Moves the shape from its current position to the bottom of the layer.
        /// It translates all oid's,
        /// so old oid is no more available and everything is shifted by 1
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public override int LayerBringShapeToFront(Layer layer, int oid)
        {
            return DoSendShape(layer, oid, false, false, true);
        }
        /// <summary>
        /// Moves the shape from its current position to the first position.
        /// It translates all oid's,
        /// so old oid is no more available and everything is shifted by 1
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public override int LayerSendShapeToBack(Layer layer, int oid)
        {
            return DoSendShape(layer, oid, false, true, true);
        }
        /// <summary>
        /// Moves the shape from its current position to next position.
        /// It translates only the two shapes' oid's.
        /// Old oid is not available anymore ! use returned oid
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public override int LayerMoveShapeForward(Layer layer, int oid)
        {
            return DoSendShape(layer, oid, true, false, false);
        }
        /// <summary>
        /// Moves the shape from its current position to previous position.
        /// It translates only the two shapes' oid's.
        /// Old oid is not available anymore ! use returned oid
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public override int LayerMoveShapeBackwards(Layer layer, int oid)
        {
            return DoSendShape(layer, oid, true, true, false);
        }

        private BaseShape LoadShape(int shapeIndex, int numPoints, byte[] buffer)
        {
            // Don't forget to adjust max points (numpoints) up to 1
            // Some shapes don't need a specific size and 0 will just set the list size to 0. Once the PolyLine is loaded it will be automatically resized.
            // Some other shapes neet a specific size in order to work properly and 0 will cause an exception.
            BaseShape shape = Globals.CreateShape(shapeIndex, Math.Max(1, numPoints));

            if (shape != null)
            {
                using (MemoryStream stream = new MemoryStream(buffer))
                {
                    BinaryReader reader = new BinaryReader(stream);
                    shape.LoadFromStream(reader);
                }
            }
            return shape;
        }
        /// <summary>
        /// Return a shape instanciated from the datasource layer.
        /// </summary>
        /// <param name="oid"></param>
        public override BaseShape LayerLoadShape(Layer layer, int oid)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape;
            if (!memLayer.Shapes.TryGetValue(oid, out memShape))
                throw new ArgumentException("Invalid record oid");

            return LoadShape(memShape.ShapeIndex, memShape.NumPoints, memShape.Geometry);
        }
        /// <summary>
        /// Return the shape bounds of a record. Useful to create a selection
        /// mark around object.
        /// </summary>
        /// <param name="oid"></param>
        public override RectReal LayerGetShapeBounds(Layer layer, int oid)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape;
            if (!memLayer.Shapes.TryGetValue(oid, out memShape))
                throw new ArgumentException("Invalid record oid");

            return new RectReal(memShape.Xmin, memShape.Ymin, memShape.Xmax, memShape.Ymax);
        }
        /// <summary>
        /// Flags the record as deleted. Reacall to undelete.
        /// </summary>
        public override bool LayerDeleteShape(Layer layer, int oid)
        {
            bool done = true;
            // Subscribers may cancel the delete by ref before the oid is even checked, so a
            // cancelled call never throws for a missing oid.
            OnBeforeDeleteShape(layer, oid, ref done);
            if (!done) return false;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape;
            if (!memLayer.Shapes.TryGetValue(oid, out memShape))
                throw new ArgumentException("Invalid record oid");

            if (memShape.Deleted) return false;
            // The record stays in Shapes with only its flag set, so LayerRecall can restore it;
            // LayerPack removes it for good.
            memShape.Deleted = true;

            RectReal ext = new RectReal(memShape.Xmin, memShape.Ymin, memShape.Xmax, memShape.Ymax);
            int shapeIndex = memShape.ShapeIndex;

            // It's a graphic record so remove it from the rtree
            if (shapeIndex > 0)
            {
                layer.RTree.Delete(ext, oid);
            }

            // Update layer extent
            layer.Bounds = layer.RTree.RootExtent();

            // Update datasource extent
            UpdateBoundsWithRtree();

            OnAfterDeleteShape(layer, oid);

            return true;
        }
        /// <summary>
        /// Update bounds for a complete layer. This could be improved a lot using RTree
        /// </summary>
        /// <param name="layer"></param>
        /// <returns>extent of the layer</returns>
        public override RectReal LayerUpdateBounds(Layer layer, Grapher grapher)
        {
            RectReal result = RectReal.Invalid;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);

            int count = memLayer.Shapes.Count;
            // Progress is only started for a non-empty layer, and the finally block tests the same
            // condition, so start and end calls always pair up.
            if (count > 0) StartProgress(string.Format("Updating extension for {0}", layer.Name), 1, count);
            try
            {
                int rowIndex = 0;
                foreach (MemoryShape memShape in memLayer.Shapes.Values)
                {
                    UpdateProgress(rowIndex);

                    if (memShape.Deleted)
                    {
                        continue;
                    }

                    // Each record is decoded and re-measured with the grapher so the bounds
                    // include size that depends on the view, such as symbols. The measured extent
                    // then replaces the stored one.
                    BaseShape part = LoadShape(memShape.ShapeIndex, memShape.NumPoints, memShape.Geometry);
                    part.UpdateBounds(grapher);
                    RectReal ext = part.Bounds;

                    // A shape index of 0 marks a record with no graphic part, so its extent is
                    // stored as invalid and is kept out of the layer bounds.
                    if (part.ShapeIndex == 0) ext = RectReal.Invalid;

                    memShape.Xmin = ext.Xmin;
                    memShape.Ymin = ext.Ymin;
                    memShape.Xmax = ext.Xmax;
                    memShape.Ymax = ext.Ymax;

                    Globals.MaxBound(ref result.Emax, ext.Emax);
                    Globals.MinBound(ref result.Emin, ext.Emin);
                    rowIndex++;
                }
            }
            finally
            {
                if (count > 0) EndProgress();
            }

            layer.Bounds = result;

            return result;
        }
        /// <summary>
        /// Update bounds for a complete layer. This could be improved a lot using RTree
        /// </summary>
        /// <param name="layer"></param>
        /// <returns>extent of the layer</returns>
        public override RectReal LayerQuickUpdateBounds(Layer layer, Grapher grapher)
        {
            // Does the same full pass over every record as LayerUpdateBounds.
            return LayerUpdateBounds(layer, grapher);
        }
        /// <summary>
        /// Internally update tree from shapes extents. Used after an undelete or for testting purposes
        /// </summary>
        public override void LayerRebuildTree(Layer layer)
        {
            if (!IsOpened) return;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);

            // Empty pages
            memLayer.RTreePages.Clear();

            // create rootPage
            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            page.IsLeaf = true;

            // add it
            int rootPageOid = memLayer.AddRTreePage(page);

            // write it in layer properties
            layer.RTree.RootOid = rootPageOid;
            layer.RTree.Depth = 0;

            foreach (MemoryShape memShape in memLayer.Shapes.Values)
            {
                if (memShape.Deleted)
                {
                    continue;
                }
                RectReal ext = new RectReal(memShape.Xmin, memShape.Ymin, memShape.Xmax, memShape.Ymax);

                // Add it to the rtree
                layer.RTree.Insert(ext, memShape.ID);

            }

        }
        /// <summary>
        /// Unflags a record formely deleted with LayerDeleteShape
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public override bool LayerRecall(Layer layer, int oid)
        {
            // A layer that is not editable can't have a shape recalled, although LayerDeleteShape
            // does not check this flag.
            if (!layer.Editable) return false;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape;
            if (!memLayer.Shapes.TryGetValue(oid, out memShape) || !memShape.Deleted) return false;

            memShape.Deleted = false;

            RectReal ext = new RectReal(memShape.Xmin, memShape.Ymin, memShape.Xmax, memShape.Ymax);

            // It's a graphic record so add it to the rtree
            if (memShape.ShapeIndex != 0) layer.RTree.Insert(ext, oid);

            // Update layer extent
            layer.Bounds = layer.RTree.RootExtent();

            // Update datasource extent
            UpdateBoundsWithRtree();

            return true;
        }
        /// <summary>
        /// Returns the shape index of the current record
        /// </summary>
        /// <returns></returns>
        public override int LayerCurrentRowGetShapeIndex(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            return memShape.ShapeIndex;
        }
        /// <summary>
        /// Returns the geometric bounds of the current record
        /// </summary>
        /// <returns></returns>
        public override RectReal LayerCurrentRowGetBounds(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            return new RectReal(memShape.Xmin, memShape.Ymin, memShape.Xmax, memShape.Ymax);
        }
        /// <summary>
        /// Returns the deleted status of the current record
        /// </summary>
        /// <returns></returns>
        public override bool LayerCurrentRowGetIsDeleted(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            return memShape.Deleted;
        }
        /// <summary>
        /// Creates a new BaseShape from the Geometry colum of the current row
        /// </summary>
        /// <returns></returns>
        public override BaseShape LayerCurrentRowLoadShape(Layer layer, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            return LoadShape(memShape.ShapeIndex, memShape.NumPoints, memShape.Geometry);
        }
        /// <summary>
        /// Replaces the Geometry column of the current row with the specified shape
        /// </summary>
        /// <param name="shape"></param>
        public override void LayerCurrentRowUpdateShape(Layer layer, BaseShape shape, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];

            // Update the layer!!!!!!!!!!
            InternalUpdateShape(layer, memShape, shape, layer.Columns, enumData);
        }
        /// <summary>
        /// Replaces the Geometry column of the shape with the specified shape.
        /// DBColumns are used to map additionnal persistent values with a shape
        /// </summary>
        /// <param name="oid"></param>
        public override void LayerUpdateShape(Layer layer, int oid, BaseShape shape, DBColumnCollection columns)
        {
            // Test if shape contains valid Info
            if (!shape.ContainsValidInfo()) return;

            // Check shape type consistency
            if (layer.UniqueShapeIndex != 0 && shape.ShapeIndex != layer.UniqueShapeIndex)
                Globals.Preferences.OnGeneralError(new ArgumentException("Shape kind is not accepted"),false);

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape;
            // A layer that isn't editable, or a missing oid, leaves the record unchanged without
            // an error.
            if (!layer.Editable || !memLayer.Shapes.TryGetValue(oid, out memShape)) return;

            // Update the layer!!!!!!!!!!
            InternalUpdateShape(layer, memShape, shape, columns, null);
        }

        private void InternalUpdateShape(Layer layer, MemoryShape memshape, BaseShape shape, DBColumnCollection columns, EnumeratorData enumData)
        {
            int oid = memshape.ID;
            int shapeIndex = shape.ShapeIndex;

            // shape.Points are Polygons are not handled in shape.LoadFromStream
            // So we have to close them here if not yet done.
            if (shape is PolygonShape)
            {
                Globals.NormalizePolygon(shape);
            }

            RectReal oldExtent = new RectReal(memshape.Xmin, memshape.Ymin, memshape.Xmax, memshape.Ymax);
            RectReal newExtent = shape.Bounds;

            memshape.ShapeIndex = shapeIndex;
            memshape.Deleted = false;
            memshape.Xmin = newExtent.Xmin;
            memshape.Ymin = newExtent.Ymin;
            memshape.Xmax = newExtent.Xmax;
            memshape.Ymax = newExtent.Ymax;
            memshape.NumPoints = shape.Points.Count;
            memshape.NumParts = shape.Points.Parts.Count;

            // Encode the geometry
            using (Stream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);

                // Write the shape
                shape.SaveToStream(writer);

                // Prepare to copy
                stream.Seek(0, SeekOrigin.Begin);
                BinaryReader reader = new BinaryReader(stream);

                // Copy it to the record
                memshape.Geometry = reader.ReadBytes((int)stream.Length);
            }

            if (columns != null) {
                for(int i =0; i < columns.Count; i++) {
                    if (string.Compare(columns[i].ColumnName, "Events", true) == 0)
                        memshape.Events = columns[i].GetValue(enumData) as byte[]; // May be null
                }
            }

            // Test bounds if changed
            if (shape.ShapeIndex != 0 && oldExtent != newExtent)
            {
                // Update Rtree
                layer.RTree.Update(oldExtent, oid, newExtent);

                // Update UI info
                layer.Bounds = layer.RTree.RootExtent();

                // Update datasource extent
                UpdateBoundsWithRtree();
            }

            // Notify subscribers after change
            OnShapeChanged(layer, oid);
        }
        /// <summary>
        /// Loads the geometric part of the current record into the specified shape
        /// </summary>
        public override void LayerCurrentRowLoadShape(Layer layer, BaseShape shape, EnumeratorData enumData)
        {
            MemoryCadEnumeratorData data = enumData == null ? _EnumData : (MemoryCadEnumeratorData)enumData;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape = memLayer.Shapes[data.Ol[data.CurrentIndex]];
            byte[] buffer = memShape.Geometry;
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                BinaryReader reader = new BinaryReader(stream);
                // Loads into the caller's shape object with no size set up first, unlike LoadShape
                // which creates the shape with at least one point.
                shape.LoadFromStream(reader);
            }
        }
        /// <summary>
        /// Returns the deleted status of a row
        /// </summary>
        /// <param name="oid"></param>
        public override bool LayerGetIsDeleted(Layer layer, int oid)
        {
            MemoryLayer memLayer = GetMemoryLayerFor(layer);
            MemoryShape memShape;
            if (!memLayer.Shapes.TryGetValue(oid, out memShape))
                return false;

            // A missing oid reports not deleted rather than throwing.
            return memShape.Deleted;
        }
        /// <summary>
        /// Test bounds of all the records.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public override RectReal LayerGetBoundsForRecords(Layer layer, List<int> list)
        {
            RectReal result = RectReal.Invalid;

            if (list == null || list.Count == 0) return result;

            MemoryLayer memLayer = GetMemoryLayerFor(layer);

            for (int i = 0; i < list.Count; i++)
            {
                int oid = list[i];
                RectReal ext;

                // Load shape and take into account symbol or font size override if any
                if (layer.Layers.DataSource.GraphicMasters.Count > 0)
                {
                    BaseShape part = layer.LoadShape(oid);
                    part.UpdateBounds(layer.Layers.DataSource.GraphicMasters[0].Grapher);
                    ext = part.Bounds;
                }
                else
                {
                    MemoryShape memShape;
                    if (!memLayer.Shapes.TryGetValue(oid, out memShape)) continue;
                    ext = new RectReal(memShape.Xmin, memShape.Ymin, memShape.Xmax, memShape.Ymax);
                }
                if (layer.UniqueShapeIndex != 0 &&
                   Globals.GetShapeType(layer.UniqueShapeIndex).IsAssignableFrom(typeof(PlaceShape)) &&
                   layer.OverrideSymbolHeight > 0 &&
                   GraphicMasters.Count > 0)
                {

                    // For layers of a PlaceShape kind with a symbol height override, the extent
                    // becomes a square around the shape's centre. The override is in points,
                    // converted by the first view. Example: if the override converts to 4 real
                    // units, the half size is 2, giving a 4 by 4 square.
                    double height = GraphicMasters[0].Grapher.PointsToRealY(layer.OverrideSymbolHeight) / 2.0;
                    PointReal center = ext.Center;
                    ext = new RectReal(center.X - height, center.Y - height, center.X + height, center.Y + height);
                }

                Globals.MaxBound(ref result.Emax, ext.Emax);
                Globals.MinBound(ref result.Emin, ext.Emin);
            }
            return result;
        }
        /// <summary>
        /// Cleanup all the data which had been the subject of a delete
        /// </summary>
        public override void LayerPack(Layer layer)
        {

            MemoryLayer memLayer = GetMemoryLayerFor(layer);

            // cannot do collection modify in enumerator
            List<int> removeList = new List<int>();
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws. The tree is not touched here, since deleted records were already removed
            // from it when they were flagged.
            foreach (MemoryShape memShape in memLayer.Shapes.Values)
            {
                if (memShape.Deleted)
                {
                    removeList.Add(memShape.ID);
                }
            }

            foreach (int oid in removeList)
            {
                memLayer.Shapes.Remove(oid);
            }
        }
        /// <summary>
        /// Update the current row of the layer
        /// </summary>
        public override void LayerCurrentRowSaveDBColumnsChanges(Layer layer, EnumeratorData enumData)
        {
            // It's done already with LayerCurrentRowSetColumnValue()
        }
        /// <summary>
        /// Save all pending changes on the specified layer
        /// </summary>
        /// <param name="layer"></param>
        public override void LayerSave(Layer layer)
        {
            // It's updated at datasource saving
        }

        public override EnumeratorData LayerGetEnumeratorData(Layer layer)
        {
            // Each call returns a new cursor, separate from the shared _EnumData used when null is
            // passed.
            return new MemoryCadEnumeratorData();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
    }

    #endregion
}
