/*
 * Holds the hue, saturation and luminance bounds of an HSL filter and writes and reads them in a
 * fixed binary layout after the base class's data. ApplyFilter runs them through AForge's
 * HSLFiltering. Each bound property carries FilterProperty and a FilterRange that gives its limits
 * and step. ApplyFilter builds the AForge filter from the current bounds on every call, so
 * property changes take effect on the next call.
 */
using System.IO;
using System.Drawing;
using AForge;

using ComponentAce.Compression.Libs.zlib;

namespace VideoTimeline.ImageFilter
{
    public class HSLFilteringParams : ImageFilterParams
    {
        private int _HueLow;
        private int _HueHigh;
        private double _SaturationLow;
        private double _SaturationHigh;
        private double _LuminanceLow;
        private double _LuminanceHigh;

        public HSLFilteringParams()
        {
            // The default hue span runs from 330 to 30, so its low end is above its high end; both
            // values go to the AForge IntRange as they are.
            this.HueLow = 330;
            this.HueHigh = 30;
            this.SaturationLow = 0f;
            this.SaturationHigh = 1f;
            this.LuminanceLow = 0f;
            this.LuminanceHigh = 1f;
        }

        protected override ImageFilterType GetFilterType()
        {
            return ImageFilterType.HSLFiltering;
        }

        [FilterRange(0, 359, 1.0, false)]
        [FilterProperty]
        public int HueLow
        {
            get { return _HueLow; }
            set { _HueLow = value; }
        } 
        
        [FilterRange(0,359, 1.0, false)]
        [FilterProperty]
        public int HueHigh
        {
            get { return _HueHigh; }
            set { _HueHigh = value; }
        }

        [FilterRange(0.0, 1.0, 0.1, true)]
        [FilterProperty]
        public double SaturationLow
        {
            get { return _SaturationLow; }
            set { _SaturationLow = value; }
        }

        [FilterRange(0.0, 1.0, 0.1, true)]
        [FilterProperty]
        public double SaturationHigh
        {
            get { return _SaturationHigh; }
            set { _SaturationHigh = value; }
        }

        [FilterRange(0.0, 1.0, 0.1, true)]
        [FilterProperty]
        public double LuminanceLow
        {
            get { return _LuminanceLow; }
            set { _LuminanceLow = value; }
        }

        [FilterRange(0.0, 1.0, 0.1, true)]
        [FilterProperty]
        public double LuminanceHigh
        {
            get { return _LuminanceHigh; }
            set { _LuminanceHigh = value; }
        }

        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);
            // The version is read only to move past it; the six fields after it are read the same
            // way whatever its value.
            short version = reader.ReadInt16();
            HueLow = reader.ReadInt32();
            HueHigh = reader.ReadInt32();
            
            SaturationLow = reader.ReadDouble();
            SaturationHigh = reader.ReadDouble();
            
            LuminanceLow = reader.ReadDouble();
            LuminanceHigh = reader.ReadDouble();

        }

        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);
            // Writes version 100, then the two hue Int32s and the four doubles, in the exact order
            // LoadFromStream reads them; any change here must be mirrored there or saved files are
            // misread.
            short version = 100;
            
            writer.Write(version);
            writer.Write(HueLow);
            writer.Write(HueHigh);
            
            writer.Write(SaturationLow);
            writer.Write(SaturationHigh);
            
            writer.Write(LuminanceLow);
            writer.Write(LuminanceHigh);
        }


        /// <summary>
        /// If AForge has no format translation for the bitmap's pixel format, the same bitmap comes
        /// back untouched. Otherwise the filtered copy is returned, the input is disposed and the
        /// caller's variable is set to null through ref, so callers must keep the return value.
        /// </summary>
        public override Bitmap ApplyFilter(ref Bitmap image)
        {
            AForge.Imaging.Filters.IFilter filter = new AForge.Imaging.Filters.HSLFiltering(new IntRange(HueLow, HueHigh), new DoubleRange(this.SaturationLow, this.SaturationHigh), new DoubleRange(this.LuminanceLow, this.LuminanceHigh));

            System.Drawing.Imaging.PixelFormat r;

            // check pixel format of the source image
            if (!((AForge.Imaging.Filters.HSLFiltering)filter).FormatTranslations.TryGetValue(image.PixelFormat, out r))
            {
                return image;
            }


            Bitmap t = filter.Apply(image);
 
            image.Dispose();
            image = null;

            return t;


        }



    }
}
