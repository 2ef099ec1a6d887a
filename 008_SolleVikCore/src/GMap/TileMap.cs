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

        public MapType MapType { get; set; }

        /// <summary>The zoom level, kept within MinZoom..MaxZoom.</summary>
        public int Zoom
        {
            get { return _Zoom; }
            set
            {
                int z = Math.Max(_MinZoom, Math.Min(_MaxZoom, value));
                if (z == _Zoom) return;
                // The view keeps its centre: the position is in pixels of the zoom.
                _CurrentPositionGPixel = new PointReal(_CurrentPositionGPixel.X * Math.Pow(2, z - _Zoom), _CurrentPositionGPixel.Y * Math.Pow(2, z - _Zoom));
                _Zoom = z;
                if (ZoomChanged != null) ZoomChanged(this, EventArgs.Empty);
            }
        }

        public int MinZoom { get { return _MinZoom; } set { _MinZoom = value; } }

        public int MaxZoom { get { return _MaxZoom; } set { _MaxZoom = value; } }

        /// <summary>Scale applied to the tiles when drawn (null: none).</summary>
        public SizeReal? TileScale { get; set; }

        private PointReal _CurrentPositionGPixel;

        /// <summary>The global pixel (at the current zoom) at the centre of the view; a new one raises PositionChanged.</summary>
        public PointReal CurrentPositionGPixel
        {
            get { return _CurrentPositionGPixel; }
            set
            {
                if (value == _CurrentPositionGPixel) return;
                _CurrentPositionGPixel = value;
                if (PositionChanged != null) PositionChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler PositionChanged;

        /// <summary>True while the user drags the map.</summary>
        public bool IsDragging { get; set; }

        public bool ShowTileGridLines { get; set; }

        public event EventHandler ZoomChanged;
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
