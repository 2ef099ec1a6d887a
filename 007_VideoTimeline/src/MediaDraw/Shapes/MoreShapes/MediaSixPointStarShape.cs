/*
 * Draws a six-point star inside a rectangle-based shape. Two triangles are built from the draw
 * points and joined by a polygon union, and the first resulting outline is drawn. CenterDelta sets
 * how far four triangle corners move from the edge midpoints toward the box corners. It is saved
 * after the base data and can be changed by dragging one extra control handle, index 10. Draw
 * picks one of two paths: an outline-text renderer with shadow effects when there is no transform,
 * or the shared DrawClosed routine otherwise.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using Lorbefen.BrimeNia.Core;
using MediaDraw.TextDesigner;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    public class MediaSixPointStarShape : MediaBaseRectShape
    {
        /// <summary>
        /// A fraction along each midpoint-to-corner segment. 0 keeps the point at the midpoint and
        /// 1 moves it to the corner. The handle drag clamps it to 0–1, but the property setter
        /// stores any value.
        /// </summary>
        private double _CenterDelta = 0.5;

        public MediaSixPointStarShape()
            : base(PointReal.Empty, PointReal.Empty)
        {
        }

        public MediaSixPointStarShape(PointReal p1, PointReal p2)
            : base(p1, p2)
        {
        }


        public double CenterDelta
        {
            get
            {
                return _CenterDelta;
            }
            set
            {
                _CenterDelta = value;
            }
        }

        /// <summary>
        /// Reads the version and then CenterDelta, in the same order SaveToStream writes them after
        /// the base block.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            Int16 version = reader.ReadInt16();
            _CenterDelta = reader.ReadDouble();
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            Int16 version = 100;
            writer.Write(version);
            writer.Write(_CenterDelta);
        }

        /// <summary>
        /// Builds the star outline again on every call from the current draw points, so a change to
        /// CenterDelta shows on the next redraw without any cached geometry.
        /// </summary>
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, 
            RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            graphics.SmoothingMode = SmoothingMode;
            // The outline-text path below maps points straight to device coordinates and ignores
            // TransformMatrix. It is used only when the matrix is null or equal to the identity.
            bool simpleTransform = (TransformMatrix == null) || 
                TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D);
            
            Vector wps = GetDrawPoints();
            Vector subPts1 = new Vector(4);
            // First triangle: the midpoint of edge 2–3, and two points between a corner and the
            // midpoint of a neighbouring edge, placed by CenterDelta. Index 4 is read, so GetDrawPoints
            // must return at least five points.
            subPts1.Add(new PointReal((wps[2].X + wps[3].X)/2, (wps[2].Y + wps[3].Y)/2));
            PointReal midp = new PointReal((wps[1].X + wps[2].X)/2, (wps[1].Y + wps[2].Y)/2);
            subPts1.Add(new PointReal(midp.X + (wps[1].X - midp.X)*_CenterDelta, midp.Y + (wps[1].Y - midp.Y)*_CenterDelta));
            midp = new PointReal((wps[3].X + wps[4].X)/2, (wps[3].Y + wps[4].Y)/2);
            subPts1.Add(new PointReal(midp.X + (wps[0].X - midp.X)*_CenterDelta, midp.Y + (wps[0].Y - midp.Y)*_CenterDelta));
            subPts1.Add(subPts1[0]);
            PolygonShape polygon1 = new PolygonShape(subPts1);

            // Second triangle: the midpoint of edge 0–1 and two more CenterDelta points, pulled
            // toward corners 2 and 3. With wps[1]=(10,0), wps[2]=(10,10) and CenterDelta 0.5, the
            // midpoint (10,5) moves halfway toward (10,10), giving (10,7.5).
            Vector subPts2 = new Vector(4);
            midp = new PointReal((wps[1].X + wps[2].X)/2, (wps[1].Y + wps[2].Y)/2);
            subPts2.Add(new PointReal(midp.X + (wps[2].X - midp.X)*_CenterDelta, midp.Y + (wps[2].Y - midp.Y)*_CenterDelta));
            subPts2.Add(new PointReal((wps[0].X + wps[1].X)/2, (wps[0].Y + wps[1].Y)/2));
            midp = new PointReal((wps[3].X + wps[4].X)/2, (wps[3].Y + wps[4].Y)/2);
            subPts2.Add(new PointReal(midp.X + (wps[3].X - midp.X)*_CenterDelta, midp.Y + (wps[3].Y - midp.Y)*_CenterDelta));
            subPts2.Add(subPts2[0]);
            PolygonShape polygon2 = new PolygonShape(subPts2);

            ShapeList l1 = new ShapeList();
            ShapeList l2 = new ShapeList();
            ShapeList lOut = new ShapeList();
            l1.Add(polygon1);
            l2.Add(polygon2);
            // The union merges the two triangles into one star polygon, and only the first output
            // polygon is drawn.
            ClipPolygon.PolygonClip(PolygonClipOperation.pcoUnion, l1, l2, lOut, null);
            // If the union produces nothing, the method returns before drawing anything, including
            // the text.
            if (lOut.Count == 0) return;
            Vector subPts = lOut[0].Points;

            // Uses the outline renderer only for normal drawing of an untransformed shape that has
            // an outline effect set. Other modes, such as a drawMode other than sdmNormal, go
            // through DrawClosed.
            if (simpleTransform && drawMode == ShapeDrawMode.sdmNormal &&
                OutlineEffect != Shapes.OutlineEffect.None)
            {
                using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
                {
                    var pts = new System.Collections.Generic.List<Point>();
                    foreach (var pt in subPts) pts.Add(grapher.RealToPoint(pt));
                    Point[] scaledPoints = pts.ToArray();  
        
                    Brush customBrush = null;
                    // A gradient fill with no preset brush gets a gradient brush sized to the
                    // shape's bounds in device coordinates. In every other case the style's own
                    // brush is created. This method disposes the brush after drawing.
                    if ((BrushStyle.CustomBrush == null) &&
                        (BrushStyle.Style == FillStyle.fsGradient))
                    {
                        customBrush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, 
                            grapher.RealToRect(this.Bounds));
                    }
                    else
                    {
                        customBrush = BrushStyle.CreateBrush();
                    }
                    var formatedText = new OutlineText();
                    formatedText.EnableShadow(DropShadow.Visible);
                    // Only one shadow kind applies: extruded wins over diffused, and diffused wins
                    // over plain. SetNullShadow runs first to reset the renderer's shadow before
                    // the chosen one is set.
                    if (DropShadow.Visible)
                    {
                        formatedText.SetNullShadow();
                        if (DropShadow.Extruded)
                        {
                            formatedText.Extrude(DropShadow.Color,
                                DropShadow.Thickness,
                                new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                        else if (DropShadow.Diffused)
                        {
                            formatedText.DiffusedShadow(DropShadow.Color,
                                DropShadow.Thickness,
                                new Point(DropShadow.OffsetX,
                                    DropShadow.OffsetY));
                        }
                        else
                        {
                            formatedText.Shadow(DropShadow.Color,
                                DropShadow.Thickness,
                                new Point(DropShadow.OffsetX,
                                    DropShadow.OffsetY));
                        }
                    
                    }
                    path.AddPolygon(scaledPoints);                        
                    // The polygon has to be in the path before SetOutlineEffect and DrawPath,
                    // because DrawPath renders the path's current contents with the configured
                    // effect and brush.
                    SetOutlineEffect(formatedText, customBrush);
                    formatedText.DrawPath(graphics, path, true);
                    if (customBrush != null) customBrush.Dispose();
                }
                // Text is drawn after the star so that it appears on top of the fill and outline.
                DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
            }
            else
            {
                Brush customBrush = null;
                if ((BrushStyle.CustomBrush == null) &&
                    (BrushStyle.Style == FillStyle.fsGradient))
                {
                    customBrush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, 
                        grapher.RealToRect(this.Bounds));
                    // The gradient brush is placed in BrushStyle.CustomBrush for the time
                    // DrawClosed needs it, and it is cleared again after disposal. Leaving it set
                    // would keep a disposed brush on the style.
                    this.BrushStyle.CustomBrush = customBrush;
                }

                subPts.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle, 
                    BrushStyle, TransformMatrix, ShapeDrawMode.sdmNormal);
                // Always draws in normal mode first, then draws a second time in the requested
                // mode on top when that mode differs.
                if (drawMode != ShapeDrawMode.sdmNormal)
                {
                    subPts.DrawClosed(grapher, graphics, clipArea, Bounds, PenStyle, 
                        BrushStyle, TransformMatrix, drawMode);
                }
                if (customBrush != null) 
                    {
                    customBrush.Dispose();
                    BrushStyle.CustomBrush = null;
                }
                DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
            }
        }

        /// <summary>
        /// Appends one handle to the base control points. It sits on the line from the centre
        /// toward the midpoint of edge 2–3, at CenterDelta times half the 1–2 edge length from the
        /// centre.
        /// </summary>
        public override Vector GetControlPoints(Grapher grapher)
        {
            Vector vCP = base.GetControlPoints(grapher);
            Vector points = GetDrawPoints();

            PointReal center;
            Globals.FindCG(points, out center, 
                Globals.Preferences.CentroidAsCG);

            double radiusx = Globals.Dist2D(points[0], points[1])/2;
            double radiusy = Globals.Dist2D(points[1], points[2])/2;           
          
            // Example: with edge 1–2 of length 40 (radiusy 20) and CenterDelta 0.5, the handle is
            // 10 units from the centre.
            double deltaPxy = _CenterDelta*radiusy;
            double deltaPx = (radiusx/radiusy)*deltaPxy;
            PointReal pt = new PointReal((points[2].X + points[3].X)/2, 
                (points[2].Y + points[3].Y)/2);
            double angle = Globals.Angle2D(center, pt);
            PointReal centerDeltaPoint = new PointReal(center.X + 
                deltaPxy*Math.Cos(angle), center.Y + deltaPxy*Math.Sin(angle));
            vCP.Add(centerDeltaPoint);
            return vCP;            
        }

        /// <summary>
        /// Indices 10 and above belong to the handle added in GetControlPoints, and the base types
        /// cover the rest.
        /// </summary>
        public override ControlPointType GetControlPointType(int index)
        {
            return (index > 9) ? 
                ControlPointType.ctBigSquare : base.GetControlPointType(index);
        }

        public override void UpdateControlPoint(Grapher grapher,
             int index, PointReal value)
        {
            // Indices up to 9 go to the base shape. Any index above 10 changes nothing, although
            // it is still wrapped in Begin/EndUpdate.
            if (index <= 9) 
                base.UpdateControlPoint(grapher, index, value);
            else
            {
                Points.BeginUpdate();
                if (index == 10)
                {
                    Vector points = GetDrawPoints();
                    PointReal center;
                    Globals.FindCG(points, out center, 
                        Globals.Preferences.CentroidAsCG);

                    double radiusx = Globals.Dist2D(points[0], points[1])/2;
                    double radiusy = Globals.Dist2D(points[1], points[2])/2;           
          
                    double deltaPxy = _CenterDelta*radiusy;
                    double deltaPx = (radiusx/radiusy)*deltaPxy;
                    PointReal pt = new PointReal((points[2].X + points[3].X)/2, 
                        (points[2].Y + points[3].Y)/2);

                    double angle = Globals.Angle2D(center, pt);

                    // Turns the dragged position into a point tied to the centre-to-midpoint line,
                    // so that only the distance along that line changes CenterDelta.
                    PointReal CenterDelta = Globals.Perpend(value, center, pt);
                    double dist = Globals.Dist2D(center, CenterDelta);
                    double dist2 = Globals.Dist2D(center, pt);
                    // The ratio is clamped to 0–1. For example, with a centre-to-midpoint distance
                    // of 20, a projected distance of 15 gives 0.75, and 30 is clamped to 1.
                    // Distances are unsigned, so a point on the far side of the centre gives the
                    // same ratio.
                    _CenterDelta = Math.Max(0, Math.Min(1, dist/dist2));
                    
                }
                Points.EndUpdate();
            }
        }

    }
}
