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
