/*
 * Maps latitude/longitude to pixels and back on an equirectangular grid, using one scale for both
 * axes: 360 degrees over the pixel width that GetTileMatrixSizePixel gives for the zoom. Tiles are
 * 512 px square, in a grid twice as wide as it is tall and indexed from (0,0).
 */
using System;
using System.Drawing;

namespace SolleVik.Core.GMap.Projections
{
    public class PlateCarreeProjection : BaseProjection
    {
        public override Size TileSize
        {
            get
            {
                return tileSize;
            }
        }
        readonly Size tileSize = new Size(512, 512);
        const double MinLatitude = -85.05112878;
        const double MaxLatitude = 85.05112878;
        const double MinLongitude = -180;
        const double MaxLongitude = 180;

        public override double Axis
        {
            get
            {
                // WGS 84 semi-major axis in metres.
                return 6378137;
            }
        }

        public override double Flattening
        {
            get
            {
                return 1.0 / 298.257223563;
            }
        }

        public override PointReal FromLatLngToPixel(double lat, double lng, int zoom)
        {
            PointReal ret = PointReal.Empty;
            Size tileMatrixSizePx = GetTileMatrixSizePixel(zoom);

            double mapSizeX = tileMatrixSizePx.Width;
            // With a 1024 px width, resolution is 0.3515625, so lat 0, lng 0 gives X 512, Y 256; Y
            // counts down from latitude 90.
            double resolution = 360.0 / mapSizeX;
                
            ret.Y = (90 - lat) / resolution;
            ret.X = (lng + 180.0) / resolution;
            return ret;
        }

        public override PointReal FromPixelToLatLng(double x, double y, int zoom)
        {
            PointReal ret = PointReal.Empty;
            Size tileMatrixSizePx = GetTileMatrixSizePixel(zoom);

            double mapSizeX = tileMatrixSizePx.Width;
            double resolution = 360.0 / mapSizeX;
            // Inverse of FromLatLngToPixel; pixels outside the grid are not clamped.
            ret.Lat = (90 - y * resolution);
            ret.Lng = (x * resolution - 180);
            return ret;
        }

        private double Clip(double n, double minValue, double maxValue)
        {
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        public override Size GetTileMatrixMaxXY(int zoom)
        {
            int n = (int)Math.Pow(2, zoom);
            // At zoom 2, n is 4 and the maximum index is (7, 3), giving an 8 by 4 tile grid.
            return new Size(2 * n - 1, n - 1);
        }

        public override Size GetTileMatrixMinXY(int zoom)
        {
            return new Size(0, 0);
        }
    }
}
