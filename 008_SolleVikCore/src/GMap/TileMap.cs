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
                _Zoom = z;
                if (ZoomChanged != null) ZoomChanged(this, EventArgs.Empty);
            }
        }

        public int MinZoom { get { return _MinZoom; } set { _MinZoom = value; } }

        public int MaxZoom { get { return _MaxZoom; } set { _MaxZoom = value; } }

        public event EventHandler ZoomChanged;
    }
}
