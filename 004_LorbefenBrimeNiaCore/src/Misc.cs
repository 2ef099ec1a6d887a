using System;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>Geodesic helpers.</summary>
    public static class Misc
    {
        private const double EarthRadius = 6378137.0;

        /// <summary>The great-circle distance in metres between two points given in degrees (longitude, latitude).</summary>
        public static double GetGreatCircleDistance(double lon1, double lat1, double lon2, double lat2)
        {
            double p1 = lat1 * Globals.DegToRad, p2 = lat2 * Globals.DegToRad;
            double dp = p2 - p1, dl = (lon2 - lon1) * Globals.DegToRad;
            double a = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
            return 2 * EarthRadius * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
