/*
 * Converts between longitude/latitude in degrees and projected x/y for Mercator, transverse
 * Mercator and UTM, and passes coordinates through unchanged for latitude/longitude or an
 * unrecognised projection. Parameters are name=value lines in a StringList, which Value and Number
 * look up. CoordSysInit must run after the list is filled and before any conversion, because it
 * copies the parameters into the ellipsoid and origin fields that both conversions read. The
 * transverse Mercator cases use the series in TransverseMercator and shift its equator-based
 * northing so that lat_0 maps to y_0.
 */
using System;
using System.Globalization;
using SolleVik.Core;

namespace SolleVik.Projections
{
    /// <summary>
    /// Turns latitude/longitude into a layer's projected coordinates and back, from cartographic
    /// parameters given as name=value lines (a leading "+" is allowed): proj (latlong, merc,
    /// tmerc, utm), ellps (WGS84, GRS80, intl, bessel, clrk66) or a and rf, lat_0, lon_0, k (or
    /// k_0), x_0, y_0, zone and south (utm).
    /// </summary>
    public class Projector : IProjector
    {
        /// <summary>
        /// Changing this list has no effect on the conversions until CoordSysInit runs again.
        /// </summary>
        private StringList _Params = new StringList();
        /// <summary>
        /// Null until CoordSysInit runs, and also after it meets an unknown projection name; the
        /// conversions then use their pass-through branch.
        /// </summary>
        private string _Proj;
        /// <summary>
        /// WGS84 semi-major axis and flattening, used until CoordSysInit replaces them.
        /// </summary>
        private double _A = 6378137, _F = 1 / 298.257223563;
        private double _Lat0, _Lon0, _K0 = 1, _X0, _Y0;

        public StringList Params
        {
            get { return _Params; }
            // A null assignment becomes an empty list, so Value can always loop over _Params.
            set { _Params = value ?? new StringList(); }
        }

        /// <summary>True once CoordSysInit found a projection other than plain latitude/longitude.</summary>
        public bool HasProjection
        {
            get { return _Proj != null && _Proj != "latlong" && _Proj != "longlat"; }
        }

        private string Value(string name)
        {
            for (int i = 0; i < _Params.Count; i++)
            {
                // Trimming and then dropping a leading '+' lets "+proj=utm", " proj=utm" and
                // "proj=utm" all match.
                string line = _Params[i].Trim().TrimStart('+');
                int p = line.IndexOf('=');
                string key = p < 0 ? line : line.Substring(0, p);
                // Keys compare case-insensitively, and the first matching line wins when a name
                // appears twice.
                if (string.Compare(key.Trim(), name, true) == 0)
                    return p < 0 ? string.Empty : line.Substring(p + 1).Trim();
            }
            // Null means absent, while a line with no '=' (such as "+south") returns an empty
            // string, so callers can tell a bare flag from a missing one.
            return null;
        }

        private double Number(string name, double defValue)
        {
            string v = Value(name);
            double d;
            // Parsing uses the invariant culture, so "0.9996" reads the same under any locale; an
            // absent, empty or unparsable value gives defValue.
            return v != null && double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : defValue;
        }

        /// <summary>Adds the WGS84 ellipsoid and metres when the parameters name neither.</summary>
        public void CheckDefaultParams()
        {
            // Only the ellipsoid lines matter to this class's conversions; neither units nor
            // to_meter is read here.
            if (Value("ellps") == null && Value("datum") == null && Value("a") == null)
                _Params.Add("ellps", "WGS84");
            if (Value("units") == null && Value("to_meter") == null)
                _Params.Add("units", "m");
        }

        /// <summary>Reads the parameters; unknown projections leave HasProjection false.</summary>
        public void CoordSysInit()
        {
            string proj = (Value("proj") ?? string.Empty).ToLowerInvariant();
            // Only these five names are kept, and anything else leaves _Proj null.
            _Proj = proj == "merc" || proj == "tmerc" || proj == "utm" || proj == "latlong" || proj == "longlat" ? proj : null;
            // The ellipsoid comes from ellps, then from datum, and falls back to WGS84; an
            // unlisted name also takes the WGS84 branch.
            switch ((Value("ellps") ?? Value("datum") ?? "WGS84").ToUpperInvariant())
            {
                case "GRS80": _A = 6378137; _F = 1 / 298.257222101; break;
                case "INTL": _A = 6378388; _F = 1 / 297.0; break;
                case "BESSEL": _A = 6377397.155; _F = 1 / 299.1528128; break;
                case "CLRK66": _A = 6378206.4; _F = 1 / 294.9786982; break;
                default: _A = 6378137; _F = 1 / 298.257223563; break;
            }
            // An explicit a overrides the named ellipsoid's axis, and rf overrides its flattening
            // only when rf > 0, so rf=0 keeps the ellipsoid's value.
            _A = Number("a", _A);
            double rf = Number("rf", 0);
            if (rf > 0) _F = 1 / rf;
            _Lat0 = Number("lat_0", 0);
            _Lon0 = Number("lon_0", 0);
            // k_0 takes precedence over k, and the default scale is 1.
            _K0 = Number("k_0", Number("k", 1));
            _X0 = Number("x_0", 0);
            _Y0 = Number("y_0", 0);
            // This block runs after the generic reads, so for UTM it overrides any lon_0, k, x_0
            // or y_0 given in the parameters; lat_0 is still read as given.
            if (_Proj == "utm")
            {
                // The central meridian of zone z is 6z−183 degrees: zone 31 (the default) gives 3,
                // zone 33 gives 15.
                _Lon0 = Number("zone", 31) * 6 - 183;
                _K0 = 0.9996;
                _X0 = 500000;
                // Any south line, even "south=0", selects the southern false northing.
                _Y0 = Value("south") != null ? 10000000 : 0;
            }
        }

        public void CoordSysFromLatLong(double lng, double lat, out double x, out double y)
        {
            switch (_Proj)
            {
                case "merc":
                    // e is the eccentricity, derived from the flattening as e² = f(2−f).
                    double e = Math.Sqrt(_F * (2 - _F)), phi = lat * Math.PI / 180, es = e * Math.Sin(phi);
                    // Easting is linear in the longitude difference, converted to radians and
                    // scaled by a·k0.
                    x = _X0 + _A * _K0 * (lng - _Lon0) * Math.PI / 180;
                    // Ellipsoidal Mercator northing:
                    // a·k0·ln(tan(π/4+φ/2)·((1−e·sinφ)/(1+e·sinφ))^(e/2)); at lat 0 this gives y =
                    // _Y0.
                    y = _Y0 + _A * _K0 * Math.Log(Math.Tan(Math.PI / 4 + phi / 2) * Math.Pow((1 - es) / (1 + es), e / 2));
                    break;
                case "tmerc":
                case "utm":
                    PointReal p = TransverseMercator.Forward(_A, _F, _K0, _Lon0, lat, lng);
                    x = p.X + _X0;
                    // Forward measures northing from the equator, so subtracting k0 times the
                    // meridian arc to lat_0 puts the origin at lat_0.
                    y = p.Y - _K0 * TransverseMercator.MeridianArc(_A, _F, _Lat0 * Math.PI / 180) + _Y0;
                    break;
                default:
                    x = lng;
                    y = lat;
                    break;
            }
        }

        public void CoordSysToLatLong(double x, double y, out double lng, out double lat)
        {
            switch (_Proj)
            {
                case "merc":
                    double e = Math.Sqrt(_F * (2 - _F));
                    // Undoes the logarithm of the forward formula; for y = _Y0, t = 1.
                    double t = Math.Exp(-(y - _Y0) / (_A * _K0));
                    // The starting guess is the spherical latitude; with t = 1 this is π/2−2·π/4 =
                    // 0.
                    double phi = Math.PI / 2 - 2 * Math.Atan(t);
                    // Fixed-point iteration that folds the eccentricity term back in, run a fixed
                    // 15 times with no convergence test; at phi = 0, es is 0 and phi stays 0.
                    for (int i = 0; i < 15; i++)
                    {
                        double es = e * Math.Sin(phi);
                        phi = Math.PI / 2 - 2 * Math.Atan(t * Math.Pow((1 - es) / (1 + es), e / 2));
                    }
                    lat = phi * 180 / Math.PI;
                    lng = _Lon0 + (x - _X0) / (_A * _K0) * 180 / Math.PI;
                    break;
                case "tmerc":
                case "utm":
                    // Adds back the lat_0 meridian arc that the forward conversion subtracted, so
                    // Inverse receives an equator-based northing.
                    PointReal p = TransverseMercator.Inverse(_A, _F, _K0, _Lon0, x - _X0,
                        y - _Y0 + _K0 * TransverseMercator.MeridianArc(_A, _F, _Lat0 * Math.PI / 180));
                    lng = p.X;
                    lat = p.Y;
                    break;
                default:
                    lng = x;
                    lat = y;
                    break;
            }
        }
    }

    /// <summary>
    /// Transverse Mercator series on an ellipsoid (axis a, flattening f); eastings without any
    /// false easting, northings from the equator.
    /// </summary>
    public static class TransverseMercator
    {
        /// <summary>Meridian arc length from the equator to latitude phi (radians).</summary>
        public static double MeridianArc(double a, double f, double phi)
        {
            double e2 = f * (2 - f), e4 = e2 * e2, e6 = e4 * e2;
            return a * ((1 - e2 / 4 - 3 * e4 / 64 - 5 * e6 / 256) * phi
                - (3 * e2 / 8 + 3 * e4 / 32 + 45 * e6 / 1024) * Math.Sin(2 * phi)
                + (15 * e4 / 256 + 45 * e6 / 1024) * Math.Sin(4 * phi)
                - (35 * e6 / 3072) * Math.Sin(6 * phi));
        }

        /// <summary>Latitude/longitude (degrees) to easting (X) and northing (Y).</summary>
        public static PointReal Forward(double a, double f, double k0, double lon0, double lat, double lng)
        {
            double phi = lat * Math.PI / 180, dl = (lng - lon0) * Math.PI / 180;
            double e2 = f * (2 - f), ep2 = e2 / (1 - e2);
            double sin = Math.Sin(phi), cos = Math.Cos(phi), tan = Math.Tan(phi);
            double n = a / Math.Sqrt(1 - e2 * sin * sin);
            double t = tan * tan, c = ep2 * cos * cos, A = dl * cos;
            double x = k0 * n * (A + (1 - t + c) * Math.Pow(A, 3) / 6
                + (5 - 18 * t + t * t + 72 * c - 58 * ep2) * Math.Pow(A, 5) / 120);
            double y = k0 * (MeridianArc(a, f, phi) + n * tan * (A * A / 2
                + (5 - t + 9 * c + 4 * c * c) * Math.Pow(A, 4) / 24
                + (61 - 58 * t + t * t + 600 * c - 330 * ep2) * Math.Pow(A, 6) / 720));
            return new PointReal(x, y);
        }

        /// <summary>Easting/northing back to longitude (X) and latitude (Y) in degrees.</summary>
        public static PointReal Inverse(double a, double f, double k0, double lon0, double easting, double northing)
        {
            double e2 = f * (2 - f), ep2 = e2 / (1 - e2);
            double mu = northing / k0 / (a * (1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256));
            double e1 = (1 - Math.Sqrt(1 - e2)) / (1 + Math.Sqrt(1 - e2));
            double phi1 = mu + (3 * e1 / 2 - 27 * Math.Pow(e1, 3) / 32) * Math.Sin(2 * mu)
                + (21 * e1 * e1 / 16 - 55 * Math.Pow(e1, 4) / 32) * Math.Sin(4 * mu)
                + (151 * Math.Pow(e1, 3) / 96) * Math.Sin(6 * mu)
                + (1097 * Math.Pow(e1, 4) / 512) * Math.Sin(8 * mu);
            double sin = Math.Sin(phi1), cos = Math.Cos(phi1), tan = Math.Tan(phi1);
            double n1 = a / Math.Sqrt(1 - e2 * sin * sin);
            double r1 = a * (1 - e2) / Math.Pow(1 - e2 * sin * sin, 1.5);
            double t1 = tan * tan, c1 = ep2 * cos * cos;
            double d = easting / (n1 * k0);
            double phi = phi1 - (n1 * tan / r1) * (d * d / 2
                - (5 + 3 * t1 + 10 * c1 - 4 * c1 * c1 - 9 * ep2) * Math.Pow(d, 4) / 24
                + (61 + 90 * t1 + 298 * c1 + 45 * t1 * t1 - 252 * ep2 - 3 * c1 * c1) * Math.Pow(d, 6) / 720);
            double lambda = (d - (1 + 2 * t1 + c1) * Math.Pow(d, 3) / 6
                + (5 - 2 * c1 + 28 * t1 - 3 * c1 * c1 + 8 * ep2 + 24 * t1 * t1) * Math.Pow(d, 5) / 120) / cos;
            return new PointReal(lon0 + lambda * 180 / Math.PI, phi * 180 / Math.PI);
        }
    }
}
