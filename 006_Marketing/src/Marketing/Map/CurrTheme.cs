using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Marketing.Map
{
    /// <summary>
    /// The two colour palettes ucColorMixer picks from, painted in code (there are no palette images).
    /// Each read paints a new 24bpp bitmap the size of the palette box, as a resource read would:
    /// colorpal1 runs the hues left to right, from white at the top through the full colour to
    /// black at the bottom; colorpal2 runs the hues from grey at the top to the full colour.
    /// </summary>
    internal static class CurrTheme
    {
        const int Width = 242, Height = 321;

        internal static Bitmap colorpal1 { get { return Paint(Color.White, Color.Black); } }

        internal static Bitmap colorpal2 { get { return Paint(Color.Gray, Color.Empty); } }

        static Bitmap Paint(Color top, Color bottom)
        {
            var bmp = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(bmp))
            {
                var hues = new LinearGradientBrush(new Rectangle(0, 0, Width, Height), Color.Red, Color.Red, 0f);
                hues.InterpolationColors = new ColorBlend
                {
                    Colors = new[] { Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Magenta, Color.Red },
                    Positions = new[] { 0f, 1 / 6f, 2 / 6f, 3 / 6f, 4 / 6f, 5 / 6f, 1f }
                };
                g.FillRectangle(hues, 0, 0, Width, Height);
                hues.Dispose();
                int half = bottom.IsEmpty ? Height : Height / 2;
                using (var fade = new LinearGradientBrush(new Rectangle(0, 0, Width, half + 1), top, Color.FromArgb(0, top), 90f))
                    g.FillRectangle(fade, 0, 0, Width, half);
                if (!bottom.IsEmpty)
                    using (var fade = new LinearGradientBrush(new Rectangle(0, half - 1, Width, Height - half + 1), Color.FromArgb(0, bottom), bottom, 90f))
                        g.FillRectangle(fade, 0, half, Width, Height - half);
            }
            return bmp;
        }
    }
}
