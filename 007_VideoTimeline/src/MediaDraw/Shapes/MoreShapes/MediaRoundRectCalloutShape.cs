/*
 * Draws and edits a callout shape: a rounded rectangle joined with a triangular tail whose two
 * base points and tip are stored as fractions of the shape's edges. Draw and GetControlPoints
 * derive the tail corners from GetDrawPoints by walking set distances along that outline, so both
 * place the same three points, and UpdateControlPoint turns a dragged handle back into those
 * fractions. Drawing fills the union of the body polygon and the tail triangle. The body is the
 * plain draw-point polygon when a non-identity transform is set and drawMode is not None, and a
 * flattened GDI+ rounded-rectangle path otherwise. SaveToStream and LoadFromStream append the
 * fractions and the radius after the base shape's data in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using System.IO;


namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    /// <summary>
    /// UpdateControlPoint and GetControlPointType treat indices up to 9 as the base shape's
    /// handles; GetControlPoints appends the tail's first base point, the tip, the second base
    /// point and the radius handle after them, and UpdateControlPoint handles these as 10, 11, 12
    /// and 13.
    /// </summary>
    public class MediaRoundRectCalloutShape : MediaBaseRectShape
    {
        /// <summary>
        /// Both points start as PointReal.Empty; the tail fractions and radius take the field
        /// defaults below.
        /// </summary>
        public MediaRoundRectCalloutShape() : base(PointReal.Empty, PointReal.Empty) { }

        /// <summary>
        /// p1 and p2 are handed to the base class unchanged.
        /// </summary>
        public MediaRoundRectCalloutShape(PointReal p1, PointReal p2)
            : base(p1, p2)
        {
        }

        // --------------------------------------------------------------
        public double Radius
        {
            // Corner radius in drawing units. The setter does not limit it; Draw clamps it to zero
            // or more and below a third of the smaller bounds side, and handle 13 caps it at a
            // third of one edge.
            get { return _Radius; }
            set { _Radius = value; }
        }
        /// <summary>
        /// X1Perc and Y1Perc place the first tail base point as fractions of the outline's edges, X
        /// along edge 0–1 and Y along edge 3–4 of the draw points; Draw and GetControlPoints clamp
        /// both to 0..1 on use, but the setters store any value.
        /// </summary>
        public double X1Perc
        {
            get { return _X1Perc; }
            set { _X1Perc = value; }
        }
        public double Y1Perc
        {
            get { return _Y1Perc; }
            set { _Y1Perc = value; }
        }
        /// <summary>
        /// X2Perc and Y2Perc offset the tail tip from draw point 3 by fractions of the width and
        /// height, with no clamping, so the tip can lie outside the body; the negative default
        /// Y2Perc puts it there.
        /// </summary>
        public double X2Perc
        {
            get { return _X2Perc; }
            set { _X2Perc = value; }
        }
        public double Y2Perc
        {
            get { return _Y2Perc; }
            set { _Y2Perc = value; }
        }
        /// <summary>
        /// X3Perc and Y3Perc place the second tail base point the same way X1Perc and Y1Perc place
        /// the first.
        /// </summary>
        public double X3Perc
        {
            get { return _X3Perc; }
            set { _X3Perc = value; }
        }
        public double Y3Perc
        {
            get { return _Y3Perc; }
            set { _Y3Perc = value; }
        }
        //--------------------------------------------------------------
        public override void LoadFromStream(BinaryReader reader)
        {

            // The read order must match SaveToStream: base data, a version word, the six tail
            // fractions in X1, Y1, X2, Y2, X3, Y3 order, then the radius.
            base.LoadFromStream(reader);
            // The version is read only to advance the stream; its value does not change what is
            // read next.
            Int16 version = reader.ReadInt16(); // version

            _X1Perc = reader.ReadDouble();
            _Y1Perc = reader.ReadDouble();

            _X2Perc = reader.ReadDouble();
            _Y2Perc = reader.ReadDouble();

            _X3Perc = reader.ReadDouble();
            _Y3Perc = reader.ReadDouble();

            _Radius = reader.ReadDouble();
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            // Base data goes first so the base class reads back its own part before this class's
            // fields.
            base.SaveToStream(writer);
            // Writes 100 as the format version; LoadFromStream reads it but does not check it.
            short version = 100;
            writer.Write(version);

            writer.Write(_X1Perc);
            writer.Write(_Y1Perc);

            writer.Write(_X2Perc);
            writer.Write(_Y2Perc);

            writer.Write(_X3Perc);
            writer.Write(_Y3Perc);

            writer.Write(_Radius);
        }

        /// <summary>
        /// Builds the tail triangle first, then draws the union of body and tail; if any walk along
        /// the outline fails, the method returns without drawing anything.
        /// </summary>
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        { 
            graphics.SmoothingMode = this.SmoothingMode;

            // A missing matrix counts the same as an identity matrix.
            bool noTransform = TransformMatrix == null || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D);

            // The walks below index draw points 0 to 4 as consecutive edges; TravelDistance
            // returns the point a given distance along the whole point list, and false when it
            // cannot.
            Vector drawPoints = this.GetDrawPoints();

            // X1a lies on edge 0–1 at fraction X1Perc from point 0; a 100-long edge with X1Perc
            // 0.2 gives a point 20 along.
            double dist = Globals.Dist2D(drawPoints[0], drawPoints[1]);
            double dw = dist * Math.Min(1, Math.Max(0, this._X1Perc));
            PointReal X1a, X1b;
            int i_seg, seg0;
            if (!drawPoints.TravelDistance(dw, out X1a, out i_seg, out seg0))
                return;

            // X1b lies on edge 2–3 at the same fraction measured back from point 3: the walk
            // covers edges 0–1 and 1–2 and then edge 2–3 minus dw, so a 100-long edge with 0.2
            // stops 20 short of point 3.
            dist = Globals.Dist2D(drawPoints[2], drawPoints[3]);
            dw = dist * Math.Min(1, Math.Max(0, this._X1Perc));

            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + dist - dw, out X1b, out i_seg, out seg0))
                return;

            // Y1a lies on edge 3–4 at fraction Y1Perc from point 3, reached after walking the
            // first three edges whole.
            dist = Globals.Dist2D(drawPoints[3], drawPoints[4]);
            dw = dist * Math.Min(1, Math.Max(0, this._Y1Perc));
            PointReal Y1a;
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) + dw, out Y1a, out i_seg, out seg0))
                return;

            // The first tail base point comes from Perpend with Y1a against the line through X1a
            // and X1b, the two points at fraction X1Perc on opposite edges.
            PointReal Y1b = Globals.Perpend(Y1a, X1a, X1b);

            // The tip offset is not clamped and is added along the X and Y axes from point 3;
            // width 100, height 50, X2Perc 0.3 and Y2Perc -1.15 give dx2 30 and dy2 -57.5.
            dist = Globals.Dist2D(drawPoints[0], drawPoints[1]);
            double dx2 = dist * this._X2Perc;
            dist = Globals.Dist2D(drawPoints[1], drawPoints[2]);
            double dy2 = dist * this._Y2Perc;

            PointReal X2c = new PointReal(drawPoints[3].X + dx2, drawPoints[3].Y + dy2);

            // The same three walks with X3Perc and Y3Perc give the second base point, reusing the
            // X1a, X1b and Y1a variables.
            dist = Globals.Dist2D(drawPoints[0], drawPoints[1]);
            dw = dist * Math.Min(1, Math.Max(0, this._X3Perc));
            if (!drawPoints.TravelDistance(dw, out X1a, out i_seg, out seg0))
                return;

            dist = Globals.Dist2D(drawPoints[2], drawPoints[3]);
            dw = dist * Math.Min(1, Math.Max(0, this._X3Perc));

            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + dist - dw, out X1b, out i_seg, out seg0))
                return;

            dist = Globals.Dist2D(drawPoints[3], drawPoints[4]);
            dw = dist * Math.Min(1, Math.Max(0, this._Y3Perc));
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) + dw, out Y1a, out i_seg, out seg0))
                return;

            PointReal Y3b = Globals.Perpend(Y1a, X1a, X1b);

            // The first point is repeated to close the triangle.
            PointReal[] triangle = new PointReal[]{
                Y1b, X2c, Y3b, Y1b
            };

            Brush brushShape;

            // With a non-identity transform and a draw mode set, the body is the plain draw-point
            // polygon, so the radius is not used in this branch.
            if (!noTransform && drawMode != ShapeDrawMode.None)
            {
                PolygonShape user = new PolygonShape(((Vector)drawPoints).ToArray());
                PolygonShape orig = new PolygonShape(triangle);

                ShapeList users = new ShapeList();
                ShapeList origs = new ShapeList();
                ShapeList results = new ShapeList();
                users.Add(user);
                origs.Add(orig);

                // The drawn outline is the UNION of the body polygon and the tail triangle.
                // When the clip returns nothing the whole shape is skipped, and only results[0] is
                // used, so any further result polygons are not drawn.
                ClipPolygon.PolygonClip(PolygonClipOperation.Union, users, origs, results, null);
                if (results.Count == 0)
                    return;
                Vector points = results[0].Points;
                brushShape = null;
                // A textured style with no custom brush gets a gradient sized to the union's
                // screen bounds, installed as CustomBrush only for these draws and then disposed
                // and cleared, so each call builds a fresh one.
                if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Textured)
                {
                    brushShape = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(points.Bounds));
                    BrushStyle.CustomBrush = brushShape;
                }
                // The first pass uses ShapeDrawMode.None; a second pass with drawMode follows when
                // one is set.
                points.DrawClosed(grapher, graphics, clipArea, this.Bounds, PenStyle, BrushStyle, TransformMatrix, ShapeDrawMode.None);

                if (drawMode != ShapeDrawMode.None)
                {
                    points.DrawClosed(grapher, graphics, clipArea, this.Bounds, PenStyle, BrushStyle, TransformMatrix, drawMode);
                }

                if (brushShape != null)
                {
                    brushShape.Dispose();
                    BrushStyle.CustomBrush = null;
                }
            }
            else
            {
                // Reached when no transform is set or drawMode is None; the rounded rectangle is
                // built here.
                RectReal bounds = noTransform ? Bounds : Globals.TransformRect2D(Bounds, TransformMatrix);
                // The radius is clamped to zero or more and, once it reaches a third of either
                // side, set to a third of the smaller one; bounds 90 by 60 with Radius 25 give 25
                // ≥ 20, so rd becomes 20.
                double rd = Math.Max(0, this._Radius);
                if ((rd >= bounds.Width / 3) || (rd >= bounds.Height / 3))
                {
                    rd = Math.Min(bounds.Width / 3, bounds.Height / 3);
                }

                // The two defining points, transformed when a matrix is set, are normalised into r
                // so Xmin and Ymin hold the smaller values.
                PointReal[] points = new PointReal[2];
                points[0] = noTransform ? Points[0] : Globals.TransformPoint2D(Points[0], TransformMatrix);
                points[1] = noTransform ? Points[1] : Globals.TransformPoint2D(Points[1], TransformMatrix);

                RectReal r = new RectReal(points[0], points[1]);
                r.Normalize();

                // pts holds the four corner-arc centres, each inset by rd on both axes from a
                // corner of r.
                PointReal[] pts = new PointReal[4];
                pts[0] = new PointReal(r.Xmin + rd, r.Ymin + rd);
                pts[1] = new PointReal(r.Xmax - rd, r.Ymin + rd);
                pts[2] = new PointReal(r.Xmax - rd, r.Ymax - rd);
                pts[3] = new PointReal(r.Xmin + rd, r.Ymax - rd);

                MatrixReal rotTransf = null;
                double xs = 0;
                double ys = 0;

                // Rotation turns about the midpoint of the untransformed Points[0] and Points[1];
                // when RotateAngle is 0, rotTransf stays null and the outline points are used
                // unrotated.
                if (RotateAngle != 0)
                {
                    xs = (Points[0].X + Points[1].X) / 2;
                    ys = (Points[0].Y + Points[1].Y) / 2;
                    rotTransf = Globals.Rotate2D(RotateAngle, Globals.Point2D(xs, ys));
                }

                Vector rect = new Vector();
                using (GraphicsPath rectPath = new GraphicsPath(FillMode.Winding))
                {
                    Rectangle pr;
                    Point ofs = new Point(0, 0);
                    // When rotated, the device transform is reset and path points are made
                    // relative to the rectangle centre. They are put back and turned about that
                    // centre when the outline is read below.
                    if (RotateAngle != 0)
                    {
                        graphics.ResetTransform();
                        ofs = grapher.RealToPoint(new PointReal((Points[0].X + Points[1].X) / 2,
                            (Points[0].Y + Points[1].Y) / 2));
                    }

                    RectReal r1;

                    // Each corner arc uses a square of side 2·rd around its centre, in screen
                    // units; the arc is skipped when that square is empty, as with rd 0, and the
                    // straight sides alone then form the corners.
                    r1 = new RectReal(pts[3].X - rd, pts[3].Y - rd, pts[3].X + rd, pts[3].Y + rd);
                    pr = grapher.RealToRect(r1);
                    pr.Offset(-ofs.X, -ofs.Y);
                    if (pr.Width > 0 && pr.Height > 0)
                        rectPath.AddArc(pr, 180, 90);

                    // Straight sides join the arcs; every point is shifted by -ofs, which stays
                    // zero when there is no rotation.
                    Point p1 = grapher.RealToPoint(new PointReal(pts[3].X, pts[3].Y + rd));
                    p1.Offset(-ofs.X, -ofs.Y);
                    Point p2 = grapher.RealToPoint(new PointReal(pts[2].X - rd, pts[2].Y + rd));
                    p2.Offset(-ofs.X, -ofs.Y);
                    rectPath.AddLine(p1, p2);

                    r1 = new RectReal(pts[2].X - rd, pts[2].Y - rd, pts[2].X + rd, pts[2].Y + rd);
                    pr = grapher.RealToRect(r1);
                    pr.Offset(-ofs.X, -ofs.Y);
                    if (pr.Width > 0 && pr.Height > 0)
                        rectPath.AddArc(pr, 270, 90);

                    p1 = grapher.RealToPoint(new PointReal(pts[2].X + rd, pts[2].Y - rd));
                    p1.Offset(-ofs.X, -ofs.Y);
                    p2 = grapher.RealToPoint(new PointReal(pts[1].X + rd, pts[1].Y + rd));
                    p2.Offset(-ofs.X, -ofs.Y);
                    rectPath.AddLine(p1, p2);

                    r1 = new RectReal(pts[1].X - rd, pts[1].Y - rd, pts[1].X + rd, pts[1].Y + rd);
                    pr = grapher.RealToRect(r1);
                    pr.Offset(-ofs.X, -ofs.Y);
                    if (pr.Width > 0 && pr.Height > 0)
                        rectPath.AddArc(pr, 0, 90);

                    p1 = grapher.RealToPoint(new PointReal(pts[1].X - rd, pts[1].Y - rd));
                    p1.Offset(-ofs.X, -ofs.Y);
                    p2 = grapher.RealToPoint(new PointReal(pts[0].X + rd, pts[0].Y - rd));
                    p2.Offset(-ofs.X, -ofs.Y);
                    rectPath.AddLine(p1, p2);

                    r1 = new RectReal(pts[0].X - rd, pts[0].Y - rd, pts[0].X + rd, pts[0].Y + rd);
                    pr = grapher.RealToRect(r1);
                    pr.Offset(-ofs.X, -ofs.Y);
                    if (pr.Width > 0 && pr.Height > 0)
                        rectPath.AddArc(pr, 90, 90);
                    //close        
                    rectPath.CloseFigure();
                    // Flatten turns the arcs into line segments, so PathPoints can be joined as a
                    // plain polygon with the tail triangle.
                    rectPath.Flatten();

                    PointF[] pf = rectPath.PathPoints;

                    // Each flattened point is shifted back by ofs, converted to drawing units, and
                    // rotated about the centre when rotTransf is set.
                    foreach (PointF point in pf)
                    {
                        PointReal pt = grapher.PointToReal(new PointF(point.X + ofs.X, point.Y + ofs.Y));
                        rect.Add(rotTransf == null ? pt : Globals.TransformPoint2D(pt, rotTransf));
                    }

                }

                // The same union as in the transformed branch, now with the rounded outline as the
                // body polygon.
                PolygonShape user = new PolygonShape(((Vector)rect).ToArray());
                PolygonShape orig = new PolygonShape(triangle);

                ShapeList users = new ShapeList();
                ShapeList origs = new ShapeList();
                ShapeList results = new ShapeList();
                users.Add(user);
                origs.Add(orig);

                ClipPolygon.PolygonClip(PolygonClipOperation.Union, users, origs, results, null);
                if (results.Count == 0)
                    return;
                Vector clipPoints = results[0].Points;

                // The outline-effect path runs only with no transform, no draw mode and an effect
                // chosen; the union becomes a screen-space polygon drawn through OutlineText.
                if (noTransform && drawMode == ShapeDrawMode.None && OutlineEffect != VideoTimeline.MediaDraw.Shapes.OutlineEffect.None)
                {
                    using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
                    {
                        
                        List<Point> ptsa = new List<Point>();
                        foreach (var pt in (List<PointReal>)clipPoints)
                        {
                            ptsa.Add(grapher.RealToPoint(pt));
                        }

                        Point[] gp = ptsa.ToArray();
                        brushShape = null;
                        // Here a brush is always made, a gradient for a textured style with no
                        // custom brush and BrushStyle.CreateBrush otherwise; it is not installed
                        // as CustomBrush and is disposed once the path is drawn.
                        if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Textured)
                        {
                            brushShape = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(clipPoints.Bounds));

                        }
                        else
                        {
                            brushShape = BrushStyle.CreateBrush();
                        }

                        global::MediaDraw.TextDesigner.OutlineText outlineText = new global::MediaDraw.TextDesigner.OutlineText();
                        
                        // The shadow kind follows DropShadow: Extruded takes priority over
                        // Diffused, and a plain shadow is used when neither is set; SetNullShadow
                        // runs before any of them.
                        outlineText.EnableShadow(DropShadow.Visible);
                        if (DropShadow.Visible)
                        {
                            outlineText.SetNullShadow();
                            if (DropShadow.Extruded)
                            {
                                outlineText.Extrude(DropShadow.Color,  DropShadow.Thickness,
                                    new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                            else if (DropShadow.Diffused)
                            {
                                outlineText.DiffusedShadow(DropShadow.Color,  DropShadow.Thickness,
                                    new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                            else
                            {
                                outlineText.Shadow(DropShadow.Color, DropShadow.Thickness,
                                    new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }

                        }
                        
                        path.AddPolygon(gp);
                        SetOutlineEffect(outlineText, brushShape);

                        outlineText.DrawPath(graphics, path, true);

                        if (brushShape != null)
                        {
                            brushShape.Dispose();
                        }
                    }

                    // Text is drawn after the outline so it lies on top of it.
                    DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
                }
                else
                {
                    // Otherwise the union is drawn with DrawClosed, with the same temporary
                    // gradient handling as the transformed branch.
                    brushShape = null;
                    if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Textured)
                    {
                        brushShape = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(clipPoints.Bounds));
                        BrushStyle.CustomBrush = brushShape;
                    }

                    clipPoints.DrawClosed(grapher, graphics, clipArea, this.Bounds, PenStyle, BrushStyle, TransformMatrix, ShapeDrawMode.None);

                    // drawMode can be None here, and then only the first pass runs.
                    if (drawMode != ShapeDrawMode.None)
                    {
                        clipPoints.DrawClosed(grapher, graphics, clipArea, this.Bounds, PenStyle, BrushStyle, TransformMatrix, drawMode);
                    }

                    if (brushShape != null)
                    {
                        brushShape.Dispose();
                        BrushStyle.CustomBrush = null;
                    }

                    DrawText(grapher, ref bitmap, graphics, clipArea, drawMode);
                }
            }
        }

        /// <summary>
        /// Calculate the handles for this shape.
        /// </summary>
        public override Vector GetControlPoints(Grapher grapher)
        {
            // Starts from the base handles; the tail and radius handles are appended only if every
            // walk succeeds, so on any failure the list holds the base handles alone.
            Vector pathPts = base.GetControlPoints(grapher);
           

            Vector drawPoints = this.GetDrawPoints();

            // These walks repeat the ones in Draw, so the tail handles sit on the drawn tail
            // corners.
            double dist = Globals.Dist2D(drawPoints[0], drawPoints[1]);
            double dw = dist * Math.Min(1, Math.Max(0, this._X1Perc));
            PointReal X1a, X1b;
            int i_seg, seg0;
            if (!drawPoints.TravelDistance(dw, out X1a, out i_seg, out seg0))
                return pathPts;

            dist = Globals.Dist2D(drawPoints[2], drawPoints[3]);
            dw = dist * Math.Min(1, Math.Max(0, this._X1Perc));

            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + dist - dw, out X1b, out i_seg, out seg0))
                return pathPts;

            dist = Globals.Dist2D(drawPoints[3], drawPoints[4]);
            dw = dist * Math.Min(1, Math.Max(0, this._Y1Perc));
            PointReal Y1a;
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) + dw, out Y1a, out i_seg, out seg0))
                return pathPts;

            PointReal Y1b = Globals.Perpend(Y1a, X1a, X1b);


            dist = Globals.Dist2D(drawPoints[0], drawPoints[1]);
            double dx2 = dist * this._X2Perc;
            dist = Globals.Dist2D(drawPoints[1], drawPoints[2]);
            double dy2 = dist * this._Y2Perc;
            double angle2 = Globals.Angle2D(drawPoints[0], drawPoints[1]);
            PointReal X2c = new PointReal(drawPoints[3].X + dx2, drawPoints[3].Y + dy2);

            dist = Globals.Dist2D(drawPoints[0], drawPoints[1]);
            dw = dist * Math.Min(1, Math.Max(0, this._X3Perc));
            if (!drawPoints.TravelDistance(dw, out X1a, out i_seg, out seg0))
                return pathPts;

            dist = Globals.Dist2D(drawPoints[2], drawPoints[3]);
            dw = dist * Math.Min(1, Math.Max(0, this._X3Perc));

            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + dist - dw, out X1b, out i_seg, out seg0))
                return pathPts;

            dist = Globals.Dist2D(drawPoints[3], drawPoints[4]);
            dw = dist * Math.Min(1, Math.Max(0, this._Y3Perc));
            if (!drawPoints.TravelDistance(Globals.Dist2D(drawPoints[0], drawPoints[1]) + Globals.Dist2D(drawPoints[1], drawPoints[2]) + Globals.Dist2D(drawPoints[2], drawPoints[3]) + dw, out Y1a, out i_seg, out seg0))
                return pathPts;

            PointReal Y3b = Globals.Perpend(Y1a, X1a, X1b);

            // The append order sets the indices UpdateControlPoint expects: first base point, tip,
            // second base point, then the radius handle.
            pathPts.Add(Y1b);
            pathPts.Add(X2c);
            pathPts.Add(Y3b);


            // The radius handle sits on the Ymax edge, Radius in from Xmin, of the reordered
            // rectangle spanned by Points[0] and Points[1]; corners (0,0) and (100,50) with Radius
            // 10 give (10,50).
            RectReal rect;
            rect.Emin = Points[0];
            rect.Emax = Points[1];
            rect = Globals.ReorderRect2D(rect);
            PointReal rr1 = new PointReal(rect.Xmin + Radius, rect.Ymax);
            // When rotated, the handle is turned by RotationAngle about the first point
            // MoveAndRotateControlPts returns.
            if (RotationAngle != 0)
            {
                PointReal X_Pt, noone;
                MoveAndRotateControlPts(out X_Pt, out noone);
                MatrixReal rotTransf = MatrixReal.Rotate2D(RotationAngle, X_Pt);
                rr1 = MatrixReal.TransformPoint2D(rr1, rotTransf);
            }
            pathPts.Add(rr1);
            
            
            return pathPts;
        }

        //------------------------------------------------------
        public override ControlPointType GetControlPointType(int index)
        {
            // Indices up to 9 belong to the base shape; every index above reports MoveAndRotate.
            if (index <= 9)
            {
                return base.GetControlPointType(index);
            }
            else
            {
                return ControlPointType.MoveAndRotate;
            }
        }

        //-------------------------------------------------------
        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            // 10, 11, 12 triangle pins 

            if (index <= 9)
            {
                // Base handles are left wholly to the base class.
                base.UpdateControlPoint(grapher, index, value);
                return;
            }

            // The tail and radius handles only change fields, inside a BeginUpdate/EndUpdate pair
            // on Points; an index above 13 changes nothing between the two calls.
            Points.BeginUpdate();
            Vector pts = this.GetDrawPoints();
            PointReal cateto;
            if (index == 10)
            {
                // Handle 10 gives X1Perc from its Perpend point on edge 0–1, measured from point
                // 0, and Y1Perc from its Perpend point on edge 1–2, measured from point 2, both
                // clamped to 0..1; a Perpend point 20 along a 100-long edge gives 0.2.
                cateto = Globals.Perpend(value, pts[0], pts[1]);
                _X1Perc = Math.Min(1, Math.Max(0, Globals.Dist2D(pts[0], cateto) / Globals.Dist2D(pts[0], pts[1])));
                cateto = Globals.Perpend(value, pts[1], pts[2]);
                _Y1Perc = Math.Min(1, Math.Max(0, Globals.Dist2D(pts[2], cateto) / Globals.Dist2D(pts[1], pts[2])));
            }
            else if (index == 11)
            {
                double angle = Globals.Angle2D(pts[0], pts[1]);
                

                PointReal relV = Globals.TransformPoint2D(value, Globals.Rotate2D(-angle, pts[3]));

                // The tip reverses Draw's offset and is not clamped: with point 3 at (0,50), width
                // 100 and height 50, a drag to (30,-7.5) gives X2Perc 0.3 and Y2Perc -1.15.
                _X2Perc = (value.X - pts[3].X) / Globals.Dist2D(pts[0], pts[1]);
                _Y2Perc = (value.Y - pts[3].Y) / Globals.Dist2D(pts[3], pts[4]);
            }
            else if (index == 12)
            {
                // Handle 12 sets X3Perc and Y3Perc the same way handle 10 sets the first pair.
                cateto = Globals.Perpend(value, pts[0], pts[1]);
                _X3Perc = Math.Min(1, Math.Max(0, Globals.Dist2D(pts[0], cateto) / Globals.Dist2D(pts[0], pts[1])));
                cateto = Globals.Perpend(value, pts[1], pts[2]);
                _Y3Perc = Math.Min(1, Math.Max(0, Globals.Dist2D(pts[2], cateto) / Globals.Dist2D(pts[1], pts[2])));
            }
            else if (index == 13)
            {
                // The radius becomes the distance from CalcPolyPoints point 3 to the handle's
                // Perpend point on edge 2–3, capped at a third of that edge; a 90-long edge with
                // that point 40 away gives 30.
                Vector vp = this.CalcPolyPoints(null);

                PointReal perp = Globals.Perpend(value, vp[2], vp[3]);
                Radius = Math.Min(Globals.Dist2D(vp[3], perp), Globals.Dist2D(vp[2], vp[3]) / 3);
            }

            Points.EndUpdate();
        }

        #region private variables


        /// <summary>
        /// A zero radius gives square corners until the user drags handle 13.
        /// </summary>
        double _Radius = 0;
        /// <summary>
        /// Both base points start at 0.99 along edge 3–4, 0.2 and 0.4 across, and the tip starts
        /// 0.3 across and -1.15 heights from point 3, outside the body.
        /// </summary>
        double _X1Perc = 0.2;
        double _Y1Perc = 0.99;

        double _X2Perc = 0.3;
        double _Y2Perc = -1.15;

        double _X3Perc = 0.4;
        double _Y3Perc = 0.99;
       

        #endregion
        
    };
    
}
