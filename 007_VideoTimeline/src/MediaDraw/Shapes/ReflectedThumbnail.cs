using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>
    /// The mirror image shown under a picture: its bottom rows turned upside down, fading out.
    /// </summary>
    public static class ReflectedThumbnail
    {
        /// <summary>
        /// Returns a bitmap as wide as the source and length rows high: the source's bottom rows
        /// flipped, opaque at the top (less the given gap of transparent rows) and fully
        /// transparent at the bottom.
        /// </summary>
        public static Bitmap CreateReflectedBitmap(Bitmap source, int length, int gap)
        {
            length = Math.Max(1, Math.Min(length, source.Height));
            Bitmap result = new Bitmap(source.Width, length + gap, PixelFormat.Format32bppArgb);
            for (int y = 0; y < length; y++)
            {
                int alpha = 255 - (255 * y / length);
                int sy = source.Height - 1 - y;
                for (int x = 0; x < source.Width; x++)
                {
                    Color c = source.GetPixel(x, sy);
                    result.SetPixel(x, y + gap, Color.FromArgb(c.A * alpha / 255, c));
                }
            }
            return result;
        }
    }
}
