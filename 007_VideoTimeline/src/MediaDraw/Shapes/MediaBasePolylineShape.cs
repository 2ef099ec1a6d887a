/*
 * Media-canvas forms of the core polyline, polygon and group shapes, each implementing IMediaShape
 * over the core pen and brush styles. Each keeps its own visibility, smoothing mode, outline
 * effect, drop shadow and glow; polyline and polygon save these after the base data behind a
 * 16-bit version, and the polygon appends its text shape. SetOpacity writes one alpha into every
 * colour it reaches and keeps the RGB parts. The polygon draws its text over its bounds after the
 * base drawing, the guide subclass only restyles the pen in its constructors, and the warp and
 * filter classes add only a distinct type.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// Polyline on the media canvas: the base of the polyline, animation path and polyline guide
    /// shapes. A polyline has no fill, so the fill properties read fixed values and ignore
    /// assignments, as on MediaSplineShape.
    /// </summary>
    public class MediaBasePolylineShape : PolylineShape, IMediaShape
    {
        /// <summary>
        /// These fields back the IMediaShape members; shadow and glow are created here and are only
        /// loaded into, never replaced.
        /// </summary>
        private OutlineEffect _OutlineEffect;
        private bool _Visible = true;
        /// <summary>
        /// Set on the Graphics before the base draws, and left set for whatever draws next.
        /// </summary>
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;
        private TextDropShadow _DropShadow = new TextDropShadow();
        private TextGlow _Glow = new TextGlow();

        public MediaBasePolylineShape() : base() { }
        public MediaBasePolylineShape(int numPts) : base(numPts) { }
        public MediaBasePolylineShape(PointReal[] pts) : base(pts) { }
        public MediaBasePolylineShape(Vector vector) : base(vector) { }

        /// <summary>
        /// Same layout as the other media shapes: base data, version, visibility, smoothing,
        /// outline effect, shadow and glow.
        /// </summary>
        public override void LoadFromStream(BinaryReader r)
        {
            base.LoadFromStream(r);
            // Version, read and ignored; any nonzero byte after it means visible. The read order
            // must stay the same as SaveToStream's writes.
            r.ReadInt16();
            _Visible = r.ReadByte() != 0;
            _SmoothingMode = (SmoothingMode)r.ReadByte();
            _OutlineEffect = (OutlineEffect)r.ReadByte();
            _DropShadow.LoadFromStream(r);
            _Glow.LoadFromStream(r);
        }

        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);
            w.Write((short)100);
            w.Write(_Visible ? (byte)1 : (byte)0);
            w.Write((byte)_SmoothingMode);
            w.Write((byte)_OutlineEffect);
            _DropShadow.SaveToStream(w);
            _Glow.SaveToStream(w);
        }

        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            // The shape's smoothing mode is applied to graphics before the base drawing.
            graphics.SmoothingMode = _SmoothingMode;
            base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
        }

        public OutlineEffect OutlineEffect { get { return _OutlineEffect; } set { _OutlineEffect = value; } }
        public bool Visible { get { return _Visible; } set { _Visible = value; } }
        public SmoothingMode SmoothingMode { get { return _SmoothingMode; } set { _SmoothingMode = value; } }
        /// <summary>A polyline is not rotated: reads 0, assignments are ignored.</summary>
        public double RotateAngle { get { return 0; } set { } }
        /// <summary>
        /// No fill: opacities read 1, colours read Color.Empty, styles read fixed defaults, and
        /// every setter discards its value.
        /// </summary>
        public float FillOpacity { get { return 1; } set { } }
        public float FillOpacity2 { get { return 1; } set { } }
        public Color FillColor { get { return Color.Empty; } set { } }
        public Color FillColor2 { get { return Color.Empty; } set { } }
        public FillStyle FillStyle { get { return FillStyle.SolidWithSolidBorder; } set { } }
        public GradientStyle FillGradientStyle { get { return GradientStyle.Solid; } set { } }
        public LinearGradientDirection FillLinearGradientDirection { get { return LinearGradientDirection.Horizontal; } set { } }
        public RadialGradientPosition FillRadialGradientOrigin { get { return RadialGradientPosition.Center; } set { } }
        /// <summary>
        /// Stroke members pass straight through to PenStyle.
        /// </summary>
        public Color StrokeColor { get { return PenStyle.Color; } set { PenStyle.Color = value; } }
        public float StrokeThickness { get { return PenStyle.Thickness; } set { PenStyle.Thickness = value; } }
        public LineStyle StrokeStyle { get { return PenStyle.Style; } set { PenStyle.Style = value; } }
        public float StrokeOpacity
        {
            // Alpha 255 reads as 1 and 128 as about 0.502.
            get { return PenStyle.Color.A / 255f; }
            // The alpha is value × 255, rounded, with the RGB kept: 0.5 gives Math.Round(127.5) =
            // 128. Color.FromArgb throws ArgumentException for an alpha outside 0..255, so value
            // must stay within 0..1.
            set { PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255f), PenStyle.Color); }
        }
        public TextDropShadow DropShadow { get { return _DropShadow; } }
        public TextGlow Glow { get { return _Glow; } }

        public void SetOpacity(float opacity)
        {
            // Sets an absolute alpha rather than scaling the current one: a pen at alpha 128 given
            // opacity 1 goes to 255.
            int a = (int)Math.Round(opacity * 255f);
            // PenStyle is checked for null; shadow and glow are this shape's own objects.
            if (PenStyle != null) PenStyle.Color = Color.FromArgb(a, PenStyle.Color);
            DropShadow.Color = Color.FromArgb(a, DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb(a, Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb(a, Glow.OutlineColor2);
        }

        /// <summary>
        /// With no rotation the rotated size is the bounding box size.
        /// </summary>
        public double RotatedWidth { get { return Bounds.Width; } }
        public double RotatedHeight { get { return Bounds.Height; } }
    }

    /// <summary>
    /// Plain polyline drawn on the media canvas.
    /// </summary>
    public class MediaPolylineShape : MediaBasePolylineShape
    {
        public MediaPolylineShape() : base() { }
        public MediaPolylineShape(int numPts) : base(numPts) { }
        public MediaPolylineShape(PointReal[] pts) : base(pts) { }
        public MediaPolylineShape(Vector vector) : base(vector) { }
    }

    /// <summary>
    /// Filled polygon on the media canvas, with a text inside its bounds.
    /// </summary>
    public class MediaPolygonShape : PolygonShape, IMediaShape
    {
        private OutlineEffect _OutlineEffect;
        private bool _Visible = true;
        private SmoothingMode _SmoothingMode = SmoothingMode.AntiAlias;
        private TextDropShadow _DropShadow = new TextDropShadow();
        private TextGlow _Glow = new TextGlow();
        /// <summary>
        /// Each polygon owns a text shape, loaded and saved after the glow; the TextShape setter
        /// can swap it.
        /// </summary>
        private MediaTextExShape _TextShape = new MediaTextExShape();

        /// <summary>
        /// The default polygon has three points.
        /// </summary>
        public MediaPolygonShape() : base(3) { }
        public MediaPolygonShape(int numPts) : base(numPts) { }
        public MediaPolygonShape(PointReal[] pts) : base(pts) { }
        public MediaPolygonShape(Vector vector) : base(vector) { }

        public MediaTextExShape TextShape { get { return _TextShape; } set { _TextShape = value; } }

        /// <summary>
        /// Base data, version, visibility, smoothing, outline effect, shadow, glow, then text.
        /// </summary>
        public override void LoadFromStream(BinaryReader r)
        {
            base.LoadFromStream(r);
            r.ReadInt16();
            _Visible = r.ReadByte() != 0;
            _SmoothingMode = (SmoothingMode)r.ReadByte();
            _OutlineEffect = (OutlineEffect)r.ReadByte();
            _DropShadow.LoadFromStream(r);
            _Glow.LoadFromStream(r);
            // The text shape's data comes last, after the glow, as in SaveToStream.
            _TextShape.LoadFromStream(r);
        }

        public override void SaveToStream(BinaryWriter w)
        {
            base.SaveToStream(w);
            w.Write((short)100);
            w.Write(_Visible ? (byte)1 : (byte)0);
            w.Write((byte)_SmoothingMode);
            w.Write((byte)_OutlineEffect);
            _DropShadow.SaveToStream(w);
            _Glow.SaveToStream(w);
            _TextShape.SaveToStream(w);
        }

        /// <summary>
        /// Draws the polygon as the base does, then the text over its bounds.
        /// </summary>
        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode drawMode)
        {
            graphics.SmoothingMode = _SmoothingMode;
            base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
            // Empty text draws nothing more.
            if (string.IsNullOrEmpty(_TextShape.Text)) return;
            RectReal b = Bounds;
            // The text box is refitted to the polygon's bounds on every draw, anchored at the
            // corner with least X and greatest Y, before AdjustSize and drawing.
            _TextShape.Width = b.Width;
            _TextShape.Height = b.Height;
            _TextShape.Points[0] = new PointReal(b.Xmin, b.Ymax);
            _TextShape.AdjustSize(grapher, _TextShape.Text);
            // A new null bitmap and no region are passed to the text draw, not the caller's bitmap
            // and region.
            Bitmap textBitmap = null;
            _TextShape.Draw(grapher, ref textBitmap, graphics, clipArea, null, drawMode);
        }

        public OutlineEffect OutlineEffect { get { return _OutlineEffect; } set { _OutlineEffect = value; } }
        public bool Visible { get { return _Visible; } set { _Visible = value; } }
        public SmoothingMode SmoothingMode { get { return _SmoothingMode; } set { _SmoothingMode = value; } }
        /// <summary>A polygon is turned through its points: reads 0, assignments are ignored.</summary>
        public double RotateAngle { get { return 0; } set { } }
        /// <summary>
        /// Fill opacity is the alpha of the brush colour, and FillOpacity2 is the alpha of the
        /// gradient's ToColor, both with the same rounding and 0..1 range as StrokeOpacity.
        /// </summary>
        public float FillOpacity
        {
            get { return BrushStyle.Color.A / 255f; }
            set { BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255f), BrushStyle.Color); }
        }
        public float FillOpacity2
        {
            get { return BrushStyle.GradientParameters.ToColor.A / 255f; }
            set { BrushStyle.GradientParameters.ToColor = Color.FromArgb((int)Math.Round(value * 255f), BrushStyle.GradientParameters.ToColor); }
        }
        public Color FillColor { get { return BrushStyle.Color; } set { BrushStyle.Color = value; } }
        public Color FillColor2 { get { return BrushStyle.GradientParameters.ToColor; } set { BrushStyle.GradientParameters.ToColor = value; } }
        public FillStyle FillStyle { get { return BrushStyle.Style; } set { BrushStyle.Style = value; } }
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
        public Color StrokeColor { get { return PenStyle.Color; } set { PenStyle.Color = value; } }
        public float StrokeThickness { get { return PenStyle.Thickness; } set { PenStyle.Thickness = value; } }
        public LineStyle StrokeStyle { get { return PenStyle.Style; } set { PenStyle.Style = value; } }
        public float StrokeOpacity
        {
            get { return PenStyle.Color.A / 255f; }
            set { PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255f), PenStyle.Color); }
        }
        public TextDropShadow DropShadow { get { return _DropShadow; } }
        public TextGlow Glow { get { return _Glow; } }

        public void SetOpacity(float opacity)
        {
            int a = (int)Math.Round(opacity * 255f);
            // The alpha covers both the main brush colour and the gradient end colour; the brush
            // is skipped when BrushStyle is null.
            if (BrushStyle != null)
            {
                BrushStyle.Color = Color.FromArgb(a, BrushStyle.Color);
                BrushStyle.GradientParameters.ToColor = Color.FromArgb(a, BrushStyle.GradientParameters.ToColor);
            }
            if (PenStyle != null) PenStyle.Color = Color.FromArgb(a, PenStyle.Color);
            DropShadow.Color = Color.FromArgb(a, DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb(a, Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb(a, Glow.OutlineColor2);
        }

        public double RotatedWidth { get { return Bounds.Width; } }
        public double RotatedHeight { get { return Bounds.Height; } }
    }

    /// <summary>
    /// User-drawn polygon guide: starts hidden with a dashed WhiteSmoke pen, like the other guides.
    /// </summary>
    public class MediaPolygonGuideShape : MediaPolygonShape
    {
        /// <summary>
        /// Init runs after the polygon constructor, so its hidden dashed style replaces whatever
        /// the base set; the default form has three points.
        /// </summary>
        public MediaPolygonGuideShape() : base(3) { Init(); }
        public MediaPolygonGuideShape(int numPts) : base(numPts) { Init(); }
        public MediaPolygonGuideShape(PointReal[] pts) : base(pts) { Init(); }
        public MediaPolygonGuideShape(Vector vector) : base(vector) { Init(); }

        private void Init()
        {
            // Hidden by default, with a dashed WhiteSmoke pen of thickness 2.
            Visible = false;
            PenStyle.Style = LineStyle.Dashed;
            PenStyle.DashStyle = DashStyle.Dash;
            PenStyle.Color = Color.WhiteSmoke;
            PenStyle.Thickness = 2.0f;
        }
    }

    /// <summary>A picture drawn into its four points (warp) rather than an upright rectangle.</summary>
    public class MediaImageWarpShape : MediaImageShape
    {
    }

    /// <summary>A video drawn into its four points (warp).</summary>
    public class MediaVideoWarpShape : MediaVideoShape
    {
    }

    /// <summary>A picture shape whose purpose is its image filter.</summary>
    public class MediaImageFiltersShape : MediaImageShape
    {
    }

    /// <summary>The media form of the core group of shapes (replaces it in the shape registry).</summary>
    public class MediaGroupShape : GroupShape, IMediaShape
    {
        /// <summary>
        /// Starts visible; unlike the polyline and polygon, RotateAngle is stored and returned as
        /// set.
        /// </summary>
        public bool Visible { get; set; } = true;
        public double RotateAngle { get; set; }
        public OutlineEffect OutlineEffect { get; set; }
        public TextDropShadow DropShadow { get; } = new TextDropShadow();
        public TextGlow Glow { get; } = new TextGlow();

        /// <summary>
        /// Only the shadow and glow colours get the alpha here; the brush and pen keep theirs.
        /// </summary>
        public void SetOpacity(float opacity)
        {
            int a = (int)Math.Round(opacity * 255f);
            DropShadow.Color = Color.FromArgb(a, DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb(a, Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb(a, Glow.OutlineColor2);
        }
        public Color FillColor { get { return BrushStyle.Color; } set { BrushStyle.Color = value; } }
        public Color FillColor2 { get { return BrushStyle.GradientParameters.ToColor; } set { BrushStyle.GradientParameters.ToColor = value; } }
        public FillStyle FillStyle { get { return BrushStyle.Style; } set { BrushStyle.Style = value; } }
        /// <summary>
        /// Opacity setters round the same way as the other shapes (0.5 gives alpha 128);
        /// FillOpacity2 goes through FillColor2, the gradient's ToColor.
        /// </summary>
        public float FillOpacity { get { return BrushStyle.Color.A / 255f; } set { BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255), BrushStyle.Color); } }
        public float FillOpacity2 { get { return FillColor2.A / 255f; } set { FillColor2 = Color.FromArgb((int)Math.Round(value * 255), FillColor2); } }
        public GradientStyle FillGradientStyle { get { return BrushStyle.GradientParameters.GradientStyle; } set { BrushStyle.GradientParameters.GradientStyle = value; } }
        public LinearGradientDirection FillLinearGradientDirection { get { return BrushStyle.GradientParameters.LinearGradientDirection; } set { BrushStyle.GradientParameters.LinearGradientDirection = value; } }
        public RadialGradientPosition FillRadialGradientOrigin { get { return BrushStyle.GradientParameters.RadialGradientPosition; } set { BrushStyle.GradientParameters.RadialGradientPosition = value; } }
        public Color StrokeColor { get { return PenStyle.Color; } set { PenStyle.Color = value; } }
        public float StrokeThickness { get { return PenStyle.Thickness; } set { PenStyle.Thickness = value; } }
        public LineStyle StrokeStyle { get { return PenStyle.Style; } set { PenStyle.Style = value; } }
        public float StrokeOpacity { get { return PenStyle.Color.A / 255f; } set { PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), PenStyle.Color); } }
        /// <summary>
        /// Rotated size is the bounding box size, whatever RotateAngle holds.
        /// </summary>
        public double RotatedWidth { get { return Bounds.Width; } }
        public double RotatedHeight { get { return Bounds.Height; } }
    }
}
