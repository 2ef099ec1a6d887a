/*
 * Adds serializable display settings to an image shape: visibility, smoothing mode, an outline
 * effect, a drop shadow and a glow. LoadFromStream and SaveToStream add these after the base image
 * data, so the two must keep the same field order. Most properties give direct access to the
 * inherited BrushStyle and PenStyle, and the opacity properties convert between a 0–1 float and
 * the colour's 0–255 alpha. SetOpacity applies one opacity to the shape and to the alpha of its
 * shadow and glow colours together.
 */
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using MediaDraw.TextDesigner;

namespace VideoTimeline.MediaDraw.Shapes
{
    public class MediaAnimatedGifShape : ImageShape, IMediaShape
    {
        /// <summary>
        /// Holds the enum's default value until it is set or loaded.
        /// </summary>
        private OutlineEffect _OutlineEffect;

        private bool _Visible = true;
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;

        /// <summary>
        /// The shadow and glow objects are created once and never replaced here. Their getters
        /// return these same instances, so callers edit them in place, while loading and SetOpacity
        /// overwrite their contents.
        /// </summary>
        private TextDropShadow _DropShadow = new TextDropShadow();
        private TextGlow _Glow = new TextGlow();

        public MediaAnimatedGifShape()
        {
        }

        public MediaAnimatedGifShape(PointReal p1, PointReal p2, string imageName)
            : base(p1, p2, imageName)
        {
        }

        public MediaAnimatedGifShape(PointReal p1, PointReal p2, Image image)
            : base(p1, p2, image)
        {
        }

        /// <summary>
        /// The base data is read first, then this block: version, visibility byte, smoothing-mode
        /// byte, outline-effect byte, then the shadow and glow blocks. It mirrors SaveToStream, and
        /// reordering either side misaligns every later read.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // The version is read only to move past it; nothing below depends on its value.
            Int16 version = reader.ReadInt16();
            _Visible =  reader.ReadByte() != 0;
            _SmoothingMode = (SmoothingMode)reader.ReadByte();
            _OutlineEffect = (OutlineEffect)reader.ReadByte();
            _DropShadow.LoadFromStream(reader);
            _Glow.LoadFromStream(reader);
        }

        /// <summary>
        /// Writes the fixed version 100 after the base data. Each enum is narrowed to one byte, so
        /// it round-trips only if its value fits in 0–255.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            Int16 version = 100;
            writer.Write(version);
            byte bVisible = _Visible ? (byte)1 : (byte)0;
            writer.Write(bVisible);
            byte bSMode = (byte)_SmoothingMode;
            writer.Write(bSMode);
            byte bEffect = (byte)_OutlineEffect;
            writer.Write(bEffect);
            _DropShadow.SaveToStream(writer);
            _Glow.SaveToStream(writer);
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
        /// <summary>
        /// Only the alpha of the shadow and glow colours is replaced, and their RGB values are
        /// kept. Opacity 0.5 gives Math.Round(127.5) = 128, because rounding goes to even.
        /// Color.FromArgb throws for an alpha outside 0–255, so opacity must stay within 0–1.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            Opacity = opacity;
            _DropShadow.Color = Color.FromArgb(
                (int)Math.Round(opacity * 255), 
                _DropShadow.Color);
            _Glow.OutlineColor1 = Color.FromArgb(
                (int)Math.Round(opacity * 255), 
                _Glow.OutlineColor1);
            _Glow.OutlineColor2 = Color.FromArgb(
                (int)Math.Round(opacity * 255), 
                _Glow.OutlineColor2);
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
        /// Reads and writes the alpha of the main fill colour. Setting 0.5 stores alpha 128, so
        /// reading it back gives 128/255 ≈ 0.502, not exactly 0.5.
        /// </summary>
        public float FillOpacity
        {
            get
            {
                return BrushStyle.Color.A/(float)255;
            }
            set
            {
                BrushStyle.Color = Color.FromArgb(
                    (int)Math.Round(value * 255), 
                    BrushStyle.Color);
            }
        }

        /// <summary>
        /// Same conversion as FillOpacity, but applied to the gradient's end colour (ToColor), so
        /// the two ends of a gradient can fade independently.
        /// </summary>
        public float FillOpacity2
        {
            get
            {
                return BrushStyle.GradientParameters.ToColor.A/(float)255;
            }
            set
            {
                BrushStyle.GradientParameters.ToColor = Color.FromArgb(
                    (int)Math.Round(value * 255), 
                    BrushStyle.GradientParameters.ToColor);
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
        /// Alpha-only conversion on the pen colour, with the same 0–1 range and rounding as the
        /// fill opacity.
        /// </summary>
        public float StrokeOpacity
        {
            get
            {
                return PenStyle.Color.A/(float)255;
            }
            set
            {
                PenStyle.Color = Color.FromArgb(
                    (int)Math.Round(value * 255), 
                    PenStyle.Color);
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
                BrushStyle.GradientParameters.LinearGradientDirection = 
                    value;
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
        /// Measures the first edge of the draw points and not an axis-aligned size, so it stays the
        /// true side length when the shape is rotated. It needs at least two draw points.
        /// </summary>
        public double RotatedWidth
        {
            get
            {
                return Globals.Dist2D(DrawPoints[0],DrawPoints[1]);
            }
        }

        /// <summary>
        /// Measures the edge from point 1 to point 2, so it needs at least three draw points.
        /// </summary>
        public double RotatedHeight
        {
            get
            {
                return Globals.Dist2D(DrawPoints[1],DrawPoints[2]);
            }
        }            
    }
}
