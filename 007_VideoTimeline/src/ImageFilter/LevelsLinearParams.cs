/*
 * Stores low and high input bounds for the red, green and blue channels, writes and reads them
 * after the base class's data, and applies them with AForge's LevelsLinear. ApplyFilter first
 * converts the image to grayscale with the RMY algorithm and runs the levels filter on that copy.
 * The output is therefore built from the grayscale image rather than from the original colors.
 */
using System.IO;
using System.Drawing;

using ComponentAce.Compression.Libs.zlib;

namespace VideoTimeline.ImageFilter
{
    public class LevelsLinearParams : ImageFilterParams
    {
        private int _InRedLow;
        private int _InRedHigh;
        private int _InGreenLow;
        private int _InGreenHigh;
        private int _InBlueLow;
        private int _InBlueHigh;

        public LevelsLinearParams()
        {
            // Each default pair equals the lower and upper limits of its FilterRange, for example
            // red 30 to 230, so a new instance starts at the ends of its editable range.
            this.InRedLow = 30;
            this.InRedHigh = 230;

            this.InGreenLow = 50;
            this.InGreenHigh = 240;

            this.InBlueLow = 10;
            this.InBlueHigh = 210;

           
        }

        protected override ImageFilterType GetFilterType()
        {
            return ImageFilterType.LevelsLinear;
        }

        [FilterRange(30, 230, 1.0, false)]
        [FilterProperty]
        public int InRedLow
        {
            get { return _InRedLow; }
            set { _InRedLow = value; }
        }

        [FilterRange(30, 230, 1.0, false)]
        [FilterProperty]
        public int InRedHigh
        {
            get { return _InRedHigh; }
            set { _InRedHigh = value; }
        }

        [FilterRange(50, 240, 1.0, false)]
        [FilterProperty]
        public int InGreenLow
        {
            get { return _InGreenLow; }
            set { _InGreenLow = value; }
        }

        [FilterRange(50, 240, 1.0, false)]
        [FilterProperty]
        public int InGreenHigh
        {
            get { return _InGreenHigh; }
            set { _InGreenHigh = value; }
        }

        [FilterRange(10, 210, 1.0, false)]
        [FilterProperty]
        public int InBlueLow
        {
            get { return _InBlueLow; }
            set { _InBlueLow = value; }
        }

        [FilterRange(10, 210, 1.0, false)]
        [FilterProperty]
        public int InBlueHigh
        {
            get { return _InBlueHigh; }
            set { _InBlueHigh = value; }
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // The version value does not change what follows; six Int32 bounds are read in red,
            // green, blue order, low before high, matching SaveToStream.
            short version = reader.ReadInt16();
            InRedLow = reader.ReadInt32();
            InRedHigh = reader.ReadInt32();
            InGreenLow = reader.ReadInt32();
            InGreenHigh = reader.ReadInt32();
            InBlueLow = reader.ReadInt32();
            InBlueHigh = reader.ReadInt32();
        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            short version = 100;

            writer.Write(version);
            writer.Write(InRedLow);
            writer.Write(InRedHigh);
            writer.Write(InGreenLow);
            writer.Write(InGreenHigh);
            writer.Write(InBlueLow);
            writer.Write(InBlueHigh);

        }

        /// <summary>
        /// Both the levels filter and the RMY grayscale filter are checked against the source pixel
        /// format. If either one lacks it, the input is returned unchanged and nothing is disposed.
        /// </summary>
        public override  Bitmap ApplyFilter(ref Bitmap image)
        {
            AForge.Imaging.Filters.LevelsLinear filter = new AForge.Imaging.Filters.LevelsLinear();
            System.Drawing.Imaging.PixelFormat r;

            // check pixel format of the source image
            if (!filter.FormatTranslations.TryGetValue(image.PixelFormat, out r) ||
                !AForge.Imaging.Filters.Grayscale.CommonAlgorithms.RMY.FormatTranslations.ContainsKey(image.PixelFormat))
            {
                return image;
            }

            //convert to grayscale
            Bitmap gi = AForge.Imaging.Filters.Grayscale.CommonAlgorithms.RMY.Apply(image);

            // The bounds are set on each call, so the current property values apply to every
            // image.
            filter.InRed = new AForge.IntRange(this.InRedLow, this.InRedHigh);
            filter.InGreen = new AForge.IntRange(this.InGreenLow, this.InGreenHigh);
            filter.InBlue = new AForge.IntRange(this.InBlueLow, this.InBlueHigh);

            Bitmap t = filter.Apply(gi);

            // The input and the grayscale intermediate are both disposed, and only the levels
            // output survives; the caller's reference becomes null through ref.
            image.Dispose();
            image = null;

            gi.Dispose();
            gi = null;

            return t;

          
        }



    }
}
