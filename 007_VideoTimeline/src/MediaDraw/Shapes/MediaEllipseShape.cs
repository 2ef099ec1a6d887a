/*
 * Draws an ellipse on the media canvas with an optional outline or glow effect, a drop shadow and
 * an attached text shape. Its extra settings are saved after the base ellipse data. Draw picks one
 * of three routes. Fewer than two points, several parts or a non-identity transform fall back to
 * the base drawing; an outline effect other than None sends the ellipse path through OutlineText,
 * with SetOutlineEffect choosing the style; otherwise the ellipse is filled and stroked directly
 * and selection handles are drawn. Each route ends with DrawText, and the properties map fill,
 * stroke and opacity onto the inherited BrushStyle and PenStyle.
 */
using System;
using System.Linq;
using System.Drawing;
using Lorbefen.BrimeNia.Core;
using System.Drawing.Drawing2D;
using System.IO;
using VideoTimeline.MediaDraw.Shapes;
using MediaDraw.TextDesigner;


namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// Class for Ellipse on Media canvas!
    /// </summary>
    public class MediaEllipseShape : EllipseShape, IMediaShape
    {
        public MediaEllipseShape()
            : base()
        { }

        public MediaEllipseShape(PointReal p1, PointReal p2)
            : base(p1, p2)
        { }
        
        /// <summary>
        /// Stored as one byte; it holds the enum's zero value until it is loaded or set.
        /// </summary>
        private OutlineEffect _OutlineEffect;

        /// <summary>
        /// Created up front so that load, save and DrawText can use it straight away; the setter
        /// can still replace it.
        /// </summary>
        MediaTextExShape _TextShape = new MediaTextExShape();

        public MediaTextExShape TextShape
        {
            get { return _TextShape; }
            set { _TextShape = value; }
        }
       
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            // The version is read only to keep the stream aligned, so each field below is read
            // whatever version wrote it.
            reader.ReadInt16(); //App Version not used

            // The read order must match SaveToStream exactly: visibility, smoothing, outline
            // effect, shadow, glow, then the text shape.
            _Visible = reader.ReadByte() != 0;
            _SmoothingMode = (SmoothingMode) reader.ReadByte();
            _OutlineEffect = (OutlineEffect)reader.ReadByte();

            // Shadow, glow and text shape each read their own section from the same reader, so
            // their order matters.
            _DropShadow.LoadFromStream(reader);
            _Glow.LoadFromStream(reader);

            _TextShape.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            // Written so readers stay aligned, although LoadFromStream discards it.
            short app_version = 100;
            writer.Write(app_version);
            
            byte b = _Visible ?  (byte)1 : (byte)0;
            writer.Write(b);

            b = (byte)_SmoothingMode;
            writer.Write(b);
            b = (byte)_OutlineEffect;
            writer.Write(b);

            _DropShadow.SaveToStream(writer);
            _Glow.SaveToStream(writer);

            _TextShape.SaveToStream(writer);
        }

        private bool _Visible = true;

        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;

        /// <summary>
        /// With no brush the fill uses BrushStyle.Color; otherwise pBrush is used. Glow supplies
        /// the outline colors and thicknesses. GradientOutline passes the sum of both thicknesses,
        /// e.g. 2 and 3 give 5. JustOutline ignores the fill in both branches, and None or any
        /// value not listed makes no call.
        /// </summary>
        public void SetOutlineEffect(OutlineText pOutlineText, Brush pBrush)
        {
            if (pBrush == null)
            {

                if (_OutlineEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(this.BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(this.BrushStyle.Color, Glow.OutlineColor1,
                                                Glow.OutlineColor2, Glow.Thickness1,
                                                Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(this.BrushStyle.Color, Glow.OutlineColor1,
                                          Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(this.BrushStyle.Color, Glow.OutlineColor1,
                                                 Glow.OutlineColor2, Glow.Thickness1 + Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(this.BrushStyle.Color);
                }
                else if (_OutlineEffect == OutlineEffect.JustOutline)
                {
                    pOutlineText.TextOnlyOutline(Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(this.BrushStyle.Color, Glow.OutlineColor1,
                                             Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
            }
            else
            {
                if (_OutlineEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(pBrush, Glow.OutlineColor1,
                                                Glow.OutlineColor2, Glow.Thickness1,
                                                Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(pBrush, Glow.OutlineColor1,
                                          Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(pBrush, Glow.OutlineColor1,
                                                 Glow.OutlineColor2, Glow.Thickness1 + Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(pBrush);
                }
                else if (_OutlineEffect == OutlineEffect.JustOutline)
                {
                    pOutlineText.TextOnlyOutline(Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(pBrush, Glow.OutlineColor1,
                                             Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
            }
        }

        /// <summary>
        /// Returns early when the text is empty. Otherwise each call copies the ellipse geometry
        /// into TextShape: width is the distance from draw point 0 to 1, height from 1 to 2, the
        /// anchor is point 3, and the rotation matches. It then adjusts the size and draws with a
        /// fresh null bitmap and no region, so GetDrawPoints must return at least four points.
        /// </summary>
        protected void DrawText(Grapher grapher, Graphics graphics,
                                RectReal clipArea,
                                ShapeDrawMode drawMode)
        {
            if (string.IsNullOrEmpty(TextShape.Text))
                return;

            Vector pts = GetDrawPoints();
            TextShape.Width = Globals.Dist2D(pts[0], pts[1]); TextShape.Height = Globals.Dist2D(pts[1], pts[2]);
            TextShape.Points[0] = pts[3];
            TextShape.RotateAngle = RotateAngle;
            TextShape.AdjustSize(grapher, TextShape.Text);
            Bitmap bitmap = null; 
            TextShape.Draw(grapher, ref bitmap, graphics, clipArea, null, drawMode);
        }

        public override void Draw(
            Grapher grapher,
            ref Bitmap bitmap,
            Graphics graphics,
            RectReal clipArea,
            System.Drawing.Region region,
            ShapeDrawMode drawMode
            )
        {
            // Sets smoothing on the caller's Graphics before any route and does not restore it.
            graphics.SmoothingMode = SmoothingMode;

            // Fewer than two points cannot define the ellipse rectangle, so the base drawing and
            // the text are used instead.
            if (this.Points.Count < 2)
            {
                base.Draw(grapher, ref bitmap, graphics, clipArea,
                  region, drawMode);
                DrawText(grapher, graphics, clipArea, drawMode);
                return;
            }

            OutlineText pOutlineText;

            Brush brush = null;

            // Half-extents and center come from the two defining points, e.g. (10,20) and (50,80)
            // give center (30,50), dx 20 and dy 30. Because of Abs the rectangle is the same
            // whichever point comes first.
            double dx = Math.Abs(Points[1].X - Points[0].X) / 2.0;
            double dy = Math.Abs(Points[1].Y - Points[0].Y) / 2.0;

            double _x = (Points[1].X + Points[0].X) / 2.0;
            double _y = (Points[1].Y + Points[0].Y) / 2.0;

            RectReal rect0 = Globals.Rect2D(_x - dx, _y - dy, _x + dx, _y + dy);

            Rectangle rect = grapher.RealToRect(rect0);

            // The rectangle is shifted so its center sits at the origin, then the graphics are
            // moved to the center and rotated, so the ellipse turns about its own center. The
            // angle is in radians and its sign is flipped, e.g. π/2 becomes -90 degrees.
            if (RotateAngle != 0)
            {
                graphics.ResetTransform();
                Point p0 = grapher.RealToPoint(new PointReal(_x, _y));

                rect.Offset(-p0.X, -p0.Y);

                graphics.TranslateTransform(p0.X, p0.Y);

                float a = (float)(-RotateAngle * 180.0 / Math.PI);
                graphics.RotateTransform(a);
            }

            // Direct drawing needs a single part and no transform or an identity one; the count
            // check always passes here because of the early return above.
            if (this.Points.Count > 1
                && this.Points.Parts.Count < 2
                && (TransformMatrix == null || this.TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D)))
            {

                if (_OutlineEffect != OutlineEffect.None)
                {
                    brush = null;

                    // On this route a custom brush is not used; a gradient spans the shape's
                    // Bounds converted to pixels, and any other style uses CreateBrush.
                    if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.Gradient)
                    {
                        brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters,
                                                                       grapher.RealToRect(
                                                                           this.Bounds));
                    }
                    else
                    {
                        brush = BrushStyle.CreateBrush();
                    }
                    // Winding fill mode; the path is disposed in finally even if OutlineText
                    // throws.
                    System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath(
                        System.Drawing.Drawing2D.FillMode.Winding);
                    try
                    {
                        pOutlineText = new OutlineText();

                        // Extruded takes precedence over Diffused, which takes precedence over the
                        // plain shadow; all three use the same color, thickness and offset.
                        pOutlineText.EnableShadow(this.DropShadow.Visible);

                        if (DropShadow.Visible)
                        {
                            pOutlineText.SetNullShadow();

                            if (DropShadow.Extruded)
                                pOutlineText.Extrude(DropShadow.Color, DropShadow.Thickness,
                                                     new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            else if (DropShadow.Diffused)
                                pOutlineText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness,
                                                            new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            else
                                pOutlineText.Shadow(DropShadow.Color, DropShadow.Thickness,
                                                    new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }

                        
                        
                        path.AddEllipse(rect);

                        // The effect is set after the path is built so that DrawPath renders the
                        // ellipse with the chosen outline and shadow.
                        SetOutlineEffect(pOutlineText, brush);
                        pOutlineText.DrawPath(graphics, path, true);

                    }
                    finally
                    {
                        if (path != null)
                        {
                            path.Dispose();
                        }
                    }
                    
                    if (brush != null)
                    {
                        brush.Dispose();
                    }

                    // The early return skips the selection handles, so the transform is reset
                    // here before the text is drawn.
                    if (RotateAngle != 0)
                    {
                        graphics.ResetTransform();
                    }
                    DrawText(grapher, graphics, clipArea, drawMode);

                    return;
                }
                // Custom brushes and pens belong to their style objects, so these flags stop them
                // from being disposed here.
                bool _ShouldDispose_Brush = true;
                bool _ShouldDispose_Pen = true;

                if (BrushStyle.CustomBrush != null)
                {
                    brush = BrushStyle.CustomBrush;
                    _ShouldDispose_Brush = false;
                }
                else
                {
                    if (BrushStyle.Style == FillStyle.Gradient)
                    {
                        // The gradient spans rect, which is offset to the origin when rotated, so
                        // the gradient turns with the drawn ellipse.
                        brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters,
                                                                       rect);
                    }
                    else
                    {
                        brush = BrushStyle.CreateBrush();
                    }
                }

                Pen pen = null;
                if (PenStyle.CustomPen != null)
                {
                    _ShouldDispose_Pen = false;
                    pen = (Pen)PenStyle.CustomPen;
                }
                else
                {
                    // The grapher converts pen thickness from style units to pixels.
                    float width = grapher.GetPixelsForPen(PenStyle.Thickness);
                    pen = PenStyle.CreatePen(width);
                }

                if (brush != null)
                {
                    graphics.FillEllipse(brush, rect);
                }
                if (pen != null)
                {
                    graphics.DrawEllipse(pen, rect);
                }

                // The transform is reset before the selection handles, so they are drawn from
                // Bounds in unrotated coordinates.
                if (RotateAngle != 0)
                {
                    graphics.ResetTransform();
                }

                if (pen != null && _ShouldDispose_Pen)
                {
                    pen.Dispose();
                }
                if (brush != null && _ShouldDispose_Brush)
                {
                    brush.Dispose();
                }

                // Selection handles appear only when a draw mode is requested.
                if (drawMode != ShapeDrawMode.None)
                {
                    DrawPoints.DrawClosed(grapher, graphics, clipArea,
                                          Bounds,
                                          PenStyle, BrushStyle, TransformMatrix,
                                          drawMode);
                }

            }
            else
            {
                // Multi-part or transformed ellipses use the inherited drawing.
                base.Draw(grapher, ref bitmap, graphics, clipArea,
                  region, drawMode);
            }
            DrawText(grapher, graphics, clipArea, drawMode);
        }

        public OutlineEffect OutlineEffect
        {
            get { return _OutlineEffect; }
            set
            {
                _OutlineEffect = value;
            }
        }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
            }
        }

        /// <summary>
        /// Alias for the inherited RotationAngle, in radians as Draw converts it.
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

        public System.Drawing.Drawing2D.SmoothingMode SmoothingMode
        {
            get { return _SmoothingMode; }
            set
            {
                _SmoothingMode = value;
            }
        }

        public System.Drawing.Color FillColor
        {
            get { return BrushStyle.Color; }
            set
            {
                BrushStyle.Color = value;
            }
        }

        public Color FillColor2
        {
            get { return BrushStyle.GradientParameters.ToColor; }
            set
            {
                BrushStyle.GradientParameters.ToColor = value;
            }
        }

        /// <summary>
        /// Alpha scaled to 0 to 1. The setter rounds and keeps RGB, e.g. 0.5 gives 127.5, which
        /// rounds to 128; values outside 0 to 1 make FromArgb throw.
        /// </summary>
        public float FillOpacity
        {
            get { return (float)this.BrushStyle.Color.A / 255f; }
            set
            {
                this.BrushStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(value * 255f), this.BrushStyle.Color);
            }
        }

        /// <summary>
        /// Same conversion as FillOpacity, applied to the gradient end color.
        /// </summary>
        public float FillOpacity2
        {
            get { return (float)this.BrushStyle.GradientParameters.ToColor.A / 255f; }
            set
            {
                this.BrushStyle.GradientParameters.ToColor = System.Drawing.Color.FromArgb((int)Math.Round(value * 255f), this.BrushStyle.GradientParameters.ToColor);
            }
        }

        public FillStyle FillStyle
        {
            get { return BrushStyle.Style; }
            set
            {
                BrushStyle.Style = value;
            }
        }

        public Color StrokeColor
        {
            get { return this.PenStyle.Color; }
            set
            {
                this.PenStyle.Color = value;
            }
        }

        public float StrokeOpacity
        {
            get { return (float)this.PenStyle.Color.A / 255f; }
            set
            {
                this.PenStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(value * 255f), this.PenStyle.Color);
            }
        }

        public float StrokeThickness
        {
            get { return this.PenStyle.Thickness; }
            set
            {
                this.PenStyle.Thickness = value;
            }
        }

        public LineStyle StrokeStyle
        {
            get { return this.PenStyle.Style; }
            set
            {
                this.PenStyle.Style = value;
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
        /// Created per instance; the read-only properties below expose them for in-place edits, and
        /// Draw reads them for the shadow and outline effects.
        /// </summary>
        private TextDropShadow _DropShadow = new TextDropShadow();

        private TextGlow _Glow = new TextGlow();

        public TextDropShadow DropShadow
        {
            get { return _DropShadow; }
        }

        public TextGlow Glow
        {
            get { return _Glow; }
        }

        /// <summary>
        /// Applies one alpha to the fill, the gradient end, the stroke, the shadow and both glow
        /// colors, keeping each RGB, e.g. 0.25 gives 63.75, which rounds to 64. TextShape is not
        /// changed.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            if (this.BrushStyle != null)
            {
                // Setting the gradient end here assumes GradientParameters is not null whenever
                // BrushStyle exists.
                this.BrushStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255f), this.BrushStyle.Color);
                this.BrushStyle.GradientParameters.ToColor = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255f), this.BrushStyle.GradientParameters.ToColor);
            }
            if (this.PenStyle != null)
            {
                this.PenStyle.Color = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255f), this.PenStyle.Color);
            }
            // Shadow and glow are updated without null checks, because they are created with the
            // instance and have no setters.
            this.DropShadow.Color = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255f), this.DropShadow.Color);

            this.Glow.OutlineColor1 = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255f), this.Glow.OutlineColor1);
            this.Glow.OutlineColor2 = System.Drawing.Color.FromArgb((int)Math.Round(opacity * 255f), this.Glow.OutlineColor2);

        }

        /// <summary>
        /// Horizontal distance between the two defining points, ignoring rotation, e.g. (10,20) and
        /// (50,80) give 40; needs at least two points.
        /// </summary>
        public double RotatedWidth
        {
            get
            {
                return Globals.Dist2D(Points[0], new PointReal(Points[1].X, Points[0].Y));
            }
        }

        /// <summary>
        /// Vertical distance between the two defining points, e.g. 60 for the same points.
        /// </summary>
        public double RotatedHeight
        {
            get
            {
                return Globals.Dist2D(Points[0], new PointReal(Points[0].X, Points[1].Y));
            }
        }
    }
}
