using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>Mirror reflections of pictures, as drawn under image shapes.</summary>
    public static class ReflectedThumbnail
    {
        /// <summary>
        /// The bottom length rows of the picture flipped upside down, fading from half opacity at
        /// the top to transparent at the bottom, after a gap of offset rows.
        /// </summary>
        public static Bitmap CreateReflectedBitmap(Bitmap source, int length, int offset)
        {
            length = Math.Max(1, Math.Min(length, source.Height));
            Bitmap result = new Bitmap(source.Width, length + offset, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(source, new Rectangle(0, offset + length, source.Width, -length),
                    new Rectangle(0, source.Height - length, source.Width, length), GraphicsUnit.Pixel);
            }
            for (int y = 0; y < length; y++)
            {
                double keep = 0.5 * (1 - (double)y / length);
                for (int x = 0; x < result.Width; x++)
                {
                    Color c = result.GetPixel(x, offset + y);
                    result.SetPixel(x, offset + y, Color.FromArgb((int)(c.A * keep), c));
                }
            }
            return result;
        }
    }
}
