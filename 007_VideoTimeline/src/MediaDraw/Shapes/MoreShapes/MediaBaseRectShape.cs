/*
 * Defines the shared base for rectangle-bounded media shapes: it stores the fill, stroke, shadow,
 * glow and outline settings, positions an attached text block, and reads and writes those settings
 * in a binary stream. Subclasses draw their own outline and then call DrawText, which fits the
 * text shape to the rotated rectangle. When the glow-effect path is taken they call
 * SetOutlineEffect to configure an OutlineText. Most public properties do not store data of their
 * own; they forward to the inherited BrushStyle and PenStyle. SaveToStream and LoadFromStream must
 * stay in the same field order, because the format has no tags.
 */
using System;
using MediaDraw.TextDesigner;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes.MoreShapes
{
    public abstract class MediaBaseRectShape : RectangleShape, IMediaShape
    {

        /// <summary>
        /// Chooses which OutlineText call SetOutlineEffect makes. It is saved and loaded as a
        /// single byte, so its enum values must fit in 0..255 to round-trip.
        /// </summary>
        private OutlineEffect _OutlineEffect;

        /// <summary>
        /// Created eagerly because DrawText, SaveToStream and LoadFromStream dereference it with no
        /// null check. Assigning null through the TextShape setter would make those calls throw.
        /// </summary>
        private MediaTextExShape _TextShape = new MediaTextExShape();

        private bool _Visible = true;

        /// <summary>
        /// Subclasses copy this onto the Graphics object before drawing. Like the outline effect,
        /// it is persisted as one byte.
        /// </summary>
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;

        /// <summary>
        /// The shadow and glow objects are exposed only through get-only properties. Callers
        /// therefore edit these instances in place, and the stream methods load into them rather
        /// than replacing them.
        /// </summary>
        private TextDropShadow _DropShadow = new TextDropShadow();
        private TextGlow _Glow = new TextGlow();

        public MediaBaseRectShape() : base(PointReal.Empty, PointReal.Empty) { }

        public MediaBaseRectShape(PointReal p1, PointReal p2) : base(p1, p2) { }

        public MediaTextExShape TextShape
        {
            get
            {
                return _TextShape;
            }

            set
            {
                _TextShape = value;
            }
        }

        /// <summary>
        /// Fits the text shape to this shape's rotated rectangle and draws it. Width comes from the
        /// corner 0 to 1 side, height from the corner 1 to 2 side, and the text origin is corner 3.
        /// The rotation is copied so the text turns with the shape.
        /// </summary>
        protected void DrawText(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, ShapeDrawMode drawMode)
        {
            // Empty or null text draws nothing and leaves the text shape's geometry untouched.
            if (string.IsNullOrEmpty(TextShape.Text)) return;

            Vector drawPoints = GetDrawPoints();

            // These are Euclidean side lengths of the rotated rectangle, so they do not change
            // with rotation. For example, a 100x60 rectangle turned 30 degrees still gives Width
            // 100 and Height 60.
            TextShape.Width  = Globals.Dist2D(drawPoints[0], drawPoints[1]);
            TextShape.Height = Globals.Dist2D(drawPoints[1], drawPoints[2]);

            TextShape.Points[0] = drawPoints[3];

            TextShape.RotateAngle = this.RotateAngle;

            // AdjustSize runs after the geometry is set, so it sees the final width, height and
            // angle before Draw is called.
            TextShape.AdjustSize(grapher, TextShape.Text);

            TextShape.Draw(grapher, ref bitmap, graphics, clipArea, null, drawMode);
        }

        #region persistence

        /// <summary>
        /// Reads fields in exactly the order SaveToStream writes them: the base data first, then
        /// version, visibility, smoothing, outline effect, shadow, glow and text.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            // The version is read to advance the stream, but it does not change what is read next.
            // Every field is always read.
            short version = reader.ReadInt16();

            // Any nonzero byte means visible. Only 0 hides the shape.
            _Visible = (reader.ReadByte() == 0) ? false : true; ;
            _SmoothingMode = (SmoothingMode)reader.ReadByte();
            _OutlineEffect = (OutlineEffect)reader.ReadByte();

            _DropShadow.LoadFromStream(reader);
            _Glow.LoadFromStream(reader);

            _TextShape.LoadFromStream(reader);
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            // Written before the fields so that LoadFromStream's ReadInt16 stays aligned with the
            // data.
            short version = 100;

            writer.Write(version);
            byte visible = (_Visible) ? (byte)1 : (byte)0;
            writer.Write(visible);
            byte smoothingMode = (byte)_SmoothingMode;
            writer.Write(smoothingMode);
            // The smoothingMode local is reused here to hold the outline-effect byte.
            smoothingMode = (byte)_OutlineEffect;
            writer.Write(smoothingMode);

            _DropShadow.SaveToStream(writer);
            _Glow.SaveToStream(writer);

            _TextShape.SaveToStream(writer);
        }
        
        #endregion

        /// <summary>
        /// Calls the one OutlineText method that matches _OutlineEffect, using the thicknesses and
        /// outline colors from Glow. With a null brush, text is filled with the solid
        /// BrushStyle.Color. Otherwise the given brush is used, which lets a gradient brush show
        /// through. A value not listed, such as OutlineEffect.None, leaves pOutlineText unchanged.
        /// </summary>
        protected void SetOutlineEffect(OutlineText pOutlineText, Brush pBrush)
        {
            if (pBrush == null)
            {
                if (_OutlineEffect == OutlineEffect.SingleOutline)
                {
                    pOutlineText.TextOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleOutline)
                {
                    pOutlineText.TextDblOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2,
                        Glow.Thickness1, Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(BrushStyle.Color, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.GradientOutline)
                {
                    // The gradient outline takes a single width, so both glow thicknesses are
                    // summed. For example, thicknesses 3 and 2 give a width of 5.
                    pOutlineText.TextGradOutline(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2,
                        Glow.Thickness1 + Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.NoOutline)
                {
                    pOutlineText.TextNoOutline(BrushStyle.Color);
                }
                else if (_OutlineEffect == OutlineEffect.JustOutline)
                {
                    // This branch takes no fill colour or brush, so the result is the same whether
                    // or not pBrush is null.
                    pOutlineText.TextOnlyOutline(Glow.OutlineColor1, Glow.Thickness1, false);
                }
                else if (_OutlineEffect == OutlineEffect.DoubleTextGlow)
                {
                    pOutlineText.TextDblGlow(BrushStyle.Color, Glow.OutlineColor1, Glow.OutlineColor2,
                        Glow.Thickness1, Glow.Thickness2);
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
                    pOutlineText.TextDblOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2,
                        Glow.Thickness1, Glow.Thickness2);
                }
                else if (_OutlineEffect == OutlineEffect.TextGlow)
                {
                    pOutlineText.TextGlow(pBrush, Glow.OutlineColor1, Glow.Thickness1);
                }
                else if (_OutlineEffect == OutlineEffect.GradientOutline)
                {
                    pOutlineText.TextGradOutline(pBrush, Glow.OutlineColor1, Glow.OutlineColor2,
                        Glow.Thickness1 + Glow.Thickness2);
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
                    pOutlineText.TextDblGlow(pBrush, Glow.OutlineColor1, Glow.OutlineColor2,
                        Glow.Thickness1, Glow.Thickness2);
                }
            }
        }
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
                return _Visible;
            }
            set
            {
                _Visible = value;
            }
        }

        public double RotateAngle
        {
            get { return this.RotationAngle; }
            set { this.RotationAngle = value; }
        }

        public SmoothingMode SmoothingMode
        {
            get { return _SmoothingMode; }
            set { _SmoothingMode = value; }
        }

        /// <summary>
        /// Opacity maps to the fill colour's alpha byte. Setting 0.5 gives Math.Round(127.5), which
        /// is 128 under .NET's default round-half-to-even, and reading back gives 128/255, about
        /// 0.502. Values outside 0..1 produce an alpha outside 0..255, which Color.FromArgb
        /// rejects.
        /// </summary>
        public float FillOpacity
        {
            get { return (float)(BrushStyle.Color.A) / 255.0f; }
            set { BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255.0f), BrushStyle.Color); }
        }

        /// <summary>
        /// Same alpha mapping as FillOpacity, applied to the gradient's end colour. The start
        /// colour is left alone.
        /// </summary>
        public float FillOpacity2
        {
            get { return (float)(BrushStyle.GradientParameters.ToColor.A) / 255.0f; }
            set { BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(value * 255.0f), 
                BrushStyle.GradientParameters.ToColor); }
        }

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
            get { return (float)(PenStyle.Color.A) / 255.0f; }
            set { PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255.0f), PenStyle.Color); }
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
        /// Applies one alpha to every colour the shape paints: the fill, the gradient end, the
        /// stroke, the shadow and both glow outlines. The RGB parts are kept. Brush and pen are
        /// skipped if null, but the shadow and glow always exist, so they are always updated.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            if (BrushStyle != null)
            {
                BrushStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255), BrushStyle.Color);
                BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(opacity * 255),
                    BrushStyle.GradientParameters.ToColor);
            }
            if (PenStyle != null)
            {
                PenStyle.Color = Color.FromArgb((int)Math.Round(opacity * 255), PenStyle.Color);
            }

            DropShadow.Color = Color.FromArgb((int)Math.Round(opacity * 255), DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb((int)Math.Round(opacity * 255), Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb((int)Math.Round(opacity * 255), Glow.OutlineColor2);
        }

        /// <summary>
        /// Side lengths of the rotated rectangle, measured from the DrawPoints corners 0 to 1
        /// (width) and 1 to 2 (height), so rotation does not change them.
        /// </summary>
        public double RotatedWidth
        {
            get { return Globals.Dist2D(DrawPoints[0], DrawPoints[1]); }
        }

        public double RotatedHeight
        {
            get { return Globals.Dist2D(DrawPoints[1], DrawPoints[2]); }
        }

    }
}
