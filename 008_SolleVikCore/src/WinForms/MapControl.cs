using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using SolleVik.Core;
using SolleVik.Core.GMap;
using SolleVik.Core.GMap.Internals;
using SolleVik.Core.GMap.ObjectModel;
using SolleVik.Core.GMap.Projections;
using SolleVik.WinForms.Animate;
using SolleVik.WinForms.Mapping;

namespace SolleVik.WinForms
{
    /// <summary>
    /// A window showing a map: it paints the layers of its Gis through its GraphicMaster, then
    /// the overlays' markers and the scale bar, and repaints when the GraphicMaster asks.
    /// </summary>
    public class MapControl : UserControl
    {
        private Gis _Gis;
        private GraphicMaster _GraphicMaster;
        private readonly List<GMapOverlay> _Overlays = new List<GMapOverlay>();
        private readonly ScaleBar _ScaleBar = new ScaleBar();
        private readonly EventPlayer _EventPlayer;
        private SmoothingMode _SmoothingMode = SmoothingMode.Default;
        private int _RepaintVersion;

        public MapControl()
        {
            DoubleBuffered = true;
            _EventPlayer = new EventPlayer(this);
            Gis = new Gis();
        }

        /// <summary>The map shown; setting it gives the control a new view of that map.</summary>
        public Gis Gis
        {
            get { return _Gis; }
            set
            {
                if (value == null || value == _Gis) return;
                MapType type = _GraphicMaster != null ? _GraphicMaster.MapType : MapType.Default;
                bool preserve = _GraphicMaster == null || _GraphicMaster.Grapher.PreserveAspectRatio;
                if (_GraphicMaster != null)
                {
                    _GraphicMaster.RepaintNeeded -= OnRepaintNeeded;
                    _Gis.GraphicMasters.Remove(_GraphicMaster);
                }
                _Gis = value;
                _GraphicMaster = new GraphicMaster(value, new Grapher(96, 96));
                _GraphicMaster.Grapher.PreserveAspectRatio = preserve;
                _GraphicMaster.RepaintNeeded += OnRepaintNeeded;
                if (type != MapType.Default) _GraphicMaster.MapType = type;
                SetView();
                _GraphicMaster.TileMap.ZoomChanged += OnTileViewChanged;
                _GraphicMaster.TileMap.PositionChanged += OnTileViewChanged;
                _GraphicMaster.TileMap.TileLoaded += delegate { RepaintAsync(); };
            }
        }

        [Browsable(false)]
        public GraphicMaster GraphicMaster { get { return _GraphicMaster; } }

        [Browsable(false)]
        public Grapher Grapher { get { return _GraphicMaster.Grapher; } }

        [Browsable(false)]
        public TileMap TileMap { get { return _GraphicMaster.TileMap; } }

        /// <summary>The projection of the tile source (Mercator until a source sets another).</summary>
        [Browsable(false)]
        public BaseProjection Projection
        {
            get { return Grapher.Projection ?? (Grapher.Projection = new MercatorProjection()); }
        }

        /// <summary>The tile source; changing it raises MapTypeChanged.</summary>
        public MapType GMapType
        {
            get { return _GraphicMaster.MapType; }
            set
            {
                if (value == _GraphicMaster.MapType) return;
                _GraphicMaster.MapType = value;
                if (MapTypeChanged != null) MapTypeChanged(value);
                Repaint(false);
            }
        }

        [Browsable(false)]
        public List<GMapOverlay> Overlays { get { return _Overlays; } }

        [Browsable(false)]
        public ScaleBar ScaleBar { get { return _ScaleBar; } }

        [Browsable(false)]
        public EventPlayer EventPlayer { get { return _EventPlayer; } }

        public SmoothingMode SmoothingMode
        {
            get { return _SmoothingMode; }
            set { _SmoothingMode = value; Invalidate(); }
        }

        /// <summary>The map area the control shows (on a tile map, the lat/lng area of the tile view).</summary>
        [Browsable(false)]
        public RectReal CurrentViewArea
        {
            get { return GMapType != MapType.Default ? Grapher.RectToReal(ClientRectangle) : Grapher.CurrentParams.VisualWindow; }
        }

        public event MapTypeChanged MapTypeChanged;

        /// <summary>Raised for each visible marker that has a tooltip text, after the markers are drawn.</summary>
        public event DrawTooltipsEventHandler DrawTooltips;

        private void SetView()
        {
            if (ClientSize.Width <= 0 || ClientSize.Height <= 0) return;
            RectReal area = Grapher.CurrentParams.VisualWindow;
            Grapher.SetViewPort(ClientSize);
            Grapher.SetWindow(area.IsEmpty || area.IsInvalid ? _Gis.Bounds : area);
            SetTileView();
        }

        /// <summary>The tile view: the global pixels of TileMap's zoom around its position (scaled by TileScale).</summary>
        private void SetTileView()
        {
            PointReal c = TileMap.CurrentPositionGPixel;
            SizeReal scale = TileMap.TileScale ?? new SizeReal(1, 1);
            double w = ClientSize.Width / 2.0 / scale.Width, h = ClientSize.Height / 2.0 / scale.Height;
            Grapher.TileZoom = TileMap.Zoom;
            Grapher.TileWindow(c.X - w, c.X + w, c.Y - h, c.Y + h);
        }

        private void OnTileViewChanged(object sender, EventArgs e)
        {
            SetTileView();
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            SetView();
            Invalidate();
        }

        private void OnRepaintNeeded(object sender, RepaintEventArgs e)
        {
            if (e.Area.HasValue && !e.Area.Value.IsInvalid)
            {
                Rectangle r = Globals.ReorderRect(Grapher.RealToRect(e.Area.Value));
                r.Inflate(2, 2);
                Invalidate(r);
            }
            else Invalidate();
        }

        /// <summary>Paints the map, the markers, the tooltips and the scale bar onto a Graphics.</summary>
        public void PaintTo(Graphics graphics)
        {
            graphics.SmoothingMode = _SmoothingMode;
            graphics.Clear(BackColor);
            if (GMapType != MapType.Default && GMapType != MapType.NoTile) PaintTiles(graphics);
            _GraphicMaster.PaintShapes(_Gis, Grapher, graphics, CurrentViewArea, _GraphicMaster.Selection, true, true);
            foreach (GMapOverlay overlay in _Overlays)
            {
                overlay.Render(graphics, Grapher);
                if (DrawTooltips == null || !overlay.IsVisibile) continue;
                foreach (GMapMarker marker in overlay.Markers)
                    if (marker.IsVisible && !string.IsNullOrEmpty(marker.ToolTipText))
                        DrawTooltips(this, new DrawToolTipsEventArgs(overlay, marker, Grapher, graphics, CurrentViewArea, SolleVik.Core.DrawMode.Normal));
            }
            if (_ScaleBar.Visible) _ScaleBar.PaintTo(Grapher, graphics, _Gis);
        }

        /// <summary>
        /// Draws the tile layer: each tile of the tile source that the grapher's tile window
        /// covers at the tile zoom, once TileMap has loaded it (the Gis setter repaints on each tile loaded).
        /// </summary>
        private void PaintTiles(Graphics graphics)
        {
            TileMap map = TileMap;
            RectReal view = Grapher.TileParams.VisualWindow;
            int zoom = Grapher.TileZoom;
            Size size = Projection.TileSize, min = Projection.GetTileMatrixMinXY(zoom), max = Projection.GetTileMatrixMaxXY(zoom);
            for (int x = Math.Max(min.Width, (int)Math.Floor(view.Emin.X / size.Width)); x <= Math.Min(max.Width, (int)Math.Floor(view.Emax.X / size.Width)); x++)
                for (int y = Math.Max(min.Height, (int)Math.Floor(view.Emin.Y / size.Height)); y <= Math.Min(max.Height, (int)Math.Floor(view.Emax.Y / size.Height)); y++)
                {
                    Rectangle r = Grapher.TileRealToRect(new RectReal(x * size.Width, y * size.Height, (x + 1) * size.Width, (y + 1) * size.Height));
                    Image image = map.GetTileImage(new RawTile(GMapType, x, y, zoom));
                    if (image != null) graphics.DrawImage(image, r);
                    if (map.ShowTileGridLines) graphics.DrawRectangle(Pens.Gray, r);
                }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            PaintTo(e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>Paints again now, or (runAsync) when the window next paints.</summary>
        public void Repaint(bool runAsync)
        {
            if (runAsync) Invalidate();
            else Refresh();
        }

        public void Repaint()
        {
            Repaint(false);
        }

        /// <summary>Asks for a repaint from another thread's point of view: queued on the window.</summary>
        public void RepaintAsync()
        {
            int version = Interlocked.Increment(ref _RepaintVersion);
            if (!IsHandleCreated) return;
            BeginInvoke((MethodInvoker)delegate
            {
                if (version == _RepaintVersion) Invalidate();
            });
        }

        /// <summary>Drops a queued RepaintAsync that has not run yet.</summary>
        public void RepaintAsyncCancel()
        {
            Interlocked.Increment(ref _RepaintVersion);
        }

        /// <summary>
        /// Shows all the visible markers of the overlay with that id (all overlays for null);
        /// false when there is no marker.
        /// </summary>
        public bool ZoomAndCenterMarkers(string overlayId)
        {
            List<PointReal> points = new List<PointReal>();
            foreach (GMapOverlay overlay in _Overlays)
            {
                if (overlayId != null && overlay.Id != overlayId) continue;
                foreach (GMapMarker marker in overlay.Markers)
                    if (marker.IsVisible) points.Add(marker.Position);
            }
            if (points.Count == 0) return false;
            _GraphicMaster.ZoomWindow(CoordinateMapper.FitArea(points));
            return true;
        }

        /// <summary>The mouse event in map coordinates.</summary>
        public MouseEventArgs2D ToMap(MouseEventArgs e)
        {
            PointReal p = CoordinateMapper.ToMap(Grapher, e.Location);
            return new MouseEventArgs2D(e.Button, e.Clicks, e.Delta, e.X, e.Y, p.X, p.Y);
        }
    }

    /// <summary>A map control registered with a commander.</summary>
    public class MapControlItem
    {
        public MapControlItem(MapControl mapControl)
        {
            MapControl = mapControl;
        }

        public MapControl MapControl { get; private set; }
    }

    /// <summary>The map controls a commander drives.</summary>
    public class MapControls : List<MapControlItem>
    {
        /// <summary>Told of each map control added (the commander hooks its events).</summary>
        internal Action<MapControl> Added;

        public void Add(MapControl mapControl)
        {
            Add(new MapControlItem(mapControl));
            if (Added != null) Added(mapControl);
        }
    }

    public delegate void MouseEventHandler2D(object sender, MouseEventArgs2D e);

    /// <summary>What an action draws at the mouse while it runs.</summary>
    public enum MouseDrawElements { None, CursorPreview, Crosshair }
}
