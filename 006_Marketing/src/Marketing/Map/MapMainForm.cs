/*
 * Hosts the marketing map window: a ribbon form that builds a Gis project stored through XPO,
 * turns marker images into shared symbols, creates the map control with its overlay widgets and
 * tile overlays, and wires the ribbon buttons to map actions and tool dialogs. EnterDialog is the
 * entry point. It registers the form on LauncherProgram.MapWindow, runs LoadGisData, shows the
 * form modally and clears the registration afterwards. LoadGisData must run before the form is
 * shown, because the Load handler and most buttons use mapControl and gis. Tile and zoom events
 * may arrive off the UI thread, so their handlers marshal status-bar updates with BeginInvoke. The
 * commander's shape events fill the hovered fields, and the map paint handler reads them to draw a
 * marker tooltip.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using SolleVik.WinForms;
using SolleVik.Core;
using SolleVik.WinForms.OverlayControls;
using SolleVik.WinForms.Animate;
using MarketingBO.MapXpo;
using Marketing.Forms;
using Shared;

namespace Marketing.Map
{
    public partial class MapMainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Fields

        /// <summary>
        /// The setter only replaces the field; the map control keeps the instance it was handed in
        /// LoadGisData, which assigns the field directly.
        /// </summary>
        public SolleVik.Core.Gis Gis { get { return gis; } set { gis = value; } }
        /// <summary>
        /// Returns the "Personal" overlay, which stays null until the end of LoadGisData.
        /// </summary>
        public SolleVik.Core.GMap.ObjectModel.GMapOverlay Current { get { return overlayPersonal; } }
        public SolleVik.WinForms.MapControl MapControl { get { return mapControl; } set { mapControl = value; } }
        public SolleVik.WinForms.OverlayControls.OverlayControlBirdEyeView OverlayControlBirdEyeView { get { return overlayControlBirdsEye; } }
        public SolleVik.Core.GMap.ObjectModel.GMapOverlay DriveDirections { get { return overlayDriveDirections; } }
        /// <summary>
        /// Keyed by PNG file name without extension; LoadGisData fills it and builds one entry of
        /// Globals.Symbols from each image.
        /// </summary>
        public Dictionary<string, Image> MarkerImages { get { return markerImages; } }
        private Dictionary<string, Image> markerImages = new Dictionary<string, Image>();
        /// <summary>
        /// Holds clones of the same PNG files; its image size is taken from the first file found.
        /// </summary>
        private DevExpress.Utils.ImageCollection markerImageCollection;

        /// <summary>
        /// Set by commander_ShapeEnter for customer-layer shapes and read by
        /// TrackShapeTooltip_MapControlPaint; a null or empty key means no tooltip is drawn.
        /// </summary>
        internal string hoveredShapeKey;
        /// <summary>
        /// Layer of the hovered shape; the paint handler dereferences it whenever hoveredShapeKey
        /// is non-empty, so the two are set together.
        /// </summary>
        internal Layer hoveredLayer;
        internal int hoveredOid;

        /// <summary>
        /// Each dialog field is non-null only while its dialog is open; the dialog's close handler
        /// sets it back to null, so the next button click creates a fresh instance.
        /// </summary>
        private FormPlaceCustomersOnMap formPlaceCustomersOnMap;
        private FormStreetView formStreetView;
        private FormReverseGeocoder formReverseGeocoder;
        private FormFindCustomer formFindCustomer;
        private Marketing.Forms.FormCustomer formCustomer;
        private FormFindAddress formFindAddress;
        private FormAddSector formAddSector;
        #endregion
        #region Constructors
        /// <summary>
        /// Only the designer controls exist after construction; gis, mapControl and the overlays
        /// stay null until LoadGisData runs.
        /// </summary>
        public MapMainForm()
        {
            InitializeComponent();
        }
        #endregion
        #region Methods
        /// <summary>
        /// MapWindow is set before loading because other code, such as
        /// cmdUseFilteredCustomers_ItemClick, reaches Gis through it; ShowDialog blocks until the
        /// form closes, and only then is the registration cleared.
        /// </summary>
        public void EnterDialog()
        {
            LauncherProgram.MapWindow = this;
            LoadGisData();
            Cursor.Current = Cursors.Default;
            DialogResult result = ShowDialog();
            LauncherProgram.MapWindow = null;
        }

        #region Methods - initialize map

        /// <summary>
        /// Order matters here: storage types are registered before Open, layers are created if
        /// absent and saved, symbols are built, CheckTiles prepares the tile database before the
        /// image cache uses dataLayer, and the map control is created before the overlays that
        /// reference its GraphicMaster.
        /// </summary>
        internal void LoadGisData()
        {
            // The storage and gis reference each other, and the storage writes through the main
            // window's unit of work, so later commits on either reference go to the same session.
            gis = new Gis(); MapStorage storage = new MapStorage(gis);
            storage.UnitOfWork = LauncherProgram.MainWindow.Uow;
            // Builds <backup folder>\<database name>\marketing.gis, giving each database its own
            // project file.
            string fileName = Path.Combine(Path.Combine(LauncherProgram.BackupFolder, LauncherProgram.DatabaseName), "marketing.gis");
            gis.Storage = storage;
            gis.FileName = fileName;

            // Set when the project file is missing, when a layer has to be created, or when a
            // marker size is defaulted; gis.Save() then runs at most once, at the end of the
            // block.
            bool save = false;
            if (!File.Exists(fileName)) { save = true; }

            // Maps each layer name to its XPO class before Open is called, so both layers are
            // known to the storage when the project is read.
            storage.LayerStorageTypes.Add(LayerNames.SELMGR, new LayerStorageType(typeof(MarketingBO.MapXpo.CustomersLayer), null));
            storage.LayerStorageTypes.Add(LayerNames.SECT, new LayerStorageType(typeof(SectorsLayer), null));

            #region Open existing project

            // The progress callback is empty, so open progress is not reported anywhere.
            gis.Open(delegate(object sender, ProgressEventArgs args)
            {
            }
            );
            #endregion

            #region Getting objects from db

            Layer layer = null;
            layer = gis.Layers[LayerNames.SECT];

            // The indexer yields null for a missing layer, which is how a first run is detected;
            // the new layer is committed at once and the project marked for saving.
            if (layer == null)
            {
                layer = storage.AddBinAndXpoLayer(LayerNames.SECT, null);
                if (LauncherProgram.MainWindow.Uow.InTransaction) { LauncherProgram.MainWindow.Uow.CommitChanges(); }
                save = true;
            }

            // Sectors are drawn with neither brush nor pen.
            layer.UseBrush = false;
            layer.UsePen = false;

            Layer layerPeople = null;
            layerPeople = gis.Layers[LayerNames.SELMGR];
            if (layerPeople == null)
            {
                // A newly created customers layer is set up as 32x32 marker shapes.
                layerPeople = storage.AddBinAndXpoLayer(LayerNames.SELMGR, null);
                layerPeople.MarkerSize = new SizeF(32, 32);
                layerPeople.ShapeType = LayerShapeType.MARKER_SHAPE;
                if (LauncherProgram.MainWindow.Uow.InTransaction) { LauncherProgram.MainWindow.Uow.CommitChanges(); }
                save = true;
            }

            // Commits any remaining transaction; storage.UnitOfWork is the same object as
            // MainWindow.Uow.
            if (storage.UnitOfWork.InTransaction) { storage.UnitOfWork.CommitChanges(); }

            // The sector layer is read again and its pen and brush switched off once more.
            layer = gis.Layers[LayerNames.SECT];
            if (layer != null) { layer.UsePen = false; layer.UseBrush = false; }

            layerPeople.Visible = true;
            // An existing layer with an empty marker size gets the 32x32 default and marks the
            // project for saving.
            if (layerPeople.MarkerSize == SizeF.Empty) { layerPeople.MarkerSize = new SizeF(32, 32); save = true; }
            if (save == true) { gis.Save(); }

            #endregion
            #region Image Cache
            markerImageCollection = new DevExpress.Utils.ImageCollection();
            markerImageCollection.ImageSize = new Size(32, 32);
            string markerImagePath = Path.Combine(LauncherProgram.GetDataFolderPath(), "MarkerImages");
            string[] images = null;
            // Each PNG is loaded and cloned. The collection's ImageSize comes from the first file
            // only; if the first marker is 48x48, every image is held at that size. images stays
            // null when the folder is missing.
            if (Directory.Exists(markerImagePath)) { images = Directory.GetFiles(markerImagePath, "*.png"); bool bFirst = false; foreach (string path in images) { Image image = (Image.FromFile(path)).Clone() as Image; if (!bFirst) { bFirst = true; markerImageCollection.ImageSize = image.Size; } markerImageCollection.Images.Add(image, Path.GetFileNameWithoutExtension(path)); } }

            MarkerImages.Clear();
            // Loads the same file list into MarkerImages, keyed by file name; the same
            // Directory.Exists guard keeps a null images array from being enumerated.
            if (Directory.Exists(markerImagePath)) { foreach (string path in images) { Image image = Image.FromFile(path); MarkerImages.Add(Path.GetFileNameWithoutExtension(path), image); } }

            ribbonControl.SelectedPage = ribbonPageApplication;
            // The symbol table is rebuilt from scratch, one symbol per marker image.
            Globals.Symbols.Clear();
            Image imgCar;
            // The "car" image is optional; without it, each symbol holds only the marker image
            // itself.
            if (!MarkerImages.TryGetValue("car", out imgCar)) imgCar = null;
            foreach (KeyValuePair<string, Image> kv in MarkerImages)
            {
                Image image = kv.Value;
                // The marker image is centred on the origin, so a 32x32 image spans (-16,-16) to
                // (16,16). The car image spans x from 0 to the marker width and y from minus half
                // the marker height to 0, which sets it off to one side of the centre.
                Shape shapeField = new ImageShape(new PointReal(-image.Width / 2.0, -image.Height / 2.0), new PointReal(image.Width / 2.0, image.Height / 2.0), image);
                Shape shapeCar = imgCar == null ? null : new ImageShape(new PointReal(0, -image.Height / 2.0), new PointReal(image.Width, 0), imgCar);

                Symbol symbol = new Symbol(Globals.Symbols);
                // When present, the car shape is added before the marker shape.
                if (imgCar != null) symbol.Shapes.Add(shapeCar);
                symbol.Shapes.Add(shapeField);
                symbol.Name = kv.Key;
                // Bounds are recomputed after both shapes are added, so they cover the car as
                // well.
                symbol.UpdateBounds();
                int index = Globals.Symbols.Add(symbol);
                // Name and Tag both hold the image key, so lookups by either give the same result.
                symbol.Tag = kv.Key;
            }

            // Must run before the XPOImageCache below is built, because it is what assigns
            // dataLayer.
            CheckTiles();

            XPOImageCache cache = new XPOImageCache(new UnitOfWork(dataLayer));
            // These are process-wide singletons: the tile cache reads from the SQLite tile store,
            // map access is read-only and the in-memory cache is off.
            SolleVik.Core.GMap.Singleton<SolleVik.Core.GMap.Internals.Cache>.Instance.ImageCache = cache;
            SolleVik.Core.GMap.Singleton<SolleVik.Core.GMap.GMaps>.Instance.Language = SolleVik.Core.GMap.LanguageType.DEFAULT;
            SolleVik.Core.GMap.Singleton<SolleVik.Core.GMap.GMaps>.Instance.Mode = SolleVik.Core.GMap.AccessMode.READ_ONLY;
            SolleVik.Core.GMap.Singleton<SolleVik.Core.GMap.GMaps>.Instance.UseMemoryCache = false;

            Gis.RefreshFrequency = 100;

            // Writes a dragged customer marker's position back to its Customer record. The layer
            // name is compared case-insensitively. The handler finds the CustomersLayer row by the
            // shape Oid, then the Customer by its CustomerOid. The first point's Y becomes
            // Latitude and its X becomes Longitude. It returns early at each missing link, and
            // when the values are unchanged, so no save is done.
            Gis.ShapeTransformed += delegate(object s, ShapeEventArgs e)
            {
                if (string.Compare(e.Layer.Name, LayerNames.SELMGR, true) != 0) { return; }
                Shape shape = e.Layer.LoadShape(e.Oid);
                if (shape == null) { return; }
                MarketingBO.MapXpo.CustomersLayer customerLayer = LauncherProgram.MainWindow.Uow.FindObject<MarketingBO.MapXpo.CustomersLayer>(CriteriaOperator.Parse("Oid==?", e.Oid));
                if (customerLayer == null) { return; }
                MarketingBO.Customer customer = LauncherProgram.MainWindow.Uow.FindObject<MarketingBO.Customer>(CriteriaOperator.Parse("Oid == ?", customerLayer.CustomerOid));
                if (customer == null) { return; }
                if (customer.Latitude == shape.Points[0].Y && customer.Longitude == shape.Points[0].X) { return; }
                customer.Latitude = shape.Points[0].Y;
                customer.Longitude = shape.Points[0].X;

                customer.Save();
                if (LauncherProgram.MainWindow.Uow.InTransaction) { LauncherProgram.MainWindow.Uow.CommitChanges(); }
            };
            // Hover tracking starts off and is limited to the customers layer;
            // cmdTrackShape_CheckedChanged switches it on and off.
            commander.TrackShapeEnter = false;
            commander.TrackShapeLeave = false;
            commander.TrackShapeLayerName = LayerNames.SELMGR;

            Globals.Preferences.GridInfo.ShowGrid = false;
            Globals.Preferences.GridInfo.SnapToGrid = false;
            // The map control is created here rather than in the designer; its Paint hook draws
            // the hover tooltip after the map.
            mapControl = new SolleVik.WinForms.MapControl();
            mapControl.Paint += delegate(object sender, PaintEventArgs e) { this.TrackShapeTooltip_MapControlPaint(sender, e); };
            mapControl.Grapher.PreserveAspectRatio = false;
            MergeFieldRegistry.SetUseXpoTiles(false);
            mapControl.TileMap.ShowTileGridLines = false;
            mapControl.BackColor = Color.WhiteSmoke;
            mapControl.Gis = this.Gis;
            // Fills panelCenter and is brought to the front so it sits above anything else in the
            // panel.
            panelCenter.Controls.Add(this.MapControl); mapControl.Dock = DockStyle.Fill; mapControl.BringToFront();
            mapControl.ScaleBar.Visible = true;
            mapControl.ScaleBar.FontColor = Color.Black;
            mapControl.ScaleBar.PenStyle.Style = SolleVik.Core.LineStyle.Solid;
            mapControl.ScaleBar.PenStyle.Color = Color.WhiteSmoke;
            mapControl.ScaleBar.PenStyle.Weight = 2.0f;
            mapControl.ScaleBar.MajorBrush.Style = SolleVik.Core.FillStyle.Solid;
            mapControl.ScaleBar.MajorBrush.Color = Color.Black;
            mapControl.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            #region OverlayControls Main map
            // The map control is registered with the commander before the overlay controls that
            // take both as arguments are created.
            commander.MapControls.Add(mapControl);
            commander.UseRepaintThread = true;
            overlayControlBirdsEye = new OverlayControlBirdEyeView(commander, mapControl);
            commander.OverlayControls.Add(overlayControlBirdsEye);

            // Tile loading can raise these events from worker threads, so each handler marshals
            // its UI work with BeginInvoke.
            mapControl.TileMap.TileLoadStart += new EventHandler(MapControl_TileLoadStart);
            mapControl.TileMap.TileLoadComplete += new SolleVik.Core.GMap.TileLoadComplete(MapControl_TileLoadComplete);
            mapControl.GraphicMaster.TileMap.ZoomChanged += new EventHandler(MapControl_ZoomChanged);
            mapControl.MapTypeChanged += new SolleVik.Core.GMap.MapTypeChanged(MapControl_MapTypeChanged);
            mapControl.MouseMove += new MouseEventHandler(MapControl_MouseMove);
            mapControl.MouseDown += new MouseEventHandler(MapControl_MouseDown);
            mapControl.MouseUp += new MouseEventHandler(MapControl_MouseUp);
            mapControl.DrawTooltips += new DrawTooltipsEventHandler(MapControl_DrawTooltips);

            ///Pan and zoomer buttons on map
            OverlayControlPanner overlayControlPanner = new OverlayControlPanner(mapControl, commander);
            commander.OverlayControls.Add(overlayControlPanner);

            OverlayControlZoomer overlayControlZoomer = new OverlayControlZoomer(mapControl, commander);
            commander.OverlayControls.Add(overlayControlZoomer);

            overlayControlFooter = new OverlayControlFooterInfo(mapControl, commander);
            overlayControlFooter.Font = new Font(FontFamily.GenericSansSerif, 9, GraphicsUnit.Point);
            overlayControlFooter.LeftInfo.Type = FooterInfoType.TEXT;
            overlayControlFooter.LeftInfo.Text = string.Format("© {0}... Company name. All rights reserved.", DateTime.Now.Year);
            overlayControlFooter.RightInfo.Type = FooterInfoType.ZOOM;
            overlayControlFooter.CenterInfo.Type = FooterInfoType.COORDINATES;
            commander.OverlayControls.Add(overlayControlFooter);

            // Default zoom range 0 to 20; MapControl_MapTypeChanged may raise the minimum for some
            // map types.
            mapControl.TileMap.MaxZoom = 20;
            mapControl.TileMap.MinZoom = 0;

            // When the type is already Roads, the handler is called directly, so the zoom limits
            // are applied on both paths.
            if (mapControl.GMapType == SolleVik.Core.GMap.MapType.Roads)
                this.MapControl_MapTypeChanged(mapControl.GMapType);
            else
                mapControl.GMapType = SolleVik.Core.GMap.MapType.Roads;

            #endregion OverlayControls Main map
            // The combo lists every MapType name. Setting EditValue raises
            // MapTypeItem_EditValueChanged, which parses the name back and sets the same map type.
            repositoryItemComboBoxMapType.Items.Clear();
            string[] values = Enum.GetNames(typeof(SolleVik.Core.GMap.MapType));
            foreach (string value in values) { repositoryItemComboBoxMapType.Items.Add(value); }
            MapTypeItem.EditValue = mapControl.GMapType.ToString();
            #endregion

            #region Overlays

            // Three overlays are added. The "Personal" and "DriveDirections" overlays are exposed
            // through the Current and DriveDirections properties.
            overlayCustomers = new SolleVik.Core.GMap.ObjectModel.GMapOverlay(mapControl.GraphicMaster, "GMap.NET.CustomMarkers");
            mapControl.Overlays.Add(overlayCustomers);

            overlayDriveDirections = new SolleVik.Core.GMap.ObjectModel.GMapOverlay(mapControl.GraphicMaster, "DriveDirections");
            mapControl.Overlays.Add(overlayDriveDirections);

            overlayPersonal = new SolleVik.Core.GMap.ObjectModel.GMapOverlay(mapControl.GraphicMaster, "Personal");
            mapControl.Overlays.Add(overlayPersonal);

            MergeFieldRegistry.StringFormatFarLeftCenter.Alignment = StringAlignment.Near;
            MergeFieldRegistry.StringFormatFarLeftCenter.LineAlignment = StringAlignment.Near;

            Assembly executingAssemmbly = Assembly.GetExecutingAssembly();
            System.Drawing.Html.HtmlRenderer.References.Add(executingAssemmbly);

            // Called directly with a null sender, so the zoom box shows the starting zoom before
            // any zoom change happens.
            MapControl_ZoomChanged(null, EventArgs.Empty);
            #endregion
        }
        #endregion

        #region Event based methods - maincontrol
        /// <summary>
        /// Skipped when nothing is hovered or while the map is being dragged. The shape's first
        /// point is converted to screen coordinates, and the tooltip offset is half the marker
        /// size, so a 32x32 marker gives an offset of (16,16).
        /// </summary>
        private void TrackShapeTooltip_MapControlPaint(object sender, PaintEventArgs e)
        {
            if (string.IsNullOrEmpty(hoveredShapeKey) || mapControl.GraphicMaster.TileMap.IsDragging) return;
            Shape peopleShape = hoveredLayer.LoadShape(hoveredOid);
            if (peopleShape == null) return;
            Point location = MapControl.Grapher.RealToPoint(peopleShape.Points[0]);
            MergeFieldRegistry.DrawMarkerTooltip(hoveredShapeKey, e.Graphics, new Point((int)hoveredLayer.MarkerSize.Width / 2, (int)hoveredLayer.MarkerSize.Height / 2), location.X, location.Y);
        }

        private void MapControl_DrawTooltips(object sender, DrawToolTipsEventArgs e)
        {
        }

        private void MapControl_MouseUp(object sender, MouseEventArgs e)
        {
        }
        private void MapControl_MouseDown(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Status bar shows the pointer position as latitude/longitude plus the current zoom, and
        /// the same pointer as tile coordinates; both items are refreshed at once, so the text
        /// follows the mouse.
        /// </summary>
        private void MapControl_MouseMove(object sender, MouseEventArgs e)
        {
            PointReal point = MapControl.Grapher.PointToReal(e.Location);
            PointReal point2 = MapControl.Grapher.TilePointToReal(e.Location);

            this.barStaticItemMapCoordinates.Caption = String.Format("Go to: {0}; {1};   Zoom:{2}", OverlayControlFooterInfo.LatLngToDMS(point.Lat, 3, true, MapControl), OverlayControlFooterInfo.LatLngToDMS(point.Lng, 3, false, MapControl), MapControl.GraphicMaster.TileMap.Zoom);
            this.barStaticItemMapCoordinates.Refresh();
            this.scalePosition.Caption  = String.Format("Tile pos: {0}; {1}", point2.X, point2.Y);
            this.scalePosition.Refresh();
        }
        #endregion
        #region Event based methods - mapmanager, xp objectspace & datamanager
        /// <summary>
        /// Every case sets MaxZoom to 20. MinZoom is only changed for NoTile (0) and
        /// DeamHeartAndAssocs (5); other types keep the current minimum.
        /// </summary>
        private void MapControl_MapTypeChanged(SolleVik.Core.GMap.MapType mapType)
        {
            switch (mapType)
            {
                case SolleVik.Core.GMap.MapType.BingHybrid:
                case SolleVik.Core.GMap.MapType.BingMap:
                case SolleVik.Core.GMap.MapType.GoogleMap:
                case SolleVik.Core.GMap.MapType.GoogleSatellite:
                case SolleVik.Core.GMap.MapType.GoogleHybrid:
                case SolleVik.Core.GMap.MapType.GoogleTerrain:
                case SolleVik.Core.GMap.MapType.Roads:
                case SolleVik.Core.GMap.MapType.OpenStreetMap:
                case SolleVik.Core.GMap.MapType.OpenStreetMapRender:
                    MapControl.TileMap.MaxZoom = 20;
                    break;
                case SolleVik.Core.GMap.MapType.CustomMap:
                    MapControl.TileMap.MaxZoom = 20;
                    break;
                case SolleVik.Core.GMap.MapType.NoTile:
                    MapControl.TileMap.MinZoom = 0;
                    MapControl.TileMap.MaxZoom = 20;
                    break;
                case SolleVik.Core.GMap.MapType.DeamHeartAndAssocs:
                    MapControl.TileMap.MinZoom = 5;
                    MapControl.TileMap.MaxZoom = 20;
                    break;
                default:
                    MapControl.TileMap.MaxZoom = 20;
                    break;
            }
            // Clamps the current zoom to the new maximum; a zoom of 22 becomes 20.
            if (MapControl.TileMap.Zoom > MapControl.TileMap.MaxZoom) { MapControl.TileMap.Zoom = MapControl.TileMap.MaxZoom; }
        }

        /// <summary>
        /// May be raised off the UI thread. BeginInvoke queues the update without waiting, and any
        /// exception from it, such as one raised while the form has no window handle, is swallowed.
        /// </summary>
        private void MapControl_ZoomChanged(object sender, EventArgs e)
        {
            // Invoke keeps thread integrity
            MethodInvoker method = new MethodInvoker(this.SetZoomInvoked);
            if (InvokeRequired)
            {
                try { IAsyncResult result = this.BeginInvoke(method); }
                catch { }
            }
            else method();
        }
        /// <summary>
        /// Copies the tile map's zoom into the ribbon spin box; a failure is shown in a message box
        /// instead of propagating.
        /// </summary>
        private void SetZoomInvoked()
        {
            try
            {
                barEditZoom.EditValue = MapControl.TileMap.Zoom;
            }
            catch (Exception ex)
            {
                DialogResult result = XtraMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Same marshalling pattern as the zoom handler, applied to showing the load indicator.
        /// </summary>
        private void MapControl_TileLoadStart(object sender, EventArgs e)
        {
            // Invoke keeps thread integrity
            MethodInvoker method = new MethodInvoker(ShowTileLoadProgress);
            if (InvokeRequired)
            {
                try { this.BeginInvoke(method); }
                catch { }
            }
            else { method(); }
        }
        /// <summary>
        /// Makes the marquee progress visible and repaints the status bar so it shows at once.
        /// </summary>
        private void ShowTileLoadProgress()
        {
            this.barEditItemProgress.Visibility = BarItemVisibility.Always;
            this.ribbonStatusBar.Invalidate(true);
            this.barStaticItemLast.Caption = StringResources.ReadString(27701);
        }
        /// <summary>
        /// The closure captures e, so the elapsed value is read when the queued delegate runs on
        /// the UI thread; it hides the progress bar and writes the elapsed value into the
        /// last-update caption.
        /// </summary>
        private void MapControl_TileLoadComplete(object sender, TileLoadCompleteEventArgs e)
        {
            MethodInvoker method = delegate ()
            {
                this.barEditItemProgress.Visibility = BarItemVisibility.Never;
                this.ribbonStatusBar.Invalidate(true);
                this.barStaticItemLast.Caption = String.Format("{0:mm:ss:fff}", e.EllpasedMilliseconds);
            };
            // Invoke keeps thread integrity
            if (InvokeRequired)
            {
                try
                {
                    IAsyncResult result = this.BeginInvoke(method);
                }
                catch { }
            }
            else { method(); }
        }
        #endregion

        /// <summary>
        /// Ensures the Tiles folder exists, points an XPO SQLite connection at xpotiles.sqlite
        /// inside it, and lets DatabaseAndSchema create the database file and the XpoTiles tables
        /// if absent. The resulting dataLayer backs the tile image cache.
        /// </summary>
        void CheckTiles()
        {
            string rootPath = Path.Combine(LauncherProgram.GetDataFolderPath(), "Tiles");
            if (Directory.Exists(rootPath) == false)
            {
                DirectoryInfo info = Directory.CreateDirectory(rootPath);
            }
            string connectionString = SQLiteConnectionProvider.GetConnectionString(Path.Combine(rootPath, "xpotiles.sqlite"));
            ReflectionDictionary dictionary = new ReflectionDictionary();
            DBTable[] schema = dictionary.GetDataStoreSchema(typeof(XpoTiles));
            IDataStore dataStore = XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.DatabaseAndSchema);
            dataLayer = new SimpleDataLayer(dictionary, dataStore);
        }

        private void actionExit_ItemClick(object sender, ItemClickEventArgs e) { this.Close(); }
        /// <summary>
        /// Parses case-insensitively; an EditValue that is not a MapType name makes Enum.Parse
        /// throw.
        /// </summary>
        private void MapTypeItem_EditValueChanged(object sender, EventArgs e) { MapControl.GMapType = (SolleVik.Core.GMap.MapType)Enum.Parse(typeof(SolleVik.Core.GMap.MapType), Convert.ToString(MapTypeItem.EditValue), true); }

        /// <summary>
        /// No-op when no map control has focus; otherwise the async repaint is cancelled before the
        /// commander is cleared. The tool buttons call this before starting another action.
        /// </summary>
        internal void CancelRepaintAndClear()
        {
            if (commander.FocusedMapControl == null) { return; }
            commander.FocusedMapControl.RepaintAsyncCancel();
            commander.Clear();
        }

        /// <summary>
        /// Stops repainting, releases the shared brushes, clears MapSession.GisFile and writes the
        /// project to its file; skipped when LoadGisData never created the map control.
        /// </summary>
        private void MapMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            CancelRepaintAndClear();
            if (mapControl != null)
            {
                mapControl.RepaintAsyncCancel();
                MergeFieldRegistry.DisposeBrushes(false);
                MapSession.GisFile = null;
                Gis.Save();
            }
        }
        private void actionRefreshTiles_ItemClick(object sender, ItemClickEventArgs e)
        {
            mapControl.GraphicMaster.TileMap.ReloadMap();
        }
        private void actionClearTiles_ItemClick(object sender, ItemClickEventArgs e)
        {
            MergeFieldRegistry.DeleteMapTiles();
        }
        /// <summary>
        /// Fits the view around the markers once the form loads and turns move events off; skipped
        /// when the map was never created.
        /// </summary>
        private void MapMainForm_Load(object sender, EventArgs e)
        {
            if (mapControl == null) { return; }
            bool bZoom = mapControl.ZoomAndCenterMarkers(null);
            MergeFieldRegistry.SetMoveEventsEnabled(false);
            mapControl.BringToFront();
        }
        /// <summary>
        /// Closes the find-customer, place-customers, reverse-geocoder and street-view dialogs;
        /// each one's close handler then nulls its field. The customer, address and sector dialogs
        /// are left open.
        /// </summary>
        public void CloseForms()
        {
            if (formFindCustomer != null) { formFindCustomer.Close(); }
            if (formPlaceCustomersOnMap != null) { formPlaceCustomersOnMap.Close(); }
            if (formReverseGeocoder != null) { formReverseGeocoder.Close(); }
            if (formStreetView != null) { formStreetView.Close(); }
        }
        /// <summary>
        /// Each tool action follows one order: close the floating dialogs, cancel repaint and
        /// clear, then start the named commander action.
        /// </summary>
        private void actionGotoStart_ItemClick(object sender, ItemClickEventArgs e)
        {
            CloseForms();
            CancelRepaintAndClear();
            commander.RunAction("MapCustomerStart", string.Empty);
        }
        private void actionMakeMovie_ItemClick(object sender, ItemClickEventArgs e)
        {
            CloseForms();
            CancelRepaintAndClear();
            commander.Clear();
            commander.RunAction("MapMakeMovie", string.Empty);
        }
        private void cmdMapMeasureArea_ItemClick(object sender, ItemClickEventArgs e)
        {
            CloseForms();
            CancelRepaintAndClear();
            commander.RunAction(StringResources.ReadString(27619), string.Empty);
        }
        private void cmdMapMeasureDistance_ItemClick(object sender, ItemClickEventArgs e)
        {
            CloseForms();
            CancelRepaintAndClear();
            commander.RunAction(StringResources.ReadString(27634), string.Empty);
        }
        private void cmdClearTool_ItemClick(object sender, ItemClickEventArgs e)
        {
            CloseForms();
            CancelRepaintAndClear();
            commander.Clear();
        }
        private void cmdMapLocateCoordinate_ItemClick(object sender, ItemClickEventArgs e)
        {
            CloseForms();
            CancelRepaintAndClear();
            commander.RunAction(StringResources.ReadString(27647), string.Empty);
        }

        #region MapManager Start
        /// <summary>
        /// Stops any running animation and empties its queue before adding one pan event with
        /// Duration 500, so repeated clicks restart rather than stack. The offset is half a tile
        /// width; with 256-wide tiles that is -128.
        /// </summary>
        public void PanLeft()
        {
            if (mapControl.EventPlayer.IsAlive)
            {
                mapControl.EventPlayer.Kill();
            }
            mapControl.EventPlayer.ClearEvents();
            EventPan panLeft = new EventPan(mapControl.EventPlayer, new PointReal(-mapControl.Projection.TileSize.Width * 0.5, 0));
            panLeft.Duration = 500;
            mapControl.EventPlayer.AddEvent(panLeft);
            mapControl.EventPlayer.RunAsync(null, null, delegate(EventAnimate e)
            {
            });
        }
        /// <summary>
        /// Mirror of PanLeft with a positive x offset of half a tile width.
        /// </summary>
        public void PanRight()
        {
            if (mapControl.EventPlayer.IsAlive)
            {
                mapControl.EventPlayer.Kill();
            }
            mapControl.EventPlayer.ClearEvents();
            EventPan panLeft = new EventPan(mapControl.EventPlayer, new PointReal(mapControl.Projection.TileSize.Width * 0.5, 0));
            panLeft.Duration = 500;
            mapControl.EventPlayer.AddEvent(panLeft);
            mapControl.EventPlayer.RunAsync(null, null, delegate(EventAnimate e)
            {
            });
        }
        /// <summary>
        /// Vertical pan by minus half a tile height, using the same kill, clear and run sequence.
        /// </summary>
        public void PanUp()
        {
            if (mapControl.EventPlayer.IsAlive)
            {
                mapControl.EventPlayer.Kill();
            }
            mapControl.EventPlayer.ClearEvents();
            EventPan panLeft = new EventPan(mapControl.EventPlayer, new PointReal(0, -mapControl.Projection.TileSize.Height * 0.5));
            panLeft.Duration = 500;
            mapControl.EventPlayer.AddEvent(panLeft);
            mapControl.EventPlayer.RunAsync(null, null, delegate(EventAnimate e)
            {
            });
        }
        /// <summary>
        /// Vertical pan by plus half a tile height.
        /// </summary>
        public void PanDown()
        {
            if (mapControl.EventPlayer.IsAlive)
            {
                mapControl.EventPlayer.Kill();
            }
            mapControl.EventPlayer.ClearEvents();
            EventPan panLeft = new EventPan(mapControl.EventPlayer, new PointReal(0, mapControl.Projection.TileSize.Height * 0.5));
            panLeft.Duration = 500;
            mapControl.EventPlayer.AddEvent(panLeft);
            mapControl.EventPlayer.RunAsync(null, null, delegate(EventAnimate e)
            {
            });
        }
        #endregion
        private void actionPanLeft_ItemClick(object sender, ItemClickEventArgs e)
        {
            PanLeft();
        }
        private void actionPanRight_ItemClick(object sender, ItemClickEventArgs e)
        {
            PanRight();
        }
        private void actionPanUp_ItemClick(object sender, ItemClickEventArgs e)
        {
            PanUp();
        }
        private void actionPanDown_ItemClick(object sender, ItemClickEventArgs e)
        {
            PanDown();
        }
        /// <summary>
        /// Steps the zoom by one level; the resulting ZoomChanged event updates the spin box.
        /// </summary>
        private void actionZoomIn_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.mapControl.GraphicMaster.TileMap.Zoom += 1;
        }
        private void actionZoomOut_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.mapControl.GraphicMaster.TileMap.Zoom -= 1;
        }
        private void actionRefreshMap_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.mapControl.RepaintAsync();
        }
        private void actionGetAllForms_ItemClick(object sender, ItemClickEventArgs e)
        {
            commander.RunAction("ListAllForms");
        }

        /// <summary>
        /// Repaints every map control registered with the commander, asynchronously when runAsync
        /// is true.
        /// </summary>
        public void RepaintViewports(bool runAsync)
        {
            for (int i = 0; i < commander.MapControls.Count; ++i)
            {
                commander.MapControls[i].MapControl.Repaint(runAsync);
            }
        }
        /// <summary>
        /// Shows or hides the sector layer to match the check state and repaints; nothing happens
        /// while LauncherProgram.DataLayer is null or the layer is missing.
        /// </summary>
        private void cmdIdentify_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (LauncherProgram.DataLayer == null) { return; }
            bool bVisible = cmdIdentify.Checked;
            Layer sectorLayer = Gis.Layers[LayerNames.SECT];
            if (sectorLayer == null) { return; }
            sectorLayer.Visible = bVisible;
            mapControl.Repaint(true);
        }
        /// <summary>
        /// Only customer-layer shapes set hover state. The tooltip key comes from GetAddressAt, and
        /// the map is refreshed only when that key is non-empty.
        /// </summary>
        private void commander_ShapeEnter(object sender, ShapeEnterEventArgs e)
        {
            if (string.Compare(e.Layer.Name, LayerNames.SELMGR, true) != 0) { return; }
            hoveredLayer = e.Layer;
            hoveredOid = e.Oid;
            hoveredShapeKey = MergeFieldRegistry.GetAddressAt(e.Layer, e.Oid, true);
            if (!String.IsNullOrEmpty(hoveredShapeKey)) { mapControl.Refresh(); }
        }
        /// <summary>
        /// Clears the key for a shape on any layer, which suppresses the tooltip on the next paint.
        /// </summary>
        private void commander_ShapeLeave(object sender, ShapeEventArgs e)
        {
            hoveredShapeKey = string.Empty;
            mapControl.Refresh();
        }
        /// <summary>
        /// Clears any stale hover, then enables or disables both enter and leave tracking together.
        /// </summary>
        private void cmdTrackShape_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            hoveredShapeKey = string.Empty;
            commander.TrackShapeEnter = cmdTrackShape.Checked;
            commander.TrackShapeLeave = cmdTrackShape.Checked;
            mapControl.Invalidate();
        }
        private void cmdRefreshData_ItemClick(object sender, ItemClickEventArgs e)
        {
            MergeFieldRegistry.RefreshMapData(true);
        }
        /// <summary>
        /// Acts as a toggle: the first click opens the dialog, the next closes it, and FormClosed
        /// resets the field so it can open again.
        /// </summary>
        private void cmdPlaceMarkers_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (formPlaceCustomersOnMap != null)
            {
                formPlaceCustomersOnMap.Close();
            }
            else
            {
                formPlaceCustomersOnMap = new FormPlaceCustomersOnMap();
                formPlaceCustomersOnMap.FormClosed += delegate(object s, FormClosedEventArgs args) { formPlaceCustomersOnMap = null; };
                formPlaceCustomersOnMap.EnterDialog();
            }
        }
        /// <summary>
        /// Same toggle, but the field is reset in FormClosing rather than FormClosed.
        /// </summary>
        private void cmdStreetView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (formStreetView == null)
            {
                formStreetView = new FormStreetView();
                formStreetView.FormClosing += delegate(object s, FormClosingEventArgs args) { formStreetView = null; };
                formStreetView.EnterDialog();
            }
            else
            {
                formStreetView.Close();
            }
        }
        private void cmdReverseGeocoder_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (formReverseGeocoder == null)
            {
                formReverseGeocoder = new FormReverseGeocoder();
                formReverseGeocoder.FormClosing += delegate(object s, FormClosingEventArgs args) { formReverseGeocoder = null; };
                formReverseGeocoder.EnterDialog();
            }
            else
            {
                formReverseGeocoder.Close();
            }
        }
        /// <summary>
        /// Scale is 1 divided by the spin value, with the value floored at 0.1. A value of 2 gives
        /// 0.5; a value of 0 or below gives 10; a value of 1 removes the tile scale. The zoom is
        /// then reassigned to itself so the tile map recalculates with the new scale.
        /// </summary>
        private void cbo1Mile_EditValueChanged(object sender, EventArgs e)
        {
            double scale = 1.0 / Math.Max(0.1, Convert.ToDouble(cbo1Mile.EditValue));
            if (scale == 1.0) MapControl.GraphicMaster.TileMap.TileScale = null;
            else MapControl.GraphicMaster.TileMap.TileScale = new SizeReal(scale, scale);
            MapControl.GraphicMaster.TileMap.Zoom = MapControl.GraphicMaster.TileMap.Zoom;
        }
        private void cmdFindCustomer_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (formFindCustomer != null)
            {
                formFindCustomer.Close();
            }
            else
            {
                formFindCustomer = new FormFindCustomer();
                formFindCustomer.FormClosed += delegate(object s, FormClosedEventArgs args) { formFindCustomer = null; };
                formFindCustomer.EnterDialog();
            }
        }
        /// <summary>
        /// Removes the query filter from the customers layer and repaints the focused map control.
        /// </summary>
        private void cmdClearQuery_ItemClick(object sender, ItemClickEventArgs e)
        {
            Layer layer = gis.Layers.LayerByName(LayerNames.SELMGR);
            if (layer == null) { return; }
            layer.FilteredOids.Clear();
            commander.FocusedMapControl.RepaintAsync();
        }
        /// <summary>
        /// Adds the returned Oids to the layer's existing filter, so successive queries build on
        /// each other until Clear query runs; a null or empty result changes nothing.
        /// </summary>
        private void cmdMapExecuteQuery_ItemClick(object sender, ItemClickEventArgs e)
        {
            using (FormFilterByExpression form = new FormFilterByExpression())
            {
                List<int> oids = form.EnterDialog();
                if (oids == null || oids.Count == 0) { return; }
                Layer layer = gis.Layers.LayerByName(LayerNames.SELMGR);
                if (layer == null) { return; }
                layer.FilteredOids.AddRange(oids);
                commander.FocusedMapControl.RepaintAsync();
            }
        }
        private void cmdQueryTool_ItemClick(object sender, ItemClickEventArgs e)
        {
            MapQueries.Open();
        }
        /// <summary>
        /// Reads the layer through LauncherProgram.MapWindow, which is this form while EnterDialog
        /// runs. With no filter it only shows a message. Otherwise it converts one field of each
        /// filtered shape item to an int, replaces the main window's Oid list with the results,
        /// shows the filtered customers and closes the map.
        /// </summary>
        private void cmdUseFilteredCustomers_ItemClick(object sender, ItemClickEventArgs e)
        {
            Layer layer = LauncherProgram.MapWindow.Gis.Layers[LayerNames.SELMGR];
            if (layer == null) { return; }
            if (layer.FilteredOids.Count == 0)
            {
                DialogResult result = XtraMessageBox.Show(StringResources.ReadString(27662));
            }
            else
            {
                ShapeItems items = layer.GetShapeItems(layer.FilteredOids);
                LauncherProgram.MainWindow.MapFilteredCustomerOids.Clear();
                foreach (ShapeItem item in items)
                {
                    LauncherProgram.MainWindow.MapFilteredCustomerOids.Add(Convert.ToInt32(item[StringResources.ReadString(21284)]));
                }
                LauncherProgram.MainWindow.ShowFilteredCustomers();
                this.Close();
            }
        }
        /// <summary>
        /// Toggle like the others; the wait cursor covers the time taken to construct the customer
        /// form before EnterMapDialog runs.
        /// </summary>
        private void cmdLocateCustomer_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (formCustomer == null)
            {
                Cursor.Current = Cursors.WaitCursor;
                formCustomer = new Marketing.Forms.FormCustomer();
                formCustomer.FormClosed += delegate(object s, FormClosedEventArgs args) { formCustomer = null; };
                formCustomer.EnterMapDialog();
            }
            else
            {
                formCustomer.Close();
            }
        }
        /// <summary>
        /// Toggle; the dialog is opened with a null first argument and an empty string.
        /// </summary>
        private void cmdMapLocateAddress_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (formFindAddress == null)
            {
                formFindAddress = new FormFindAddress();
                formFindAddress.FormClosed += delegate(object s, FormClosedEventArgs args) { formFindAddress = null; };
                formFindAddress.EnterDialog(null, string.Empty);
            }
            else
            {
                formFindAddress.Close();
            }
        }
        private void cmdEditSectors_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (formAddSector == null)
            {
                formAddSector = new FormAddSector();
                formAddSector.FormClosed += delegate(object s, FormClosedEventArgs args) { formAddSector = null; };
                formAddSector.EnterDialog();
            }
            else
            {
                formAddSector.Close();
            }
        }
        #endregion
    }
}
