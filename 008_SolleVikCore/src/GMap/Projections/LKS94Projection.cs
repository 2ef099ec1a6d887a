using System;
using System.Drawing;

namespace SolleVik.Core.GMap.Projections
{
    /// <summary>
    /// Lithuania's LKS94 grid: transverse Mercator on the GRS80 ellipsoid, central meridian 24 E,
    /// scale 0.9998, false easting 500000 m. Tiles of 256 px cover the grid from the upper left
    /// corner (Origin) at a resolution that halves with each zoom level.
    /// </summary>
    public class LKS94Projection : BaseProjection
    {
        private const double CentralMeridian = 24.0;
        private const double ScaleFactor = 0.9998;
        private const double FalseEasting = 500000;
        private static readonly PointReal Origin = new PointReal(-5122000, 10000100);
        private const double ZoomZeroResolution = 4096;

        private readonly Size _TileSize = new Size(256, 256);

        public override Size TileSize { get { return _TileSize; } }

        public override double Axis { get { return 6378137; } }

        public override double Flattening { get { return 1.0 / 298.257222101; } }

        /// <summary>Metres per pixel at a zoom level.</summary>
        public double Resolution(int zoom)
        {
            return ZoomZeroResolution / Math.Pow(2, zoom);
        }

        public override PointReal FromLatLngToPixel(double lat, double lng, int zoom)
        {
            PointReal xy = ToGrid(lat, lng);
            double r = Resolution(zoom);
            return new PointReal((xy.X - Origin.X) / r, (Origin.Y - xy.Y) / r);
        }

        public override PointReal FromPixelToLatLng(double x, double y, int zoom)
        {
            double r = Resolution(zoom);
            return FromGrid(Origin.X + x * r, Origin.Y - y * r);
        }

        public override Size GetTileMatrixMinXY(int zoom)
        {
            return new Size(0, 0);
        }

        /// <summary>The grid reaches 2^(zoom+2) tiles each way (about 4000 km at zoom 0).</summary>
        public override Size GetTileMatrixMaxXY(int zoom)
        {
            int n = (int)Math.Pow(2, zoom + 2);
            return new Size(n - 1, n - 1);
        }

        private double E2 { get { return Flattening * (2 - Flattening); } }

        /// <summary>Meridian arc length from the equator to latitude phi (radians).</summary>
        private double MeridianArc(double phi)
        {
            double e2 = E2, e4 = e2 * e2, e6 = e4 * e2;
            return Axis * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * phi
                - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * phi)
                + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * phi)
                - (35 * e6 / 3072) * Math.Sin(6 * phi));
        }

        /// <summary>Latitude/longitude (degrees) to grid easting (X) and northing (Y).</summary>
        public PointReal ToGrid(double lat, double lng)
        {
            double phi = lat * Math.PI / 180, dl = (lng - CentralMeridian) * Math.PI / 180;
            double e2 = E2, ep2 = e2 / (1 - e2);
            double sin = Math.Sin(phi), cos = Math.Cos(phi), tan = Math.Tan(phi);
            double n = Axis / Math.Sqrt(1 - e2 * sin * sin);
            double t = tan * tan, c = ep2 * cos * cos, a = dl * cos;
            double x = ScaleFactor * n * (a + (1 - t + c) * Math.Pow(a, 3) / 6
                + (5 - 18 * t + t * t + 72 * c - 58 * ep2) * Math.Pow(a, 5) / 120);
            double y = ScaleFactor * (MeridianArc(phi) + n * tan * (a * a / 2
                + (5 - t + 9 * c + 4 * c * c) * Math.Pow(a, 4) / 24
                + (61 - 58 * t + t * t + 600 * c - 330 * ep2) * Math.Pow(a, 6) / 720));
            return new PointReal(x + FalseEasting, y);
        }

        /// <summary>Grid easting/northing back to latitude (Y) and longitude (X) in degrees.</summary>
        public PointReal FromGrid(double easting, double northing)
        {
            double e2 = E2, ep2 = e2 / (1 - e2);
            double m = northing / ScaleFactor;
            double mu = m / (Axis * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            double phi1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu)
                + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + (151 * Math.Pow(e1, 3) / 96) * Math.Sin(6 * mu)
                + (1097 * Math.Pow(e1, 4) / 512) * Math.Sin(8 * mu);
            double sin = Math.Sin(phi1), cos = Math.Cos(phi1), tan = Math.Tan(phi1);
            double n1 = Axis / Math.Sqrt(1 - e2 * sin * sin);
            double r1 = Axis * (1 - e2) / Math.Pow(1 - e2 * sin * sin, 1.5);
            double t1 = tan * tan, c1 = ep2 * cos * cos;
            double d = (easting - FalseEasting) / (n1 * ScaleFactor);
            double phi = phi1 - (n1 * tan / r1) * (d * d / 2
                - (5 + 3 * t1 + 10 * c1 - 4 * c1 * c1 - 9 * ep2) * Math.Pow(d, 4) / 24
                + (61 + 90 * t1 + 298 * c1 + 45 * t1 * t1 - 252 * ep2 - 3 * c1 * c1) * Math.Pow(d, 6) / 720);
            double lambda = (d - (1 + 2 * t1 + c1) * Math.Pow(d, 3) / 6
                + (5 - 2 * c1 + 28 * t1 - 3 * c1 * c1 + 8 * ep2 + 24 * t1 * t1) * Math.Pow(d, 5) / 120) / cos;
            PointReal p = PointReal.Empty;
            p.Lat = phi * 180 / Math.PI;
            p.Lng = CentralMeridian + lambda * 180 / Math.PI;
            return p;
        }
    }

    /// <summary>
    /// The plate carrée grid of the Turkish map source: the same degrees-to-pixels mapping and
    /// tile matrix as PlateCarreeProjection.
    /// </summary>
    public class PlateCarreeProjectionPergo : PlateCarreeProjection
    {
    }
}
