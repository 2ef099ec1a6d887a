/*
 * Draws a shape as a double-ended arrow polygon whose vertices are measured along the outline
 * given by GetDrawPoints, and adds two handles that adjust the arrow's proportions. ArrowDelta and
 * ArrowSemiHeightDelta are fractions of edge lengths. Draw, GetControlPoints and
 * UpdateControlPoint all turn these fractions into positions with TravelDistance offsets built
 * from cumulative edge lengths (0–1, 1–2, 2–3, 3–4) and with Perpend. The base class handles
 * control point indices below 10. Indices 10 and 11 are the two handles that GetControlPoints
 * appends and that UpdateControlPoint turns back into the two fractions. Both fractions are saved
 * after the base data and a version number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorbefen.BrimeNia.Core;
using System.IO;
using System.Drawing;
using System.Xml.Serialization;


namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    public class MediaDoubleArrowShape : MediaBaseRectShape
    {
        public MediaDoubleArrowShape() : base(PointReal.Empty, PointReal.Empty) { }

        public MediaDoubleArrowShape(PointReal p1, PointReal p2) : base( p1,  p2) { }

        /// <summary>
        /// Fraction of an edge length. Draw clamps it to 0..1 and the handle keeps it within
        /// 0..0.5, while the setter and the loader store any value as given.
        /// </summary>
        double _ArrowDelta = 0.2;

        public double ArrowDelta
        {
            get { return _ArrowDelta; }
            set { _ArrowDelta = value; }
        }

        /// <summary>
        /// Fraction of the 3–4 edge length. The handle keeps it within 0.01..0.49, and Draw
        /// multiplies by it without clamping.
        /// </summary>
        double _ArrowSemiHeightDelta = 0.25;

        public double ArrowSemiHeightDelta
        {
            get { return _ArrowSemiHeightDelta; }
            set { _ArrowSemiHeightDelta = value; }
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            // Read only to keep the stream position in step with SaveToStream; the value is not
            // checked.
            short version = reader.ReadInt16();

            _ArrowDelta = reader.ReadDouble();
            
            _ArrowSemiHeightDelta = reader.ReadDouble();

            
        }
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            short version = 100;

            writer.Write(version);

            writer.Write(_ArrowDelta);
            writer.Write(_ArrowSemiHeightDelta);
        }

        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            graphics.SmoothingMode = this.SmoothingMode;

            // A null matrix counts as identity. The outline branch below maps points with
            // grapher.RealToPoint and never applies TransformMatrix, so it is taken only when
            // there is no transform.
            bool isIdentity = (TransformMatrix == null) || this.TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D);

            Vector drawPoints = GetDrawPoints();

            double delta = Math.Min(1.0, Math.Max(0, _ArrowDelta)); // 0-1 range

            double lineLength;

            lineLength = Globals.Dist2D(drawPoints[0], drawPoints[1]);

            // Example: with a 0–1 edge of 100 and ArrowDelta 0.2, arrowDeltaLength is 20 and
            // distPointBegin lies 80 along the outline from point 0.
            double arrowDeltaLength = lineLength * delta;

            int ptIndex1, ptIndex2;

            PointReal distPointBegin, distPointTopBegin, distPointTopEnd, distPointPerp0, distPointPerp1;

            // If any TravelDistance call reports failure, Draw returns before anything is drawn,
            // the text included.
            if (!drawPoints.TravelDistance((lineLength * (1 - delta)), out distPointBegin, out ptIndex1, out ptIndex2)) return;

            // Midpoint of the 1–2 edge, reached as the full 0–1 length plus half the 1–2 length.
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) / 2.0, out distPointTopBegin, out ptIndex1, out ptIndex2)) return;

            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + arrowDeltaLength, out distPointPerp0, out ptIndex1, out ptIndex2)) return;

            double fullArrowHeight = Globals.Dist2D(drawPoints[3], drawPoints[4]);

            // Example: a 3–4 edge of 80 with the default 0.25 gives semiHeight 20, so the next
            // point lies 40 - 20 = 20 past point 3.
            double semiHeight = fullArrowHeight * _ArrowSemiHeightDelta;

            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) + (fullArrowHeight / 2.0) - semiHeight, out distPointPerp1, out ptIndex1, out ptIndex2)) return;

            // The offset is taken past point 1 but sized from the 3–4 edge; with the numbers above
            // it lands 40 + 20 = 60 along from point 1.
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + (fullArrowHeight / 2.0) + semiHeight, out distPointTopEnd, out ptIndex1, out ptIndex2)) return;

            PointReal arrowTopPoint = Globals.Perpend(distPointPerp0, distPointPerp1, distPointTopEnd);

            PointReal distPointEnd;
            // Mirror of distPointTopEnd: 40 - 20 = 20 along from point 1 with the example numbers.
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + ((fullArrowHeight / 2.0) - semiHeight), out distPointEnd, out ptIndex1, out ptIndex2)) return;

            PointReal distPointPerp2;
            // Lies arrowDeltaLength before point 3.
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) - arrowDeltaLength, out distPointPerp2, out ptIndex1, out ptIndex2)) return;

            
            PointReal arrowBottomPoint = Globals.Perpend(distPointPerp2, distPointPerp1, distPointTopEnd);

            PointReal distPointBottomEnd;
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) + fullArrowHeight / 2.0, out distPointBottomEnd, out ptIndex1, out ptIndex2)) return;

            PointReal arrowTopPoint0 = Globals.Perpend(distPointPerp2, drawPoints[0], drawPoints[1]);
            
            PointReal distPointBottomBegin;
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) + (fullArrowHeight / 2.0 + semiHeight), out distPointBottomBegin, out ptIndex1, out ptIndex2)) return;

            PointReal arrowBottomPoint0 = Globals.Perpend(arrowTopPoint0, distPointEnd, distPointBottomBegin);

            PointReal arrowBottomPoint1 = Globals.Perpend(distPointBegin, distPointEnd, distPointBottomBegin);

            // Eleven vertices, with the first repeated at the end so the polygon closes on
            // distPointBegin.
            Vector arrowPoints = new Vector(new PointReal[] { distPointBegin, distPointTopBegin, distPointPerp0, arrowTopPoint, arrowBottomPoint, distPointPerp2, distPointBottomEnd, arrowTopPoint0, arrowBottomPoint0, arrowBottomPoint1, distPointBegin });
                        
            if (isIdentity && (drawMode == ShapeDrawMode.AntiAliased) && (this.OutlineEffect != OutlineEffect.None))
            {
                using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(System.Drawing.Drawing2D.FillMode.Winding))
                {
                    // Points are converted to integer device points, so this path drops sub-pixel
                    // precision.
                    List<Point> lstPoints = new List<Point>();
                    foreach (PointReal item in arrowPoints)
                    {
                        Point pt = (Point)grapher.RealToPoint(item);
                        lstPoints.Add(pt);
                    }

                    Point[] points = lstPoints.ToArray();
                    Brush brush = null;

                    // A gradient is rebuilt on each draw and sized to the shape's bounds in device
                    // space; any other style uses BrushStyle's ordinary brush.
                    if ((base.BrushStyle.CustomBrush == null) && (base.BrushStyle.Style == FillStyle.Gradient))
                    {
                        brush = base.BrushStyle.CreateGradientBrush(base.BrushStyle.GradientParameters, grapher.RealToRect(base.Bounds));
                    }
                    else
                    {
                        brush = base.BrushStyle.CreateBrush();
                    }

                    global::MediaDraw.TextDesigner.OutlineText outlineText = new global::MediaDraw.TextDesigner.OutlineText();

                    outlineText.EnableShadow(this.DropShadow.Visible);

                    if (this.DropShadow.Visible)
                    {
                        outlineText.SetNullShadow(); // clear any previous shadow setup

                        // Extruded takes precedence over Diffused, and a plain shadow is used when
                        // neither flag is set.
                        if (this.DropShadow.Extruded)
                        {
                            outlineText.Extrude(this.DropShadow.Color, this.DropShadow.Thickness,
                                                new System.Drawing.Point(this.DropShadow.OffsetX, this.DropShadow.OffsetY));
                        }
                        else if (this.DropShadow.Diffused)
                        {
                            outlineText.DiffusedShadow(this.DropShadow.Color, this.DropShadow.Thickness,
                                                       new System.Drawing.Point(this.DropShadow.OffsetX, this.DropShadow.OffsetY));

                        }
                        else
                        {
                            outlineText.Shadow(this.DropShadow.Color, this.DropShadow.Thickness,
                                               new System.Drawing.Point(this.DropShadow.OffsetX, this.DropShadow.OffsetY));
                        }

                    }

                    path.AddPolygon(points);

                    this.SetOutlineEffect(outlineText, brush);

                    outlineText.DrawPath(graphics, path, true);


                    if (brush != null) 
                        brush.Dispose();
                }

                // Text is drawn after the shape so it appears on top.
                DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
            }
            else
            {
                Brush br = null;
                if ((base.BrushStyle.CustomBrush == null) && (base.BrushStyle.Style == FillStyle.Gradient))
                {
                    br = base.BrushStyle.CreateGradientBrush(base.BrushStyle.GradientParameters, grapher.RealToRect(base.Bounds));

                    // Cache the gradient brush. For other brushes it is created rapidly and not cached
                    base.BrushStyle.CustomBrush = br;
                }

                // The outline is always drawn anti-aliased first, then drawn again in the
                // requested mode when that mode differs.
                arrowPoints.DrawClosed(grapher, graphics, clipArea, base.Bounds, base.PenStyle, base.BrushStyle, base.TransformMatrix, ShapeDrawMode.AntiAliased);

                if (drawMode != ShapeDrawMode.AntiAliased)
                {
                    arrowPoints.DrawClosed(grapher, graphics, clipArea, base.Bounds, base.PenStyle, base.BrushStyle, base.TransformMatrix, drawMode);
                }

                // Clearing CustomBrush after disposal means the next Draw finds no custom brush
                // and rebuilds the gradient for the current bounds, instead of reusing a disposed
                // brush.
                if (br != null)
                {
                    br.Dispose();

                    // set cached brush to null
                    base.BrushStyle.CustomBrush = null;
                }


                DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
            }


        }
        public override Vector GetControlPoints(Grapher grapher)
        {
            Vector res = base.GetControlPoints(grapher);
            Vector drawPoints = GetDrawPoints();

            // ArrowDelta scales the 2–3 edge here, which is the same edge UpdateControlPoint
            // measures against, so a dragged handle stays where it was dropped. Example: with
            // edges 0–1 = 50, 1–2 = 30, 2–3 = 200 and ArrowDelta 0.2, the handle is 50 + 30 + 40 =
            // 120 along, which is 40 past point 2.
            double lineLength = Globals.Dist2D(drawPoints[2], drawPoints[3]);
            double arrowDeltaLength = lineLength * Math.Min(1.0, Math.Max(0, _ArrowDelta));

            int ptIndex1, ptIndex2;
            PointReal distPointPerp0;
            // The handle is appended only when TravelDistance succeeds.
            if (drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + arrowDeltaLength, out distPointPerp0, out ptIndex1, out ptIndex2))
                res.Add(distPointPerp0);


            lineLength = Globals.Dist2D(drawPoints[3], drawPoints[4]);
            // The second handle sits arrowDeltaLength before the middle of the 3–4 edge; an edge
            // of 80 at 0.25 puts it 40 - 20 = 20 past point 3.
            arrowDeltaLength = lineLength * Math.Min(1.0, Math.Max(0, _ArrowSemiHeightDelta));

            PointReal distPointPerp1;
            if (drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) + Globals.Dist2D(drawPoints[3], drawPoints[4]) / 2d - arrowDeltaLength, out distPointPerp1, out ptIndex1, out ptIndex2))
                res.Add(distPointPerp1);



            return res;
        }

        public override ControlPointType GetControlPointType(int index)
        {
            // Any index of 10 or more is reported as Smooth.
            if (index < 10) 
                return base.GetControlPointType(index);
            else 
                return ControlPointType.Smooth;
        }

        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            if (index < 10) 
                base.UpdateControlPoint(grapher, index, value);
            else
            {
                // Indices above 11 change nothing but still pass through the BeginUpdate/EndUpdate
                // pair.
                Points.BeginUpdate();

                if (index == 10)
                {
                    // Arrow point
                    Vector drawPoints = GetDrawPoints();

                    PointReal projected = Globals.Perpend(value, drawPoints[2], drawPoints[3]);

                    double fullLen = Globals.Dist2D(drawPoints[3], drawPoints[2]);
                    double delta = Globals.Dist2D(drawPoints[2], projected);

                    // Distance from point 2 to Perpend's result, as a fraction of the 2–3 edge and
                    // capped at 0.5. On an edge of 200, a result 50 from point 2 gives 0.25, and
                    // one 150 away gives 0.5.
                    this._ArrowDelta = Math.Max(0, Math.Min(0.5, delta / fullLen));
                }
                else if( index == 11)
                {
                    // Arrow point

                    Vector drawPoints = GetDrawPoints();

                    PointReal projected = Globals.Perpend(value, drawPoints[3], drawPoints[4]);

                    PointReal center = new PointReal((drawPoints[3].X + drawPoints[4].X) / 2.0, (drawPoints[3].Y + drawPoints[4].Y) / 2.0);

                    double fullLen = Globals.Dist2D(drawPoints[3], drawPoints[4]);
                    // The distance is unsigned, so a drag the same amount to either side of the
                    // middle gives the same fraction.
                    double delta = Globals.Dist2D(center, projected);

                    // This is the distance from the middle of the 3–4 edge as a fraction of that
                    // edge, limited to 0.01..0.49. On an edge of 80, a drag 20 from the
                    // middle gives 0.25.
                    this._ArrowSemiHeightDelta = Math.Max(0.01, Math.Min(0.49, delta / fullLen));
                }

                Points.EndUpdate();
            }


        }
     
    }
}
