/*
 * Opening a map runs the storage's Open with the caller's and the map's progress handlers
 * combined. It then copies the storage's header into the bounds, coordinate system, units and
 * current layer, and raises the current-layer event. Saving goes the other way: it writes these
 * values back into the stored header, then saves each layer, then the map storage. Closing clears
 * every registered view's selection before it drops the layers. StartProgress stores the range
 * that UpdateProgress and EndProgress report, and the two distance methods convert units through
 * their length in metres.
 */
using System;
using System.Collections.Generic;
using SolleVik.Core.Expressions;

namespace SolleVik.Core
{
    /// <summary>
    /// A map: its layers, the views (graphic masters) that show it, and the map storage that
    /// opens and saves it. The entry class of the library.
    /// </summary>
    public partial class Gis
    {
        /// <summary>
        /// Created in the constructor with this map as owner, and readonly, so the same Layers
        /// object lives as long as the map.
        /// </summary>
        private readonly Layers _Layers;
        /// <summary>
        /// Each GraphicMaster built with this map adds itself here. Close and RepaintGraphicMasters
        /// walk this list.
        /// </summary>
        private readonly List<GraphicMaster> _GraphicMasters = new List<GraphicMaster>();
        private IMapStorage _Storage;
        private string _FileName = string.Empty;
        private string _Name = string.Empty;
        private bool _IsOpened;
        /// <summary>
        /// Stored by StartProgress so that later UpdateProgress and EndProgress events carry the
        /// same range without the caller passing it again.
        /// </summary>
        private int _ProgressMin, _ProgressMax;

        public Gis()
        {
            _Layers = new Layers(this);
            // Runs after the layers exist; the map starts Cartesian in metres with the default
            // extent until Open takes values from a header.
            SetDefaults();
        }

        #region Properties

        public Layers Layers { get { return _Layers; } }

        public List<GraphicMaster> GraphicMasters { get { return _GraphicMasters; } }

        /// <summary>The storage that opens and saves the map; setting it points it at this map.</summary>
        public IMapStorage Storage
        {
            get { return _Storage; }
            set
            {
                _Storage = value;
                // Setting null only drops the reference and leaves the old storage's Gis as it
                // was.
                if (_Storage != null) _Storage.Gis = this;
            }
        }

        public string FileName { get { return _FileName; } set { _FileName = value ?? string.Empty; } }

        public string Name { get { return _Name; } set { _Name = value ?? string.Empty; } }

        public bool IsOpened { get { return _IsOpened; } set { _IsOpened = value; } }

        public bool ReadOnly { get; set; }

        public CoordSystem CoordSystem { get; set; }

        public CoordUnits CoordUnits { get; set; }

        public string CurrentLayerName { get; set; }

        /// <summary>The map extent.</summary>
        public RectReal Bounds { get; set; }

        /// <summary>Shapes drawn between two refreshes of a view while painting (0: no refresh).</summary>
        public int RefreshFrequency { get; set; }

        /// <summary>
        /// Looked up by name on each call, so it follows CurrentLayerName as Open and
        /// OnCurrentLayerChanged change it.
        /// </summary>
        public Layer CurrentLayer { get { return _Layers[CurrentLayerName]; } }

        #endregion

        #region Events

        public event EventHandler Opening;
        public event LayerNameEventHandler CurrentLayerChanged;
        public event ProgressEventHandler Progress;
        public event EventHandler<UdfSolveEventArgs> UdfSolve;
        public event EventHandler<UdfCheckEventArgs> UdfCheck;
        public event EventHandler<ShapeEventArgs> ShapeTransformed;
        public event ConvertPointEventHandler RevertPoint;

        public void OnOpening()
        {
            if (Opening != null) Opening(this, EventArgs.Empty);
        }

        public void OnCurrentLayerChanged(string layerName)
        {
            // The name is stored before the event is raised, so handlers that read CurrentLayer
            // already see the new layer.
            CurrentLayerName = layerName;
            if (CurrentLayerChanged != null) CurrentLayerChanged(this, new LayerNameEventArgs(layerName));
        }

        public void OnShapeTransformed(Layer layer, int oid)
        {
            if (ShapeTransformed != null) ShapeTransformed(this, new ShapeEventArgs(layer, oid));
        }

        /// <summary>
        /// Asks the host for the value of a user function; the result stays as given when no
        /// handler answers.
        /// </summary>
        public void OnUdfSolve(string identifier, ParameterCollection parameters, Layer layer, int oid, ref string result, ExpressionSolver solver)
        {
            // With no handler, result keeps the value the caller passed in.
            if (UdfSolve == null) return;
            UdfSolveEventArgs e = new UdfSolveEventArgs(identifier, parameters, layer, oid, result, solver);
            UdfSolve(this, e);
            // Whatever a handler left in Value goes back to the caller through the ref parameter.
            result = e.Value;
        }

        /// <summary>Asks the host whether it knows a user function (Accept) and its type.</summary>
        public void OnUdfCheck(UdfCheckEventArgs e)
        {
            if (UdfCheck != null) UdfCheck(this, e);
        }

        /// <summary>Lets the host turn a typed point into map coordinates.</summary>
        public void OnRevertPoint(ref PointReal point)
        {
            if (RevertPoint == null) return;
            ConvertPointEventArgs e = new ConvertPointEventArgs(point);
            RevertPoint(this, e);
            // The point may come back changed by a handler; with no handler it stays untouched.
            point = e.Point;
        }

        public void StartProgress(string message, int min, int max)
        {
            _ProgressMin = min;
            _ProgressMax = max;
            // The first report sits at position min; EndProgress later reports position max, so a
            // bar runs from empty to full.
            if (Progress != null) Progress(this, new ProgressEventArgs(ProgressStage.Initialize, message, min, max, min));
        }

        public void UpdateProgress(int position)
        {
            if (Progress != null) Progress(this, new ProgressEventArgs(ProgressStage.Processing, string.Empty, _ProgressMin, _ProgressMax, position));
        }

        public void EndProgress()
        {
            if (Progress != null) Progress(this, new ProgressEventArgs(ProgressStage.Finish, string.Empty, _ProgressMin, _ProgressMax, _ProgressMax));
        }

        #endregion

        #region Map

        public void SetDefaults()
        {
            CoordSystem = CoordSystem.Cartesian;
            CoordUnits = CoordUnits.m;
            CurrentLayerName = string.Empty;
            Bounds = Globals.DEFAULT_EXTENSION;
            RefreshFrequency = 0;
        }

        /// <summary>Opens the map file through the storage (reporting to progress and Progress) and takes its header.</summary>
        public void Open(ProgressEventHandler progress = null)
        {
            if (_Storage == null) return;
            // Adding the delegates passes the storage both the caller's handler and the current
            // Progress subscribers; when one is null the other is passed alone.
            _Storage.Open(progress + Progress);
            IMapHeader header = _Storage.LoadMapHeader() as IMapHeader;
            // When the storage has no IMapHeader, bounds, units and current layer keep their
            // present values.
            if (header != null)
            {
                Bounds = new RectReal(header.Xmin, header.Ymin, header.Xmax, header.Ymax);
                CoordSystem = header.CoordSystem;
                CoordUnits = header.CoordUnits;
                CurrentLayerName = header.CurrentLayerName;
            }
            // The map counts as opened even without a header, and listeners then learn the current
            // layer name through the event.
            _IsOpened = true;
            OnCurrentLayerChanged(CurrentLayerName);
        }

        /// <summary>Writes the header and the layers through the storage.</summary>
        public void Save()
        {
            if (_Storage == null || ReadOnly) return;
            // The stored header is read again and changed in place, so any fields the map does not
            // hold keep their stored values.
            IMapHeader header = _Storage.LoadMapHeader() as IMapHeader;
            if (header != null)
            {
                header.Xmin = Bounds.Xmin;
                header.Ymin = Bounds.Ymin;
                header.Xmax = Bounds.Xmax;
                header.Ymax = Bounds.Ymax;
                header.CoordSystem = CoordSystem;
                header.CoordUnits = CoordUnits;
                header.CurrentLayerName = CurrentLayerName;
                _Storage.SaveMapHeader(header);
            }
            // Each layer saves first, then its own storage; the map storage saves last, after the
            // header and all layers.
            foreach (Layer layer in _Layers)
            {
                layer.Save();
                if (layer.Storage != null) layer.Storage.Save();
            }
            _Storage.Save();
        }

        /// <summary>Drops the layers and marks the map closed.</summary>
        public void Close()
        {
            // Selections are emptied first so that no view keeps oids of layers that are about to
            // be removed.
            foreach (GraphicMaster gm in _GraphicMasters)
                gm.Selection.Clear();
            _Layers.Clear();
            _IsOpened = false;
        }

        public void RepaintGraphicMasters()
        {
            foreach (GraphicMaster gm in _GraphicMasters)
                gm.Repaint();
        }

        #endregion

        #region Units

        /// <summary>Metres per unit (degrees: along the equator).</summary>
        private static double Meters(CoordUnits units)
        {
            // Metres and any unit not listed fall to the default factor of 1.
            switch (units)
            {
                case CoordUnits.km: return 1000;
                case CoordUnits.dm: return 0.1;
                case CoordUnits.cm: return 0.01;
                case CoordUnits.mm: return 0.001;
                case CoordUnits.kmi: return 1852;
                case CoordUnits.inch: return 0.0254;
                case CoordUnits.ft: return 0.3048;
                case CoordUnits.yd: return 0.9144;
                case CoordUnits.mi: return 1609.344;
                case CoordUnits.fath: return 1.8288;
                case CoordUnits.ch: return 20.1168;
                case CoordUnits.link: return 0.201168;
                // The US survey units come from one metre being exactly 39.37 US inches, so us_ft
                // is 1200/3937, about 0.3048006 m.
                case CoordUnits.us_in: return 1.0 / 39.37;
                case CoordUnits.us_ft: return 1200.0 / 3937;
                case CoordUnits.us_yd: return 3600.0 / 3937;
                case CoordUnits.us_ch: return 79200.0 / 3937;
                case CoordUnits.us_mi: return 6336000.0 / 3937;
                case CoordUnits.ind_yd: return 0.91439523;
                case CoordUnits.ind_ft: return 0.30479841;
                case CoordUnits.ind_ch: return 20.11669506;
                // One degree of arc along the equator of a sphere with radius 6378137 m, about
                // 111319.49 m.
                case CoordUnits.degrees: return Math.PI * 6378137 / 180;
                default: return 1;
            }
        }

        /// <summary>A distance in the map's units given in other units.</summary>
        public double DistanceFromMapUnits(double distance, CoordUnits units)
        {
            // Example: for a map in km, DistanceFromMapUnits(2, CoordUnits.m) gives 2 * 1000 / 1 =
            // 2000, that is, 2 map units expressed in metres.
            return distance * Meters(CoordUnits) / Meters(units);
        }

        /// <summary>A distance in other units given in the map's units.</summary>
        public double DistanceToMapUnits(double distance, CoordUnits units)
        {
            // Example: for a map in km, DistanceToMapUnits(500, CoordUnits.m) gives 500 * 1 / 1000
            // = 0.5 map units.
            return distance * Meters(units) / Meters(CoordUnits);
        }

        #endregion
    }
}
