using System;

namespace SolleVik.Core.GMap
{
    /// <summary>
    /// The tile state of a view: the tile source, the zoom level and its limits.
    /// </summary>
    public class TileMap
    {
        private int _Zoom;
        private int _MinZoom = 1;
        private int _MaxZoom = 17;
        private PointReal _CurrentPositionGPixel;

        public MapType MapType { get; set; }

        /// <summary>The zoom level, kept within MinZoom..MaxZoom; the view keeps its centre.</summary>
        public int Zoom
        {
            get { return _Zoom; }
            set
            {
                int z = Math.Max(_MinZoom, Math.Min(_MaxZoom, value));
                if (z == _Zoom) return;
                double f = Math.Pow(2, z - _Zoom);
                _Zoom = z;
                CurrentPositionGPixel = new PointReal(_CurrentPositionGPixel.X * f, _CurrentPositionGPixel.Y * f);
                if (ZoomChanged != null) ZoomChanged(this, EventArgs.Empty);
            }
        }

        public int MinZoom { get { return _MinZoom; } set { _MinZoom = value; } }

        public int MaxZoom { get { return _MaxZoom; } set { _MaxZoom = value; } }

        /// <summary>Scale applied to the tiles when drawn (null: none).</summary>
        public SizeReal? TileScale { get; set; }

        /// <summary>The global pixel (at the current zoom) at the centre of the view.</summary>
        public PointReal CurrentPositionGPixel
        {
            get { return _CurrentPositionGPixel; }
            set { _CurrentPositionGPixel = value; if (ViewChanged != null) ViewChanged(this, EventArgs.Empty); }
        }

        /// <summary>True while the user drags the map.</summary>
        public bool IsDragging { get; set; }

        public bool ShowTileGridLines { get; set; }

        public event EventHandler ZoomChanged;
        /// <summary>Raised when the zoom or the position changes (the view moves).</summary>
        public event EventHandler ViewChanged;
        public event EventHandler TileLoadStart;
        public event TileLoadComplete TileLoadComplete;

        /// <summary>
        /// Drops the cached tiles and loads the view again: raises TileLoadStart, then
        /// TileLoadComplete with the time taken.
        /// </summary>
        public void ReloadMap()
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            if (TileLoadStart != null) TileLoadStart(this, EventArgs.Empty);
            Cache.Clear();
            if (TileLoadComplete != null) TileLoadComplete(this, new TileLoadCompleteEventArgs(watch.ElapsedMilliseconds));
        }

        /// <summary>The tiles kept in memory.</summary>
        public SolleVik.Core.GMap.Internals.KiberTileCache Cache { get; } = new SolleVik.Core.GMap.Internals.KiberTileCache();
    }
}
