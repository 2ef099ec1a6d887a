using System.Drawing;
using System.Drawing.Drawing2D;

namespace VideoTimeline.Util
{
    /// <summary>Small drawing helpers of the video timeline.</summary>
    public static class VtUtil
    {
        /// <summary>
        /// Writes a copyright line over a frame: white text with a dark outline at the given point,
        /// its height a twentieth of the frame height times scale. A frame that cannot be drawn on
        /// (an indexed picture) is replaced by a bitmap copy.
        /// </summary>
        public static void RenderCopyright(string text, string fontName, FontStyle style, PointF position, int scale, int width, int height, ref Image frame)
        {
            if (string.IsNullOrEmpty(text) || frame == null) return;
            if ((frame.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0)
            {
                Image copy = new Bitmap(frame, width, height);
                frame.Dispose();
                frame = copy;
            }
            using (Graphics g = Graphics.FromImage(frame))
            using (GraphicsPath path = new GraphicsPath())
            using (FontFamily family = new FontFamily(fontName))
            using (Pen outline = new Pen(Color.FromArgb(160, Color.Black), 2))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                path.AddString(text, family, (int)style, height / 20f * scale, position, StringFormat.GenericDefault);
                g.DrawPath(outline, path);
                g.FillPath(Brushes.White, path);
            }
        }
    }
}
