using System;
using System.Drawing;

namespace Lorbefen.BrimeNia.Core {
    /// <summary>
    /// A rectangle in world (real) coordinates, held by its lower-left (Emin) and upper-right (Emax) corners.
    /// </summary>
    [Serializable]
    public struct RectReal {
        internal const double MAXCOORD = 1e100;
        internal const double MINCOORD = -1e100;

        public PointReal Emin;
        public PointReal Emax;

        public RectReal(double xmin, double ymin, double xmax, double ymax) {
            Emin = new PointReal(xmin, ymin);
            Emax = new PointReal(xmax, ymax);
        }

        public RectReal(PointReal min, PointReal max) {
            Emin = min;
            Emax = max;
        }

        /// <summary>The rectangle (0, 0, 0, 0).</summary>
        public static RectReal Empty { get { return new RectReal(0, 0, 0, 0); } }

        /// <summary>An inverted rectangle: any bound grown from it (MinBound/MaxBound) becomes the first bound added.</summary>
        public static RectReal Invalid { get { return new RectReal(MAXCOORD, MAXCOORD, MINCOORD, MINCOORD); } }

        /// <summary>The extent of a new drawing.</summary>
        public static RectReal Default { get { return new RectReal(0, 0, 100, 100); } }

        public double Xmin { get { return Emin.X; } set { Emin.X = value; } }
        public double Ymin { get { return Emin.Y; } set { Emin.Y = value; } }
        public double Xmax { get { return Emax.X; } set { Emax.X = value; } }
        public double Ymax { get { return Emax.Y; } set { Emax.Y = value; } }

        public double Width { get { return Emax.X - Emin.X; } }
        public double Height { get { return Emax.Y - Emin.Y; } }

        public PointReal Center {
            get { return new PointReal((Emin.X + Emax.X) / 2.0, (Emin.Y + Emax.Y) / 2.0); }
        }

        public bool IsEmpty() {
            return Emin.X == 0 && Emin.Y == 0 && Emax.X == 0 && Emax.Y == 0;
        }

        /// <summary>True when the lower corner lies above or right of the upper one by more than a point (an unset bound).</summary>
        public bool IsInvalid() {
            return Emin.X > Emax.X || Emin.Y > Emax.Y || double.IsNaN(Emin.X) || double.IsNaN(Emax.X) || double.IsNaN(Emin.Y) || double.IsNaN(Emax.Y);
        }

        /// <summary>Swaps the corners' coordinates so that Emin holds the lowest values.</summary>
        public void Normalize() {
            if (Emin.X > Emax.X) { double t = Emin.X; Emin.X = Emax.X; Emax.X = t; }
            if (Emin.Y > Emax.Y) { double t = Emin.Y; Emin.Y = Emax.Y; Emax.Y = t; }
        }

        public void Inflate(double dx, double dy) {
            Emin.X -= dx; Emin.Y -= dy;
            Emax.X += dx; Emax.Y += dy;
        }

        public void Offset(double dx, double dy) {
            Emin.X += dx; Emin.Y += dy;
            Emax.X += dx; Emax.Y += dy;
        }

        public bool IsPointInside(PointReal p) {
            return p.X >= Emin.X && p.X <= Emax.X && p.Y >= Emin.Y && p.Y <= Emax.Y;
        }

        /// <summary>True when this rectangle lies wholly inside <paramref name="r"/>.</summary>
        public bool IsFullInsideBounds(RectReal r) {
            return Emin.X >= r.Emin.X && Emax.X <= r.Emax.X && Emin.Y >= r.Emin.Y && Emax.Y <= r.Emax.Y;
        }

        /// <summary>True when this rectangle touches <paramref name="r"/> (overlaps it at least in part).</summary>
        public bool IsInsideBounds(RectReal r) {
            return Overlaps(r);
        }

        public bool IsFullInsideRect(RectReal r) {
            return IsFullInsideBounds(r);
        }

        public bool IsInsideRect(RectReal r) {
            return IsFullInsideBounds(r);
        }

        public bool Overlaps(RectReal r) {
            return Emin.X <= r.Emax.X && Emax.X >= r.Emin.X && Emin.Y <= r.Emax.Y && Emax.Y >= r.Emin.Y;
        }

        /// <summary>The common part of both rectangles (Invalid when they do not overlap).</summary>
        public RectReal IntersectRect(RectReal r) {
            if (!Overlaps(r)) return Invalid;
            return new RectReal(Math.Max(Emin.X, r.Emin.X), Math.Max(Emin.Y, r.Emin.Y),
                Math.Min(Emax.X, r.Emax.X), Math.Min(Emax.Y, r.Emax.Y));
        }

        /// <summary>The smallest rectangle holding both.</summary>
        public RectReal BoxOutBox2D(RectReal r) {
            RectReal a = this, b = r;
            a.Normalize(); b.Normalize();
            return new RectReal(Math.Min(a.Emin.X, b.Emin.X), Math.Min(a.Emin.Y, b.Emin.Y),
                Math.Max(a.Emax.X, b.Emax.X), Math.Max(a.Emax.Y, b.Emax.Y));
        }

        public static bool operator ==(RectReal r1, RectReal r2) {
            return r1.Emin == r2.Emin && r1.Emax == r2.Emax;
        }

        public static bool operator !=(RectReal r1, RectReal r2) {
            return !(r1 == r2);
        }

        public override bool Equals(object obj) {
            return obj is RectReal && (RectReal)obj == this;
        }

        public override int GetHashCode() {
            return Emin.GetHashCode() ^ (Emax.GetHashCode() * 31);
        }

        public override string ToString() {
            return Emin.ToString() + " - " + Emax.ToString();
        }
    }
}
