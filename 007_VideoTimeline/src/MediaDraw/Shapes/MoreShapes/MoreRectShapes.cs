using System;
using System.Drawing;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    /// <summary>A box-drawn outline: the polygon Corners gives for the rectangle, filled and stroked, with the shape's text.</summary>
    public abstract class MediaOutlineRectShape : MediaBaseRectShape
    {
        protected MediaOutlineRectShape(PointReal p1, PointReal p2) : base(p1, p2) { }

        /// <summary>The closed outline for the rectangle from min to max (first point repeated last).</summary>
        protected abstract Vector Corners(PointReal min, PointReal max);

        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            RectReal r = Bounds;
            Vector pnts = Corners(r.Emin, r.Emax);
            pnts.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle, BrushStyle, TransformMatrix, ShapeDrawMode.Default);
            DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
        }
    }

    /// <summary>A diamond through the midpoints of the rectangle's sides.</summary>
    public class MediaDiamondShape : MediaOutlineRectShape
    {
        public MediaDiamondShape() : base(PointReal.Empty, PointReal.Empty) { }
        public MediaDiamondShape(PointReal p1, PointReal p2) : base(p1, p2) { }

        protected override Vector Corners(PointReal min, PointReal max)
        {
            double cx = (min.X + max.X) / 2, cy = (min.Y + max.Y) / 2;
            Vector v = new Vector(5);
            v.Add(cx, max.Y);
            v.Add(max.X, cy);
            v.Add(cx, min.Y);
            v.Add(min.X, cy);
            v.Add(cx, max.Y);
            return v;
        }
    }

    /// <summary>A speech box: the rectangle's upper four fifths with a pointer down to its bottom at one quarter of the width.</summary>
    public class MediaRectCalloutShape : MediaOutlineRectShape
    {
        public MediaRectCalloutShape() : base(PointReal.Empty, PointReal.Empty) { }
        public MediaRectCalloutShape(PointReal p1, PointReal p2) : base(p1, p2) { }

        protected override Vector Corners(PointReal min, PointReal max)
        {
            double w = max.X - min.X, boxBottom = min.Y + (max.Y - min.Y) / 5;
            Vector v = new Vector(8);
            v.Add(min.X, max.Y);
            v.Add(max.X, max.Y);
            v.Add(max.X, boxBottom);
            v.Add(min.X + w * 0.4, boxBottom);
            v.Add(min.X + w * 0.25, min.Y);
            v.Add(min.X + w * 0.25, boxBottom);
            v.Add(min.X, boxBottom);
            v.Add(min.X, max.Y);
            return v;
        }
    }
}
