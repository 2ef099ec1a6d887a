/*
 * Holds a map workspace's header, ruler guides and per-layer info, and saves or loads them as an
 * XML DataSet at Gis.FileName. Layer storage types are first registered by layer name through
 * AddXpoLayerTypes; the file-backed add and open methods look them up there and return null for an
 * unregistered name. Adding a layer gives it an empty leaf R-tree root page (AddBinAndXpoLayer
 * only when none exists yet) and a Z-order one above every other layer. LoadFromFile rebuilds
 * _LayerInfoDict from the file and then reopens each layer by its storage kind, while SaveToFile
 * writes that dictionary back, so only layers recorded there are listed in the saved file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.Xpo;
using System.IO;
using SolleVik.Core;
using SolleVik.Core.GMap;
using MarketingBO.FileAndXpo;
using System.Data;
using SolleVik.Projections;

namespace MarketingBO.MapXpo {

    public class MapStorage : BaseMapStorage {

        /// <summary>
        /// Supplies the data layer and is passed to every file-backed and XPO layer storage, so it
        /// must be set before such a layer is added or opened.
        /// </summary>
        private UnitOfWork _UnitOfWork;
        private MapType _MapType;
        /// <summary>
        /// Keyed by layer name; AddXpoLayerTypes keeps the first registration for a name and
        /// ignores later ones.
        /// </summary>
        private Dictionary<string, LayerStorageType> _LayerStorageTypes = new Dictionary<string, LayerStorageType>();
        /// <summary>
        /// Single header instance handed out by LoadMapHeader and Header and filled in place by
        /// LoadFromFile, so references already held see later loads.
        /// </summary>
        private MapMemHeader _Header = new MapMemHeader();
        /// <summary>
        /// Guide positions, persisted by SaveToFile as length-prefixed double arrays in the
        /// HorzGuides and VertGuides columns.
        /// </summary>
        private List<double> _HorizontalGuides = new List<double>();
        private List<double> _VerticalGuides = new List<double>();
        /// <summary>
        /// Keyed by layer name; decides which layers SaveToFile lists and which LoadFromFile
        /// reopens. Entries are added by AddBinAndXpoLayer, the three-argument AddMemoryLayer and
        /// LoadFromFile, removed by RemoveLayer and cleared by New.
        /// </summary>
        private Dictionary<string, LayerInfo> _LayerInfoDict = new Dictionary<string, LayerInfo>();

        public MapStorage(Gis gis)
            : base(gis) {
        }

        #region Layer Management
        public IDataLayer DataLayer {
            // Reads through _UnitOfWork, so it throws if UnitOfWork has not been assigned.
            get { return _UnitOfWork.DataLayer; }
        }

        public UnitOfWork UnitOfWork {
            get { return _UnitOfWork; }
            set { _UnitOfWork = value; }
        }

        public MapType MapType {
            get { return _MapType; }
            set { _MapType = value; }
        }

        /// <summary>
        /// Cada elemento del IDictionary mapea el nombre de cada capa y los tipos de shapestorage y shape class para esa capa
        /// </summary>
        public Dictionary<string, LayerStorageType> LayerStorageTypes {
            // Returns the live dictionary: entries added here directly skip the type checks
            // AddXpoLayerTypes performs.
            get { return _LayerStorageTypes; }
        }

        public MapMemHeader Header {
            // Same instance that LoadMapHeader returns.
            get { return _Header; }
        }

        /// <summary>
        /// Creates a new workspace and initializes its properties
        /// </summary>
        public void New() {
            // The current map is closed before the opening notification, then coordinates are
            // reset to Cartesian metres.
            Gis.Close();
            Gis.OnOpening();
            Gis.CoordSystem = CoordSystem.Cartesian;
            Gis.CoordUnits = SolleVik.Core.CoordUnits.m;
            // With an empty file name Save does nothing, so the new map is not written until a
            // file name is assigned.
            Gis.FileName = string.Empty;
            // Each view loses its selection and view history and zooms to the current bounds
            // before defaults are applied.
            foreach (GraphicMaster gm in Gis.GraphicMasters) {
                gm.Selection.Clear();
                gm.ZoomWindow(Gis.Bounds);
                gm.Grapher.ViewHistory.Clear();
            }
            Gis.SetDefaults();
            // IsOpened is already true when the layer-changed notice fires and the views repaint.
            Gis.IsOpened = true;
            Gis.OnCurrentLayerChanged(Gis.CurrentLayerName);
            Gis.RepaintGraphicMasters();
            // With layer info cleared, a following SaveToFile writes an empty LayerInfo table;
            // guides and header are left as they were.
            _LayerInfoDict.Clear();
        }

        /// <summary>
        /// Registers the storage types used by a layer
        /// </summary>
        /// <param name="layerName">Name of the layer</param>
        /// <param name="dbStorageType">Type for the storage. This type has to implement SolleVik.Core.IShapeStorage or ILayerAttachedTable. In addition it must not be abstract</param>
        public void AddXpoLayerTypes(string layerName, Type dbStorageType) {
            // Passes a null page type, so only ILayerAttachedTable types can register through this
            // overload: IsAssignableFrom returns false for null, which fails the IShapeStorage
            // branch.
            AddXpoLayerTypes(layerName, dbStorageType, null);
        }

        public void AddXpoLayerTypes(string layerName, Type dbStorageType, Type RTreePageType) {
            // An already registered name keeps its first types; the new call is silently ignored.
            if (!_LayerStorageTypes.ContainsKey(layerName)) {
                // Two combinations are accepted: a concrete IShapeStorage with a concrete
                // IRTreePageStorage page type, or a concrete ILayerAttachedTable with no page type
                // recorded. A null type fails IsAssignableFrom before IsAbstract is reached, and
                // any other combination registers nothing without an error.
                if ((typeof(IShapeStorage).IsAssignableFrom(dbStorageType)) &&
                    (!dbStorageType.IsAbstract) &&
                    (typeof(IRTreePageStorage).IsAssignableFrom(RTreePageType)) &&
                    (!RTreePageType.IsAbstract)) {
                    if (!_LayerStorageTypes.ContainsKey(layerName)) {
                        _LayerStorageTypes.Add(layerName, new LayerStorageType(dbStorageType, RTreePageType));
                    }
                } else if ((typeof(ILayerAttachedTable).IsAssignableFrom(dbStorageType)) &&
                    (!dbStorageType.IsAbstract)) {

                    if (!_LayerStorageTypes.ContainsKey(layerName)) {
                        _LayerStorageTypes.Add(layerName, new LayerStorageType(dbStorageType));
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new BinaryLayer and a FileLayerStorage (that implement an attached table)
        /// </summary>
        public Layer AddBinAndXpoLayer(string name, StringList projParams) {
            Layer layer = new Layer(Gis.Layers, name);
            LayerStorageType lstorageType;
            // The registered DbStorageType becomes the record type of the file storage; an
            // unregistered name returns null.
            if (!_LayerStorageTypes.TryGetValue(name, out lstorageType)) {
                return null;
            }

            Projector projector = null;
            // A projector is built only from a non-empty parameter list and dropped again when the
            // parameters yield no projection, so store.Projector is null in both cases.
            if (projParams != null && projParams.Count > 0) {
                projector = new Projector();
                projector.Params.CopyFrom(projParams);
                projector.CheckDefaultParams();
                projector.CoordSysInit();

                if (!projector.HasProjection) projector = null;
            }
            
            // Storage path is the map file's directory plus the layer name without extension, so
            // Gis.FileName must already be set; for example map file maps/city.xml and name
            // roads.shp give roads inside maps.
            string _filename = Path.Combine(Path.GetDirectoryName(Gis.FileName), Path.GetFileNameWithoutExtension(name));
            FileLayerStorage store = new FileLayerStorage(
                _UnitOfWork, _filename, layer, projector, lstorageType.DbStorageType);
            store.Projector = projector;
            store.Open(null);
            layer.Storage = store;

            // Custom fields are populated only after the storage is opened and attached to the
            // layer.
            store.PopulateCustomFields();

            // A root oid of zero or less counts as missing: an empty leaf page with parent -1
            // becomes the root, with depth 0 and the default bucket size and lower bound.
            if (layer.RTree.RootOid <= 0) {
                RTreePage page = new RTreePage();
                page.Parent = -1;
                page.FullEntries = 0;
                page.IsLeaf = true;

                int oid = store.AddRTreePage(page);
                layer.RTree.RootOid = oid;
                layer.RTree.Depth = 0;
                layer.RTree.BucketSize = RTree.BUCKET_SIZE;
                layer.RTree.LowerBound = RTree.LOWER_BOUND;
            } 

            layer.SetDefaults();
            // Z-order is one above the highest other layer with 0 as the floor: layers at 3 and 7
            // give 8, and no other layers or only negative ones give 1.
            int topZOrder = 0;
            foreach (Layer _layer in Gis.Layers) {
                if (_layer == layer) continue;
                topZOrder = Math.Max(_layer.ZOrder, topZOrder);
            }

            layer.ZOrder = topZOrder + 1;
            // The layer header is saved only after the R-tree root and Z-order are set.
            store.SaveLayerHeader();
            
            layer.IsOpened = true;

            LayerInfo linfo;
            // An existing entry, such as one rebuilt by LoadFromFile, is updated in place;
            // otherwise a BinaryAndAttached entry is added under the given name so SaveToFile
            // lists it.
            if ( _LayerInfoDict.TryGetValue(name, out linfo)) {
                linfo.StorageKind = LayerStorageMedia.BinaryAndAttached;
                linfo.Storage = store;
                linfo.ProjParams = projParams;
            } else {
                linfo = new LayerInfo(LayerStorageMedia.BinaryAndAttached, name, projParams);
                linfo.Storage = store;
                _LayerInfoDict.Add(name, linfo);
            }
            return layer;
        }

        public Layer OpenBinAndXpoLayer(LayerInfo linfo) {

            // The layer name is the stored file name without extension, the same key LoadFromFile
            // used; an existing layer of that name is reused rather than created again.
            string layerName = Path.GetFileNameWithoutExtension(linfo.FileName);
            Layer layer = Gis.Layers[layerName];
            if (layer == null) layer = new Layer(Gis.Layers, layerName);

            LayerStorageType lstorageType;
            if (!_LayerStorageTypes.TryGetValue(layerName, out lstorageType)) {
                return null;
            }

            // Path uses the extension-less layer name in the map file's directory; the store opens
            // without a projector, and one is attached at the end from linfo.ProjParams.
            string _filename = Path.Combine(Path.GetDirectoryName(Gis.FileName), layerName);
            FileLayerStorage store = new FileLayerStorage(_UnitOfWork, _filename, layer, null, lstorageType.DbStorageType);
            store.Open(null);
            layer.Storage = store;

            store.PopulateCustomFields();

            // A missing header is written from current layer values and read back, so
            // UpdatePropertiesFromHeader gets a header on first open.
            ILayerHeader header = store.LoadLayerHeader();
            if (header == null) {
                store.SaveLayerHeader();
                header = store.LoadLayerHeader();
            }

            layer.UpdatePropertiesFromHeader(header);
            layer.Thematics.Clear();
            // Only a negative root oid is treated as missing here, while AddBinAndXpoLayer also
            // treats 0 so; the new root is persisted with layer.Save.
            if (layer.RTree.RootOid < 0) {
                RTreePage page = new RTreePage();
                page.Parent = -1;
                page.FullEntries = 0;
                page.IsLeaf = true;

                int oid = store.AddRTreePage(page);
                layer.RTree.RootOid = oid;
                layer.RTree.Depth = 0;
                layer.RTree.BucketSize = RTree.BUCKET_SIZE;
                layer.RTree.LowerBound = RTree.LOWER_BOUND;
                layer.Save();
            }

            layer.IsOpened = true;

            // Any non-null parameter list, even an empty one, builds a projector; when it yields
            // no projection the storage gets null.
            if (linfo.ProjParams != null) {
                Projector projector = new Projector();
                projector.Params.CopyFrom(linfo.ProjParams);
                projector.CheckDefaultParams();
                projector.CoordSysInit();

                if (!projector.HasProjection) projector = null;

                store.Projector = projector;
            }

            return layer;
        }

        /// <summary>
        /// Open a new XpoLayerStorage
        /// </summary>
        public Layer OpenXpoLayer(string layerName, Type shapeStorageType, Type rtreePageStorageType) {

            // The registry lookup uses the name without extension, but the storage is built from
            // the types passed in, not the registered ones.
            string natureName = Path.GetFileNameWithoutExtension(layerName);
            Layer layer = new Layer(Gis.Layers, natureName);
            LayerStorageType lstorageType;
            if (!_LayerStorageTypes.TryGetValue(natureName, out lstorageType)) {
                return null;
            }

            XpoLayerStorage store = new XpoLayerStorage(layer, null, _UnitOfWork, shapeStorageType, rtreePageStorageType);
            store.PopulateCustomFields();
            ILayerHeader header = store.LoadLayerHeader();

            // A missing header is saved from current values and reloaded before the layer reads
            // its properties from it.
            if (header == null) {
                store.SaveLayerHeader();
                header = store.LoadLayerHeader();
            }

            layer.UpdatePropertiesFromHeader(header);
            layer.Thematics.Clear();

            // No R-tree root is created here and no LayerInfo entry is recorded, so SaveToFile
            // writes no row for this layer.
            layer.IsOpened = true;

            return layer;
        }

        /// <summary>
        /// Adds a XpoLayerStorage
        /// </summary>
        public Layer AddXpoLayer(string name, Type shapeType, Type RTreePageType, IProjector projector) {
            // Returns null for a missing shape or page type or a read-only map; the type registry
            // is not consulted.
            if (shapeType == null) return null;
            if (RTreePageType == null) return null;
            if (Gis.ReadOnly) return null;

            Layer layer = new Layer(Gis.Layers, name);
            BaseLayerStorage store = new XpoLayerStorage(layer, projector, _UnitOfWork, shapeType, RTreePageType);
            store.PopulateCustomFields();

            // A fresh empty leaf root is always created and added to the storage.
            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            page.IsLeaf = true;

            int oid = store.AddRTreePage(page);
            layer.RTree.RootOid = oid;
            layer.RTree.Depth = 0;
            layer.RTree.BucketSize = RTree.BUCKET_SIZE;
            layer.RTree.LowerBound = RTree.LOWER_BOUND;

            layer.SetDefaults();

            // Same Z-order rule as AddBinAndXpoLayer: one above the highest other layer, at least
            // 1.
            int topZOrder = 0;
            foreach (Layer _layer in Gis.Layers) {
                if (_layer == layer) continue;
                topZOrder = Math.Max(_layer.ZOrder, topZOrder);
            }

            layer.ZOrder = topZOrder + 1;
            store.SaveLayerHeader();

            // No LayerInfo entry is recorded, so SaveToFile writes no row for this layer.
            layer.IsOpened = true;

            return layer;
        }

        /// <summary>
        /// Add a new MemoryLayer to the Gis
        /// </summary>
        public Layer AddMemoryLayer(string name, CustomFields fields) {
            // Read-only maps get no layer. This overload sets no projector and records no
            // LayerInfo entry, so SaveToFile writes no row for it.
            if (Gis.ReadOnly) return null;

            Layer layer = new Layer(Gis.Layers, name);
            MemLayerStorage memStorage = new MemLayerStorage(layer);
            memStorage.MapMemLayer.Header.Name = name;

            // Existing custom fields are dropped; with null fields the layer ends with none.
            layer.CustomFields.Clear();

            // Each field becomes a memory column whose type is mapped from its DataType, then the
            // whole list is copied onto the layer.
            if (fields != null) {
                MapMemCustomField field;
                foreach (CustomField custField in fields) {
                    field = new MapMemCustomField();
                    field.Name = custField.FieldName;
                    field.Caption = custField.Caption;
                    field.Type = memStorage.GetMemColumnTypeFromType(custField.DataType);
                    memStorage.MapMemLayer.Columns.Add(field);
                }
                layer.CustomFields.CopyFrom(fields);
            }

            // Same empty leaf root as the other add methods: parent -1, depth 0, default bucket
            // size and lower bound.
            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            page.IsLeaf = true;

            int oid = memStorage.MapMemLayer.AddRTreePage(page);
            layer.RTree.RootOid = oid;
            layer.RTree.Depth = 0;
            layer.RTree.BucketSize = RTree.BUCKET_SIZE;
            layer.RTree.LowerBound = RTree.LOWER_BOUND;

            int topZOrder = 0;
            foreach (Layer _layer in Gis.Layers) {
                if (_layer == layer) continue;
                topZOrder = Math.Max(topZOrder, _layer.ZOrder);
            }

            // The Z-order is written to both the layer and the memory layer header so the two
            // agree.
            memStorage.MapMemLayer.Header.ZOrder = layer.ZOrder = topZOrder + 1;

            layer.IsOpened = true;

            return layer;
        }

        /// <summary>
        /// Remove a layer from the Gis
        /// </summary>
        public void DeleteLayer(string name) {
            // Unknown names are ignored.
            Layer layer = Gis.Layers[name];
            if (layer == null) return;

            // Every view drops its selection of the layer before removal so no selection still
            // refers to it.
            for (int i = 0; i < Gis.GraphicMasters.Count; i++)
                Gis.GraphicMasters[i].Selection.UnselectLayer(layer);

            // The LayerInfo entry stays, so SaveToFile still lists the layer; RemoveLayer drops it
            // as well.
            Gis.Layers.RemoveAt(layer.Index);
        }

        #endregion Layer Management



        #region BaseMapStorage Support
        public List<double> HorizontalGuides {
            get { return _HorizontalGuides; }
        }

        public List<double> VerticalGuides {
            get { return _VerticalGuides; }
        }

        public override object LoadMapHeader() {
            // Without caller lists only the header is returned.
            return LoadMapHeader(null, null);
        }

        public override object LoadMapHeader(List<double> hguides, List<double> vguides) {
            double dd;
            // Copies the stored guides into the caller's lists after clearing them; a null list is
            // skipped. The returned header is the live _Header, not a copy.
            if (hguides != null) {
                hguides.Clear();
                foreach (double horzguide in _HorizontalGuides) {
                    dd = horzguide;
                    hguides.Add(dd);
                }
            }

            if (vguides != null) {
                vguides.Clear();
                foreach (double vertguide in _VerticalGuides) {
                    dd = vertguide;
                    vguides.Add(dd);
                }
            }

            return _Header;
        }

        public override void SaveMapHeader(object header) {
            SaveMapHeader(header, null, null);
        }

        /// <summary>
        /// Only the guide lists are stored: each non-null list replaces the matching stored one, a
        /// null list leaves it unchanged, and the header parameter is not read.
        /// </summary>
        public override void SaveMapHeader(object header, List<double> hguides, List<double> vguides) {
            double dd;
            if (hguides != null) {
                _HorizontalGuides.Clear();
                foreach (double horzguide in hguides) {
                    dd = horzguide;
                    _HorizontalGuides.Add(dd);
                }
            }

            if (vguides != null) {
                _VerticalGuides.Clear();
                foreach (double vertguide in vguides) {
                    dd = vertguide;
                    _VerticalGuides.Add(dd);
                }
            }
        }

        public override void Open(ProgressEventHandler progress) {
            // Returns silently without a Gis, a file name or an existing file; an open map is
            // closed before loading.
            if (Gis == null) return;
            if (string.IsNullOrEmpty(Gis.FileName)) return;
            if (!File.Exists(Gis.FileName)) return;

            if (Gis.IsOpened) Gis.Close();
            LoadFromFile(progress);
        }

        public override void Save() {
            // Does nothing for a closed map or one with no file name.
            if (!Gis.IsOpened) return;
            if (string.IsNullOrEmpty(Gis.FileName)) return;

            SaveToFile();
        }

        /// <summary>
        /// Closes the map storage
        /// </summary>
        public void Close() {
            // Closing only clears the guides; header and layer info stay.
            Clear();
        }

        /// <summary>
        /// Clears the guide collections of the map storage
        /// </summary>
        public void Clear() {
            _HorizontalGuides.Clear();
            _VerticalGuides.Clear();
        }

        /// <summary>
        /// Gets a dictionary of LayerInformation.
        /// These informations describe the layers the gis contains
        /// </summary>
        public Dictionary<string, LayerInfo> LayerInfoDict {
            // Live dictionary; edits here change what SaveToFile writes.
            get { return _LayerInfoDict; }
        }
        #endregion BaseMapStorage Support


        #region File Methods
        /// <summary>
        /// Load from a file the info of the gis
        /// </summary>
        /// <param name="progress"></param>
        public void LoadFromFile(ProgressEventHandler progress) {
            // A missing file leaves all state unchanged.
            if (string.IsNullOrEmpty(Gis.FileName)) return;
            if (!File.Exists(Gis.FileName)) return;

            DataSet ds = new DataSet("map");
            // ReadSchema restores the column types SaveToFile wrote, so the guide columns come
            // back as byte arrays and LayerType as int.
            ds.ReadXml(Gis.FileName, XmlReadMode.ReadSchema);

            DataTable dt = ds.Tables["MapHeader"];
            // Without a header row the method returns before guides and layer info are touched.
            if (dt == null || dt.Rows.Count == 0) return;

            DataRow dr = dt.Rows[0];
            // MapType is optional and a file without it keeps the current value; every other
            // header column is required, and a missing one makes the row indexer throw.
            if (dt.Columns["MapType"] != null) {
                _MapType = (MapType)Convert.ToInt32(dr["MapType"]);
            }
            _Header.Version = Convert.ToInt16(dr["Version"]);
            _Header.Xmin = Convert.ToDouble(dr["Xmin"]);
            _Header.Ymin = Convert.ToDouble(dr["Ymin"]);
            _Header.Xmax = Convert.ToDouble(dr["Xmax"]);
            _Header.Ymax = Convert.ToDouble(dr["Ymax"]);
            _Header.CurrentLayerName = Convert.ToString(dr["CurrentLayerName"]);
            _Header.AerialViewLayerName = Convert.ToString(dr["AerialViewLayerName"]);
            _Header.LastViewXmin = Convert.ToDouble(dr["LastViewXmin"]);
            _Header.LastViewYmin = Convert.ToDouble(dr["LastViewYmin"]);
            _Header.LastViewXmax = Convert.ToDouble(dr["LastViewXmax"]);
            _Header.LastViewYmax = Convert.ToDouble(dr["LastViewYmax"]);
            _Header.CoordSystem = (CoordSystem)Convert.ToInt32(dr["CoordSystem"]);
            _Header.CoordUnits = (CoordUnits)Convert.ToInt32(dr["CoordUnits"]);
            _Header.BackgroundColor = Convert.ToInt32(dr["BackgroundColor"]);
            _Header.GridSeparationX = Convert.ToDouble(dr["GridSeparationX"]);
            _Header.GridSeparationY = Convert.ToDouble(dr["GridSeparationY"]);
            _Header.GridOffsetX = Convert.ToDouble(dr["GridOffsetX"]);
            _Header.GridOffsetY = Convert.ToDouble(dr["GridOffsetY"]);
            _Header.GridSnapX = Convert.ToDouble(dr["GridSnapX"]);
            _Header.GridSnapY = Convert.ToDouble(dr["GridSnapY"]);
            // Guides are stored as an Int32 count followed by that many doubles: two guides make 4
            // + 2 × 8 = 20 bytes.
            _HorizontalGuides.Clear();
            int count;
            using (MemoryStream ms = new MemoryStream((byte[])dr["HorzGuides"])) {
                BinaryReader reader = new BinaryReader(ms);
                count = reader.ReadInt32();
                for (int i = 0; i < count; i++) {
                    _HorizontalGuides.Add(reader.ReadDouble());
                }
            }
            _VerticalGuides.Clear();
            using (MemoryStream ms = new MemoryStream((byte[])dr["VertGuides"])) {
                BinaryReader reader = new BinaryReader(ms);
                count = reader.ReadInt32();
                for (int i = 0; i < count; i++) {
                    _VerticalGuides.Add(reader.ReadDouble());
                }
            }

            // Layer info is rebuilt from scratch out of the LayerInfo table.
            _LayerInfoDict.Clear();
            DataTable dtLayers = ds.Tables["LayerInfo"];
            LayerStorageMedia lkind;
            string fname;
            StringList prjparams;
            string pp;
            string[] parsepp;
            string layerName;
            Layer layer;
            foreach (DataRow drLayer in dtLayers.Rows) {
                // The column is int by schema, so the boxed value unboxes directly to the enum.
                lkind = (LayerStorageMedia)drLayer["LayerType"];
                fname = Convert.ToString(drLayer["FileName"]);
                prjparams = null;
                pp = Convert.ToString(drLayer["ProjParams"]);
                // ProjParams is one ';'-joined string: "a;b" becomes the two-entry list a, b, and
                // an empty string leaves prjparams null.
                if (!string.IsNullOrEmpty(pp)) {
                    parsepp = pp.Split(new char[] { ';' });
                    if (parsepp.Length > 0) {
                        prjparams = new StringList();
                        prjparams.CopyFrom(parsepp);
                    }
                }

                // Memory layers are keyed by the full stored name, others by file name without
                // extension, so roads.shp gives roads. Two rows with the same key make Add throw.
                layerName = (lkind == LayerStorageMedia.Memory) ? fname : Path.GetFileNameWithoutExtension(fname);
                _LayerInfoDict.Add(layerName, new LayerInfo(lkind, fname, prjparams));
            }

            // Layers are reopened only after the whole table is read. Memory layers are recreated
            // empty with no custom fields, FullDb entries open the same way as BinaryAndAttached,
            // and ESRI entries get no layer.
            foreach (LayerInfo linfo in _LayerInfoDict.Values) {
                switch (linfo.StorageKind) {
                    case LayerStorageMedia.Memory:
                        // The entry already exists under this name, so AddMemoryLayer updates it
                        // in place and the dictionary being enumerated gets no new key.
                        layer = AddMemoryLayer(linfo.FileName, linfo.ProjParams, null);
                        break;
                    case LayerStorageMedia.BinaryAndAttached:
                        layer = OpenBinAndXpoLayer(linfo);
                        break;
                    case LayerStorageMedia.FullDb:
                        layer = OpenBinAndXpoLayer(linfo);
                        break;
                }
            }
        }

        /// <summary>
        /// Save the actual gis info in file
        /// </summary>
        public void SaveToFile() {
            DataSet ds = new DataSet("map");

            // Column names here must match those LoadFromFile reads; it requires all of them
            // except MapType.
            DataTable dt = new DataTable("MapHeader");
            ds.Tables.Add(dt);

            DataColumn colVer = new DataColumn("Version", typeof(Int16));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("MapType", typeof(int));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("Xmin", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("Ymin", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("Xmax", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("Ymax", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("CurrentLayerName", typeof(string));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("AerialViewLayerName", typeof(string));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("LastViewXmin", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("LastViewYmin", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("LastViewXmax", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("LastViewYmax", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("CoordSystem", typeof(int));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("CoordUnits", typeof(int));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("BackgroundColor", typeof(int));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("GridSeparationX", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("GridSeparationY", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("GridOffsetX", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("GridOffsetY", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("GridSnapX", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("GridSnapY", typeof(double));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("HorzGuides", typeof(byte[]));
            dt.Columns.Add(colVer);
            colVer = new DataColumn("VertGuides", typeof(byte[]));
            dt.Columns.Add(colVer);

            // Exactly one header row is written, the one LoadFromFile reads back as row 0.
            DataRow dr = dt.NewRow();
            dr["Version"] = _Header.Version;
            dr["MapType"] = _MapType;
            dr["Xmin"] = _Header.Xmin;
            dr["Ymin"] = _Header.Ymin;
            dr["Xmax"] = _Header.Xmax;
            dr["Ymax"] = _Header.Ymax;
            dr["CurrentLayerName"] = _Header.CurrentLayerName;
            dr["AerialViewLayerName"] = _Header.AerialViewLayerName;
            dr["LastViewXmin"] = _Header.LastViewXmin;
            dr["LastViewYmin"] = _Header.LastViewYmin;
            dr["LastViewXmax"] = _Header.LastViewXmax;
            dr["LastViewYmax"] = _Header.LastViewYmax;
            dr["CoordSystem"] = (int)_Header.CoordSystem;
            dr["CoordUnits"] = (int)_Header.CoordUnits;
            dr["BackgroundColor"] = _Header.BackgroundColor;
            dr["GridSeparationX"] = _Header.GridSeparationX;
            dr["GridSeparationY"] = _Header.GridSeparationY;
            dr["GridOffsetX"] = _Header.GridOffsetX;
            dr["GridOffsetY"] = _Header.GridOffsetY;
            dr["GridSnapX"] = _Header.GridSnapX;
            dr["GridSnapY"] = _Header.GridSnapY;
            int count;
            // Each guide list is serialized as an Int32 count and then the doubles, the layout
            // LoadFromFile reads; the bytes are taken with ToArray after all writes.
            using (MemoryStream ms = new MemoryStream()) {
                BinaryWriter writer = new BinaryWriter(ms);
                count = _HorizontalGuides.Count;
                writer.Write(count);
                for (int i = 0; i < _HorizontalGuides.Count; i++) {
                    writer.Write(_HorizontalGuides[i]);
                }
                dr["HorzGuides"] = ms.ToArray();
            }
            using (MemoryStream ms = new MemoryStream()) {
                BinaryWriter writer = new BinaryWriter(ms);
                count = _VerticalGuides.Count;
                writer.Write(count);
                for (int i = 0; i < _VerticalGuides.Count; i++) {
                    writer.Write(_VerticalGuides[i]);
                }
                dr["VertGuides"] = ms.ToArray();
            }

            dt.Rows.Add(dr);

            StringBuilder ppsBuilder = new StringBuilder();

            // One row per dictionary entry, holding the storage kind as int, the file name and the
            // projection parameters.
            DataTable dtLayers = new DataTable("LayerInfo");
            ds.Tables.Add(dtLayers);

            colVer = new DataColumn("LayerType", typeof(int));
            dtLayers.Columns.Add(colVer);
            colVer = new DataColumn("FileName", typeof(string));
            dtLayers.Columns.Add(colVer);
            colVer = new DataColumn("ProjParams", typeof(string));
            dtLayers.Columns.Add(colVer);

            LayerInfo lInfo;
            int pplen;
            string pp;
            foreach (KeyValuePair<string, LayerInfo> pair in _LayerInfoDict) {
                lInfo = pair.Value;
                dr = dtLayers.NewRow();
                dr["LayerType"] = (int)lInfo.StorageKind;
                dr["FileName"] = lInfo.FileName;

                // The builder is reset for each layer. Empty or null parameters are skipped and
                // ';' follows every entry except the last index: ["a", "", "b"] gives a;b, while
                // ["a", "b", ""] gives a;b; which LoadFromFile splits back into three entries.
                ppsBuilder.Length = 0;
                pplen = (lInfo.ProjParams != null) ? lInfo.ProjParams.Count : 0;
                if (pplen > 0) {
                    for (int i = 0; i < lInfo.ProjParams.Count; i++) {
                        pp = lInfo.ProjParams[i];
                        if (!string.IsNullOrEmpty(pp)) {
                            if (i < lInfo.ProjParams.Count - 1) {
                                ppsBuilder.Append(pp + ";");
                            } else {
                                ppsBuilder.Append(pp);
                            }
                        }
                    }
                }
                dr["ProjParams"] = ppsBuilder.ToString();
                dtLayers.Rows.Add(dr);
            }
            
            // WriteSchema stores the column types so that ReadSchema in LoadFromFile restores
            // them.
            ds.WriteXml(Gis.FileName, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// Add a new MemoryLayer to the Gis
        /// </summary>
        public Layer AddMemoryLayer(string name, StringList projParams, CustomFields fields) {
            // Used by LoadFromFile for memory layers; besides building the layer it sets
            // layer.Storage, records a Memory LayerInfo entry and may attach a projector. A
            // read-only map returns null.
            if (Gis.ReadOnly) return null;

            Layer layer = new Layer(Gis.Layers, name);
            MemLayerStorage memStorage = new MemLayerStorage(layer, null);
            layer.Storage = memStorage;
            memStorage.MapMemLayer.Header.Name = name;

            layer.CustomFields.Clear();

            if (fields != null) {
                MapMemCustomField field;
                foreach (CustomField custField in fields) {
                    field = new MapMemCustomField();
                    field.Name = custField.FieldName;
                    field.Caption = custField.Caption;
                    field.Type = memStorage.GetMemColumnTypeFromType(custField.DataType);
                    memStorage.MapMemLayer.Columns.Add(field);
                }
                layer.CustomFields.CopyFrom(fields);
            }

            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            page.IsLeaf = true;

            int oid = memStorage.MapMemLayer.AddRTreePage(page);
            layer.RTree.RootOid = oid;
            layer.RTree.Depth = 0;
            layer.RTree.BucketSize = RTree.BUCKET_SIZE;
            layer.RTree.LowerBound = RTree.LOWER_BOUND;

            int topZOrder = 0;
            foreach (Layer _layer in Gis.Layers) {
                if (_layer == layer) continue;
                topZOrder = Math.Max(_layer.ZOrder, topZOrder);
            }

            memStorage.MapMemLayer.Header.ZOrder = layer.ZOrder = topZOrder + 1;

            layer.IsOpened = true;

            // An existing entry is updated in place, so LoadFromFile can call this while
            // enumerating the dictionary; otherwise a new Memory entry is added under name.
            LayerInfo linfo;
            if (_LayerInfoDict.TryGetValue(name, out linfo)) {
                linfo.StorageKind = LayerStorageMedia.Memory;
                linfo.Storage = memStorage;
                linfo.ProjParams = projParams;
            } else {
                linfo = new LayerInfo(LayerStorageMedia.Memory, name, projParams);
                linfo.Storage = memStorage;
                _LayerInfoDict.Add(name, linfo);
            }

            Projector projector;
            // The projector is built only from a non-empty list and set to null on the storage
            // when it yields no projection; with no parameters the storage projector is left
            // untouched.
            if (linfo.ProjParams != null && linfo.ProjParams.Count > 0) {
                projector = new Projector();
                projector.Params.CopyFrom(linfo.ProjParams);
                projector.CheckDefaultParams();
                projector.CoordSysInit();

                if (!projector.HasProjection) projector = null;

                memStorage.Projector = projector;
            }

            return layer;
        }

        /// <summary>
        /// Remove a layer from the Gis
        /// </summary>
        public void RemoveLayer(string name) {
            // Same removal as DeleteLayer, plus the LayerInfo entry keyed by the layer's name, so
            // SaveToFile no longer lists it.
            Layer layer = Gis.Layers[name];
            if (layer == null) return;

            for (int i = 0; i < Gis.GraphicMasters.Count; i++)
                Gis.GraphicMasters[i].Selection.UnselectLayer(layer);

            Gis.Layers.RemoveAt(layer.Index);

            if (_LayerInfoDict.ContainsKey(layer.Name)) _LayerInfoDict.Remove(layer.Name);
        }
        #endregion File Methods

    }

}
