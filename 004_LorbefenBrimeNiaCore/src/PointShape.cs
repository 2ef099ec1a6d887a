/*
 * Models a single colored point that draws itself as a small circle, saves and loads its color
 * after the base shape data, and answers hit tests against other shapes. The read order in
 * LoadFromStream must match the write order in SaveToStream.
 */
using System;
using System.Drawing;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    public class PointShape : BaseShape
    {
        #region Members

        private Color _color = Color.Black;

        #endregion

        #region Ctors

        public PointShape() : this(PointReal.Empty, Color.Black) {}

        public PointShape(PointReal p, Color clr) : base(Shapes.Point, false)
        {
            Color = clr;
            Points.Add(p);
            // Bounds collapse to the point itself, a rectangle of zero size.
            Bounds = new RectReal(p, p);
        }

        public PointShape(PointReal p) : this(p, Color.Black)
        {
        }
        #endregion

        #region Properties
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        #endregion

        #region BaseShape implementation
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea,
                                  Region region, ShapeDrawMode drawMode)
        {
            PointReal p = Globals.TransformPoint2D(Points[0], TransformMatrix);
            // The clip test uses the transformed point, so nothing is drawn for points whose
            // transformed position leaves the clip area.
            if (!Globals.IsPointInBox2D(p, clipArea)) return;
            Point p1;
            p1 = grapher.RealToPoint(p);
            // For example, DpiY 96, PointWidth 48 and PointSize 2 give 96/48+2 = 4, a circle 8
            // pixels across.
            int r = (int) (graphics.DpiY / Globals.Preferences.PointWidth + Globals.Preferences.PointSize);
            // Any draw mode not listed below leaves the pen transparent.
            Color clr = Color.Transparent;
            switch (drawMode)
            {
                case ShapeDrawMode.Normal:
                    clr = Color;
                    break;
                case ShapeDrawMode.RubberPen:
                    clr = Globals.Preferences.RubberColor;
                    break;
                case ShapeDrawMode.Selection:
                    clr = Globals.Preferences.SelectionPenColor;
                    break;
            }
            using (Pen pen = new Pen(clr))
            {
                graphics.DrawEllipse(pen, p1.X - r, p1.Y - r, 2 * r, 2 * r);
            }
        }
        public override void LoadFromStream(BinaryReader r)
        {
            base.LoadFromStream(r);
            _color = Globals.ReadColor(r);
            // Stops the point list loaded by the base from growing, then recomputes bounds from
            // it.
            Points.CanGrow = false;
            UpdateBounds(null);
        }
        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);
            Globals.WriteColor(_color, w);
        }
        #endregion

        public override bool FullyContains(BaseShape shape)
        {
            // A point never contains another shape, fully or partly.
            return false;
        }

        public override bool Contains(BaseShape shape)
        {
            return false;
        }

        public override bool Intersects(BaseShape shape)
        {
            // An empty shape never meets the point; a one-point shape meets it only by fuzzy
            // equality.
            if (shape.Points.Count == 0) return false;
            if (shape.Points.Count == 1)
                return shape.Points[0].IsFuzzEqualTo(Points[0]);

            double a = 0;
            // Only a result of -1 counts as intersecting; the test uses this point's own transform
            // matrix.
            return shape.DrawPoints.PointOnPolyLine2D(Points[0], ref a, 0, TransformMatrix) == -1;
        }

        public override bool ContainsCentroid(BaseShape shape)
        {
            PointReal p;
            shape.Centroid(out p.X, out p.Y);
            return Points[0].IsFuzzEqualTo(p);
        }

        /// <summary>
        /// One-point shapes and open shapes always count as outside; closed shapes accept polygon
        /// results -3 or -1.
        /// </summary>
        public override bool Outside(BaseShape shape)
        {
            if (shape.Points.Count == 1) return true;
            double offset = 0;

            if (shape.IsClosed())
            {
                Int32 result = shape.DrawPoints.PointInPolygon2D(Points[0], out offset, 0, TransformMatrix);
                return result == -3 || result == -1;
            }
            return true;
        }

        public override bool FullyOutside(BaseShape shape)
        {
            if (shape.Points.Count == 0) return true;
            // This uses exact inequality, unlike the fuzzy comparison in Intersects.
            if (shape.Points.Count == 1) return shape.Points[0] != Points[0];
            double a = 0;
            if (shape.IsClosed())
                return shape.DrawPoints.PointInPolygon2D(Points[0], out a, 0, TransformMatrix) == -3;
            return shape.DrawPoints.PointOnPolyLine2D(Points[0], ref a, 0, TransformMatrix) == -3;
        }
    }
}
