/*
 * Holds the settings for image filters. Each subclass names its filter kind, builds an AForge
 * filter from its own properties, and saves and loads those properties after the base fields.
 * ApplyFilter takes the bitmap by reference. When it filters, it disposes the input, nulls the
 * caller's variable and hands back a new bitmap, so the caller must use the returned bitmap from
 * then on. Zoom blur and chroma key bypass AForge and draw or key the pixels themselves. The
 * stored layout is the base data, a version short, then each subclass's values in SaveValues
 * order, which LoadValues must read back in the same order and with the same types.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using AForge;
using AForge.Imaging.Filters;

namespace VideoTimeline.ImageFilter
{
    /// <summary>
    /// Settings of a filter that AForge applies: a format the filter does not accept returns the
    /// image untouched; otherwise the input is disposed and the filtered copy returned.
    /// </summary>
    public abstract class AForgeFilterParams : ImageFilterParams
    {
        /// <summary>
        /// Called on every ApplyFilter, so the filter is built from the property values current at
        /// that moment.
        /// </summary>
        protected abstract BaseFilter CreateFilter();

        public override Bitmap ApplyFilter(ref Bitmap image)
        {
            BaseFilter filter = CreateFilter();
            PixelFormat pixelFormat;
            // FormatTranslations maps each input pixel format the filter accepts to its output
            // format. Only whether the input format is a key matters here; the output format is
            // ignored.
            if (!filter.FormatTranslations.TryGetValue(image.PixelFormat, out pixelFormat))
                return image;
            // AForge's Apply leaves the source untouched and returns a new bitmap, which is why
            // the source can be disposed next.
            Bitmap ret = filter.Apply(image);
            image.Dispose();
            // Through ref, the caller's variable becomes null rather than pointing at a disposed
            // bitmap.
            image = null;
            return ret;
        }

        /// <summary>The values after the base fields, behind a version short.</summary>
        protected virtual void SaveValues(BinaryWriter writer) { }
        /// <summary>
        /// Both defaults do nothing, which suits filters without settings such as Sepia or Sharpen.
        /// </summary>
        protected virtual void LoadValues(BinaryReader reader) { }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            // Only this fixed value is ever written, and LoadFromStream discards it. Any field
            // added to a SaveValues therefore makes streams written earlier misread from that
            // field on.
            short version = 100;
            writer.Write(version);
            SaveValues(writer);
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // Read only to step past it; the value never changes how the rest is parsed.
            reader.ReadInt16(); // version
            LoadValues(reader);
        }
    }

    public class GrayscaleParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.GrayScale; }
        /// <summary>
        /// The BT709 weighting from AForge's shared Grayscale presets.
        /// </summary>
        protected override BaseFilter CreateFilter() { return Grayscale.CommonAlgorithms.BT709; }
    }

    public class SepiaParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.Sepia; }
        protected override BaseFilter CreateFilter() { return new Sepia(); }
    }

    public class InvertParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.Invert; }
        protected override BaseFilter CreateFilter() { return new Invert(); }
    }

    public class ColourFilteringParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.ColourFiltering; }

        [FilterRange(0, 255, 1.0, false)] [FilterProperty] public int RedLow { get; set; } = 25;
        [FilterRange(0, 255, 1.0, false)] [FilterProperty] public int RedHigh { get; set; } = 230;
        [FilterRange(0, 255, 1.0, false)] [FilterProperty] public int GreenLow { get; set; } = 25;
        [FilterRange(0, 255, 1.0, false)] [FilterProperty] public int GreenHigh { get; set; } = 230;
        [FilterRange(0, 255, 1.0, false)] [FilterProperty] public int BlueLow { get; set; } = 25;
        [FilterRange(0, 255, 1.0, false)] [FilterProperty] public int BlueHigh { get; set; } = 230;

        protected override BaseFilter CreateFilter()
        {
            // AForge ColorFiltering keeps pixels whose red, green and blue each fall inside these
            // ranges and fills the rest. With the defaults, a pixel (20,100,100) falls outside the
            // red range and is filled.
            return new ColorFiltering(new IntRange(RedLow, RedHigh), new IntRange(GreenLow, GreenHigh), new IntRange(BlueLow, BlueHigh));
        }

        /// <summary>
        /// Six Int32s in the order red low/high, green low/high, blue low/high. LoadValues must
        /// read them in the same order.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(RedLow); w.Write(RedHigh); w.Write(GreenLow); w.Write(GreenHigh); w.Write(BlueLow); w.Write(BlueHigh); }
        protected override void LoadValues(BinaryReader r) { RedLow = r.ReadInt32(); RedHigh = r.ReadInt32(); GreenLow = r.ReadInt32(); GreenHigh = r.ReadInt32(); BlueLow = r.ReadInt32(); BlueHigh = r.ReadInt32(); }
    }

    public class HueModifiersParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.HueModifiers; }
        [FilterRange(0, 359, 1.0, false)] [FilterProperty] public int Hue { get; set; } = 180;
        /// <summary>
        /// AForge HueModifier sets the hue of every pixel to this value in degrees, keeping each
        /// pixel's saturation and luminance.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new HueModifier(Hue); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Hue); }
        protected override void LoadValues(BinaryReader r) { Hue = r.ReadInt32(); }
    }

    public class SaturationCorrectionParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.SaturationCorrection; }
        [FilterRange(-1.0, 1.0, 0.1, true)] [FilterProperty] public double Adjust { get; set; } = 0.1;
        protected override BaseFilter CreateFilter() { return new SaturationCorrection(Adjust); }
        /// <summary>
        /// Adjust is a double, so it is written with Write(double) and read with ReadDouble.
        /// Changing the width on either side would shift every later field in the stream.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write(Adjust); }
        protected override void LoadValues(BinaryReader r) { Adjust = r.ReadDouble(); }
    }

    public class BrightnessCorrectionParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.BrightnessCorrection; }
        [FilterRange(-255, 255, 1.0, false)] [FilterProperty] public int Adjust { get; set; } = 10;
        /// <summary>
        /// AForge BrightnessCorrection adds Adjust to each channel, clamped to 0..255. The default
        /// of 10 lightens slightly.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new BrightnessCorrection(Adjust); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Adjust); }
        protected override void LoadValues(BinaryReader r) { Adjust = r.ReadInt32(); }
    }

    public class ContrastCorrectionParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.ContrastCorrection; }
        [FilterRange(-127, 127, 1.0, false)] [FilterProperty] public int Factor { get; set; } = 10;
        /// <summary>
        /// Positive factors raise contrast and negative ones lower it, within the -127..127 range
        /// given on the property.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new ContrastCorrection(Factor); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Factor); }
        protected override void LoadValues(BinaryReader r) { Factor = r.ReadInt32(); }
    }

    public class YCbCrFilteringParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.YCbCrFiltering; }
        [FilterRange(0.0, 1.0, 0.01, true)] [FilterProperty] public double YLow { get; set; } = 0;
        [FilterRange(0.0, 1.0, 0.01, true)] [FilterProperty] public double YHigh { get; set; } = 1;
        [FilterRange(-0.5, 0.5, 0.01, true)] [FilterProperty] public double CbLow { get; set; } = -0.2;
        [FilterRange(-0.5, 0.5, 0.01, true)] [FilterProperty] public double CbHigh { get; set; } = 0.2;
        [FilterRange(-0.5, 0.5, 0.01, true)] [FilterProperty] public double CrLow { get; set; } = -0.2;
        [FilterRange(-0.5, 0.5, 0.01, true)] [FilterProperty] public double CrHigh { get; set; } = 0.2;

        protected override BaseFilter CreateFilter()
        {
            // With the defaults, Y may be anything from 0 to 1 while Cb and Cr must stay within
            // ±0.2, so AForge YCbCrFiltering keeps pixels close to grey and fills the others.
            return new YCbCrFiltering(new DoubleRange(YLow, YHigh), new DoubleRange(CbLow, CbHigh), new DoubleRange(CrLow, CrHigh));
        }

        protected override void SaveValues(BinaryWriter w) { w.Write(YLow); w.Write(YHigh); w.Write(CbLow); w.Write(CbHigh); w.Write(CrLow); w.Write(CrHigh); }
        /// <summary>
        /// Six doubles in Y, Cb, Cr low/high order, mirroring SaveValues.
        /// </summary>
        protected override void LoadValues(BinaryReader r) { YLow = r.ReadDouble(); YHigh = r.ReadDouble(); CbLow = r.ReadDouble(); CbHigh = r.ReadDouble(); CrLow = r.ReadDouble(); CrHigh = r.ReadDouble(); }
    }

    public class ThresholdParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.Threshold; }
        [FilterRange(0, 255, 1.0, false)] [FilterProperty] public int Threshold { get; set; } = 128;
        /// <summary>
        /// AForge Threshold turns pixels at or above the value white and the rest black. It accepts
        /// only grayscale formats, so a colour image comes back unchanged from the format check in
        /// ApplyFilter unless it was made grayscale earlier.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new Threshold(Threshold); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Threshold); }
        protected override void LoadValues(BinaryReader r) { Threshold = r.ReadInt32(); }
    }

    public class FloydSteinbergDitheringParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.FloydSteinbergDithering; }
        /// <summary>
        /// Like Threshold, the dithering filters take grayscale input, and another format passes
        /// through untouched.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new FloydSteinbergDithering(); }
    }

    public class OrderedDitheringParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.OrderedDithering; }
        protected override BaseFilter CreateFilter() { return new OrderedDithering(); }
    }

    public class SharpenParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.Sharpen; }
        protected override BaseFilter CreateFilter() { return new Sharpen(); }
    }

    public class DifferenceEdgeDetectorParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.DifferenceEdgeDetector; }
        /// <summary>
        /// The AForge edge detectors also work on grayscale images, so colour input is returned as
        /// it was.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new DifferenceEdgeDetector(); }
    }

    public class HomogenityEdgeDetectorParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.HomogenityEdgeDetector; }
        protected override BaseFilter CreateFilter() { return new HomogenityEdgeDetector(); }
    }

    public class SobelEdgeDetectorParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.SobelEdgeDetector; }
        protected override BaseFilter CreateFilter() { return new SobelEdgeDetector(); }
    }

    /// <summary>Moves each pixel to a random place within Degree pixels.</summary>
    public class JitterParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.Jitter; }
        [FilterRange(0, 50, 1.0, false)] [FilterProperty] public int Degree { get; set; } = 2;
        /// <summary>
        /// AForge Jitter draws each pixel's offset anew per application, so the same settings give
        /// a different result each time.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new Jitter(Degree); }
        protected override void SaveValues(BinaryWriter w) { w.Write(Degree); }
        protected override void LoadValues(BinaryReader r) { Degree = r.ReadInt32(); }
    }

    public class OilPaintingParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.OilPainting; }
        [FilterRange(3, 21, 2.0, false)] [FilterProperty] public int BrushSize { get; set; } = 5;
        /// <summary>
        /// Each pixel takes the most frequent intensity in a BrushSize-square neighbourhood, so
        /// larger brushes give broader strokes and take longer.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new OilPainting(BrushSize); }
        protected override void SaveValues(BinaryWriter w) { w.Write(BrushSize); }
        protected override void LoadValues(BinaryReader r) { BrushSize = r.ReadInt32(); }
    }

    public class TexturerParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.Texturer; }
        [FilterProperty] public TexturerType Texture { get; set; } = TexturerType.CloudsTexture;

        protected override BaseFilter CreateFilter()
        {
            // Any value not listed, including CloudsTexture itself and any byte from a stream that
            // matches no case, gets the clouds texture.
            switch (Texture)
            {
                case TexturerType.TextileTexture: return new Texturer(new TextileTexture());
                case TexturerType.LabyrinthTexture: return new Texturer(new LabyrinthTexture());
                case TexturerType.MarbleTexture: return new Texturer(new MarbleTexture());
                case TexturerType.WoodTexture: return new Texturer(new WoodTexture());
                default: return new Texturer(new CloudsTexture());
            }
        }

        /// <summary>
        /// The enum is stored as one byte and cast straight back on load.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { w.Write((byte)Texture); }
        protected override void LoadValues(BinaryReader r) { Texture = (TexturerType)r.ReadByte(); }
    }

    public class PixelateParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.Pixelate; }
        [FilterRange(1, 64, 1.0, false)] [FilterProperty] public int PixelSize { get; set; } = 8;
        /// <summary>
        /// AForge's class is spelled Pixellate. It fills each PixelSize square with one colour, and
        /// a size of 1 leaves the image as it was.
        /// </summary>
        protected override BaseFilter CreateFilter() { return new Pixellate(PixelSize); }
        protected override void SaveValues(BinaryWriter w) { w.Write(PixelSize); }
        protected override void LoadValues(BinaryReader r) { PixelSize = r.ReadInt32(); }
    }

    /// <summary>The mean of four copies of the image moved Radius pixels along the diagonals.</summary>
    public class FragmentBlurParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.FragmentBlur; }
        [FilterRange(1, 20, 1.0, false)] [FilterProperty] public int Radius { get; set; } = 4;

        protected override BaseFilter CreateFilter()
        {
            // The kernel spans 2·Radius+1 cells, so its corners sit Radius pixels from the centre
            // along each diagonal; Radius 4 gives a 9×9 kernel. Max(1, …) keeps at least a 3×3
            // kernel when a loaded Radius is zero or negative.
            int n = 2 * Math.Max(1, Radius) + 1;
            int[,] kernel = new int[n, n];
            // Only the four corners are 1 and every other cell is 0. AForge Convolution divides by
            // the kernel sum by default, so each output pixel is the mean of four diagonal
            // neighbours, and the centre pixel itself does not contribute.
            kernel[0, 0] = kernel[0, n - 1] = kernel[n - 1, 0] = kernel[n - 1, n - 1] = 1;
            return new Convolution(kernel);
        }

        protected override void SaveValues(BinaryWriter w) { w.Write(Radius); }
        protected override void LoadValues(BinaryReader r) { Radius = r.ReadInt32(); }
    }

    /// <summary>Blurs outward from the centre: copies scaled up to (1 + Strength) about the centre are laid over the image, fainter as they grow.</summary>
    public class ZoomBlurParams : AForgeFilterParams
    {
        protected override ImageFilterType GetFilterType() { return ImageFilterType.ZoomBlur; }
        [FilterRange(0.0, 1.0, 0.01, true)] [FilterProperty] public double Strength { get; set; } = 0.1;

        /// <summary>
        /// Returning null is harmless here, because the ApplyFilter override below never calls
        /// CreateFilter.
        /// </summary>
        protected override BaseFilter CreateFilter() { return null; }

        public override Bitmap ApplyFilter(ref Bitmap image)
        {
            // The result is a new 32bpp ARGB bitmap whatever the input format, so the AForge
            // format check does not apply here.
            Bitmap ret = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            const int steps = 8;
            using (Graphics g = Graphics.FromImage(ret))
            using (ImageAttributes ia = new ImageAttributes())
            {
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                // The unscaled image goes down first at full opacity as the base layer.
                g.DrawImage(image, 0, 0, image.Width, image.Height);
                for (int i = 1; i <= steps; i++)
                {
                    // The scale grows linearly, reaching 1 + Strength at the last step. With
                    // Strength 0.1 the steps are 1.0125, 1.025 and so on up to 1.1.
                    float scale = 1 + (float)Strength * i / steps;
                    float w = image.Width * scale, h = image.Height * scale;
                    // Matrix33 scales alpha, so step i is drawn at 1/(i+1) opacity: a half at the
                    // first step, down to a ninth at the eighth.
                    ColorMatrix cm = new ColorMatrix { Matrix33 = 1f / (i + 1) };
                    ia.SetColorMatrix(cm);
                    // The destination rectangle is centred. For a 100-pixel-wide image at scale
                    // 1.1, it starts at x = -5 and is 110 wide, so the copy spills 5 pixels past
                    // each edge and is clipped.
                    g.DrawImage(image, new Rectangle((int)((image.Width - w) / 2), (int)((image.Height - h) / 2), (int)w, (int)h),
                        0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ia);
                }
            }
            // Disposal comes only after the loop, because every step draws from the source.
            image.Dispose();
            image = null;
            return ret;
        }

        protected override void SaveValues(BinaryWriter w) { w.Write(Strength); }
        protected override void LoadValues(BinaryReader r) { Strength = r.ReadDouble(); }
    }

    /// <summary>Keys out green or blue (see ChromaKey) on a 32bpp copy of the image.</summary>
    public class ChromaKeyParams : AForgeFilterParams
    {
        private Engine.ChromaKey _Key = new Engine.ChromaKey();

        protected override ImageFilterType GetFilterType() { return ImageFilterType.ChromaKey; }
        protected override BaseFilter CreateFilter() { return null; }

        /// <summary>
        /// These properties pass straight through to the ChromaKey object, so the values shown here
        /// and the key's own settings are one state.
        /// </summary>
        [FilterProperty] public ChromaKeyType ChromaType { get { return _Key.ChromaType; } set { _Key.ChromaType = value; } }
        [FilterRange(0.0, 1.0, 0.01, true)] [FilterProperty] public double AlphaFunction_LowBound { get { return _Key.AlphaFunction_LowBound; } set { _Key.AlphaFunction_LowBound = value; } }
        [FilterRange(0.0, 1.0, 0.01, true)] [FilterProperty] public double AlphaFunction_UpperBound { get { return _Key.AlphaFunction_UpperBound; } set { _Key.AlphaFunction_UpperBound = value; } }
        [FilterRange(0.0, 1.0, 0.01, true)] [FilterProperty] public double SoftenGreen { get { return _Key.SoftenGreen; } set { _Key.SoftenGreen = value; } }

        public override Bitmap ApplyFilter(ref Bitmap image)
        {
            // Copying through the Bitmap(Image) constructor gives a 32bpp ARGB bitmap, so Render
            // has an alpha channel to write and the input can be disposed afterwards.
            Bitmap ret = new Bitmap(image);
            _Key.Render(ret);
            image.Dispose();
            image = null;
            return ret;
        }

        /// <summary>
        /// The key writes and reads its own fields, so the layout after the version short is
        /// whatever ChromaKey defines.
        /// </summary>
        protected override void SaveValues(BinaryWriter w) { _Key.SaveToStream(w); }
        protected override void LoadValues(BinaryReader r) { _Key.LoadFromStream(r); }
    }
}
