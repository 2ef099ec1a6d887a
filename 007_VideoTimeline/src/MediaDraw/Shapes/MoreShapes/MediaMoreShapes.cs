using System.Drawing;
using System.Drawing.Drawing2D;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    /// <summary>
    /// Diamond whose four corners are the middles of the sides of the shape's rectangle.
    /// </summary>
    public class MediaDiamondShape : MediaBaseRectShape
    {
        public MediaDiamondShape() : base(PointReal.Empty, PointReal.Empty) { }

        public MediaDiamondShape(PointReal p1, PointReal p2) : base(p1, p2) { }

        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            graphics.SmoothingMode = SmoothingMode;
            Vector v = GetDrawPoints();
            Vector pnts = new Vector(5);
            for (int i = 0; i < 4; i++)
                pnts.Add(new PointReal((v[i].X + v[(i + 1) % 4].X) / 2, (v[i].Y + v[(i + 1) % 4].Y) / 2));
            pnts.Add(pnts[0]);

            // A gradient brush is lent to BrushStyle for the draw only, as the triangle does.
            Brush brush = null;
            if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Gradient)
            {
                brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                BrushStyle.CustomBrush = brush;
            }
            pnts.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle, BrushStyle, TransformMatrix, ShapeDrawMode.Default);
            if (drawMode != ShapeDrawMode.Default)
                pnts.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle, BrushStyle, TransformMatrix, drawMode);
            if (brush != null)
            {
                brush.Dispose();
                BrushStyle.CustomBrush = null;
            }
            DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
        }
    }

    /// <summary>
    /// Callout with square corners: the rounded callout with its radius left at 0.
    /// </summary>
    public class MediaRectCalloutShape : MediaRoundRectCalloutShape
    {
        public MediaRectCalloutShape() : base() { }

        public MediaRectCalloutShape(PointReal p1, PointReal p2) : base(p1, p2) { }
    }
}
