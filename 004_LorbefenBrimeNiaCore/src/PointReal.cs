using System;
using System.Drawing;

namespace Lorbefen.BrimeNia.Core {
    /// <summary>
    /// A point in world (real) coordinates, in double precision.
    /// </summary>
    [Serializable]
    public struct PointReal {
        public double X;
        public double Y;

        public PointReal(double x, double y) {
            X = x;
            Y = y;
        }

        public PointReal(PointF pt) : this(pt.X, pt.Y) { }

        /// <summary>The origin (0, 0).</summary>
        public static PointReal Empty { get { return new PointReal(0, 0); } }

        /// <summary>A point no drawing holds: both coordinates at the lowest coordinate.</summary>
        public static PointReal Invalid { get { return new PointReal(RectReal.MINCOORD, RectReal.MINCOORD); } }

        public bool IsEmpty() {
            return X == 0 && Y == 0;
        }

        public bool IsInvalid() {
            return X <= RectReal.MINCOORD || Y <= RectReal.MINCOORD || double.IsNaN(X) || double.IsNaN(Y);
        }

        public static bool operator ==(PointReal p1, PointReal p2) {
            return p1.X == p2.X && p1.Y == p2.Y;
        }

        public static bool operator !=(PointReal p1, PointReal p2) {
            return !(p1 == p2);
        }

        public static PointReal operator +(PointReal p1, PointReal p2) {
            return new PointReal(p1.X + p2.X, p1.Y + p2.Y);
        }

        public static PointReal operator -(PointReal p1, PointReal p2) {
            return new PointReal(p1.X - p2.X, p1.Y - p2.Y);
        }

        public static explicit operator PointF(PointReal p) {
            return new PointF((float)p.X, (float)p.Y);
        }

        public override bool Equals(object obj) {
            return obj is PointReal && (PointReal)obj == this;
        }

        public override int GetHashCode() {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397);
        }

        public override string ToString() {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}; {1}", X, Y);
        }
    }
}
