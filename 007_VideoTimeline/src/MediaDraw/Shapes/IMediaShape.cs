using System.Drawing;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// What every shape drawn on the media canvas offers the animation events: visibility,
    /// rotation, fill and stroke, text effects and one opacity for all its colours.
    /// </summary>
    public interface IMediaShape
    {
        bool Visible { get; set; }
        double RotateAngle { get; set; }
        double RotatedWidth { get; }
        double RotatedHeight { get; }
        OutlineEffect OutlineEffect { get; set; }
        TextDropShadow DropShadow { get; }
        TextGlow Glow { get; }
        float FillOpacity { get; set; }
        float FillOpacity2 { get; set; }
        Color FillColor { get; set; }
        Color FillColor2 { get; set; }
        FillStyle FillStyle { get; set; }
        GradientStyle FillGradientStyle { get; set; }
        LinearGradientDirection FillLinearGradientDirection { get; set; }
        RadialGradientPosition FillRadialGradientOrigin { get; set; }
        Color StrokeColor { get; set; }
        float StrokeThickness { get; set; }
        LineStyle StrokeStyle { get; set; }
        float StrokeOpacity { get; set; }
        void SetOpacity(float opacity);
    }
}
