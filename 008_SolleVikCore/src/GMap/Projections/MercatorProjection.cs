/*
 * Mercator tile projection on 256×256-pixel tiles, reporting the WGS84 axis and flattening.
 * FromLatLngToPixel turns degrees into fractions of the world, 0 to 1 on each axis. It then scales
 * them by the pixel size of the whole tile matrix for a zoom, taken from GetTileMatrixSizePixel.
 * FromPixelToLatLng runs the same steps backwards. At zoom z the tile indices run from 0 to 2^z−1
 * on each axis.
 */
using System;
using System.Drawing;

namespace SolleVik.Core.GMap.Projections
{
    public class MercatorProjection : BaseProjection
    {
        private const double MinLatitude  = -85.05112878;
        private const double MaxLatitude  =  85.05112878;
        private const double MinLongitude =   -177;
        private const double MaxLongitude =    177;

        private Size _TileSize = new Size(256, 256);

        public override Size TileSize
        {
            get
            {
                return _TileSize;
            }
        }

        public override double Axis
        {
            get
            {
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
            PointReal pt = PointReal.Empty;
            // Longitude -180 maps to 0, 0 maps to 0.5, and 180 maps to 1.
            double x = (lng + 180) / 360;
            double sinLatitude = Math.Sin(lat * Math.PI / 180);
            // y is 0 at the north edge, 0.5 at the equator and 1 at the south edge. E.g. lat 0:
            // sin is 0, log(1) is 0, so y is 0.5. At lat 90 the division by zero sends y to
            // negative infinity.
            double y = 0.5 - Math.Log((1 + sinLatitude) / (1 - sinLatitude)) / (4 * Math.PI);
            Size TileMatrixSizePixel = GetTileMatrixSizePixel(zoom);
            double mapSizeX = TileMatrixSizePixel.Width;
            double mapSizeY = TileMatrixSizePixel.Height;
            pt.X = x * mapSizeX;
            pt.Y = y * mapSizeY;
            return pt;
        }

        public override PointReal FromPixelToLatLng(double x, double y, int zoom)
        {
            PointReal pt = PointReal.Empty;
            Size TileMatrixSizePixel = GetTileMatrixSizePixel(zoom);
            double mapSizeX = TileMatrixSizePixel.Width;
            double mapSizeY = TileMatrixSizePixel.Height;
            // Shifting by 0.5 recentres both axes so the map centre is (0, 0), with yy positive to
            // the north.
            double xx = x / mapSizeX - 0.5;
            double yy = 0.5 - y / mapSizeY;
            // Inverse of the y formula above; at the centre yy is 0, atan(1) is π/4, and 90 −
            // 360·(π/4)/π gives 0.
            pt.Lat = 90 - 360 * Math.Atan(Math.Exp(-yy * 2 * Math.PI)) / Math.PI;
            // E.g. x equal to the map width gives xx 0.5, which is longitude 180.
            pt.Lng = 360 * xx;
            return pt;
        }

        private double Clip(double n, double minValue, double maxValue)
        {
            return Math.Min(Math.Max(n, minValue), maxValue);
        }

        public override Size GetTileMatrixMinXY(int zoom)
        {
            return new Size(0, 0);
        }

        public override Size GetTileMatrixMaxXY(int zoom)
        {
            // E.g. zoom 3 gives 8 tiles per axis, so the maximum index is 7.
            int TileMatrixMaxXY = (1 << zoom);
            return new Size(TileMatrixMaxXY - 1, TileMatrixMaxXY - 1);
        }
    }
}
