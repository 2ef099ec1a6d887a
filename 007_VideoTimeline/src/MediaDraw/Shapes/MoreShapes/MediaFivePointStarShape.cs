/*
 * Draws a ten-vertex star, five outer tips and five inner notches, that fits the shape's rotated
 * rectangle. Outer tips are pushed out to the rectangle's edges, and inner notches lie on a
 * smaller ellipse scaled by _CenterDelta. Draw renders the vertex list either through OutlineText
 * with shadow and outline effects, or through the standard polygon path. After either one it draws
 * the inherited text. An extra control point, index 10, lets the user drag _CenterDelta along the
 * line from the centre to the midpoint of edge 2–3. The star's data is stored after the base
 * fields in the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;

using Lorbefen.BrimeNia.Core;

using MediaDraw.TextDesigner;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    public class MediaFivePointStarShape : MediaBaseRectShape
    {
        /// <summary>
        /// Also sets where control point 10 sits. That point is this fraction of the way from the
        /// centre toward the midpoint of edge 2–3.
        /// </summary>
        private double _CenterDelta = 0.5; // 0 to 1, around which circle the center vertices are located

        public MediaFivePointStarShape() : base(PointReal.Empty, PointReal.Empty)
        {
        }

        public MediaFivePointStarShape(PointReal p1, PointReal p2) : base(p1, p2)
        {
        }

        public double CenterDelta
        {
            get { return _CenterDelta; }
            set { _CenterDelta = value; }
        }

        #region IShape Members

        /// <summary>
        /// Mirrors SaveToStream. All base-class fields are read first, then this class's version
        /// and the centre ratio.
        /// </summary>
        public override void LoadFromStream(System.IO.BinaryReader reader)
        {
            base.LoadFromStream(reader);

            short version = reader.ReadInt16(); // future use

            _CenterDelta = reader.ReadDouble();
        }

        public override void SaveToStream(System.IO.BinaryWriter writer)
        {
            base.SaveToStream(writer);

            short version = 100; // future use
            writer.Write(version);

            writer.Write(_CenterDelta);
        }

        /// <summary>
        /// Builds the star's vertices from the rotated rectangle and picks one of two render paths.
        /// Either way, the text is drawn last.
        /// </summary>
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            graphics.SmoothingMode = SmoothingMode;

            // The effects path builds device points straight from the vertices. Because of that,
            // it is only used when no transform other than identity is set.
            bool handlePoints = (TransformMatrix == null || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D));

            Vector drawPoints = GetDrawPoints();

            Brush brush;

            OutlineText outlineText;

            PointReal CG;
            // radius1 is half the width (side 0–1) and radius2 is half the height (side 1–2).
            // Together they define an ellipse centred on CG.
            Globals.FindCG(drawPoints, out CG, Globals.Preferences.CentroidAsCG);
            double dist1 = Globals.Dist2D(drawPoints[1], drawPoints[2]);
            double dist2 = Globals.Dist2D(drawPoints[0], drawPoints[1]);
            double radius1 = dist2/2.0;
            double radius2 = dist1 / 2.0;

            // Star vertices are spaced 36 degrees apart. Starting at RotateAngle plus 90 degrees,
            // they alternate between outer and inner for 10 steps, and the angle decreases each
            // step.
            int nofVertices = 10;

            double deltaAngle = 2 * Math.PI/nofVertices;
            double angle = this.RotateAngle + (Math.PI/2.0);
            double dx, dy;
            Vector vertices = new Vector(10);

            // For each outer tip, a point on the ellipse sets the direction from CG.
            // Globals.LineRel then returns in v the point where that ray meets one rectangle edge,
            // so the tip lands on the boundary.
            dx = radius1 * Math.Cos(angle);
            dy = radius2 * Math.Sin(angle);
            PointReal v;
            PointReal p2 = new PointReal(CG.X + dx, CG.Y + dy);
            LineRelations lineRel = Globals.LineRel(drawPoints[3], drawPoints[2], CG, p2, out v);
            vertices.Add(v);
            angle -= deltaAngle;

            // Inner vertices sit on the ellipse scaled by _CenterDelta. For a 100x60 rectangle
            // with ratio 0.5, that ellipse has radii 25 and 15 around CG.
            dx = _CenterDelta * radius1 * Math.Cos(angle);
            dy = _CenterDelta * radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            vertices.Add(p2);
            angle -= deltaAngle;

            dx = radius1 * Math.Cos(angle);
            dy = radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            lineRel = Globals.LineRel(drawPoints[1], drawPoints[2], CG, p2, out v);
            vertices.Add(v);
            angle -= deltaAngle;

            dx = _CenterDelta * radius1 * Math.Cos(angle);
            dy = _CenterDelta * radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            vertices.Add(p2);
            angle -= deltaAngle;

            dx = radius1 * Math.Cos(angle);
            dy = radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            // The fifth and seventh vertices both meet edge 0–1. The other outer tips meet edges
            // 3–2, 1–2 and 3–4.
            lineRel = Globals.LineRel(drawPoints[0], drawPoints[1], CG, p2, out v);
            vertices.Add(v);
            angle -= deltaAngle;

            dx = _CenterDelta * radius1 * Math.Cos(angle);
            dy = _CenterDelta * radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            vertices.Add(p2);
            angle -= deltaAngle;

            dx = radius1 * Math.Cos(angle);
            dy = radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            lineRel = Globals.LineRel(drawPoints[0], drawPoints[1], CG, p2, out v);
            vertices.Add(v);
            angle -= deltaAngle;

            dx = _CenterDelta * radius1 * Math.Cos(angle);
            dy = _CenterDelta * radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            vertices.Add(p2);
            angle -= deltaAngle;

            dx = radius1 * Math.Cos(angle);
            dy = radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            lineRel = Globals.LineRel(drawPoints[3], drawPoints[4], CG, p2, out v);
            vertices.Add(v);
            angle -= deltaAngle;

            dx = _CenterDelta * radius1 * Math.Cos(angle);
            dy = _CenterDelta * radius2 * Math.Sin(angle);
            p2 = new PointReal(CG.X + dx, CG.Y + dy);
            vertices.Add(p2);
            // Adding the first vertex again closes the polygon, giving 11 points.
            vertices.Add(vertices[0]);

            // The effects path is taken only in Normal mode, with the identity-or-none transform
            // and an outline effect other than None. It returns early, so the polygon path below
            // is skipped.
            if (handlePoints && drawMode == ShapeDrawMode.Normal && this.OutlineEffect != OutlineEffect.None)
            {
                // create Graphics Path
                GraphicsPath gp = new GraphicsPath(FillMode.Winding);

                try
                {
                    List<Point> ptList = new List<Point>();
                    foreach (PointReal pt in vertices)
                    {
                        ptList.Add(grapher.RealToPoint(pt));
                    }
                    Point[] points = ptList.ToArray();

                    brush = null;
                    // A gradient brush is built over the device-space bounds, so its colours span
                    // the shape on screen. Otherwise the brush style creates its own brush.
                    if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Gradient)
                    {
                        brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                    }
                    else
                    {
                        brush = BrushStyle.CreateBrush();
                    }

                    outlineText = new OutlineText();

                    // handle shadow
                    outlineText.EnableShadow(DropShadow.Visible);
                    // SetNullShadow comes before the chosen shadow kind. If both flags are set,
                    // Extruded takes precedence over Diffused. Otherwise a plain shadow is used.
                    if (DropShadow.Visible)
                    {
                        outlineText.SetNullShadow();
                        if (DropShadow.Extruded)
                        {
                            outlineText.Extrude(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                        else if (DropShadow.Diffused)
                        {
                            outlineText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                        else
                        {
                            outlineText.Shadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                    }

                    gp.AddPolygon(points);

                    // The brush passed here is never null on this path, so the outline is filled
                    // with this brush rather than with the solid fill colour.
                    SetOutlineEffect(outlineText, brush);

                    outlineText.DrawPath(graphics, gp, true);

                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                }
                finally
                {
                    if (gp != null) gp.Dispose();
                }

                this.DrawText(grapher, ref bitmap,graphics, clipArea, drawMode); // draw Text

                return;
            }

            // The gradient brush is installed as CustomBrush only for these DrawClosed calls, then
            // disposed and cleared. A user-supplied custom brush is never overwritten, because the
            // block runs only when CustomBrush is null.
            brush = null;
            if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Gradient)
            {
                brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(base.Bounds));
                BrushStyle.CustomBrush = brush;
            }

            vertices.DrawClosed(grapher, graphics, clipArea, Bounds, this.PenStyle, this.BrushStyle, this.TransformMatrix, ShapeDrawMode.Normal);

            // The polygon is always painted in Normal mode first. Any other mode then draws a
            // second pass over it.
            if (drawMode != ShapeDrawMode.Normal)
            {
                vertices.DrawClosed(grapher, graphics, clipArea, Bounds, this.PenStyle, this.BrushStyle, this.TransformMatrix, drawMode);
            }

            if (brush != null)
            {
                brush.Dispose();
                BrushStyle.CustomBrush = null;
            }

            this.DrawText(grapher, ref bitmap, graphics, clipArea, drawMode); // draw Text

        }

        /// <summary>
        /// Adds one point after the base control points. It lies on the line from the centre toward
        /// the midpoint of edge 2–3, at distance _CenterDelta × radius2.
        /// </summary>
        public override Vector GetControlPoints(Grapher grapher)
        {
            Vector vtx = base.GetControlPoints(grapher); // 0 - 9

            Vector dpts = GetDrawPoints();// rotated bound rect points
            PointReal cg;
            Globals.FindCG(dpts, out cg, Globals.Preferences.CentroidAsCG);
            double radius1 = Globals.Dist2D(dpts[0], dpts[1]) / 2.0;
            double radius2 = Globals.Dist2D(dpts[1], dpts[2]) / 2.0;
            double r = _CenterDelta * radius2;
            double r1 = (radius1 / radius2) * r; // smaller radius, assuming ellipse

            // angle from center to opposite corner 
            PointReal p1 = new PointReal((dpts[2].X + dpts[3].X) / 2.0, (dpts[2].Y + dpts[3].Y) / 2.0);
            // When cg is the rectangle's centre, that midpoint is radius2 away. For example,
            // height 60 and ratio 0.5 put the handle 15 units out, halfway to the edge.
            double angle = Globals.Angle2D(cg, p1);

            PointReal p2 = new PointReal(cg.X + Math.Cos(angle) * r, cg.Y + Math.Sin(angle) * r);
            vtx.Add(p2); // add point at center delta

            return vtx;
        }

        /// <summary>
        /// Only the added centre-ratio handle has an index above 9. It is reported as an inner
        /// point, and all lower indices defer to the base class.
        /// </summary>
        public override ControlPointType GetControlPointType(int index)
        {
            if (index > 9)
            {
                return ControlPointType.IsInnerPoint;
            }
            return base.GetControlPointType(index);
        }

        /// <summary>
        /// Indices 10 and up are handled here and never reach the base class. Only index 10 changes
        /// state, and any higher index just performs the empty update and returns.
        /// </summary>
        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            if (index > 9)
            {
                Points.BeginUpdate();

                if (index == 10)  // inner most point is index 10
                {
                    Vector dpts = GetDrawPoints();

                    PointReal cg;
                    Globals.FindCG(dpts, out cg, Globals.Preferences.CentroidAsCG);
                    double radius1 = Globals.Dist2D(dpts[0], dpts[1]) / 2.0;
                    double radius2 = Globals.Dist2D(dpts[1], dpts[2]) / 2.0;
                    double r = _CenterDelta * radius2;
                    double r1 = (radius1 / radius2) * r; // smaller radius, assuming ellipse

                    // angle from center to opposite corner 
                    PointReal p1 = new PointReal((dpts[2].X + dpts[3].X) / 2.0, (dpts[2].Y + dpts[3].Y) / 2.0);
                    double angle = Globals.Angle2D(cg, p1);

                    // The dragged position is projected onto the centre–midpoint line through
                    // Globals.Perpend. Only its distance from cg is kept, so the direction of the
                    // drag does not matter.
                    PointReal p2 = Globals.Perpend(value, cg, p1); // perpendicular to angle line
                    double dist = Globals.Dist2D(cg, p2);
                    double maxDist = Globals.Dist2D(cg, p1);

                    // The ratio is clamped to 0..1. For example, with maxDist 30, a projected
                    // distance of 12 gives 0.4, and a distance of 45 gives 1.
                    _CenterDelta = Math.Max(0, Math.Min(1, dist / maxDist));
                }

                Points.EndUpdate();
                return;
            }

            base.UpdateControlPoint(grapher, index, value);
        }

        #endregion


    }
}
