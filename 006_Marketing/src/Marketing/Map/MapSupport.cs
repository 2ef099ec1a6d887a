using DevExpress.Xpo;

namespace Marketing.Map
{
    /// <summary>The names of the map's two layers: the customers' markers (FormCustomer searches
    /// it as "Ventas") and the sectors.</summary>
    internal static class LayerNames
    {
        internal const string SELMGR = "Ventas";
        internal const string SECT = "Sectores";
    }

    /// <summary>The map project open in the map window; cleared when the window closes.</summary>
    internal static class MapSession
    {
        internal static string GisFile { get; set; }
    }

    /// <summary>A map tile kept in the tile cache database (xpotiles.sqlite): the tile's image
    /// bytes under its map type, zoom and position.</summary>
    public class XpoTiles : XPObject
    {
        public XpoTiles(Session session) : base(session) { }

        public int Type { get { return type; } set { SetPropertyValue("Type", ref type, value); } }
        public int Zoom { get { return zoom; } set { SetPropertyValue("Zoom", ref zoom, value); } }
        public int X { get { return x; } set { SetPropertyValue("X", ref x, value); } }
        public int Y { get { return y; } set { SetPropertyValue("Y", ref y, value); } }
        public byte[] Tile { get { return tile; } set { SetPropertyValue("Tile", ref tile, value); } }

        int type, zoom, x, y;
        byte[] tile;
    }
}

namespace Marketing.Map
{
    /// <summary>The map's tile store beyond the memory cache: XpoTiles rows of xpotiles.sqlite,
    /// one per map type, zoom and position (TileMap reads a tile here before asking the tile
    /// server, and keeps each fetched tile here).</summary>
    public class XPOImageCache : SolleVik.Core.GMap.Internals.IImageCache
    {
        readonly UnitOfWork uow;
        public XPOImageCache(UnitOfWork uow) { this.uow = uow; }

        XpoTiles Find(SolleVik.Core.GMap.Internals.RawTile tile)
        {
            return uow.FindObject<XpoTiles>(DevExpress.Data.Filtering.CriteriaOperator.Parse("Type == ? And Zoom == ? And X == ? And Y == ?", (int)tile.Type, tile.Zoom, tile.X, tile.Y));
        }

        public byte[] GetTile(SolleVik.Core.GMap.Internals.RawTile tile)
        {
            XpoTiles row = Find(tile);
            return row == null ? null : row.Tile;
        }

        public void PutTile(SolleVik.Core.GMap.Internals.RawTile tile, byte[] data)
        {
            XpoTiles row = Find(tile) ?? new XpoTiles(uow) { Type = (int)tile.Type, Zoom = tile.Zoom, X = tile.X, Y = tile.Y };
            row.Tile = data;
            uow.CommitChanges();
        }
    }
}
