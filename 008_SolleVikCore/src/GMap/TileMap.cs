using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using SolleVik.Core.GMap.Internals;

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
        /// Drops the tiles held (and the memory cache) and raises TileLoaded, so the window paints
        /// again and loads the view's tiles anew (from the image cache, else from the tile server).
        /// </summary>
        public void ReloadMap()
        {
            lock (_Tiles) { _Tiles.Clear(); Cache.Clear(); }
            if (TileLoaded != null) TileLoaded(this, EventArgs.Empty);
        }

        /// <summary>The tiles kept in memory.</summary>
        public SolleVik.Core.GMap.Internals.KiberTileCache Cache { get; } = new SolleVik.Core.GMap.Internals.KiberTileCache();

        // The decoded tiles of the zoom last asked for (null: the tile could not be had), the
        // tiles waiting for the loader thread, and that thread while it runs.
        private readonly Dictionary<RawTile, Image> _Tiles = new Dictionary<RawTile, Image>();
        private int _TilesZoom;
        private readonly Queue<RawTile> _ToLoad = new Queue<RawTile>();
        private Thread _Loader;

        /// <summary>Raised (on the loader thread) when a tile came in, and by ReloadMap: the view should paint again.</summary>
        public event EventHandler TileLoaded;

        /// <summary>
        /// The tile's image, or null while it loads or when it could not be had. A tile not asked
        /// for yet is queued for the loader thread, which raises TileLoadStart, loads the queue
        /// and raises TileLoadComplete.
        /// </summary>
        public Image GetTileImage(RawTile tile)
        {
            lock (_Tiles)
            {
                Image image;
                if (tile.Zoom != _TilesZoom) { _Tiles.Clear(); _TilesZoom = tile.Zoom; }
                if (_Tiles.TryGetValue(tile, out image) || _ToLoad.Contains(tile)) return image;
                _ToLoad.Enqueue(tile);
                if (_Loader == null) { _Loader = new Thread(LoadTiles) { IsBackground = true }; _Loader.Start(); }
                return null;
            }
        }

        private void LoadTiles()
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            if (TileLoadStart != null) TileLoadStart(this, EventArgs.Empty);
            while (true)
            {
                RawTile tile;
                lock (_Tiles)
                {
                    if (_ToLoad.Count == 0) { _Loader = null; break; }
                    tile = _ToLoad.Peek();
                }
                Image image = LoadTile(tile);
                lock (_Tiles)
                {
                    _ToLoad.Dequeue();
                    if (tile.Zoom == _TilesZoom) _Tiles[tile] = image;
                }
                try { if (image != null && TileLoaded != null) TileLoaded(this, EventArgs.Empty); }
                catch (InvalidOperationException) { }
            }
            try { if (TileLoadComplete != null) TileLoadComplete(this, new TileLoadCompleteEventArgs(watch.ElapsedMilliseconds)); }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// The tile's bytes from the memory cache (when used), else from the image cache, else from
        /// the tile server (GMaps.TileServer), which are then put in the image cache; decoded
        /// through WindowsFormsImageProxy. Null when none has it or it does not decode.
        /// </summary>
        private Image LoadTile(RawTile tile)
        {
            GMaps maps = Singleton<GMaps>.Instance;
            IImageCache store = Singleton<Cache>.Instance.ImageCache;
            try
            {
                byte[] data = null;
                MemoryStream kept;
                lock (_Tiles) if (maps.UseMemoryCache && Cache.TryGetValue(tile, out kept)) data = kept.ToArray();
                if (data == null && store != null) data = store.GetTile(tile);
                if (data == null && !string.IsNullOrEmpty(maps.TileServer))
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format(maps.TileServer, tile.Zoom, tile.X, tile.Y));
                    request.UserAgent = maps.UserAgent;
                    request.Timeout = maps.Timeout;
                    using (WebResponse response = request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (MemoryStream copy = new MemoryStream())
                    {
                        stream.CopyTo(copy);
                        data = copy.ToArray();
                    }
                    if (store != null) store.PutTile(tile, data);
                }
                if (data == null) return null;
                lock (_Tiles) if (maps.UseMemoryCache && !Cache.ContainsKey(tile)) Cache.Add(tile, new MemoryStream(data));
                WindowsFormsImage image = new WindowsFormsImageProxy().FromStream(new MemoryStream(data)) as WindowsFormsImage;
                return image == null ? null : image.Image;
            }
            catch (Exception e) when (e is WebException || e is IOException)
            {
                return null;
            }
        }
    }
}
