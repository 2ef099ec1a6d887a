using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace VideoTimeline.Engine
{
    /// <summary>
    /// Pixel access to locked bitmaps (24 or 32 bits per pixel, B,G,R[,A] order) and the in-place
    /// effects built on it: pixelate, swirl and water ripples.
    /// </summary>
    public static class BitmapFilter
    {
        public static BitmapData LockImage(Bitmap image)
        {
            return image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadWrite, image.PixelFormat);
        }

        public static void UnlockImage(Bitmap image, BitmapData data)
        {
            image.UnlockBits(data);
        }

        /// <summary>Bytes per pixel of the locked data: 4 for 32-bit formats, else 3.</summary>
        public static int GetPixelSize(BitmapData data)
        {
            return Image.GetPixelFormatSize(data.PixelFormat) == 32 ? 4 : 3;
        }

        public static Color GetPixel(BitmapData data, int x, int y, int pixelSize)
        {
            IntPtr p = data.Scan0 + y * data.Stride + x * pixelSize;
            byte b = Marshal.ReadByte(p), g = Marshal.ReadByte(p, 1), r = Marshal.ReadByte(p, 2);
            byte a = pixelSize == 4 ? Marshal.ReadByte(p, 3) : (byte)255;
            return Color.FromArgb(a, r, g, b);
        }

        public static void SetPixel(BitmapData data, int x, int y, Color c, int pixelSize)
        {
            IntPtr p = data.Scan0 + y * data.Stride + x * pixelSize;
            Marshal.WriteByte(p, c.B);
            Marshal.WriteByte(p, 1, c.G);
            Marshal.WriteByte(p, 2, c.R);
            if (pixelSize == 4) Marshal.WriteByte(p, 3, c.A);
        }

        /// <summary>Fills each size x size cell with its top-left pixel; grid leaves the cell edges untouched.</summary>
        public static bool Pixelate(Bitmap b, short size, bool grid)
        {
            if (size < 1) return false;
            BitmapData d = LockImage(b);
            int ps = GetPixelSize(d);
            try
            {
                for (int y = 0; y < b.Height; y++)
                    for (int x = 0; x < b.Width; x++)
                    {
                        if (grid && (x % size == 0 || y % size == 0)) continue;
                        SetPixel(d, x, y, GetPixel(d, x - x % size, y - y % size, ps), ps);
                    }
            }
            finally { UnlockImage(b, d); }
            return true;
        }

        /// <summary>Turns each pixel about the centre by an angle that grows with its distance (degree radians per pixel).</summary>
        public static bool Swirl(Bitmap b, double degree, bool smoothing)
        {
            double cx = b.Width / 2.0, cy = b.Height / 2.0;
            return Offset(b, (x, y) =>
            {
                double dx = x - cx, dy = y - cy, r = Math.Sqrt(dx * dx + dy * dy), a = Math.Atan2(dy, dx) + degree * r;
                return new PointF((float)(cx + r * Math.Cos(a)), (float)(cy + r * Math.Sin(a)));
            });
        }

        /// <summary>Ripples: each pixel is taken from a place shifted by sine waves (nWave across the picture).</summary>
        public static bool Water(Bitmap b, short nWave, bool smoothing)
        {
            double w = b.Width, h = b.Height;
            return Offset(b, (x, y) => new PointF(
                (float)(x + nWave * Math.Sin(2 * Math.PI * y * nWave / h)),
                (float)(y + nWave * Math.Cos(2 * Math.PI * x * nWave / w))));
        }

        private static bool Offset(Bitmap b, Func<int, int, PointF> source)
        {
            using (Bitmap copy = (Bitmap)b.Clone())
            {
                BitmapData d = LockImage(b), s = LockImage(copy);
                int ps = GetPixelSize(d);
                try
                {
                    for (int y = 0; y < b.Height; y++)
                        for (int x = 0; x < b.Width; x++)
                        {
                            PointF p = source(x, y);
                            int sx = Math.Max(0, Math.Min(b.Width - 1, (int)Math.Round(p.X)));
                            int sy = Math.Max(0, Math.Min(b.Height - 1, (int)Math.Round(p.Y)));
                            SetPixel(d, x, y, GetPixel(s, sx, sy, ps), ps);
                        }
                }
                finally
                {
                    UnlockImage(b, d);
                    UnlockImage(copy, s);
                }
            }
            return true;
        }
    }
}
