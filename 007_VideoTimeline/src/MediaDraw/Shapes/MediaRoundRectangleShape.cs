/*
 * Draws a rectangle that can have rounded corners, with an outline, glow or drop-shadow effect and
 * an embedded text shape on top, and saves and loads its settings through binary streams. Draw
 * takes one of three routes. A radius of zero or less gives a polygon. A positive radius in
 * display mode with an identity transform gives a hand-built arc-and-line path. Any other case
 * falls back to closed drawing of the draw points. Every route ends by fitting the text shape to
 * the draw points in DrawText and drawing it. SetOutlineEffect turns the stored OutlineEffect and
 * the Glow settings into OutlineText calls, and the one extra control point edits Radius.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using Lorbefen.BrimeNia.Core;
using MediaDraw.TextDesigner;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// Fill and stroke properties pass through to the inherited BrushStyle and PenStyle. Radius,
    /// outline effect, visibility, smoothing mode, shadow and glow are kept here and serialized
    /// after the base rectangle data.
    /// </summary>
    public class MediaRoundRectangleShape : RectangleShape, IMediaShape
    {
        #region Private fields

        /// <summary>
        /// Corner radius in the shape's real coordinates. A value of zero or less means square
        /// corners, and Draw limits it to a third of the shorter side.
        /// </summary>
        private double _Radius;
        /// <summary>
        /// Stays at the enum's default until it is set or loaded. Draw compares it with
        /// OutlineEffect.None to decide whether rendering goes through OutlineText.
        /// </summary>
        private OutlineEffect _OutlineEffect;
        /// <summary>
        /// Each instance gets its own text shape. DrawText sets its size, position and rotation
        /// again on every call, so values set on it directly are overwritten at draw time.
        /// </summary>
        private MediaTextExShape _TextShape = new MediaTextExShape();
        private bool _Visible = true;
        /// <summary>
        /// Copied onto the Graphics at the start of each Draw and left there afterwards.
        /// </summary>
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;
        /// <summary>
        /// Shadow and glow are exposed through getter-only properties, so these instances live as
        /// long as the shape and LoadFromStream refills them in place.
        /// </summary>
        private TextDropShadow _DropShadow = new TextDropShadow();
        private TextGlow _Glow = new TextGlow();

        #endregion

        #region Constructor

        /// <summary>
        /// Both corners start at PointReal.Empty, so the shape has no extent until its points
        /// change.
        /// </summary>
        public MediaRoundRectangleShape()
            : base(PointReal.Empty, PointReal.Empty)
        {
        }

        /// <summary>
        /// p1 and p2 are opposite corners. The rounded-corner drawing normalizes them, so either
        /// diagonal order gives the same outline.
        /// </summary>
        public MediaRoundRectangleShape( PointReal p1, PointReal p2 )
            : base(p1, p2)
        {
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The setter accepts any value without clamping. Limits are applied only by Draw and by
        /// UpdateControlPoint.
        /// </summary>
        public double Radius
        {
            get
            {
                return this._Radius;
            }
            set
            {
                this._Radius = value;
            }
        }

        /// <summary>
        /// Must not be set to null, because DrawText and both stream methods use the text shape
        /// without checking.
        /// </summary>
        public MediaTextExShape TextShape
        {
            get
            {
                return this._TextShape;
            }
            set
            {
                this._TextShape = value;
            }
        }

        /// <summary>
        /// Reads fields in exactly the order SaveToStream writes them: base data, a 16-bit version,
        /// radius, visibility byte, smoothing byte, outline-effect byte, then the shadow, glow and
        /// text shape blocks. Any change to one method must be mirrored in the other.
        /// </summary>
        public override void LoadFromStream( BinaryReader reader )
        {
            base.LoadFromStream(reader);

            // Reading the version moves the stream past it so the following fields line up. None
            // of the reads below branch on its value.
            short version = reader.ReadInt16();
            this._Radius = reader.ReadDouble();
            // Any nonzero byte counts as visible.
            this._Visible = reader.ReadByte() != 0;
            // Both enums travel as single bytes, so only values that survive the byte cast come
            // back unchanged.
            this._SmoothingMode = (SmoothingMode) reader.ReadByte();
            this._OutlineEffect = (OutlineEffect) reader.ReadByte();
            // Shadow and glow load into the existing objects rather than new ones.
            this._DropShadow.LoadFromStream(reader);
            this._Glow.LoadFromStream(reader);
            ((BaseShape) this._TextShape).LoadFromStream(reader);
        }

        public override void SaveToStream( BinaryWriter writer )
        {
            base.SaveToStream(writer);

            // The constant 100 is written as an Int16, ahead of the shape's own fields.
            short version = 100;
            writer.Write(version);
            writer.Write(this._Radius);
            // The flag is stored as 1 or 0.
            byte visible = (byte) (this._Visible ? 1 : 0);
            writer.Write(visible);
            byte smoothingMode = (byte) this._SmoothingMode;
            writer.Write(smoothingMode);
            byte shadowMode = (byte) (this._OutlineEffect);
            writer.Write(shadowMode);
            this._DropShadow.SaveToStream(writer);
            this._Glow.SaveToStream(writer);
            ((BaseShape) this._TextShape).SaveToStream(writer);
        }

        /// <summary>
        /// Sets up OutlineText for the current OutlineEffect, taking colors and thicknesses from
        /// Glow. A null brush fills with the solid BrushStyle.Color; otherwise the given brush
        /// fills. Any value not matched below, None included, leaves outlineText as it was.
        /// </summary>
        public void SetOutlineEffect( OutlineText pOutlineText, Brush pBrush )
        {
            // Draw passes whatever brush BrushStyle produced. Only a null brush falls back to the
            // plain fill color.
            if( null == pBrush )
            {
                if( this._OutlineEffect == OutlineEffect.SingleOutline )
                {
                    pOutlineText.TextOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if( this._OutlineEffect == OutlineEffect.DoubleOutline )
                {
                    pOutlineText.TextDblOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
                else if( this._OutlineEffect == OutlineEffect.TextGlow )
                {
                    pOutlineText.TextGlow(BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if( this._OutlineEffect == OutlineEffect.GradientOutline )
                {
                    // The gradient outline gets one combined thickness. For example, Thickness1 2
                    // and Thickness2 3 pass 5.
                    pOutlineText.TextGradOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, (Glow.Thickness1 + Glow.Thickness2));
                }
                else if( this._OutlineEffect == OutlineEffect.NoOutline )
                {
                    pOutlineText.TextNoOutline(BrushStyle.Color);
                }
                else if( this._OutlineEffect == OutlineEffect.JustOutline )
                {
                    // Only the first outline color and thickness are passed, so the fill plays no
                    // part in this effect in either branch.
                    pOutlineText.TextOnlyOutline(Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if( this._OutlineEffect == OutlineEffect.DoubleTextGlow )
                {
                    pOutlineText.TextDblGlow(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
            }
            else
            {
                // Same mapping as above, with the supplied brush in place of the fill color.
                if( this._OutlineEffect == OutlineEffect.SingleOutline )
                {
                    pOutlineText.TextOutline(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if( this._OutlineEffect == OutlineEffect.DoubleOutline )
                {
                    pOutlineText.TextDblOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
                else if( this._OutlineEffect == OutlineEffect.TextGlow )
                {
                    pOutlineText.TextGlow(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if( this._OutlineEffect == OutlineEffect.GradientOutline )
                {
                    pOutlineText.TextGradOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, (Glow.Thickness1 + Glow.Thickness2));
                }
                else if( this._OutlineEffect == OutlineEffect.NoOutline )
                {
                    pOutlineText.TextNoOutline(pBrush);
                }
                else if( this._OutlineEffect == OutlineEffect.JustOutline )
                {
                    pOutlineText.TextOnlyOutline(Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if( this._OutlineEffect == OutlineEffect.DoubleTextGlow )
                {
                    pOutlineText.TextDblGlow(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
            }
        }

        /// <summary>
        /// Returns at once for null or empty text. Otherwise it lays the text box over the draw
        /// points. Width is the distance from point 0 to point 1, height is the distance from point
        /// 1 to point 2, the anchor is point 3, and the rotation is copied so the text turns with
        /// the shape. For example, draw points (0,0), (100,0), (100,40), (0,40) give a 100 by 40
        /// box anchored at (0,40). AdjustSize then runs on the text before it is drawn with no
        /// region.
        /// </summary>
        protected void DrawText( Grapher grapher, Graphics graphics, RectReal clipArea, ShapeDrawMode drawMode )
        {
            if( string.IsNullOrEmpty(((Lorbefen.BrimeNia.Core.TextShape) TextShape).Text) )
                return;

            Vector rectPts = GetDrawPoints();
            ((Lorbefen.BrimeNia.Core.TextShape) TextShape).Width = Globals.Dist2D(rectPts[0], rectPts[1]);
            TextShape.Height = Globals.Dist2D(rectPts[1], rectPts[2]);
            ((BaseShape) TextShape).Points[0] = rectPts[3];
            TextShape.RotateAngle = RotateAngle;
            TextShape.AdjustSize(grapher, ((Lorbefen.BrimeNia.Core.TextShape) TextShape).Text);

            // A local null bitmap is passed by reference, so anything the text shape assigns to it
            // is discarded.
            Bitmap dummyBitmap = null;
            ((BaseShape) TextShape).Draw(grapher, ref dummyBitmap, graphics, clipArea, null, drawMode);
        }

        public override void Draw( Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode )
        {
            // This setting persists on the caller's Graphics after Draw returns.
            graphics.SmoothingMode = SmoothingMode;

            // True when there is no transform or it equals the identity. Only then are the effect
            // paths below used.
            bool defaultMatrix = ((TransformMatrix == null) || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D));

            Point point = Point.Empty;
            double radius = Radius;
            
            // Square-corner case. The corners are the draw points, converted to device pixels one
            // by one.
            if( radius <= 0.0d )
            {
                Point[] pts = new Point[DrawPoints.Count];
                for( int i = 0; i < DrawPoints.Count; i++ )
                {
                    pts[i] = grapher.RealToPoint(DrawPoints[i]);
                }
                // The outline effect is rendered only in display mode, with an identity transform
                // and an effect other than None. All other cases use the base rectangle drawing.
                if( defaultMatrix && ( drawMode == ShapeDrawMode.Display ) && ( this._OutlineEffect != OutlineEffect.None ) )
                {
                    Brush brush = null;
                    // A gradient without a custom brush is built over the device-space bounds so
                    // that it spans the whole shape. All other fills come from CreateBrush.
                    if( ( BrushStyle.CustomBrush == null ) && ( BrushStyle.Style == FillStyle.Gradient ) )
                    {
                        brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                    }
                    else
                    {
                        brush = BrushStyle.CreateBrush();
                    }
                    // Winding fill mode keeps the whole polygon filled even if the converted
                    // points cross.
                    using( GraphicsPath finalPath = new GraphicsPath(FillMode.Winding) )
                    {
                        OutlineText outlineText = new OutlineText();
                        // The shadow is configured before the outline effect. SetNullShadow runs
                        // first, then one style is chosen, and Extruded takes precedence over
                        // Diffused.
                        outlineText.EnableShadow(DropShadow.Visible);
                        if( DropShadow.Visible )
                        {
                            outlineText.SetNullShadow();
                            if( DropShadow.Extruded )
                            {
                                outlineText.Extrude(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                            else if( DropShadow.Diffused )
                            {
                                outlineText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                            else
                            {
                                outlineText.Shadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                        }
                        //Wrap the line around the start to end the entire line
                        finalPath.AddPolygon(pts);

                        // The effect is configured just before DrawPath, so the path is rendered
                        // with the current shadow and outline settings.
                        SetOutlineEffect(outlineText, brush);
                        outlineText.DrawPath(graphics, finalPath, true);
                    }
                    if( brush != null )
                        brush.Dispose();
                    // Text is drawn after the shape so it lies on top.
                    DrawText(grapher, graphics, clipArea, drawMode);
                }
                else
                {
                    base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
                    //draw text
                    DrawText(grapher, graphics, clipArea, drawMode);
                }
            }
            else
            {
                // With a non-identity transform, the size checks use the transformed bounds.
                RectReal rect = defaultMatrix ? Bounds : Globals.TransformRect2D(Bounds, TransformMatrix);
                // Limits the radius to a third of the shorter side. For example, 90 by 60 with
                // radius 25 becomes min(30, 20) = 20.
                if( ( radius >= rect.Width / 3.0 ) || ( radius >= rect.Height / 3.0 ) )
                {
                    radius = Math.Min(rect.Width / 3.0, rect.Height / 3.0);
                }

                // Corners are transformed when needed and normalized. pts2 holds the centers of
                // the four corner arcs, each moved inward by the radius. For example,
                // (0,0)-(100,50) with radius 10 gives centers (10,10), (90,10), (90,40) and
                // (10,40).
                PointReal[] pts = new PointReal[2];
                pts[0] = defaultMatrix ? Points[0] : Globals.TransformPoint2D(Points[0], TransformMatrix);
                pts[1] = defaultMatrix ? Points[1] : Globals.TransformPoint2D(Points[1], TransformMatrix);
                RectReal r1 = new RectReal(pts[0], pts[1]);
                r1.Normalize();
                PointReal[] pts2 = new PointReal[4];
                pts2[0] = new PointReal(r1.Xmin + radius, r1.Ymin + radius);
                pts2[1] = new PointReal(r1.Xmax - radius, r1.Ymin + radius);
                pts2[2] = new PointReal(r1.Xmax - radius, r1.Ymax - radius);
                pts2[3] = new PointReal(r1.Xmin + radius, r1.Ymax - radius);

                MatrixReal mat = null;
                double rotateXCenter = 0.0f;
                double rotateYCenter = 0.0f;
                if( RotateAngle != 0.0f )
                {
                    rotateXCenter = ( Points[0].X + Points[1].X ) / 2.0f;
                    rotateYCenter = ( Points[0].Y + Points[1].Y ) / 2.0f;
                    mat = Globals.Rotate2D(RotateAngle, Globals.Point2D(rotateXCenter, rotateYCenter));
                }

                // The rounded outline is built by hand only for display with an identity
                // transform. Otherwise the closed draw points are used.
                if( ( drawMode == ShapeDrawMode.Display ) && ( ( TransformMatrix == null ) || ( TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D) ) ) )
                {
                    using( GraphicsPath renderingPath = new GraphicsPath(FillMode.Winding) )
                    {
                        // With no rotation, points are used as converted. With rotation, the
                        // transform is reset and every point is shifted by the device position of
                        // the rectangle's center. The later translate-and-rotate then turns the
                        // path about that center. For example, a center at (200,150) makes a pixel
                        // at (250,170) become (50,20).
                        point = new Point(0, 0);
                        if( RotateAngle != 0.0f )
                        {
                            graphics.ResetTransform();
                            point = grapher.RealToPoint(new PointReal(( Points[0].X + Points[1].X ) / 2.0f, ( Points[0].Y + Points[1].Y ) / 2.0f));
                        }
                        // Each corner arc sits in the square of side 2 × radius around its center.
                        // Start angles of 180, 270, 0 and 90 degrees, each sweeping 90, make one
                        // full turn, and the straight edges between them join the arc ends.
                        RectReal r = new RectReal(pts2[3].X - radius, pts2[3].Y - radius, pts2[3].X + radius, pts2[3].Y + radius);
                        Rectangle rt = grapher.RealToRect(r);
                        rt.Offset(-point.X, -point.Y);
                        renderingPath.AddArc(rt, 180, 90);
                        // Each edge line runs between the end of one arc and the start of the next
                        // and gets the same center offset as the arcs.
                        Point pt1 = grapher.RealToPoint(new PointReal(pts2[3].X, pts2[3].Y + radius));
                        pt1.Offset(-point.X, -point.Y);
                        Point pt2 = grapher.RealToPoint(new PointReal(pts2[2].X - radius, pts2[2].Y + radius));
                        pt2.Offset(-point.X, -point.Y);
                        renderingPath.AddLine(pt1, pt2);
                        r = new RectReal(pts2[2].X - radius, pts2[2].Y - radius, pts2[2].X + radius, pts2[2].Y + radius);
                        rt = grapher.RealToRect(r);
                        rt.Offset(-point.X, -point.Y);
                        renderingPath.AddArc(rt, 270, 90);
                        pt1 = grapher.RealToPoint(new PointReal(pts2[2].X + radius, pts2[2].Y - radius));
                        pt1.Offset(-point.X, -point.Y);
                        pt2 = grapher.RealToPoint(new PointReal(pts2[1].X + radius, pts2[1].Y + radius));
                        pt2.Offset(-point.X, -point.Y);
                        renderingPath.AddLine(pt1, pt2);
                        r = new RectReal(pts2[1].X - radius, pts2[1].Y - radius, pts2[1].X + radius, pts2[1].Y + radius);
                        rt = grapher.RealToRect(r);
                        rt.Offset(-point.X, -point.Y);
                        renderingPath.AddArc(rt, 0, 90);
                        pt1 = grapher.RealToPoint(new PointReal(pts2[1].X - radius, pts2[1].Y - radius));
                        pt1.Offset(-point.X, -point.Y);
                        pt2 = grapher.RealToPoint(new PointReal(pts2[0].X + radius, pts2[0].Y - radius));
                        pt2.Offset(-point.X, -point.Y);
                        renderingPath.AddLine(pt1, pt2);
                        r = new RectReal(pts2[0].X - radius, pts2[0].Y - radius, pts2[0].X + radius, pts2[0].Y + radius);
                        rt = grapher.RealToRect(r);
                        rt.Offset(-point.X, -point.Y);
                        renderingPath.AddArc(rt, 90, 90);
                        //Wrap the line around the start to end the entire line
                        renderingPath.CloseFigure();

                        // These flags track whether the brush and pen were created here. Custom
                        // brushes and pens belong to the style objects and are not disposed.
                        bool needsDisposeBrush = true;
                        bool needsDisposePen = true;
                        // Effect route: rotate the Graphics, draw through OutlineText, dispose the
                        // brush, reset, and draw the text. The early return skips the DrawText at
                        // the end of Draw, so the text is drawn once.
                        if ( OutlineEffect != OutlineEffect.None )
                        {
                            if( RotateAngle != 0.0f )
                            {
                                graphics.TranslateTransform(point.X, point.Y);
                                // RotateAngle is in radians and is turned into negated degrees.
                                // For example, π/6 gives -30.
                                graphics.RotateTransform(( float ) ( ( -RotateAngle * 180 ) / Math.PI ));
                            }
                            Brush brush = null;
                            if( ( BrushStyle.CustomBrush == null ) && ( BrushStyle.Style == FillStyle.Gradient ) )
                            {
                                // Here the gradient brush also receives the current, possibly
                                // rotated, Graphics transform, unlike the other gradient brushes
                                // in Draw.
                                brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds), graphics.Transform);
                            }
                            else
                            {
                                brush = BrushStyle.CreateBrush();
                            }

                            OutlineText outlineText = new OutlineText();
                            outlineText.EnableShadow(DropShadow.Visible);
                            if( DropShadow.Visible )
                            {
                                outlineText.SetNullShadow();
                                if( DropShadow.Extruded )
                                {
                                    outlineText.Extrude(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX,  DropShadow.OffsetY));
                                }
                                else if( DropShadow.Diffused )
                                {
                                    outlineText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX,  DropShadow.OffsetY));
                                }
                                else
                                {
                                    outlineText.Shadow(DropShadow.Color, DropShadow.Thickness, new Point(DropShadow.OffsetX,  DropShadow.OffsetY));
                                }
                            }
                            SetOutlineEffect(outlineText, brush);
                            outlineText.DrawPath(graphics, renderingPath, true);
                            if( brush != null )
                                brush.Dispose();
                            if( RotateAngle != 0.0f )
                            {
                                // ResetTransform leaves an identity transform, not whatever the
                                // Graphics held before Draw.
                                graphics.ResetTransform();
                            }
                            DrawText(grapher, graphics, clipArea, drawMode);
                            return;
                        }

                        Brush brush1 = null;
                        if( BrushStyle.CustomBrush != null )
                        {
                            brush1 = BrushStyle.CustomBrush;
                            needsDisposeBrush = false;
                        }
                        else
                        {
                            if( BrushStyle.Style == FillStyle.Gradient )
                            {
                                // The gradient bounds get the same center offset as the path so
                                // the gradient lines up with the shape.
                                rt = grapher.RealToRect(Bounds);
                                rt.Offset(-point.X, -point.Y);
                                brush1 = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, rt);
                            }
                            else
                            {
                                brush1 = BrushStyle.CreateBrush();
                            }
                        }
                        Pen pen1;
                        if( PenStyle.CustomPen != null )
                        {
                            needsDisposePen = false;
                            pen1 = PenStyle.CustomPen;
                        }
                        else
                        {
                            // The pen thickness is stored in style units, and the grapher converts
                            // it to pixels.
                            float pixelsForPen = grapher.GetPixelsForPen(PenStyle.Thickness);
                            pen1 = PenStyle.CreatePen(pixelsForPen);
                        }

                        if( RotateAngle != 0.0f )
                        {
                            graphics.TranslateTransform(point.X, point.Y);
                            graphics.RotateTransform(( float ) ( ( -RotateAngle * 180 ) / Math.PI ));
                        }
                        // Fill comes before stroke so the outline is drawn over the fill edge.
                        if( brush1 != null )
                        {
                            graphics.FillPath(brush1, renderingPath);
                        }
                        if( pen1 != null )
                            graphics.DrawPath(pen1, renderingPath);
                        if( RotateAngle != 0.0f )
                        {
                            graphics.ResetTransform();
                        }
                        // Only a pen or brush created in this call is disposed.
                        if( ( pen1 != null ) && needsDisposePen )
                            pen1.Dispose();
                        if( ( brush1 != null ) && needsDisposeBrush )
                            brush1.Dispose();

                    }
                }
                else
                {
                    // Non-display modes and transformed shapes pass the draw points, pen, brush
                    // and transform to DrawClosed.
                    DrawPoints.DrawClosed(grapher, graphics, clipArea, clipArea, PenStyle, BrushStyle, TransformMatrix, drawMode);
                }
                // The text goes on top of whichever outline was drawn above.
                DrawText(grapher, graphics, clipArea, drawMode);
            }
        }

        /// <summary>
        /// Adds a radius handle after the base control points. It sits at (Xmin + Radius, Ymax) of
        /// the corner rectangle and is rotated about the center from MoveAndRotateControlPts when
        /// the shape is rotated. GetControlPointType and UpdateControlPoint treat any index above 9
        /// as this handle.
        /// </summary>
        public override Vector GetControlPoints( Grapher grapher )
        {
            Vector controlPts = base.GetControlPoints(grapher);

            RectReal r1 = new RectReal();
            r1.Emin = Points[0];
            r1.Emax = Points[1];
            // Reordering puts min and max in place, so the handle's position does not depend on
            // which corner was placed first.
            r1 = Globals.ReorderRect2D(r1);
            PointReal roundPoint = new PointReal(r1.Xmin  + Radius,r1.Ymax);

            if( RotationAngle != 0.0f )
            {
                PointReal center, middlepivot;
                MoveAndRotateControlPts(out center, out middlepivot);
                MatrixReal mat = MatrixReal.Rotate2D(RotationAngle, center);
                roundPoint = MatrixReal.TransformPoint2D(roundPoint, mat);
            }
            controlPts.Add(roundPoint);

            return controlPts;
        }

        /// <summary>
        /// Indices above 9 report Ycontrol. All lower indices keep the base type.
        /// </summary>
        public override ControlPointType GetControlPointType( int index )
        {
            if( index > 9 )
                return ControlPointType.Ycontrol;
            
            return base.GetControlPointType(index);
        }

        /// <summary>
        /// For the radius handle, the dragged point is dropped perpendicular onto the edge from
        /// polyPoints[2] to polyPoints[3]. The new radius is its distance from polyPoints[3],
        /// limited to a third of that edge. For example, an edge 90 long with the foot 40 from
        /// point 3 gives min(40, 30) = 30. Lower indices go to the base handler.
        /// </summary>
        public override void UpdateControlPoint( Grapher grapher, int index,PointReal value )
        {
            if( index > 9 )
            {
                Points.BeginUpdate();
                Vector polyPoints = this.CalcPolyPoints(null);
                PointReal startpt = Globals.Perpend(value, polyPoints[2], polyPoints[3]);
                Radius = Math.Min(Globals.Dist2D(polyPoints[3], startpt), Globals.Dist2D(polyPoints[2], polyPoints[3])/3.0);
                Points.EndUpdate();
            }
            else
            {
                base.UpdateControlPoint(grapher, index,value);
            }
        }

        #endregion

        #region IMediaShape Members

        public OutlineEffect OutlineEffect
        {
            get
            {
                return _OutlineEffect;
            }
            set
            {
                _OutlineEffect = value;
            }
        }

        public bool Visible
        {
            get
            {
                return this._Visible;
            }
            set
            {
                this._Visible = value;
            }
        }

        /// <summary>
        /// Another name for the inherited RotationAngle. Draw treats it as radians.
        /// </summary>
        public double RotateAngle
        {
            get
            {
                return RotationAngle;
            }
            set
            {
                RotationAngle = value;
            }
        }

        public SmoothingMode SmoothingMode
        {
            get
            {
                return _SmoothingMode;
            }
            set
            {
                _SmoothingMode = value;
            }
        }

        /// <summary>
        /// Maps alpha to the range 0 to 1. The setter keeps the RGB values and rounds value × 255,
        /// so 0.5 gives 128. Values outside 0 to 1 produce an alpha that Color.FromArgb rejects.
        /// </summary>
        public float FillOpacity
        {
            get
            {
                return BrushStyle.Color.A/255.0f;
            }
            set
            {
                BrushStyle.Color = Color.FromArgb((int)Math.Round(value*255f), BrushStyle.Color);
            }
        }

        /// <summary>
        /// Same alpha handling as FillOpacity, applied to the gradient's end color.
        /// </summary>
        public float FillOpacity2
        {
            get
            {
                return BrushStyle.GradientParameters.ToColor.A / 255.0f;
            }
            set
            {
                BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(value * 255f), BrushStyle.GradientParameters.ToColor);
            }
        }

        /// <summary>
        /// Setting a color replaces its alpha too, which also changes FillOpacity.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return BrushStyle.Color;
            }
            set
            {
                BrushStyle.Color = value;
            }
        }

        public Color FillColor2
        {
            get
            {
                return BrushStyle.GradientParameters.ToColor;
            }
            set
            {
                BrushStyle.GradientParameters.ToColor = value;
            }
        }

        public FillStyle FillStyle
        {
            get
            {
                return BrushStyle.Style;
            }
            set
            {
                BrushStyle.Style = value;
            }
        }

        public Color StrokeColor
        {
            get
            {
                return PenStyle.Color;
            }
            set
            {
                PenStyle.Color = value;
            }
        }

        /// <summary>
        /// Stored in pen style units. Draw converts it with GetPixelsForPen.
        /// </summary>
        public float StrokeThickness
        {
            get
            {
                return PenStyle.Thickness;
            }
            set
            {
                PenStyle.Thickness = value;
            }
        }

        public LineStyle StrokeStyle
        {
            get
            {
                return PenStyle.Style;
            }
            set
            {
                PenStyle.Style = value;
            }
        }

        /// <summary>
        /// Same rounding and range rule as FillOpacity, applied to the pen color.
        /// </summary>
        public float StrokeOpacity
        {
            get
            {
                return PenStyle.Color.A/255.0f;
            }
            set
            {
                PenStyle.Color = Color.FromArgb((int)Math.Round(value*255f), PenStyle.Color);
            }
        }

        public GradientStyle FillGradientStyle
        {
            get
            {
                return BrushStyle.GradientParameters.GradientStyle;
            }
            set
            {
                BrushStyle.GradientParameters.GradientStyle = value;
            }
        }

        public LinearGradientDirection FillLinearGradientDirection
        {
            get
            {
                return BrushStyle.GradientParameters.LinearGradientDirection;
            }
            set
            {
                BrushStyle.GradientParameters.LinearGradientDirection = value;
            }
        }

        public RadialGradientPosition FillRadialGradientOrigin
        {
            get
            {
                return BrushStyle.GradientParameters.RadialGradientPosition;
            }
            set
            {
                BrushStyle.GradientParameters.RadialGradientPosition = value;
            }
        }

        /// <summary>
        /// Getter only. Callers change the shared instance's fields, which Draw and the stream
        /// methods read.
        /// </summary>
        public TextDropShadow DropShadow
        {
            get
            {
                return _DropShadow;
            }
        }

        public TextGlow Glow
        {
            get
            {
                return _Glow;
            }
        }

        /// <summary>
        /// Provides opacity to brush, pen, shadow and glow but not to the TextShape
        /// </summary>
        public void SetOpacity(float opacity)
        {
            // Every color gets the same absolute alpha, which replaces the old alpha rather than
            // scaling it. For example, 0.25 gives round(63.75) = 64. The brush and pen are checked
            // for null, while the shadow and glow are used directly.
            if( BrushStyle != null )
            {
                BrushStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255.0f), BrushStyle.Color);
                BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(opacity * 255.0f), BrushStyle.GradientParameters.ToColor);
            }

            if( PenStyle != null )
            {
                PenStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255.0f), PenStyle.Color);
            }

            // shadow
            DropShadow.Color = Color.FromArgb((int)Math.Round(opacity * 255.0f), DropShadow.Color);
            // glow or outline
            Glow.OutlineColor1 = Color.FromArgb((int)Math.Round(opacity * 255.0f), Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb((int)Math.Round(opacity * 255.0f), Glow.OutlineColor2);
        }

        /// <summary>
        /// Measured between draw points 0 and 1, the same width DrawText gives the text box.
        /// </summary>
        public double RotatedWidth
        {
            get
            {
                double width = Globals.Dist2D(DrawPoints[0], DrawPoints[1]);
                return width;
            }
        }

        /// <summary>
        /// Measured between draw points 1 and 2, matching the text box height in DrawText.
        /// </summary>
        public double RotatedHeight
        {
            get
            {
                double height = Globals.Dist2D(DrawPoints[1],DrawPoints[2]);
                return height;
            }
        }

        #endregion
    }
}
