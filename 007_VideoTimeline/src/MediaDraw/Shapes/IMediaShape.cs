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
    }
}
