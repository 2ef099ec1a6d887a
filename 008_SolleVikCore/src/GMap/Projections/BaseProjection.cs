using System;
using System.Drawing;

namespace SolleVik.Core.GMap.Projections
{
    /// <summary>
    /// Maps latitude/longitude to pixels of a tile matrix at a zoom level and back.
    /// </summary>
    public abstract class BaseProjection
    {
        public abstract Size TileSize { get; }
        public abstract double Axis { get; }
        public abstract double Flattening { get; }
        public abstract PointReal FromLatLngToPixel(double lat, double lng, int zoom);
        public abstract PointReal FromPixelToLatLng(double x, double y, int zoom);
        public abstract Size GetTileMatrixMinXY(int zoom);
        public abstract Size GetTileMatrixMaxXY(int zoom);

        /// <summary>A point whose Lat is Y and Lng is X.</summary>
        public PointReal FromLatLngToPixel(PointReal p, int zoom)
        {
            return FromLatLngToPixel(p.Lat, p.Lng, zoom);
        }

        public PointReal FromPixelToLatLng(PointReal p, int zoom)
        {
            return FromPixelToLatLng(p.X, p.Y, zoom);
        }

        /// <summary>Number of tiles across and down at a zoom.</summary>
        public Size GetTileMatrixSizeXY(int zoom)
        {
            Size min = GetTileMatrixMinXY(zoom), max = GetTileMatrixMaxXY(zoom);
            return new Size(max.Width - min.Width + 1, max.Height - min.Height + 1);
        }

        /// <summary>Size in pixels of the whole tile matrix at a zoom.</summary>
        public Size GetTileMatrixSizePixel(int zoom)
        {
            Size s = GetTileMatrixSizeXY(zoom);
            return new Size(s.Width * TileSize.Width, s.Height * TileSize.Height);
        }

        /// <summary>The tile holding a pixel.</summary>
        public Point FromPixelToTileXY(PointReal p)
        {
            return new Point((int)(p.X / TileSize.Width), (int)(p.Y / TileSize.Height));
        }

        /// <summary>The pixel of a tile's upper left corner.</summary>
        public PointReal FromTileXYToPixel(Point p)
        {
            return new PointReal(p.X * TileSize.Width, p.Y * TileSize.Height);
        }
    }
}
