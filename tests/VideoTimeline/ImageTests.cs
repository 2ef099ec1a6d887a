/*
 * Two pixel-level tests: a green chroma key on a three-pixel row, and outlined, shadowed text
 * scanned for its colours.
 */
using System.Drawing;
using System.Drawing.Imaging;
using MediaDraw.TextDesigner;
using VideoTimeline.Engine;
using VideoTimeline.ImageFilter;
using Xunit;

namespace Marketing.Tests.VideoTimeline
{
    public class ImageTests
    {
        [Fact]
        public void ChromaKeyRemovesTheScreenAndKeepsTheSubject()
        {
            using (Bitmap bmp = new Bitmap(3, 1, PixelFormat.Format32bppArgb))
            {
                bmp.SetPixel(0, 0, Color.FromArgb(0, 255, 0));      // screen
                bmp.SetPixel(1, 0, Color.FromArgb(200, 40, 30));    // subject
                bmp.SetPixel(2, 0, Color.FromArgb(100, 150, 100));  // green cast, between the bounds
                // The pure green pixel should become fully transparent and the subject stay
                // exactly as it was. The green-cast pixel, lying between the bounds, should get
                // partial alpha (100 to 160) with its green channel left at 100.
                ChromaKey key = new ChromaKey { ChromaType = ChromaKeyType.KeyGreen, AlphaFunction_LowBound = 0.1, AlphaFunction_UpperBound = 0.3, SoftenGreen = 1 };
                key.Render(bmp);
                Assert.Equal(0, bmp.GetPixel(0, 0).A);
                Assert.Equal(Color.FromArgb(200, 40, 30).ToArgb(), bmp.GetPixel(1, 0).ToArgb());
                Color cast = bmp.GetPixel(2, 0);
                Assert.InRange(cast.A, 100, 160);
                Assert.Equal(100, cast.G);
            }
        }

        [Fact]
        public void OutlineTextDrawsOutlineFillAndShadow()
        {
            using (Bitmap bmp = new Bitmap(200, 80))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                OutlineText text = new OutlineText();
                text.TextOutline(Color.Black, Color.Red, 3);
                text.EnableShadow(true);
                text.Shadow(Color.Blue, 2, new Point(6, 6));
                // The shadow is offset by (6, 6) from the text drawn at (5, 5) in 40 pt bold.
                text.DrawString(g, FontFamily.GenericSansSerif, FontStyle.Bold, 40, "WM", new Point(5, 5), StringFormat.GenericDefault);
                bool red = false, black = false, blue = false;
                // Each colour only has to appear somewhere in the bitmap. The loose thresholds
                // accept antialiased edge pixels.
                for (int y = 0; y < bmp.Height; y++)
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        Color c = bmp.GetPixel(x, y);
                        red |= c.R > 200 && c.G < 50 && c.B < 50;
                        black |= c.R < 40 && c.G < 40 && c.B < 40;
                        blue |= c.B > 200 && c.R < 50 && c.G < 50;
                    }
                Assert.True(red && black && blue, $"outline {red}, fill {black}, shadow {blue}");
            }
        }
    }
}
