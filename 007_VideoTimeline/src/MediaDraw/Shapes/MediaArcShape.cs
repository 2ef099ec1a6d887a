/*
 * Draws an arc, chord or pie shape with optional outline, glow and shadow effects and a text
 * label, and saves its extra styling after the base shape's data. Draw hands the cases it does not
 * handle (colinear or too few points, several parts, non-normal mode, a non-identity transform) to
 * the base drawing. Otherwise it builds a GDI+ path from the centre, the radius and the first and
 * third points. With an outline effect in normal mode that path is drawn through OutlineText, with
 * SetOutlineEffect choosing the style; otherwise it is filled and stroked directly. Every route
 * ends with DrawText, and the IMediaShape properties read and write the base BrushStyle and
 * PenStyle, mapping each opacity to a colour's alpha.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Lorbefen.BrimeNia.Core;
using MediaDraw.TextDesigner;
using System.Windows.Forms;

namespace VideoTimeline.MediaDraw.Shapes
{
    public class MediaArcShape : ArcShape, IMediaShape
    {
        /// <summary>
        /// Chooses the rendering route in Draw: any value but None, in Normal mode, sends the path
        /// to OutlineText instead of the plain fill and stroke.
        /// </summary>
        OutlineEffect _OutlineEffect;
        /// <summary>
        /// Label drawn over the shape by DrawText; it is skipped when its Text is null or empty.
        /// </summary>
        MediaTextExShape _TextShape = new MediaTextExShape();
        bool _Visible = true;
        SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;
        TextDropShadow _DropShadow = new TextDropShadow();
        TextGlow _Glow = new TextGlow();

        public MediaArcShape(int numPoints)
            : base(numPoints)
        {
        }

        public MediaArcShape(int numPoints, bool canGrow)
            : base(numPoints, canGrow)
        {
        }

        public MediaArcShape()
        {
        }

        public MediaArcShape(PointReal p1, PointReal p2, PointReal p3)
            : base(p1, p2, p3)
        {
        }


        public MediaTextExShape TextShape
        {
            get { return this._TextShape; }
            set { this._TextShape = value; }
        }

        /// <summary>
        /// Reads fields in exactly the order SaveToStream writes them: header, visibility,
        /// smoothing, outline effect, then drop shadow, glow and text shape. Changing one side
        /// without the other corrupts every later field of the stream.
        /// </summary>
        public override void LoadFromStream(System.IO.BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // Skips the Int16 header that SaveToStream writes as 100; its value is not checked.
            reader.ReadInt16();
            _Visible = reader.ReadByte() != 0;
            // Each enum is stored as a single byte, so a value above 255 would not survive the
            // save and load.
            _SmoothingMode = (SmoothingMode)reader.ReadByte();
            _OutlineEffect = (OutlineEffect)reader.ReadByte();
            this._DropShadow.LoadFromStream(reader);
            this._Glow.LoadFromStream(reader);
            this._TextShape.LoadFromStream(reader);
        }

        public override void SaveToStream(System.IO.BinaryWriter writer)
        {
            base.SaveToStream(writer);
            // Fixed marker written ahead of this class's fields; LoadFromStream reads it back and
            // ignores it.
            short headerInfo = 100;
            writer.Write(headerInfo);
            System.Byte val8 = (System.Byte)(_Visible ? 1 : 0);
            writer.Write(val8);
            val8 = (System.Byte)_SmoothingMode;
            writer.Write(val8);
            val8 = (System.Byte)_OutlineEffect;
            writer.Write(val8);
            this._DropShadow.SaveToStream(writer);
            this._Glow.SaveToStream(writer);
            this._TextShape.SaveToStream(writer);
        }
        /// <summary>
        /// Configures pOutlineText from _OutlineEffect and the Glow colours and thicknesses. A null
        /// pBrush makes it use the solid BrushStyle.Color, otherwise pBrush. An effect with no
        /// matching branch, such as None, leaves pOutlineText unchanged.
        /// </summary>
        public void SetOutlineEffect(OutlineText pOutlineText, Brush pBrush)
        {
            if (pBrush == null)
            {
                if (_OutlineEffect == Shapes.OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(this.BrushStyle.Color, this.Glow.OutlineColor1,
                       this.Glow.Thickness1);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(this.BrushStyle.Color, this.Glow.OutlineColor1,
                       this.Glow.OutlineColor2, this.Glow.Thickness1, this.Glow.Thickness2);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(this.BrushStyle.Color, this.Glow.OutlineColor1, this.Glow.Thickness1);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.GradientOutline)
                {
                    // The gradient outline gets one combined width, e.g. thicknesses 2 and 3 give
                    // 5.
                    pOutlineText.TextGradOutline(this.BrushStyle.Color, this.Glow.OutlineColor1,
                       this.Glow.OutlineColor2, this.Glow.Thickness1 + this.Glow.Thickness2);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(this.BrushStyle.Color);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.JustOutline)
                {
                    // Outline-only drawing takes no fill, so the colour and brush are not used
                    // here.
                    pOutlineText.TextOnlyOutline(this.Glow.OutlineColor1, this.Glow.Thickness1, false);
                }
                else
                    if (_OutlineEffect == Shapes.OutlineEffect.DoubleTextGlow)
                    {
                        pOutlineText.TextDblGlow(this.BrushStyle.Color, this.Glow.OutlineColor1,
                           this.Glow.OutlineColor2, this.Glow.Thickness1, this.Glow.Thickness2);
                    }
            }
            else
            {
                if (_OutlineEffect == Shapes.OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(pBrush, this.Glow.OutlineColor1, this.Glow.Thickness1);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(pBrush, this.Glow.OutlineColor1,
                       this.Glow.OutlineColor2, this.Glow.Thickness1, this.Glow.Thickness2);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(pBrush, this.Glow.OutlineColor1, this.Glow.Thickness1);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(pBrush, this.Glow.OutlineColor1,
                       this.Glow.OutlineColor2, this.Glow.Thickness1 + this.Glow.Thickness2);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(pBrush);
                }
                else if (_OutlineEffect == Shapes.OutlineEffect.JustOutline)
                {
                    // Same call as the null-brush branch: the supplied brush is ignored for an
                    // outline-only effect.
                    pOutlineText.TextOnlyOutline(this.Glow.OutlineColor1, this.Glow.Thickness1, false);
                }
                else
                    if (_OutlineEffect == Shapes.OutlineEffect.DoubleTextGlow)
                    {
                        pOutlineText.TextDblGlow(pBrush, this.Glow.OutlineColor1,
                           this.Glow.OutlineColor2, this.Glow.Thickness1, this.Glow.Thickness2);
                    }
            }
        }
        /// <summary>
        /// Fits the text shape to the shape's draw points: the width is the distance from point 0
        /// to point 1, the height the distance from point 1 to point 2, and the anchor is point 3.
        /// It then draws the text with the current graphics.
        /// </summary>
        protected void DrawText(Grapher grapher, System.Drawing.Graphics graphics, RectReal clipArea, ShapeDrawMode drawMode)
        {
            if (string.IsNullOrEmpty(TextShape.Text))
                return;
            Vector t = GetDrawPoints();

            TextShape.Width = Globals.Dist2D(t[0], t[1]);
            TextShape.Height = Globals.Dist2D(t[1], t[2]);

            TextShape.Points[0] = t[3];
            // RotateAngle on this class always reads 0, so the text is passed no rotation.
            TextShape.RotateAngle = this.RotateAngle;

            TextShape.AdjustSize(grapher, TextShape.Text);

            // A null bitmap passed by ref; whatever the text shape does with it is not kept here.
            Bitmap bm = null;

            TextShape.Draw(grapher, ref bm, graphics, clipArea, null, drawMode);
        }

        public override void Draw(Grapher grapher, ref Bitmap bitmap,
           Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            Brush brush = null;
            graphics.SmoothingMode = SmoothingMode;
            // Falls back to the base drawing, then the label, unless all of these hold: the points
            // are not colinear, the mode is Normal, there are at least three points, there is at
            // most one part, and there is no transform other than identity.
            if (!(!IsColinear() && drawMode == ShapeDrawMode.Normal && Points.Count > 2 && Points.Parts.Count < 2 &&
                   (TransformMatrix == null || TransformMatrix.IsEqualTo(Globals.IDENTITY_MATRIX2D))))
            {
                base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
                DrawText(grapher, graphics, clipArea, drawMode);
                return;
            }

            bool ownsPen = true;
            bool ownsBrush = true;
            Rectangle realRect;

            PointReal ptCenter = new PointReal(CenterX, CenterY);
            // Start and end angles come from the centre towards the first and third points; the
            // second point does not set the sweep.
            double dStartAngle = NormalizeAngle(Globals.Angle2D(ptCenter, Points[0]));
            double dEndAngle = NormalizeAngle(Globals.Angle2D(ptCenter, Points[2]));

            double nativeSweepAngle;
            // Sweep in radians between the normalised angles. Clockwise example: start 1.0 and end
            // 0.5 give 0.5, while start 1.0 and end 1.5 give 2π−0.5 ≈ 5.78.
            if (Points.RotatesClockWise())
            {
                nativeSweepAngle = dEndAngle > dStartAngle ? 2 * Math.PI - (dEndAngle - dStartAngle) : dStartAngle - dEndAngle;
            }
            else
            {
                // Counter-clockwise example: start 1.0 and end 1.5 give 0.5, which the next line
                // negates to −0.5 so the arc runs the other way.
                nativeSweepAngle = dEndAngle > dStartAngle ? dEndAngle - dStartAngle : 2 * Math.PI - (dStartAngle - dEndAngle);
                nativeSweepAngle = -nativeSweepAngle;
            }

            // Bounding square of the circle in real coordinates, converted by the grapher to a
            // pixel rectangle for AddArc.
            RectReal r = new RectReal(ptCenter.X - Radius, ptCenter.Y - Radius, ptCenter.X + Radius, ptCenter.Y + Radius);
            realRect = grapher.RealToRect(r);

            // Mirrors the start angle about the x-axis for AddArc, which measures angles clockwise
            // in degrees. For example, π/2 becomes 3π/2, which is 270°.
            dStartAngle = (float)(2 * Math.PI - (float)dStartAngle);

            using (GraphicsPath path = new GraphicsPath(FillMode.Winding))
            {
                path.AddArc(realRect, (float)(dStartAngle * (180.0 / Math.PI)),
                                     (float)(nativeSweepAngle * (180.0 / Math.PI)));

                // Chord closes the figure with a straight line from the arc's end back to its
                // start. A plain arc stays open.
                if (ArcStyle == ArcStyle.Chord)
                {
                    path.CloseFigure();
                }
                else if (ArcStyle == ArcStyle.Pie)
                {
                    // Pie adds a line from the third point's pixel position to the centre;
                    // CloseFigure then draws the line from the centre back to the arc's start.
                    Point pt1 = grapher.RealToPoint(Points[2]);
                    Point pt2 = grapher.RealToPoint(ptCenter);
                    path.AddLine(pt1, pt2);
                    path.CloseFigure();
                }

                // The effect route disposes its own brush and returns before any pen is created.
                // It draws the whole path, open arcs included, through OutlineText.
                if (drawMode == ShapeDrawMode.Normal &&
                    this._OutlineEffect != Shapes.OutlineEffect.None)
                {
                    brush = null;
                    // A gradient fill is sized to the pixel rectangle of Bounds. Otherwise a brush
                    // is created from the style, and the custom brush is not used on this route.
                    if (BrushStyle.CustomBrush == null && BrushStyle.Style == FillStyle.SolidGradient)
                    {
                        brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                    }
                    else
                    {
                        brush = BrushStyle.CreateBrush();
                    }
                    OutlineText pOutlineText = new OutlineText();
                    pOutlineText.EnableShadow(this.DropShadow.Visible);
                    if (this.DropShadow.Visible)
                    {
                        // Shadow kinds are checked in order: extruded wins over diffused, and
                        // plain shadow is the fallback.
                        pOutlineText.SetNullShadow();
                        if (DropShadow.Extruded == true)
                        {
                            pOutlineText.Extrude(DropShadow.Color, DropShadow.Thickness,
                                new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                        }
                        else
                            if (DropShadow.Diffused == true)
                            {
                                pOutlineText.DiffusedShadow(DropShadow.Color, DropShadow.Thickness,
                                new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                            else
                            {
                                pOutlineText.Shadow(DropShadow.Color, DropShadow.Thickness,
                                new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                            }
                    }
                    SetOutlineEffect(pOutlineText, brush);
                    pOutlineText.DrawPath(graphics, path, true);
                    if (brush != null)
                        brush.Dispose();

                    DrawText(grapher, graphics, clipArea, drawMode);
                    return;
                }

                // Only the closed styles get a fill brush; a plain arc is only stroked. A custom
                // brush belongs to BrushStyle and is marked as not owned so it is not disposed
                // below.
                if (this.ArcStyle == ArcStyle.Chord || this.ArcStyle == ArcStyle.Pie)
                {
                    if (BrushStyle.CustomBrush != null)
                    {
                        brush = BrushStyle.CustomBrush;
                        ownsBrush = false;
                    }
                    else
                    {
                        if (BrushStyle.Style == FillStyle.SolidGradient)
                        {
                            // Reassigning realRect is harmless here because the arc has already
                            // been added to the path; the gradient spans Bounds, not the circle's
                            // square.
                            realRect = grapher.RealToRect(Bounds);
                            brush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, realRect);
                        }
                        else
                        {
                            brush = BrushStyle.CreateBrush();
                        }
                    }
                }

                Pen pen;
                if (PenStyle.CustomPen != null)
                {
                    ownsPen = false;
                    pen = PenStyle.CustomPen;
                }
                else
                {
                    // Pen thickness is converted from real units to pixels by the grapher.
                    float pixelPenThickness = grapher.GetPixelsForPen(PenStyle.Thickness);
                    pen = PenStyle.CreatePen(pixelPenThickness);
                }

                if (this.ArcStyle == ArcStyle.Chord || this.ArcStyle == ArcStyle.Pie && brush != null)
                {
                    graphics.FillPath(brush, path);
                }

                if (pen != null)
                {
                    graphics.DrawPath(pen, path);
                }

                // Only pens and brushes created in this method are disposed; custom ones stay with
                // their style objects for reuse.
                if (pen != null && ownsPen)
                    pen.Dispose();
                if (brush != null && ownsBrush)
                    brush.Dispose();
            }
            // The label is drawn last so it sits on top of the filled and stroked arc.
            DrawText(grapher, graphics, clipArea, drawMode);
        }

        /// <summary>
        /// Replaces only the alpha of the fill, gradient end, stroke, shadow and both glow colours,
        /// keeping their RGB. For example, opacity 0.5 gives round(127.5) = 128. A value outside
        /// 0..1 gives an alpha outside 0..255, which Color.FromArgb rejects with an exception.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            if (BrushStyle != null)
            {
                BrushStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255), BrushStyle.Color);
                BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(opacity * 255), BrushStyle.GradientParameters.ToColor);
            }
            if (PenStyle != null)
            {
                PenStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255), PenStyle.Color);
            }
            DropShadow.Color = Color.FromArgb((int)Math.Round(opacity * 255), DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb((int)Math.Round(opacity * 255), Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb((int)Math.Round(opacity * 255), Glow.OutlineColor2);
        }

        #region IMediaShape Members
        public OutlineEffect OutlineEffect
        {
            get { return _OutlineEffect; }
            set { _OutlineEffect = value; }
        }
        public bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                _Visible = value;
            }
        }

        /// <summary>
        /// Reads 0 and discards assignments, so this shape reports no rotation of its own.
        /// </summary>
        public double RotateAngle
        {
            get
            {
                return 0;
            }

            set
            {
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
        /// Maps the fill colour's alpha to 0..1, e.g. alpha 51 reads as 0.2 and setting 0.2 stores
        /// round(51) = 51.
        /// </summary>
        public float FillOpacity
        {
            get
            {
                return (float)this.BrushStyle.Color.A / 255;
            }
            set
            {
                this.BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255), this.BrushStyle.Color);
            }
        }
        /// <summary>
        /// Same alpha mapping as FillOpacity, applied to the gradient's end colour.
        /// </summary>
        public float FillOpacity2
        {
            get
            {
                return (float)this.BrushStyle.GradientParameters.ToColor.A / 255;
            }
            set
            {
                this.BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(value * 255), this.BrushStyle.GradientParameters.ToColor);
            }
        }
        public Color FillColor
        {
            get
            {
                return this.BrushStyle.Color;
            }
            set
            {
                this.BrushStyle.Color = value;
            }
        }
        public Color FillColor2
        {
            get
            {
                return this.BrushStyle.GradientParameters.ToColor;
            }
            set
            {
                this.BrushStyle.GradientParameters.ToColor = value;
            }
        }
        public FillStyle FillStyle
        {
            get
            {
                return this.BrushStyle.Style;
            }
            set
            {
                this.BrushStyle.Style = value;
            }
        }

        public Color StrokeColor
        {
            get
            {
                return this.PenStyle.Color;
            }
            set
            {
                this.PenStyle.Color = value;
            }
        }
        public float StrokeThickness
        {
            get
            {
                return this.PenStyle.Thickness;
            }
            set
            {
                this.PenStyle.Thickness = value;
            }
        }
        public LineStyle StrokeStyle
        {
            get
            {
                return this.PenStyle.Style;
            }
            set
            {
                this.PenStyle.Style = value;
            }
        }
        /// <summary>
        /// Same alpha mapping, applied to the pen colour.
        /// </summary>
        public float StrokeOpacity
        {
            get
            {
                return (float)this.PenStyle.Color.A / 255;
            }
            set
            {
                this.PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), this.PenStyle.Color);
            }
        }

        public GradientStyle FillGradientStyle
        {
            get
            {
                return this.BrushStyle.GradientParameters.GradientStyle;
            }
            set
            {
                this.BrushStyle.GradientParameters.GradientStyle = value;
            }
        }
        public LinearGradientDirection FillLinearGradientDirection
        {
            get
            {
                return this.BrushStyle.GradientParameters.LinearGradientDirection;
            }
            set
            {
                this.BrushStyle.GradientParameters.LinearGradientDirection = value;
            }
        }
        public RadialGradientPosition FillRadialGradientOrigin
        {
            get
            {
                return this.BrushStyle.GradientParameters.RadialGradientPosition;
            }
            set
            {
                this.BrushStyle.GradientParameters.RadialGradientPosition = value;
            }
        }

        /// <summary>
        /// Read-only: callers change the shadow and glow through the returned objects, which
        /// SaveToStream and LoadFromStream persist.
        /// </summary>
        public TextDropShadow DropShadow
        {
            get { return _DropShadow; }
        }
        public TextGlow Glow
        {
            get { return _Glow; }
        }
        #endregion
        /// <summary>
        /// Uses the unrotated Bounds, consistent with RotateAngle always being 0.
        /// </summary>
        public double RotatedWidth
        {
            get
            {
                return Bounds.Width;
            }
        }
        public double RotatedHeight
        {
            get
            {
                return Bounds.Height;
            }
        }
    }

}
