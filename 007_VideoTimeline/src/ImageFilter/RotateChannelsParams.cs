/*
 * Rotates the red, green and blue channels of a bitmap with AForge. If the pixel format is not
 * accepted, the same bitmap comes back. Otherwise the input is disposed, the caller's reference is
 * nulled, and a new bitmap is returned.
 */
using System.Drawing.Imaging;
using System.Drawing;
using AForge.Imaging.Filters;

namespace VideoTimeline.ImageFilter
{
	public class RotateChannelsParams:ImageFilterParams
	{
		protected override ImageFilterType GetFilterType()
		{
			return ImageFilterType.RotateChannels;
		}

		public override Bitmap ApplyFilter(ref System.Drawing.Bitmap image)
		{
			IFilter filter = new RotateChannels();

			PixelFormat pixelFormat;
			if (!((RotateChannels)filter).FormatTranslations.TryGetValue(image.PixelFormat, out pixelFormat))
			{
				// format is not accepted by the filter
				return image;
			}

			Bitmap ret = filter.Apply(image);
			image.Dispose();
			image = null;
			return ret;

		}
	}

}
