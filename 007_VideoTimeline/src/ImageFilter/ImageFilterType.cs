/*
 * Lists the image filters. GetImageFilterParams in Utils maps each value except None to its own
 * parameter class, and None to the base ImageFilterParams. A new value needs a matching case
 * there, or it also gets the base class.
 */
namespace VideoTimeline.ImageFilter
{
    public enum ImageFilterType
    {
        None,
        GrayScale,
        Sepia,
        Invert,
        RotateChannels,
        ColourFiltering,
        HueModifiers,
        SaturationCorrection,
        BrightnessCorrection,
        ContrastCorrection,
        HSLFiltering,
        YCbCrLinear,
        YCbCrFiltering,
        Threshold,
        FloydSteinbergDithering,
        OrderedDithering,
        Convolution,
        Sharpen,
        DifferenceEdgeDetector,
        HomogenityEdgeDetector,
        SobelEdgeDetector,
        LevelsLinear,
        Jitter,
        OilPainting,
        GaussianBlur,
        MotionBlur,
        Texturer,
        Pixelate,
        WetFloor,
        ZoomBlur,
        Highlight,
        ChromaKey,
        FragmentBlur
    }
}
