/*
 * Smooths a bitmap with AForge using a fixed 5x5 kernel of positive weights that peaks at the
 * center. A bitmap whose pixel format the filter does not accept is returned unchanged. Otherwise
 * the source is disposed, the caller's reference is set to null, and a new bitmap is returned.
 */
using System.Drawing;
using System.Drawing.Imaging;
using AForge.Imaging.Filters;

namespace VideoTimeline.ImageFilter
{
	public class ConvolutionParams:ImageFilterParams
	{
		protected override ImageFilterType GetFilterType()
		{
			return ImageFilterType.Convolution;
		}

		#region ApplyFilter
		public override Bitmap ApplyFilter(ref System.Drawing.Bitmap image)
		{
			IFilter filter = new Convolution(new int[,]
			{
				{ 1, 2, 3, 2, 1 },
				{ 2, 4, 5, 4, 2 },
				{ 3, 5, 6, 5, 3 },
				{ 2, 4, 5, 4, 2 },
				{ 1, 2, 3, 2, 1 },
			});

			PixelFormat pixelFormat;
			// FormatTranslations lists the input formats the filter accepts. Only the lookup
			// result is used here, and the out value is ignored.
			if (!((Convolution)filter).FormatTranslations.TryGetValue(image.PixelFormat, out pixelFormat))
			{
				// format is not accepted by the filter
				return image;
			}

			Bitmap ret = filter.Apply(image);
			// After this, the caller's variable is null, so the caller must keep the returned
			// bitmap.
			image.Dispose();
			image = null;
			return ret;
		}
		#endregion
	}
}
