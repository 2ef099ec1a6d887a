/*
 * Plain value struct that IJpeg2000Reader.GetInfo returns: size, components, file type, tile
 * counts and precision.
 */
namespace SolleVik.Core
{
    public struct Jpeg2000Info
    {
        public int Width;
        public int Height;
        public int Components;
        public int FileType;
        public int HorizontalTiles;
        public int VerticalTiles;
        public int Precision;
    }
}
