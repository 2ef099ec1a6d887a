namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>What every media shape adds to its core shape: visibility, rotation, opacity and the text effects.</summary>
    public interface IMediaShape
    {
        bool Visible { get; set; }
        double RotateAngle { get; set; }
        OutlineEffect OutlineEffect { get; set; }
        TextDropShadow DropShadow { get; }
        TextGlow Glow { get; }
        void SetOpacity(float opacity);
        System.Drawing.Color FillColor { get; set; }
        System.Drawing.Color FillColor2 { get; set; }
        Lorbefen.BrimeNia.Core.FillStyle FillStyle { get; set; }
        float FillOpacity { get; set; }
        float FillOpacity2 { get; set; }
        Lorbefen.BrimeNia.Core.GradientStyle FillGradientStyle { get; set; }
        Lorbefen.BrimeNia.Core.LinearGradientDirection FillLinearGradientDirection { get; set; }
        Lorbefen.BrimeNia.Core.RadialGradientPosition FillRadialGradientOrigin { get; set; }
        System.Drawing.Color StrokeColor { get; set; }
        float StrokeThickness { get; set; }
        Lorbefen.BrimeNia.Core.LineStyle StrokeStyle { get; set; }
        float StrokeOpacity { get; set; }
        double RotatedWidth { get; }
        double RotatedHeight { get; }
    }
}
