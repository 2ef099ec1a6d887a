/*
 * Draws a triangle whose base is the first edge of the shape's draw points and whose apex slides
 * along the edge between points 2 and 3. _CenterDelta gives the apex's place on that edge. Draw
 * and GetControlPoints compute the apex the same way, by walking the draw points a set distance.
 * UpdateControlPoint turns a dragged apex back into _CenterDelta by projecting it onto that edge.
 * Draw uses an OutlineText path when there is no transform, the mode is default and an outline
 * effect is set; otherwise it draws the closed polygon with the shared pen and brush styles.
 * _CenterDelta is persisted after the base data with its own version number.
 */
using System;
using Lorbefen.BrimeNia.Core;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using MediaDraw.TextDesigner;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    public class MediaTriangleShape : MediaBaseRectShape
    {
        /// <summary>
        /// Fraction of edge v[2]–v[3] measured from v[3]; 0.5 puts the apex midway. Values outside
        /// 0 to 1 are kept as set but clamped wherever they are used.
        /// </summary>
        private double _CenterDelta = 0.5;

        #region Constructors
        public MediaTriangleShape()
            : base(PointReal.Empty, PointReal.Empty)
        {
        }

        public MediaTriangleShape(PointReal p1, PointReal p2)
            : base(p1, p2)
        {
        }

        #endregion

        #region Public properties

        public double CenterDelta
        {
            get { return _CenterDelta; }
            set { _CenterDelta = value; }
        }

        #endregion

        #region Public Methods
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            short dataVersion = reader.ReadInt16();
            _CenterDelta = reader.ReadDouble();
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short dataVersion = 100;
            writer.Write(dataVersion);
            writer.Write(_CenterDelta);
        }

        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            graphics.SmoothingMode = SmoothingMode;
            bool identityMatrix = (TransformMatrix == null || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D));

            Vector v = GetDrawPoints();
            // h is the length of the apex edge, and hd is the clamped share of it measured back
            // from v[3].
            double h = Globals.Dist2D(v[3], v[2]);
            double hd = h * Math.Min(1, Math.Max(0, _CenterDelta));
            PointReal p;
            int segIndex;
            int pos;
            // The walk covers edge v0–v1, edge v1–v2 and then h − hd along v2–v3, landing hd short
            // of v[3]. With h = 100 and CenterDelta 0.3 it goes 70 past v[2]. If the walk fails,
            // nothing is drawn, not even the text.
            if (!v.TravelDistance(Globals.Dist2D(v[0], v[1]) + Globals.Dist2D(v[1], v[2]) + h - hd, out p, out segIndex, out pos))
                return;
            Vector pnts = new Vector(4);
            pnts.Add(v[0]);
            pnts.Add(v[1]);
            pnts.Add(p);
            // Repeating v[0] closes the outline, giving four points for three corners.
            pnts.Add(v[0]);

            if (identityMatrix && drawMode == ShapeDrawMode.Default && OutlineEffect != OutlineEffect.None)
            {
                using (GraphicsPath gp = new GraphicsPath(FillMode.Winding))
                {
                    Point[] points = new Point[] { grapher.RealToPoint(pnts[0]),
                            grapher.RealToPoint(pnts[1]),
                            grapher.RealToPoint(pnts[2]),
                            grapher.RealToPoint(pnts[3]) };

                    Brush brush = null;
                    // Without a custom brush, a gradient style gets a brush built for the screen
                    // rectangle of Bounds; every other case comes from CreateBrush.
                    if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Gradient)
                    {
                        brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                    }
                    else
                    {
                        brush = BrushStyle.CreateBrush();
                    }
                    OutlineText outlineText =
                    new OutlineText();
                    outlineText.EnableShadow(DropShadow.Visible);
                    // Only one shadow style applies: extruded wins over diffused, and a plain
                    // shadow is the fallback.
                    if (DropShadow.Visible)
                    {
                        outlineText.SetNullShadow();
                        if (DropShadow.Extruded)
                            outlineText.Extrude(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        else if (DropShadow.Diffused)
                            outlineText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        else outlineText.Shadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                    }
                    gp.AddPolygon(points);
                    SetOutlineEffect(outlineText, brush);
                    outlineText.DrawPath(graphics, gp, true);
                    if (brush != null) brush.Dispose();
                }
                DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
        }
            else
            {
                Brush brush = null;
                if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Gradient)
                {
                    brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                    // The gradient sits on BrushStyle only for the DrawClosed calls and is removed
                    // right after it is disposed, so the style is not left holding a disposed
                    // brush.
                    BrushStyle.CustomBrush = brush;
                }
                pnts.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle, BrushStyle, TransformMatrix, ShapeDrawMode.Default);
                // In a non-default mode the polygon is drawn normally first and then again in that
                // mode.
                if (drawMode != ShapeDrawMode.Default)
                {
                    pnts.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle, BrushStyle, TransformMatrix, drawMode);
                }
                if (brush != null)
                {
                    brush.Dispose();
                    BrushStyle.CustomBrush = null;
                }
                DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
            }
        }

        public override Vector GetControlPoints(Grapher grapher)
        {
            Vector v = base.GetControlPoints(grapher);
            Vector pnts = GetDrawPoints();
            //------ calc center slider
            double h = Globals.Dist2D(pnts[3], pnts[2]);
            double hd = h * Math.Min(1, Math.Max(0, _CenterDelta));
            PointReal p;
            int segIndex;
            int pos;
            if (pnts.TravelDistance(Globals.Dist2D(pnts[0], pnts[1]) + Globals.Dist2D(pnts[1], pnts[2]) + h - hd, out p, out segIndex, out pos))
                v.Add(p);
            return v;
        }

        public override ControlPointType GetControlPointType(int index)
        {
            // Indices up to 9 are left to the base rectangle. Every higher index reports MoveShape
            // here, and UpdateControlPoint treats only index 10 as the apex slider.
            if (index <= 9)
                return base.GetControlPointType(index);
            return ControlPointType.MoveShape;
        }

        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            if (index <= 9)
            {
                base.UpdateControlPoint(grapher, index, value);
                return;
            }
            Points.BeginUpdate();
            if (index == 10)
            {
                Vector v = GetDrawPoints();
                // The dragged point is projected onto the line through v[2] and v[3]. Its distance
                // from v[3] over the edge length becomes the new delta, clamped to 0–1; a drop 25
                // units from v[3] on a 100-unit edge gives 0.25.
                PointReal perp = Globals.Perpend(value, v[2], v[3]);
                double h = Globals.Dist2D(v[3], v[2]);
                double hd = Globals.Dist2D(v[3], perp);
                _CenterDelta = Math.Max(0, Math.Min(1, hd / h));
            }
            Points.EndUpdate();
        }
        #endregion
    }
}
