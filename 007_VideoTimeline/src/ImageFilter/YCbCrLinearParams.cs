/*
 * Stores the twelve range bounds for AForge's YCbCrLinear filter, which maps luma and each chroma
 * channel linearly from an input range to an output range. The bounds are saved after the base
 * block, and ApplyFilter applies them to a bitmap. The constructor defaults leave Y and Cr
 * unchanged and stretch Cb from ±0.3 to ±0.5.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using AForge;
using AForge.Imaging.Filters;

namespace VideoTimeline.ImageFilter
{
    public class YCbCrLinearParams : ImageFilterParams
    {
        /// <summary>
        /// With these defaults, a Cb of 0.15 sits three quarters of the way from -0.3 to 0.3, so it
        /// lands three quarters of the way from -0.5 to 0.5, at 0.25.
        /// </summary>
        public YCbCrLinearParams()
        {
            InCbLow = -0.3;
            InCbHigh = 0.3;
            InCrLow = -0.5;
            InCrHigh = 0.5;
            InYLow = 0;
            InYHigh = 1.0;

            OutCbLow = -0.5;
            OutCbHigh = 0.5;
            OutCrLow = -0.5;
            OutCrHigh = 0.5;
            OutYLow = 0;
            OutYHigh = 1.0;
        }

        protected override ImageFilterType GetFilterType()
        { return ImageFilterType.YCbCrLinear; }

        [FilterProperty]
        [FilterRange(-0.5, 0.5, 0.1, true)]
        public double InCbLow { get; set; }

        [FilterProperty]
        [FilterRange(-0.5, 0.5, 0.1, true)]
        public double InCbHigh { get; set; }

        [FilterProperty]
        [FilterRange(-0.5, 0.5, 0.1, true)]
        public double InCrLow { get; set; }

        [FilterProperty]
        [FilterRange(-0.5, 0.5, 0.1, true)]
        public double InCrHigh { get; set; }

        [FilterProperty]
        [FilterRange(0, 1.0, 0.1, true)]
        public double InYLow { get; set; }

        [FilterProperty]
        [FilterRange(0, 1.0, 0.1, true)]
        public double InYHigh { get; set; }

        [FilterProperty]
        [FilterRange(-0.5, 0.5, 0.1, true)]
        public double OutCbLow { get; set; }

        [FilterProperty]
        [FilterRange(-0.5, 0.5, 0.1, true)]
        public double OutCbHigh { get; set; }

        [FilterProperty]
        [FilterRange(-0.5, 0.5, 0.1, true)]
        public double OutCrLow { get; set; }

        [FilterProperty]
        [FilterRange(-0.5, 0.5, 0.1, true)]
        public double OutCrHigh { get; set; }

        [FilterProperty]
        [FilterRange(0, 1.0, 0.1, true)]
        public double OutYLow { get; set; }

        [FilterProperty]
        [FilterRange(0, 1.0, 0.1, true)]
        public double OutYHigh { get; set; }

        /// <summary>
        /// This must read exactly what SaveToStream writes: the base block, a short tag, and then
        /// the twelve doubles in the same order, In before Out and Cb, Cr, Y within each.
        /// </summary>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            short headerInfo = reader.ReadInt16();
            InCbLow = reader.ReadDouble();
            InCbHigh = reader.ReadDouble();
            InCrLow = reader.ReadDouble();
            InCrHigh = reader.ReadDouble();
            InYLow = reader.ReadDouble();
            InYHigh = reader.ReadDouble();
            OutCbLow = reader.ReadDouble();
            OutCbHigh = reader.ReadDouble();
            OutCrLow = reader.ReadDouble();
            OutCrHigh = reader.ReadDouble();
            OutYLow = reader.ReadDouble();
            OutYHigh = reader.ReadDouble();
        }

        /// <summary>
        /// After the base block, this adds a 2-byte tag of 100 and twelve 8-byte doubles, 98 bytes
        /// in all.
        /// </summary>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            short headerInfo = 100;
            writer.Write(headerInfo);
            writer.Write(InCbLow);
            writer.Write(InCbHigh);
            writer.Write(InCrLow);
            writer.Write(InCrHigh);
            writer.Write(InYLow);
            writer.Write(InYHigh);
            writer.Write(OutCbLow);
            writer.Write(OutCbHigh);
            writer.Write(OutCrLow);
            writer.Write(OutCrHigh);
            writer.Write(OutYLow);
            writer.Write(OutYHigh);
        }

        /// <summary>
        /// For an unsupported pixel format, the caller's bitmap comes back untouched. Otherwise the
        /// method returns a new bitmap, disposes the input and sets the caller's variable to null
        /// through ref, so callers must keep only the returned image.
        /// </summary>
        public override Bitmap ApplyFilter(ref Bitmap image)
        {
            YCbCrLinear ycbcrLinear = new YCbCrLinear();

            PixelFormat sourceLocked;
            // FormatTranslations lists the source formats the filter accepts, and checking it
            // first keeps Apply from raising its unsupported-format exception.
            if (ycbcrLinear.FormatTranslations.TryGetValue(image.PixelFormat, out sourceLocked) == false)
                return image;

            // Each low and high pair becomes a DoubleRange on a filter created fresh on every
            // call, so property changes take effect at the next apply.
            ycbcrLinear.InCb = new AForge.DoubleRange(InCbLow, InCbHigh);
            ycbcrLinear.InCr = new AForge.DoubleRange(InCrLow, InCrHigh);
            ycbcrLinear.InY = new AForge.DoubleRange(InYLow, InYHigh);
            ycbcrLinear.OutCb = new AForge.DoubleRange(OutCbLow, OutCbHigh);
            ycbcrLinear.OutCr = new AForge.DoubleRange(OutCrLow, OutCrHigh);
            ycbcrLinear.OutY = new AForge.DoubleRange(OutYLow, OutYHigh);
            Bitmap result = ycbcrLinear.Apply(image);
            image.Dispose();
            image = null;
            return result;
        }
    }
}
