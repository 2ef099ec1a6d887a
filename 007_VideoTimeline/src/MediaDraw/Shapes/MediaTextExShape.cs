/*
 * A text shape that draws word-wrapped text inside its rotated box polygon and can resize that box
 * to fit new text. It can also add outline, glow and shadow effects to the text, and it saves and
 * loads these settings. AdjustSize measures the text with the font scaled to the current view and
 * grows one edge of the box, chosen by AutoSizeMode. Draw fills the box background and then
 * renders the text. When OutlineEffect is not None, the text goes through an OutlineText renderer,
 * which SetTextEffect configures from the Glow settings and the text fill brush. The many fill,
 * stroke and opacity properties read and write the inherited BrushStyle and PenStyle, so they
 * share state with the base shape.
 */
using System;
using Lorbefen.BrimeNia.Core;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace VideoTimeline.MediaDraw.Shapes
{
    public class MediaTextExShape : TextExShape, IMediaShape
    {
        /// <summary>
        /// Saved and loaded with the shape, but Draw does not read it.
        /// </summary>
        private bool _Visible = true;
        /// <summary>
        /// Persisted only when non-empty; a stream with format version 100 or lower leaves it
        /// unchanged on load.
        /// </summary>
        private string _BindingText;
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;
        private AutoSizeMode _AutoSizeMode;
        /// <summary>
        /// Chooses which OutlineText mode SetTextEffect configures; None makes Draw use plain GDI+
        /// text instead.
        /// </summary>
        private OutlineEffect _TextEffect;
        /// <summary>
        /// Created here, not on load, because LoadFromStream fills the existing instances and does
        /// not replace them.
        /// </summary>
        private TextDropShadow _DropShadow = new TextDropShadow();
        private TextGlow _Glow = new TextGlow();

        public MediaTextExShape()
            : this(PointReal.Empty, String.Empty, 0.0, 0.0, 12f, 0.0)
        {
        }

        public MediaTextExShape(PointReal p, string text, double width, double height, float fontHeightInPoints, double angle)
            : base(p, text, width, height, fontHeightInPoints, angle)
        {
        }

        public string BindingText
        {
            get
            {
                return _BindingText;
            }
            set
            {
                _BindingText = value;
            }
        }

        public AutoSizeMode AutoSizeMode
        {
            get
            {
                return _AutoSizeMode;
            }
            set
            {
                _AutoSizeMode = value;
            }
        }

        /// <summary>
        /// Measures newText at the current zoom, word-wrapped inside the current box width and
        /// height. Only the edge chosen by AutoSizeMode moves; None keeps the box but still
        /// rewrites the points and refreshes the bounds. Example: Points[0] = (10, 50) and Height =
        /// 20 give Y from 30 to 50. If the text measures 35 high, GrowDown moves Ymin to 15 and
        /// keeps Points[0] at (10, 50). GrowUp moves Ymax to 65, so Points[0] becomes (10, 65).
        /// Either way Height becomes 35.
        /// </summary>
        public void AdjustSize(Grapher grapher, string newText)
        {
            // Points[0] is the top-left corner, so the box runs down from its Y by Height and
            // right by Width.
            RectReal r = new RectReal(Points[0].X, Points[0].Y - this.Height, Points[0].X + this.Width, Points[0].Y);
            Rectangle rect = grapher.RealToRect(r);
            TextFormatFlags flags = TextFormatFlags.ExternalLeading | TextFormatFlags.WordBreak;
            float fontHeightInPoints = (float)(FontHeightInPoints * grapher.CurrentParams.YScale);
            // Clamped to at least 2 pixels, so a tiny zoom never builds a font of zero size.
            float fontHeightInPixels = Math.Max(2, grapher.PointsToPixelsY(fontHeightInPoints));
            using (Font font = new Font(FontStyle.Name, fontHeightInPixels, FontStyle.Style, GraphicsUnit.Pixel))
            {
                // The size given is only the wrap limit for WordBreak, and the measured height can
                // be larger than the box.
                Size textSize = System.Windows.Forms.TextRenderer.MeasureText(newText, font, new Size(rect.Width, rect.Height), flags);
                double realHeight = grapher.DistToRealY(textSize.Height);
                double realWidth = grapher.DistToRealX(textSize.Width);
                switch (_AutoSizeMode)
                {
                    case AutoSizeMode.None:
                        break;
                    case AutoSizeMode.GrowUp:
                        r.Ymax = r.Ymin + realHeight;
                        break;
                    case AutoSizeMode.GrowDown:
                        r.Ymin = r.Ymax - realHeight;
                        break;
                    case AutoSizeMode.GrowRight:
                        r.Xmax = r.Xmin + realWidth;
                        break;
                    case AutoSizeMode.GrowLeft:
                        r.Xmin = r.Xmax - realWidth;
                        break;
                }
                // The corner and size change together inside one BeginUpdate/EndUpdate pair,
                // followed by UpdateBounds, so the cached bounds match the new box.
                Points.BeginUpdate();
                Points[0] = new PointReal(r.Xmin, r.Ymax);
                this.Height = r.Height;
                this.Width = r.Width;
                Points.EndUpdate();
                this.UpdateBounds(grapher);
            }
        }

        /// <summary>
        /// Must read fields in exactly the order SaveToStream writes them, right after the base
        /// shape's data. The binding-text block is read only when the stored version is above 100,
        /// so streams written at version 100 still load.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            Int16 version = reader.ReadInt16();
            // Any non-zero byte counts as visible.
            _Visible = (reader.ReadByte() == 0) ? false : true;
            _SmoothingMode = (SmoothingMode)reader.ReadByte();
            _AutoSizeMode = (AutoSizeMode)reader.ReadByte();
            _TextEffect = (OutlineEffect)reader.ReadByte();
            _DropShadow.LoadFromStream(reader);
            _Glow.LoadFromStream(reader);
            if (version > 100)
            {
                _BindingText = (reader.ReadByte() != 0) ? (String)reader.ReadString() : String.Empty;
            }
        }

        /// <summary>
        /// Writes version 101, one byte each for the flag and the three enum values, then the
        /// shadow and glow blocks. Last comes a presence byte, followed by the binding text only
        /// when that byte is 1. The enum casts to byte assume each value fits in 0 to 255.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            Int16 version = 101;
            writer.Write(version);
            byte touched = _Visible ? (byte)1 : (byte)0;
            writer.Write(touched);
            touched = (byte)_SmoothingMode;
            writer.Write(touched);
            touched = (byte)_AutoSizeMode;
            writer.Write(touched);
            touched = (byte)_TextEffect;
            writer.Write(touched);
            _DropShadow.SaveToStream(writer);
            _Glow.SaveToStream(writer);
            // A null and an empty binding text both write 0, so both load back as String.Empty.
            touched = (Byte)((!String.IsNullOrEmpty(_BindingText)) ? 1 : 0);
            writer.Write(touched);
            if (touched != 0)
                writer.Write(_BindingText);
        }

        /// <summary>
        /// Sets up pOutlineText for the current _TextEffect. With a null brush, the fill is a solid
        /// FontStyle.BrushStyle.Color; otherwise the given brush fills the glyphs. Only the first
        /// glow color and thickness are used for single-outline modes, and both are used for double
        /// modes. An effect not listed here, such as None, leaves pOutlineText unconfigured.
        /// </summary>
        private void SetTextEffect(global::MediaDraw.TextDesigner.OutlineText pOutlineText, System.Drawing.Brush pBrush)
        {
            if (pBrush == null)
            {
                if (_TextEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(FontStyle.BrushStyle.Color, this.Glow.OutlineColor1, this.Glow.Thickness1);
                }
                else if (_TextEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(FontStyle.BrushStyle.Color, this.Glow.OutlineColor1, this.Glow.OutlineColor2, this.Glow.Thickness1, this.Glow.Thickness2);
                }
                else if (_TextEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(FontStyle.BrushStyle.Color, this.Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_TextEffect == OutlineEffect.GradientOutline)
                {
                    // The gradient outline width is the two glow thicknesses summed, for example 3
                    // + 2 gives a 5-unit outline.
                    pOutlineText.TextGradOutline(FontStyle.BrushStyle.Color, this.Glow.OutlineColor1, this.Glow.OutlineColor2, this.Glow.Thickness1 + this.Glow.Thickness2);
                }
                else if (_TextEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(FontStyle.BrushStyle.Color);
                }
                else if (_TextEffect == OutlineEffect.JustOutline)
                {
                    // Draws only the outline, with no fill, so the brush and text color are not
                    // used in this mode.
                    pOutlineText.TextOnlyOutline(this.Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if (_TextEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(FontStyle.BrushStyle.Color, this.Glow.OutlineColor1, this.Glow.OutlineColor2, this.Glow.Thickness1, this.Glow.Thickness2);
                }
            }
            else
            {
                if (_TextEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(pBrush, this.Glow.OutlineColor1, this.Glow.Thickness1);
                }
                else if (_TextEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(pBrush, this.Glow.OutlineColor1, this.Glow.OutlineColor2, this.Glow.Thickness1, this.Glow.Thickness2);
                }
                else if (_TextEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(pBrush, this.Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_TextEffect == OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(pBrush, this.Glow.OutlineColor1, this.Glow.OutlineColor2, this.Glow.Thickness1 + this.Glow.Thickness2);
                }
                else if (_TextEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(pBrush);
                }
                else if (_TextEffect == OutlineEffect.JustOutline)
                {
                    pOutlineText.TextOnlyOutline(this.Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if (_TextEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(pBrush, this.Glow.OutlineColor1, this.Glow.OutlineColor2, this.Glow.Thickness1, this.Glow.Thickness2);
                }
            }
        }

        /// <summary>
        /// Draws nothing when the text-display preference is off or the text is empty. It builds
        /// the box polygon, maps it through TransformMatrix, and fills it with the shape's
        /// background pen and brush. The text is then drawn into that box, rotated by Angle around
        /// the first corner.
        /// </summary>
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, Lorbefen.BrimeNia.Core.ShapeDrawMode drawMode)
        {
            if (!Globals.Preferences.ShowText || String.IsNullOrEmpty(Text))
                return;
            DoPolyPoints(grapher, Points[0], false);
            if (drawMode != Lorbefen.BrimeNia.Core.ShapeDrawMode.Normal)
            {
                // Outside Normal mode, the untransformed polygon is drawn with no pen or brush
                // style, before the regular fill below.
                Points.DrawClosed(grapher, graphics, clipArea, this.Bounds, null, null, TransformMatrix, drawMode);
            }
            if (String.IsNullOrEmpty(FontStyle.Name))
                FontStyle.Name = "Arial";
            MatrixReal matrix = TransformMatrix;
            Vector pts = new Vector(Points.Count);
            if (matrix != null)
            {
                for (int i = 0; i < Points.Count; i++)
                    pts.Add(Globals.TransformPoint2D(Points[i], matrix));
            }
            else
            {
                for (int i = 0; i < Points.Count; i++)
                    pts.Add(Points[i]);
            }
            float fontHeightInPoints = (float)(FontHeightInPoints * grapher.CurrentParams.YScale);
            float fontHeightInPixels = grapher.PointsToPixelsY(fontHeightInPoints);
            // Below 2 pixels the text cannot be read, so a 1-pixel black tick marks the first
            // corner and drawing stops.
            if (fontHeightInPixels < 2)
            {
                Point pt = grapher.RealToPoint(pts[0]);
                 graphics.DrawLine(Pens.Black, new Point(pt.X, pt.Y), new Point(pt.X, pt.Y + 1));
                return;
            }
            using (Font font = new Font(FontStyle.Name, fontHeightInPixels, FontStyle.Style, GraphicsUnit.Pixel))
            {
                // The distances from corner 0 to corners 1 and 3 give the box side lengths after
                // the transform.
                double width = Globals.Dist2D(pts[0], pts[1]);
                double height = Globals.Dist2D(pts[0], pts[3]);
                System.Drawing.Brush gradientBrush = null;
                // A background gradient is built only in Normal mode and only when no custom brush
                // is already set. It is placed into BrushStyle.CustomBrush just for this fill,
                // then disposed and cleared, so each draw builds a new one to fit the current
                // bounds.
                if (drawMode == Lorbefen.BrimeNia.Core.ShapeDrawMode.Normal && BrushStyle.CustomBrush == null
                    && BrushStyle.Style == Lorbefen.BrimeNia.Core.FillStyle.Gradient)
                {
                    gradientBrush = BrushStyle.CreateGradientBrush(BrushStyle.GradientParameters, grapher.RealToRect(Bounds));
                    BrushStyle.CustomBrush = gradientBrush;
                }
                pts.DrawClosed(grapher, graphics, clipArea, this.Bounds, PenStyle, BrushStyle, null, drawMode);
                if (gradientBrush != null)
                {
                    gradientBrush.Dispose();
                    BrushStyle.CustomBrush = null;
                }
                double angle = this.Angle;
                // Angles smaller than 1e-6 in size count as zero, so almost-unrotated text takes
                // the plain path with no transform.
                if (angle != 0 && Math.Abs(angle) < 0.000001)
                    angle = 0;
                Point p = grapher.RealToPoint(pts[0]);
                float width1 = grapher.RealToDistX(height);
                float height1 = grapher.RealToDistY(width);
                StringFormat sf = new StringFormat();
                sf.Alignment = Alignment;
                sf.LineAlignment = LineAlignment;
                sf.FormatFlags = FormatFlags;
                RectangleF r;
                if (angle == 0)
                    r = new RectangleF(p.X, p.Y, width1, height1);
                else
                {
                    r = new RectangleF(0, 0, width1, height1);
                    // When rotated, the origin moves to the first corner and the layout rectangle
                    // starts at (0, 0), so the text turns around that corner.
                    graphics.TranslateTransform(p.X, p.Y);
                    // Multiplying by -57.29577951308232 (that is, -180/π) turns the radian angle
                    // into degrees and flips its sign.
                    graphics.RotateTransform((float)(-57.29577951308232 * Angle), MatrixOrder.Prepend);
                }
                SmoothingMode savedMode = graphics.SmoothingMode;
                // These quality settings stay on the Graphics object after this call; only
                // SmoothingMode is restored, and only on the outline path.
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (OutlineEffect != VideoTimeline.MediaDraw.Shapes.OutlineEffect.None)
                {
                    global::MediaDraw.TextDesigner.OutlineText outlineText = new global::MediaDraw.TextDesigner.OutlineText();
                    outlineText.EnableShadow(DropShadow.Visible);
                    // SetNullShadow runs before the shadow style is chosen. Extruded wins over
                    // Diffused, and a plain shadow is the fallback.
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
                    // For a gradient text fill, the effect is set up first without a brush so
                    // MeasureString can run, and then again with a gradient brush sized to the
                    // shape's pixel bounds.
                    if (FontStyle.BrushStyle.Style == Lorbefen.BrimeNia.Core.FillStyle.Gradient)
                    {
                        SetTextEffect(outlineText, null);
                        float renderedWidth = 0, renderedHeight = 0;
                        float xoff = 0, yoff = 0;
                        outlineText.MeasureString(graphics, font.FontFamily, FontStyle.Style, (int)fontHeightInPixels, Text, p, sf,
                            ref renderedWidth, ref renderedHeight, ref xoff, ref yoff);
                        double realWidth = grapher.DistToRealX(xoff);
                        double realHeight = grapher.DistToRealY(yoff);
                        PointReal c = this.Bounds.Center;
                        RectReal realRect = new RectReal(c.X - realWidth / 2, c.Y - realHeight / 2, c.X + realWidth / 2, c.Y + realHeight / 2);
                        Rectangle rect = grapher.RealToRect(Bounds);
                        gradientBrush = FontStyle.BrushStyle.CreateGradientBrush(FontStyle.BrushStyle.GradientParameters, rect);
                        SetTextEffect(outlineText, gradientBrush);
                    }
                    else
                    {
                        gradientBrush = new SolidBrush(FontStyle.BrushStyle.Color);
                        SetTextEffect(outlineText, gradientBrush);
                    }
                    // The layout rectangle is cut to whole pixels because OutlineText takes a
                    // Rectangle.
                    outlineText.DrawString(graphics, font.FontFamily, FontStyle.Style, (int)fontHeightInPixels, Text, new Rectangle((int)r.Left, (int)r.Top, (int)r.Width, (int)r.Height), sf);
                    gradientBrush.Dispose();
                    graphics.SmoothingMode = savedMode;
                }
                else
                {
                    using (System.Drawing.Brush brush = new SolidBrush(FontStyle.BrushStyle.Color))
                    {
                        graphics.DrawString(Text, font, brush, r, sf);
                    }
                }
                // ResetTransform clears the whole transform, including any that was set before
                // this call.
                if (angle != 0)
                    graphics.ResetTransform();
            }
        }

        public OutlineEffect OutlineEffect
        {
            get
            {
                return _TextEffect;
            }
            set
            {
                _TextEffect = value;
            }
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
        /// Another name for the inherited Angle, which Draw treats as radians.
        /// </summary>
        public double RotateAngle
        {
            get
            {
                return Angle;
            }
            set
            {
                Angle = value;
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
        /// Maps the background color's alpha from 0 to 255 onto 0 to 1. The setter rounds with
        /// Math.Round to even, so 0.5 gives 127.5 and then 128. Values outside 0 to 1 give an alpha
        /// that Color.FromArgb rejects with an exception.
        /// </summary>
        public float FillOpacity
        {
            get
            {
                return BrushStyle.Color.A / 255.0f;
            }
            set
            {
                BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255), BrushStyle.Color);
            }
        }

        /// <summary>
        /// Same mapping as FillOpacity, applied to the gradient's end color.
        /// </summary>
        public float FillOpacity2
        {
            get
            {
                return BrushStyle.GradientParameters.ToColor.A / 255.0f;
            }
            set
            {
                BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(value * 255), BrushStyle.GradientParameters.ToColor);
            }
        }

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

        public Lorbefen.BrimeNia.Core.FillStyle FillStyle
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

        public Lorbefen.BrimeNia.Core.LineStyle StrokeStyle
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

        public float StrokeOpacity
        {
            get
            {
                return PenStyle.Color.A / 255.0f;
            }
            set
            {
                PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), PenStyle.Color);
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
        /// Sets one alpha for every color the shape draws with: the text fill and its gradient end,
        /// the background fill and its gradient end, the stroke, the shadow, and both glow colors.
        /// Red, green and blue stay the same. For example, opacity 0.25 gives alpha 64 everywhere.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            FontStyle.BrushStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255.0), FontStyle.BrushStyle.Color);
            FontStyle.BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(opacity * 255.0), FontStyle.BrushStyle.GradientParameters.ToColor);
            if (BrushStyle != null)
            {
                BrushStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255.0), BrushStyle.Color);
                BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(opacity * 255.0), BrushStyle.GradientParameters.ToColor);
            }
            if (PenStyle != null)
            {
                PenStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255.0), PenStyle.Color);
            }
            DropShadow.Color = Color.FromArgb((int)Math.Round(opacity * 255.0), DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb((int)Math.Round(opacity * 255.0), Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb((int)Math.Round(opacity * 255.0), Glow.OutlineColor2);
        }

        /// <summary>
        /// Side lengths are measured between the stored polygon corners, before TransformMatrix is
        /// applied.
        /// </summary>
        public double RotatedWidth
        {
            get
            {
                return Globals.Dist2D(Points[1], Points[2]);
            }
        }

        public double RotatedHeight
        {
            get
            {
                return Globals.Dist2D(Points[0], Points[1]);
            }
        }

    }
}
