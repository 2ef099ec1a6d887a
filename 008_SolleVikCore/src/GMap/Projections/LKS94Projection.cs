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

        /// <summary>Latitude/longitude (degrees) to grid easting (X) and northing (Y).</summary>
        public PointReal ToGrid(double lat, double lng)
        {
            PointReal p = SolleVik.Projections.TransverseMercator.Forward(Axis, Flattening, ScaleFactor, CentralMeridian, lat, lng);
            return new PointReal(p.X + FalseEasting, p.Y);
        }

        /// <summary>Grid easting/northing back to latitude (Y) and longitude (X) in degrees.</summary>
        public PointReal FromGrid(double easting, double northing)
        {
            return SolleVik.Projections.TransverseMercator.Inverse(Axis, Flattening, ScaleFactor, CentralMeridian, easting - FalseEasting, northing);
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
