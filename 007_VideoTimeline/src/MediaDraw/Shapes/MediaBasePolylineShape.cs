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
        public MediaPolygonShape() : base(3) { }
        public MediaPolygonShape(int numPts) : base(numPts) { }
        public MediaPolygonShape(PointReal[] pts) : base(pts) { }

        public bool Visible { get; set; } = true;
        public double RotateAngle { get; set; }
        public OutlineEffect OutlineEffect { get; set; }
        public TextDropShadow DropShadow { get; } = new TextDropShadow();
        public TextGlow Glow { get; } = new TextGlow();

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
}
