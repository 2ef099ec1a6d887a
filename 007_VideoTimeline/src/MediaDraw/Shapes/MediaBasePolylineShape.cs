using System;
using System.Drawing;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>A polyline with the media shape settings (visibility, rotation, opacity, text effects).</summary>
    public class MediaBasePolylineShape : PolylineShape, IMediaShape
    {
        public MediaBasePolylineShape(int numPts) : base(numPts) { }
        public MediaBasePolylineShape(PointReal[] pts) : base(pts) { }
        public MediaBasePolylineShape(Vector vector) : base(vector) { }

        public bool Visible { get; set; } = true;
        public double RotateAngle { get; set; }
        public OutlineEffect OutlineEffect { get; set; }
        public TextDropShadow DropShadow { get; } = new TextDropShadow();
        public TextGlow Glow { get; } = new TextGlow();

        public Color FillColor { get { return BrushStyle.Color; } set { BrushStyle.Color = value; } }
        public Color FillColor2 { get { return BrushStyle.GradientParameters.ToColor; } set { BrushStyle.GradientParameters.ToColor = value; } }
        public FillStyle FillStyle { get { return BrushStyle.Style; } set { BrushStyle.Style = value; } }
        public float FillOpacity { get { return BrushStyle.Color.A / 255f; } set { BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255), BrushStyle.Color); } }
        public float FillOpacity2 { get { return FillColor2.A / 255f; } set { FillColor2 = Color.FromArgb((int)Math.Round(value * 255), FillColor2); } }
        public GradientStyle FillGradientStyle { get { return BrushStyle.GradientParameters.GradientStyle; } set { BrushStyle.GradientParameters.GradientStyle = value; } }
        public LinearGradientDirection FillLinearGradientDirection { get { return BrushStyle.GradientParameters.LinearGradientDirection; } set { BrushStyle.GradientParameters.LinearGradientDirection = value; } }
        public RadialGradientPosition FillRadialGradientOrigin { get { return BrushStyle.GradientParameters.RadialGradientPosition; } set { BrushStyle.GradientParameters.RadialGradientPosition = value; } }
        public Color StrokeColor { get { return PenStyle.Color; } set { PenStyle.Color = value; } }
        public float StrokeThickness { get { return PenStyle.Thickness; } set { PenStyle.Thickness = value; } }
        public LineStyle StrokeStyle { get { return PenStyle.Style; } set { PenStyle.Style = value; } }
        public float StrokeOpacity { get { return PenStyle.Color.A / 255f; } set { PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), PenStyle.Color); } }
        public double RotatedWidth { get { return Bounds.Width; } }
        public double RotatedHeight { get { return Bounds.Height; } }

        public void SetOpacity(float opacity)
        {
            int a = (int)Math.Round(opacity * 255f);
            PenStyle.Color = Color.FromArgb(a, PenStyle.Color);
            DropShadow.Color = Color.FromArgb(a, DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb(a, Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb(a, Glow.OutlineColor2);
        }
    }

    /// <summary>The media form of the core polyline (replaces it in the shape registry).</summary>
    public class MediaPolylineShape : MediaBasePolylineShape
    {
        public MediaPolylineShape() : base(2) { }
        public MediaPolylineShape(int numPts) : base(numPts) { }
        public MediaPolylineShape(PointReal[] pts) : base(pts) { }
    }

    /// <summary>The media form of the core polygon (replaces it in the shape registry).</summary>
    public class MediaPolygonShape : PolygonShape, IMediaShape
    {
        /// <summary>The text written in the polygon.</summary>
        public MediaTextExShape TextShape { get; } = new MediaTextExShape();

        public MediaPolygonShape() : base(3) { }
        public MediaPolygonShape(int numPts) : base(numPts) { }
        public MediaPolygonShape(PointReal[] pts) : base(pts) { }

        public bool Visible { get; set; } = true;
        public double RotateAngle { get; set; }
        public OutlineEffect OutlineEffect { get; set; }
        public TextDropShadow DropShadow { get; } = new TextDropShadow();
        public TextGlow Glow { get; } = new TextGlow();

        public Color FillColor { get { return BrushStyle.Color; } set { BrushStyle.Color = value; } }
        public Color FillColor2 { get { return BrushStyle.GradientParameters.ToColor; } set { BrushStyle.GradientParameters.ToColor = value; } }
        public FillStyle FillStyle { get { return BrushStyle.Style; } set { BrushStyle.Style = value; } }
        public float FillOpacity { get { return BrushStyle.Color.A / 255f; } set { BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255), BrushStyle.Color); } }
        public float FillOpacity2 { get { return FillColor2.A / 255f; } set { FillColor2 = Color.FromArgb((int)Math.Round(value * 255), FillColor2); } }
        public GradientStyle FillGradientStyle { get { return BrushStyle.GradientParameters.GradientStyle; } set { BrushStyle.GradientParameters.GradientStyle = value; } }
        public LinearGradientDirection FillLinearGradientDirection { get { return BrushStyle.GradientParameters.LinearGradientDirection; } set { BrushStyle.GradientParameters.LinearGradientDirection = value; } }
        public RadialGradientPosition FillRadialGradientOrigin { get { return BrushStyle.GradientParameters.RadialGradientPosition; } set { BrushStyle.GradientParameters.RadialGradientPosition = value; } }
        public Color StrokeColor { get { return PenStyle.Color; } set { PenStyle.Color = value; } }
        public float StrokeThickness { get { return PenStyle.Thickness; } set { PenStyle.Thickness = value; } }
        public LineStyle StrokeStyle { get { return PenStyle.Style; } set { PenStyle.Style = value; } }
        public float StrokeOpacity { get { return PenStyle.Color.A / 255f; } set { PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), PenStyle.Color); } }
        public double RotatedWidth { get { return Bounds.Width; } }
        public double RotatedHeight { get { return Bounds.Height; } }

        public void SetOpacity(float opacity)
        {
            int a = (int)Math.Round(opacity * 255f);
            PenStyle.Color = Color.FromArgb(a, PenStyle.Color);
            BrushStyle.Color = Color.FromArgb(a, BrushStyle.Color);
            DropShadow.Color = Color.FromArgb(a, DropShadow.Color);
            Glow.OutlineColor1 = Color.FromArgb(a, Glow.OutlineColor1);
            Glow.OutlineColor2 = Color.FromArgb(a, Glow.OutlineColor2);
        }
    }

    /// <summary>A polygon that guides events (a target outline); it is not shown.</summary>
    public class MediaPolygonGuideShape : MediaPolygonShape
    {
        public MediaPolygonGuideShape() : this(3) { }
        public MediaPolygonGuideShape(int numPts) : base(numPts) { Visible = false; }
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
        public bool Visible { get; set; } = true;
        public double RotateAngle { get; set; }
        public OutlineEffect OutlineEffect { get; set; }
        public TextDropShadow DropShadow { get; } = new TextDropShadow();
        public TextGlow Glow { get; } = new TextGlow();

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
        public float FillOpacity { get { return BrushStyle.Color.A / 255f; } set { BrushStyle.Color = Color.FromArgb((int)Math.Round(value * 255), BrushStyle.Color); } }
        public float FillOpacity2 { get { return FillColor2.A / 255f; } set { FillColor2 = Color.FromArgb((int)Math.Round(value * 255), FillColor2); } }
        public GradientStyle FillGradientStyle { get { return BrushStyle.GradientParameters.GradientStyle; } set { BrushStyle.GradientParameters.GradientStyle = value; } }
        public LinearGradientDirection FillLinearGradientDirection { get { return BrushStyle.GradientParameters.LinearGradientDirection; } set { BrushStyle.GradientParameters.LinearGradientDirection = value; } }
        public RadialGradientPosition FillRadialGradientOrigin { get { return BrushStyle.GradientParameters.RadialGradientPosition; } set { BrushStyle.GradientParameters.RadialGradientPosition = value; } }
        public Color StrokeColor { get { return PenStyle.Color; } set { PenStyle.Color = value; } }
        public float StrokeThickness { get { return PenStyle.Thickness; } set { PenStyle.Thickness = value; } }
        public LineStyle StrokeStyle { get { return PenStyle.Style; } set { PenStyle.Style = value; } }
        public float StrokeOpacity { get { return PenStyle.Color.A / 255f; } set { PenStyle.Color = Color.FromArgb((int)Math.Round(value * 255), PenStyle.Color); } }
        public double RotatedWidth { get { return Bounds.Width; } }
        public double RotatedHeight { get { return Bounds.Height; } }
    }
}
