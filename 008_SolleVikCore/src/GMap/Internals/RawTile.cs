namespace SolleVik.Core.GMap.Internals
{
    /// <summary>
    /// Key of a tile in the cache: its map type, position and zoom.
    /// </summary>
    public struct RawTile
    {
        public MapType Type;
        public int X;
        public int Y;
        public int Zoom;

        public RawTile(MapType type, int x, int y, int zoom)
        {
            Type = type;
            X = x;
            Y = y;
            Zoom = zoom;
        }

        public override string ToString()
        {
            return Type + " at zoom " + Zoom + ": " + X + ", " + Y;
        }
    }
}
