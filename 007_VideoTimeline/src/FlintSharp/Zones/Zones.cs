/*
 * Samples positions from shapes and tests points against them for the particle system. Each zone
 * answers whether a point lies inside it, picks a random location within it, and reports a size
 * that serves as its weight. Random picks draw from the shared Utils.Random, so every zone
 * advances one common sequence. DiscSectorZone reuses DiscZone's sampling by overriding only the
 * angle draw. MultiZone combines other zones and weights each by its GetArea when choosing where
 * to sample. BitmapDataZone reads its solid pixels once in the constructor, so later changes to
 * the bitmap do not affect it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace VideoTimeline.FlintSharp.Zones
{
    /// <summary>A single point.</summary>
    public class PointZone : IZone
    {
        private PointF _Point;
        public PointZone(PointF point) { _Point = point; }

        /// <summary>
        /// Exact float comparison: a point is inside only when both coordinates equal the stored
        /// ones.
        /// </summary>
        public bool Contains(float x, float y) { return x == _Point.X && y == _Point.Y; }
        public PointF GetLocation() { return _Point; }
        /// <summary>
        /// A fixed weight of 1, so inside a MultiZone a point draws picks as if it covered one
        /// square unit.
        /// </summary>
        public float GetArea() { return 1; }
    }

    /// <summary>The segment between two points.</summary>
    public class LineZone : IZone
    {
        private PointF _Start, _End;
        public LineZone(PointF start, PointF end) { _Start = start; _End = end; }

        public bool Contains(float x, float y)
        {
            float dx = _End.X - _Start.X, dy = _End.Y - _Start.Y;
            // The cross product of the segment direction and the offset from the start is zero
            // only when the point lies on the infinite line through both ends. The test has no
            // tolerance.
            if ((x - _Start.X) * dy - (y - _Start.Y) * dx != 0) return false;
            // The bounding-box check then cuts the line down to the segment. For start (0,0) and
            // end (4,2), the point (2,1) passes both checks, while (6,3) lies on the line but
            // fails here.
            return x >= Math.Min(_Start.X, _End.X) && x <= Math.Max(_Start.X, _End.X) && y >= Math.Min(_Start.Y, _End.Y) && y <= Math.Max(_Start.Y, _End.Y);
        }

        public PointF GetLocation()
        {
            // One uniform t in [0,1) places the point that fraction of the way from start to end,
            // so picks spread evenly along the segment.
            float t = (float)Utils.Random.NextDouble();
            return new PointF(_Start.X + (_End.X - _Start.X) * t, _Start.Y + (_End.Y - _Start.Y) * t);
        }

        /// <summary>
        /// The segment length serves as its weight.
        /// </summary>
        public float GetArea() { return (float)Math.Sqrt((_End.X - _Start.X) * (_End.X - _Start.X) + (_End.Y - _Start.Y) * (_End.Y - _Start.Y)); }
    }

    /// <summary>The rectangle from (left, top) to (right, bottom).</summary>
    public class RectangleZone : IZone
    {
        private float _Left, _Top, _Right, _Bottom;
        public RectangleZone(float left, float top, float right, float bottom) { _Left = left; _Top = top; _Right = right; _Bottom = bottom; }

        public bool Contains(float x, float y) { return x >= _Left && x <= _Right && y >= _Top && y <= _Bottom; }
        /// <summary>
        /// Utils.Between scales a separate uniform draw into each axis range.
        /// </summary>
        public PointF GetLocation() { return new PointF(Utils.Between(_Left, _Right), Utils.Between(_Top, _Bottom)); }
        public float GetArea() { return (_Right - _Left) * (_Bottom - _Top); }
    }

    /// <summary>The ring between innerRadius and outerRadius around the center.</summary>
    public class DiscZone : IZone
    {
        /// <summary>
        /// Protected so DiscSectorZone can measure angles about the same centre.
        /// </summary>
        protected PointF _Center;
        protected float _OuterRadius, _InnerRadius;
        public DiscZone(PointF center, float outerRadius, float innerRadius) { _Center = center; _OuterRadius = outerRadius; _InnerRadius = innerRadius; }
        public DiscZone(PointF center, float outerRadius) : this(center, outerRadius, 0) { }

        public virtual bool Contains(float x, float y)
        {
            // Squared distances are compared, which avoids a square root.
            float dx = x - _Center.X, dy = y - _Center.Y, dSq = dx * dx + dy * dy;
            // Ordering the radii lets callers pass them either way round. Radii 5 and 2 both
            // accept squared distances from 4 through 25.
            float min = Math.Min(_InnerRadius, _OuterRadius), max = Math.Max(_InnerRadius, _OuterRadius);
            return dSq >= min * min && dSq <= max * max;
        }

        /// <summary>
        /// A full turn. The sector subclass narrows this to its own range, and GetLocation reaches
        /// the override through this virtual call.
        /// </summary>
        protected virtual double RandomAngle() { return Utils.Random.NextDouble() * Math.PI * 2; }

        public PointF GetLocation()
        {
            double a = RandomAngle();
            // The radius is drawn uniformly between the two radii rather than by area, so picks
            // are denser per unit area near the smaller radius.
            float r = Utils.Between(_InnerRadius, _OuterRadius);
            return new PointF(_Center.X + (float)(r * Math.Cos(a)), _Center.Y + (float)(r * Math.Sin(a)));
        }

        /// <summary>
        /// Abs keeps the ring area positive whichever radius is larger.
        /// </summary>
        public virtual float GetArea() { return (float)(Math.PI * Math.Abs(_OuterRadius * _OuterRadius - _InnerRadius * _InnerRadius)); }
    }

    /// <summary>The part of a ring between two angles (radians).</summary>
    public class DiscSectorZone : DiscZone
    {
        private float _MinAngle, _MaxAngle;
        public DiscSectorZone(PointF center, float outerRadius, float innerRadius, float minAngle, float maxAngle)
            : base(center, outerRadius, innerRadius) { _MinAngle = minAngle; _MaxAngle = maxAngle; }

        public override bool Contains(float x, float y)
        {
            // The radial test runs first, so points outside the ring never reach the angle check.
            if (!base.Contains(x, y)) return false;
            // Atan2 gives an angle in (-π, π], and the loops below shift it into the turn that
            // starts at _MinAngle. With _MinAngle 3 and a point at angle -2, adding 2π gives about
            // 4.28, which is accepted when _MaxAngle is 4.5.
            double a = Math.Atan2(y - _Center.Y, x - _Center.X);
            while (a < _MinAngle) a += Math.PI * 2;
            while (a > _MinAngle + Math.PI * 2) a -= Math.PI * 2;
            // Only the upper bound is left to test, because the loops already placed a at or above
            // _MinAngle.
            return a <= _MaxAngle;
        }

        protected override double RandomAngle() { return _MinAngle + Utils.Random.NextDouble() * (_MaxAngle - _MinAngle); }

        /// <summary>
        /// Scales the ring area by the fraction of a full turn. A quarter turn of a ring of area
        /// 100 gives 25.
        /// </summary>
        public override float GetArea() { return base.GetArea() * Math.Abs(_MaxAngle - _MinAngle) / (float)(Math.PI * 2); }
    }

    /// <summary>Several zones as one; a location falls in each zone in proportion to its area.</summary>
    public class MultiZone : IZone
    {
        private List<IZone> _Zones = new List<IZone>();
        public void AddZone(IZone zone) { _Zones.Add(zone); }

        /// <summary>
        /// A point is inside when any member contains it, so an empty MultiZone contains nothing.
        /// </summary>
        public bool Contains(float x, float y) { return _Zones.Exists(z => z.Contains(x, y)); }

        public PointF GetLocation()
        {
            // Draws a value below the total area, then subtracts each zone's area in turn, so a
            // zone is chosen in proportion to its area. With areas 3 and 1, any pick below 3 lands
            // in the first zone, which happens three times in four.
            float pick = (float)Utils.Random.NextDouble() * GetArea();
            foreach (IZone z in _Zones)
            {
                pick -= z.GetArea();
                if (pick <= 0) return z.GetLocation();
            }
            // Reached when rounding leaves pick just above zero after the last zone, or when there
            // are no zones at all; the empty case yields PointF.Empty.
            return _Zones.Count > 0 ? _Zones[_Zones.Count - 1].GetLocation() : PointF.Empty;
        }

        public float GetArea()
        {
            float area = 0;
            foreach (IZone z in _Zones) area += z.GetArea();
            return area;
        }
    }

    /// <summary>
    /// The non-transparent pixels of a bitmap placed at (x, y), each pixel scaleX by scaleY pixels on screen.
    /// </summary>
    public class BitmapDataZone : IZone
    {
        /// <summary>
        /// _Points holds each solid pixel's screen position for sampling. _Solid indexes the same
        /// pixels by bitmap coordinate for Contains.
        /// </summary>
        private List<PointF> _Points = new List<PointF>();
        private bool[,] _Solid;
        private float _X, _Y, _ScaleX, _ScaleY;

        public BitmapDataZone(Bitmap bitmap, float x, float y, float scaleX, float scaleY)
        {
            _X = x; _Y = y; _ScaleX = scaleX; _ScaleY = scaleY;
            _Solid = new bool[bitmap.Width, bitmap.Height];
            // Any alpha above zero counts as solid.
            for (int py = 0; py < bitmap.Height; py++)
                for (int px = 0; px < bitmap.Width; px++)
                    if (bitmap.GetPixel(px, py).A != 0)
                    {
                        _Solid[px, py] = true;
                        // Each pixel is stored at its top-left screen corner. Pixel (3,2) with
                        // scale 2 placed at (10,10) maps to (16,14).
                        _Points.Add(new PointF(x + px * scaleX, y + py * scaleY));
                    }
        }

        public bool Contains(float x, float y)
        {
            // Inverts the constructor's mapping. Floor is used rather than a cast, so a point just
            // left of or above the origin gives -1 and falls outside instead of truncating to
            // pixel 0.
            int px = (int)Math.Floor((x - _X) / _ScaleX), py = (int)Math.Floor((y - _Y) / _ScaleY);
            return px >= 0 && py >= 0 && px < _Solid.GetLength(0) && py < _Solid.GetLength(1) && _Solid[px, py];
        }

        public PointF GetLocation()
        {
            // A fully transparent bitmap still returns its origin, so a caller gets a location in
            // both branches.
            return _Points.Count == 0 ? new PointF(_X, _Y) : _Points[Utils.Random.Next(_Points.Count)];
        }

        /// <summary>
        /// The count of solid pixels times the on-screen size of one pixel.
        /// </summary>
        public float GetArea() { return _Points.Count * _ScaleX * _ScaleY; }
    }
}
