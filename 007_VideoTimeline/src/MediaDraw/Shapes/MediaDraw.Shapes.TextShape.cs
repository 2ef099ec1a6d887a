/*
 * Draws text on the media timeline canvas and saves it, adding a visibility flag, a smoothing
 * mode, an outline effect, a drop shadow, a glow and a binding string to the base text shape.
 * SaveToStream writes the base data, then a version number of 101, then these fields, and
 * LoadFromStream must read them back in the same order. Draw works out a pixel font height from
 * the grapher's scale and the shape's transform, then renders either through an OutlineText
 * object, with SetTextEffect picking the effect, or through a plain Graphics.DrawString. The
 * remaining properties map fill, stroke and opacity settings onto the inherited BrushStyle and
 * PenStyle.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;


using Lorbefen.BrimeNia.Core;

using MediaDraw.TextDesigner;


namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// Text shape whose extra state is the effect and shadow settings held in the fields below; the
    /// fill and stroke properties in the last region edit the base BrushStyle and PenStyle rather
    /// than the colours used for the glyphs.
    /// </summary>
    public class MediaTextShape : TextShape, IMediaShape
    {
        #region Fields and Constructors 

        /// <summary>
        /// Written only when non-empty, so a shape saved with null or an empty string reloads with
        /// an empty string.
        /// </summary>
        private string _BindingText;
        /// <summary>
        /// Chooses the drawing path in Draw: OutlineEffect.None uses Graphics.DrawString, and any
        /// other value goes through OutlineText and SetTextEffect.
        /// </summary>
        private OutlineEffect _TextEffect;       
        private bool _Visible = true;
        /// <summary>
        /// Saved as a single byte, so only enum values that fit in a byte survive a save and load.
        /// </summary>
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;        
        /// <summary>
        /// Created here so that LoadFromStream can fill it in place and the DropShadow getter never
        /// returns null.
        /// </summary>
        private TextDropShadow _DropShadow = new TextDropShadow();
        private TextGlow _Glow = new TextGlow();        

        public MediaTextShape()
        {
        }
        public MediaTextShape(Lorbefen.BrimeNia.Core.PointReal p, string text, float fontHeightInPoints, double angle)
            : base(p, text, fontHeightInPoints, angle)
        {
        }
        #endregion

        #region IMediaShape Members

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
                     
        /// <summary>
        /// Must read exactly what SaveToStream writes, in the same order, after the base shape's
        /// own data; any mismatch shifts every later read in the stream.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // Format version of this class's block; SaveToStream currently writes 101.
            short iTemp = reader.ReadInt16();
            _Visible = (reader.ReadByte() != 0);            
            _SmoothingMode = (SmoothingMode)reader.ReadByte();            
            _TextEffect = (OutlineEffect)reader.ReadByte();
            _DropShadow.LoadFromStream(reader);
            _Glow.LoadFromStream(reader);
            // Streams at version 100 or below have no binding text, so _BindingText keeps its
            // current value for them.
            if (iTemp > 100)
            {
                // A flag byte comes first; the string itself follows only when the flag is
                // non-zero.
                _BindingText = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
            }
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            // When a field is added, this number has to go up and LoadFromStream has to gate the
            // new read on it, as it does for the binding text.
            short iVersion = 101;
            writer.Write(iVersion);
            byte bTemp = (_Visible ? (byte)1 : (byte)0);
            writer.Write(bTemp);
            bTemp = (byte)_SmoothingMode;
            writer.Write(bTemp);
            bTemp = (byte)_TextEffect;
            writer.Write(bTemp);            
            _DropShadow.SaveToStream(writer);
            _Glow.SaveToStream(writer);
            // null and empty both give flag 0, so no string is written.
            bTemp = !string.IsNullOrEmpty(_BindingText) ? (byte)1 : (byte)0;
            writer.Write(bTemp);
            if (bTemp != 0) writer.Write(_BindingText);
        }

        /// <summary>
        /// Configures which outline routine the OutlineText object will use. With a null brush the
        /// solid FontStyle colour fills the glyphs; otherwise the given brush does. An effect value
        /// that matches no branch, such as None, leaves pOutlineText unchanged.
        /// </summary>
        private void SetTextEffect(OutlineText pOutlineText, Brush pBrush)
        {
            if (pBrush == null)
            {
                if (_TextEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(FontStyle.BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_TextEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(FontStyle.BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
                else if (_TextEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(FontStyle.BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_TextEffect == OutlineEffect.GradientOutline)
                {
                    // The gradient outline gets one combined width, e.g. Thickness1 2 and
                    // Thickness2 3 give 5.
                    pOutlineText.TextGradOutline(FontStyle.BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1 + Glow.Thickness2);
                }
                else if (_TextEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(FontStyle.BrushStyle.Color);
                }
                else if (_TextEffect == OutlineEffect.JustOutline)
                {
                    // JustOutline passes no fill colour or brush, so the glyphs are only stroked
                    // with the first glow colour.
                    pOutlineText.TextOnlyOutline(this.Glow.OutlineColor1, this.Glow.Thickness1, false);
                }
                else if (_TextEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(FontStyle.BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }                
            }
            else
            {                        
                if (_TextEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_TextEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
                else if (_TextEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_TextEffect == OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1 + Glow.Thickness2);
                }
                else if (_TextEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(pBrush);
                }
                else if (_TextEffect == OutlineEffect.JustOutline)
                {
                    // Same call as the null-brush branch: pBrush is not used for this effect.
                    pOutlineText.TextOnlyOutline(this.Glow.OutlineColor1, this.Glow.Thickness1, false);
                }
                else if (_TextEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(pBrush, Glow.OutlineColor1, Glow.OutlineColor2, Glow.Thickness1, Glow.Thickness2);
                }
            }
        }

        /// <summary>
        /// Skips drawing when the text is empty, when text display is turned off in preferences, or
        /// when the computed font height is 3 pixels or less. Otherwise it draws the shape's box or
        /// outline, depending on the mode, and then the text.
        /// </summary>
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            // Exit if empty string.
            if (string.IsNullOrEmpty(this.Text) || !Globals.Preferences.ShowText) return;

            float fontHeightInPixels;
            Point screenPoint;
            double angle;
            PointReal[] bboxPoints = new PointReal[3];
            double width, height;
            MatrixReal m;
            int i;

            // Calc screen height
            float fontHeightInPoints = (float)(FontHeightInPoints * grapher.CurrentParams.YScale);
            // Point height scaled by the view's Y scale, e.g. 12 pt at YScale 2 becomes 24 pt,
            // then converted to pixels and back to a world-space distance.
            float clientHeightInPixels = grapher.PointsToPixelsY(fontHeightInPoints);
            height = grapher.DistToRealY(clientHeightInPixels);            
            // A zero width falls back to the height so the box corner used for the baseline is
            // still distinct from the anchor.
            if (this.Width != 0)
                width = this.Width;
            else
                width = height;

            // Corner 0 is the anchor, corner 1 lies height above it (Y decreasing) and corner 2
            // lies width to its right; rotation below turns all three about the anchor.
            bboxPoints[0] = Points[0];
            bboxPoints[1] = Globals.Point2D(bboxPoints[0].X, bboxPoints[0].Y - height);
            bboxPoints[2] = Globals.Point2D(bboxPoints[0].X + width, bboxPoints[0].Y);

            if (this.Angle != 0.0)
            {
                m = Globals.Rotate2D(this.Angle, bboxPoints[0]);
                for (i = 0; i <= 2; i++)
                    bboxPoints[i] = Globals.TransformPoint2D(bboxPoints[i], m);
            }
            // The shape transform is applied after the rotation, so it acts on the already rotated
            // corners.
            if (this.HasTransform())
            {
                m = this.TransformMatrix;
                for (i = 0; i <= 2; i++)
                    bboxPoints[i] = Globals.TransformPoint2D(bboxPoints[i], m);
            }            
            // Normal and Release use the untransformed height; every other mode measures the
            // transformed anchor-to-top distance, so a scaling transform changes the drawn font
            // size.
            switch (drawMode)
            {
                case ShapeDrawMode.Normal:                    
                case ShapeDrawMode.Release:
                    fontHeightInPixels = grapher.RealToDistY(height);
                    break;
                default:
                    fontHeightInPixels = grapher.RealToDistY(Globals.Dist2D(bboxPoints[0], bboxPoints[1]));
                    break;
            }
            if (fontHeightInPixels <= 3) return;

            // The fallback name is written back into FontStyle, so it stays set after this draw.
            if (string.IsNullOrEmpty(FontStyle.Name))
            {
                FontStyle.Name = "Arial";
            }
            using (Font font = FontStyle.CreateFont(fontHeightInPixels))
            {
                // In Normal mode the base shape (box and fill) is drawn only when its pen or brush
                // is visible.
                if (drawMode == ShapeDrawMode.Normal)
                {
                    // Draw bbox if needed
                    if (PenStyle.Style != LineStyle.Invisible || BrushStyle.Style != FillStyle.NoFill)
                    {
                        DoPolyPoints(grapher, Points[0], false);
                        base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
                    }
                }
                angle = Globals.Angle2D(bboxPoints[0], bboxPoints[2]);

                // Draw bbox if needed
                if (drawMode != ShapeDrawMode.Normal)
                {
                    // Outside Normal mode, the closed outline of the points is drawn only for
                    // plain text without an outline effect.
                    DoPolyPoints(grapher, Points[0], false);
                    if (OutlineEffect == OutlineEffect.None)
                    {
                        Points.DrawClosed(grapher, graphics, clipArea, Bounds, null, null, TransformMatrix, drawMode);
                    }
                }
                // Draw the text.
                Brush t_Brush = null;
                // True only for brushes created in this method; a CustomBrush belongs to FontStyle
                // and must not be disposed here.
                bool t_OwnBrush = false;
                try
                {
                    screenPoint = grapher.RealToPoint(bboxPoints[0]);
                    // For rotated text the origin moves to the anchor and the canvas turns by the
                    // negative angle in degrees, so the text is then drawn at (0,0).
                    if (this.Angle != 0.0)
                    {
                        graphics.TranslateTransform(screenPoint.X, screenPoint.Y);
                        graphics.RotateTransform((float)(-Globals.RadToDegree(Angle)), MatrixOrder.Prepend);
                        screenPoint = new Point(0, 0);
                    }
                    graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                    graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    if (this.OutlineEffect != OutlineEffect.None)
                    {
                        // Create the OutlineText object. This object has the
                        // padding values, too.
                        using (OutlineText outlineText = new OutlineText())
                        {
                            StringFormat stringFormat = new StringFormat();
                            // Selects the effect with the solid font colour before the shadow is
                            // configured; it is called again at the end with the real brush.
                            SetTextEffect(outlineText, null);
                            outlineText.EnableShadow(DropShadow.Visible);
                            if (DropShadow.Visible)
                            {
                                // Any previous shadow is cleared before one style is chosen;
                                // Extruded wins over Diffused, and a plain shadow is used when
                                // neither is set.
                                outlineText.SetNullShadow();
                                if (DropShadow.Extruded)
                                {
                                    outlineText.Extrude(DropShadow.Color, DropShadow.Thickness,
                                        new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                                }
                                else if (DropShadow.Diffused)
                                {
                                    outlineText.DiffusedShadow(DropShadow.Color, 
                                        DropShadow.Thickness, new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                                }
                                else
                                {
                                    outlineText.Shadow(DropShadow.Color, DropShadow.Thickness,
                                        new Point(DropShadow.OffsetX, DropShadow.OffsetY));
                                }
                            }
                            // The measured pixel extents are turned into a world-space rectangle
                            // centred on the shape's bounds and then back to screen space, so the
                            // gradient spans roughly the text.
                            if (FontStyle.BrushStyle.Style == FillStyle.Gradient)
                            {
                                // Gradient brush approximation
                                // Measure the text image
                                float left = 0, top = 0, xmax = 0, ymax = 0;
                                outlineText.MeasureString(graphics, font.FontFamily, FontStyle.Style,
                                (int)fontHeightInPixels, Text, screenPoint, stringFormat,
                                ref left, ref top, ref xmax, ref ymax);

                                // Figure out a bounding rectangle around this text.
                                double bboxWidth = grapher.DistToRealX(xmax);
                                double bboxHeight = grapher.DistToRealY(ymax);

                                PointReal center = Bounds.Center;
                                RectReal worldRect = new RectReal(
                                    center.X - bboxWidth / 2, center.Y - bboxHeight / 2,
                                    center.X + bboxWidth / 2, center.Y + bboxHeight / 2);
                                t_Brush = FontStyle.BrushStyle.CreateGradientBrush(FontStyle.BrushStyle.GradientParameters,
                                    grapher.RealToRect(worldRect));
                            }
                            else
                                t_Brush = new SolidBrush(FontStyle.BrushStyle.Color);
                            // Both the gradient brush and the solid brush were created here, so
                            // the finally block disposes them.
                            t_OwnBrush = true;
                            SetTextEffect(outlineText, t_Brush);
                            // Draw the outlined, drop-shadowed string.
                            outlineText.DrawString(graphics, font.FontFamily,
                                FontStyle.Style, (int)fontHeightInPixels, Text,
                                screenPoint, stringFormat);
                        }
                    }
                    else
                    {
                        // Create a brush
                        if (FontStyle.BrushStyle.CustomBrush != null)
                            t_Brush = FontStyle.BrushStyle.CustomBrush;
                        else
                        {
                            t_Brush = new SolidBrush(FontStyle.BrushStyle.Color);
                            t_OwnBrush = true;
                        }
                        // Draw the text.
                        graphics.DrawString(Text, font,
                            t_Brush, screenPoint.X, screenPoint.Y);
                    }

                    // ResetTransform returns the graphics to the identity matrix after the rotated
                    // draw.
                    if (this.Angle !=0.0)
                        graphics.ResetTransform();
                }
                finally
                {
                    // A borrowed CustomBrush is left alone; only brushes owned here are disposed.
                    if (t_Brush != null && t_OwnBrush)
                        t_Brush.Dispose();
                }
            }
        }

        #endregion

        #region IMediaShape Specific members

        public OutlineEffect OutlineEffect
        {
            get { return _TextEffect; }
            set { _TextEffect = value; }
        }

        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }

        /// <summary>
        /// Always reports 0, and assignments are ignored; rotation is held in the base Angle.
        /// </summary>
        public double RotateAngle
        {
            get { return 0; }
            set { }
        }

        public SmoothingMode SmoothingMode
        {
            get { return _SmoothingMode; }
            set { _SmoothingMode = value; }
        }

        /// <summary>
        /// Alpha as a fraction; the setter rounds value*255, e.g. 0.5 gives 127.5, which Math.Round
        /// takes to 128. A value outside 0..1 gives an alpha outside 0..255, which Color.FromArgb
        /// rejects with an exception.
        /// </summary>
        public float FillOpacity
        {
            get { return ((float)(BrushStyle.Color.A) / 255f); }
            set { BrushStyle.Color = Color.FromArgb((int)Math.Round((value * 255f)), BrushStyle.Color); }
        }

        /// <summary>
        /// Same conversion as FillOpacity, applied to the gradient end colour.
        /// </summary>
        public float FillOpacity2
        {
            get { return ((float)(BrushStyle.GradientParameters.ToColor.A) / 255f); }
            set { BrushStyle.GradientParameters.ToColor = 
                    Color.FromArgb((int)Math.Round((value * 255f)), BrushStyle.GradientParameters.ToColor); }
        }

        /// <summary>
        /// Shape fill colour from BrushStyle; the glyph colour lives in FontStyle.BrushStyle and is
        /// not touched here.
        /// </summary>
        public Color FillColor
        {
            get { return BrushStyle.Color; }
            set { BrushStyle.Color = value; }
        }

        public Color FillColor2
        {
            get { return BrushStyle.GradientParameters.ToColor; }
            set { BrushStyle.GradientParameters.ToColor = value; }
        }

        public FillStyle FillStyle
        {
            get { return BrushStyle.Style; }
            set { BrushStyle.Style = value; }
        }

        public Color StrokeColor
        {
            get { return PenStyle.Color; }
            set { PenStyle.Color = value; }
        }

        public float StrokeThickness
        {
            get { return PenStyle.Thickness; }
            set { PenStyle.Thickness = value; }
        }

        public LineStyle StrokeStyle
        {
            get { return PenStyle.Style; }
            set { PenStyle.Style = value; }
        }

        public float StrokeOpacity
        {
            get { return ((float)(PenStyle.Color.A) / 255f); }
            set { PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255f), PenStyle.Color); }
        }

        public GradientStyle FillGradientStyle
        {
            get { return BrushStyle.GradientParameters.GradientStyle; }
            set { BrushStyle.GradientParameters.GradientStyle = value; }
        }

        public LinearGradientDirection FillLinearGradientDirection
        {
            get { return BrushStyle.GradientParameters.LinearGradientDirection; }
            set { BrushStyle.GradientParameters.LinearGradientDirection = value; }
        }

        public RadialGradientPosition FillRadialGradientOrigin
        {
            get { return BrushStyle.GradientParameters.RadialGradientPosition; }
            set { BrushStyle.GradientParameters.RadialGradientPosition = value; }
        }

        public TextDropShadow DropShadow
        {
            get { return _DropShadow; }
        }

        public TextGlow Glow
        {
            get { return _Glow; }
        }

        /// <summary>
        /// Overwrites, rather than multiplies, the alpha of the font colours, the shape fill and
        /// gradient colours, the pen, the shadow and both glow colours, e.g. 0.25 gives 63.75,
        /// which rounds to 64. FontStyle is used without a null check, while BrushStyle and
        /// PenStyle are checked.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            FontStyle.BrushStyle.Color = Color.FromArgb((int)Math.Round((double)(opacity * 255f)), FontStyle.BrushStyle.Color);
            FontStyle.BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round((double)(opacity * 255f)), FontStyle.BrushStyle.GradientParameters.ToColor);
            if (BrushStyle != null)
            {
                BrushStyle.Color = Color.FromArgb((int)Math.Round((double)(opacity * 255f)), BrushStyle.Color);
                BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round((double)(opacity * 255f)), BrushStyle.GradientParameters.ToColor);
            }            
            if (PenStyle != null)
            {
                PenStyle.Color = Color.FromArgb((int)Math.Round((double)(opacity * 255f)), PenStyle.Color);
            }
            DropShadow.Color = Color.FromArgb((int)Math.Round((double)(opacity * 255f)), DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb((int)Math.Round((double)(opacity * 255f)), Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb((int)Math.Round((double)(opacity * 255f)), Glow.OutlineColor2);
        }

        /// <summary>
        /// Taken between stored corner points 1 and 2, so the value follows the rotated box; Points
        /// needs at least three entries.
        /// </summary>
        public double RotatedWidth
        {
            get { return Globals.Dist2D(Points[1], Points[2]); }
        }

        /// <summary>
        /// Distance between stored corner points 0 and 1, matching the rotated box height.
        /// </summary>
        public double RotatedHeight
        {
            get { return Globals.Dist2D(Points[0], Points[1]); }
        }
        #endregion       
    }
}
