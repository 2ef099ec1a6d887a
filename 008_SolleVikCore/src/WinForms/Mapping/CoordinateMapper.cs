using System.Drawing;
using SolleVik.Core;

namespace SolleVik.WinForms.Mapping
{
    /// <summary>
    /// Converts between a map control's pixels and map coordinates, and fits areas to its view.
    /// </summary>
    public static class CoordinateMapper
    {
        public static PointReal ToMap(Grapher grapher, Point pixel)
        {
            return grapher.PointToReal(pixel);
        }

        public static Point ToScreen(Grapher grapher, PointReal point)
        {
            return grapher.RealToPoint(point);
        }

        /// <summary>The map area a control of the given size shows.</summary>
        public static RectReal ViewArea(Grapher grapher, Size size)
        {
            PointReal a = grapher.PointToReal(new Point(0, 0)), b = grapher.PointToReal(new Point(size.Width, size.Height));
            return new RectReal(a, b);
        }

        /// <summary>The area around the points grown by a tenth on each side (a small square around a single point).</summary>
        public static RectReal FitArea(System.Collections.Generic.IEnumerable<PointReal> points)
        {
            RectReal r = RectReal.Invalid;
            foreach (PointReal p in points)
            {
                if (p.X < r.Emin.X) r.Emin.X = p.X;
                if (p.Y < r.Emin.Y) r.Emin.Y = p.Y;
                if (p.X > r.Emax.X) r.Emax.X = p.X;
                if (p.Y > r.Emax.Y) r.Emax.Y = p.Y;
            }
            if (r.IsInvalid) return r;
            double dx = r.Width > 0 ? r.Width / 10 : 0.01, dy = r.Height > 0 ? r.Height / 10 : 0.01;
            r.Inflate(dx, dy);
            return r;
        }
    }
}
