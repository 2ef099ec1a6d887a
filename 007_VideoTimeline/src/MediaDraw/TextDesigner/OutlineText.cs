using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MediaDraw.TextDesigner
{
    /// <summary>
    /// Draws text (or any path) with one outline effect and an optional shadow. An effect method
    /// (TextOutline, TextGlow, ...) chooses how the path is painted; Shadow, DiffusedShadow or
    /// Extrude chooses the shadow drawn beneath it when EnableShadow(true) is set.
    /// </summary>
    public class OutlineText : IDisposable
    {
        private Action<Graphics, GraphicsPath, bool> _Effect;
        private Action<Graphics, GraphicsPath> _Shadow;
        private bool _ShadowEnabled;
        private int _Extent;
        private Point _ShadowOffset;

        public OutlineText()
        {
            TextNoOutline(Color.Black);
        }

        public void Dispose()
        {
        }

        private static void Stroke(Graphics g, GraphicsPath path, Color color, float width, bool round)
        {
            if (width <= 0) return;
            using (Pen pen = new Pen(color, width))
            {
                pen.LineJoin = round ? LineJoin.Round : LineJoin.Miter;
                g.DrawPath(pen, path);
            }
        }

        private static void Fill(Graphics g, GraphicsPath path, Brush brush, bool fill)
        {
            if (fill && brush != null) g.FillPath(brush, path);
        }

        private static Brush Solid(Color c) { return new SolidBrush(c); }

        public void TextNoOutline(Color text) { TextNoOutline(Solid(text)); }
        public void TextNoOutline(Brush text)
        {
            _Extent = 0;
            _Effect = (g, p, fill) => Fill(g, p, text, fill);
        }

        public void TextOutline(Color text, Color outline, int thickness) { TextOutline(Solid(text), outline, thickness); }
        public void TextOutline(Brush text, Color outline, int thickness)
        {
            _Extent = thickness;
            _Effect = (g, p, fill) => { Stroke(g, p, outline, thickness * 2, true); Fill(g, p, text, fill); };
        }

        public void TextDblOutline(Color text, Color outline1, Color outline2, int thickness1, int thickness2) { TextDblOutline(Solid(text), outline1, outline2, thickness1, thickness2); }
        public void TextDblOutline(Brush text, Color outline1, Color outline2, int thickness1, int thickness2)
        {
            _Extent = thickness1 + thickness2;
            _Effect = (g, p, fill) =>
            {
                Stroke(g, p, outline2, (thickness1 + thickness2) * 2, true);
                Stroke(g, p, outline1, thickness1 * 2, true);
                Fill(g, p, text, fill);
            };
        }

        /// <summary>A soft glow: strokes widening to 2*thickness, each faint, so they add up toward the text.</summary>
        public void TextGlow(Color text, Color glow, int thickness) { TextGlow(Solid(text), glow, thickness); }
        public void TextGlow(Brush text, Color glow, int thickness)
        {
            _Extent = thickness;
            _Effect = (g, p, fill) => { Glow(g, p, glow, 0, thickness); Fill(g, p, text, fill); };
        }

        public void TextDblGlow(Color text, Color glow1, Color glow2, int thickness1, int thickness2) { TextDblGlow(Solid(text), glow1, glow2, thickness1, thickness2); }
        public void TextDblGlow(Brush text, Color glow1, Color glow2, int thickness1, int thickness2)
        {
            _Extent = thickness1 + thickness2;
            _Effect = (g, p, fill) => { Glow(g, p, glow2, thickness1, thickness1 + thickness2); Glow(g, p, glow1, 0, thickness1); Fill(g, p, text, fill); };
        }

        private static void Glow(Graphics g, GraphicsPath p, Color glow, int from, int to)
        {
            int alpha = Math.Max(8, glow.A / Math.Max(1, to - from));
            for (int i = to; i > from; i--)
                Stroke(g, p, Color.FromArgb(alpha, glow), i * 2, true);
        }

        /// <summary>An outline whose colour runs from outline1 at the text to outline2 at its outer edge.</summary>
        public void TextGradOutline(Color text, Color outline1, Color outline2, int thickness) { TextGradOutline(Solid(text), outline1, outline2, thickness); }
        public void TextGradOutline(Brush text, Color outline1, Color outline2, int thickness)
        {
            _Extent = thickness;
            _Effect = (g, p, fill) =>
            {
                for (int i = thickness; i > 0; i--)
                {
                    float t = thickness > 1 ? (i - 1) / (float)(thickness - 1) : 0;
                    Color c = Color.FromArgb((int)(outline1.A + (outline2.A - outline1.A) * t), (int)(outline1.R + (outline2.R - outline1.R) * t),
                        (int)(outline1.G + (outline2.G - outline1.G) * t), (int)(outline1.B + (outline2.B - outline1.B) * t));
                    Stroke(g, p, c, i * 2, true);
                }
                Fill(g, p, text, fill);
            };
        }

        /// <summary>Only the outline, the inside left unpainted; rounded joins the corners round.</summary>
        public void TextOnlyOutline(Color outline, int thickness, bool rounded)
        {
            _Extent = thickness;
            _Effect = (g, p, fill) => Stroke(g, p, outline, thickness, rounded);
        }

        public void EnableShadow(bool enable) { _ShadowEnabled = enable; }

        public void SetNullShadow() { _Shadow = null; _ShadowOffset = Point.Empty; }

        /// <summary>The path filled and stroked by thickness in the shadow colour, moved by offset.</summary>
        public void Shadow(Color color, int thickness, Point offset)
        {
            _ShadowOffset = offset;
            _Shadow = (g, p) => Moved(g, p, offset, gp => { Stroke(g, gp, color, thickness, true); g.FillPath(new SolidBrush(color), gp); });
        }

        /// <summary>A blurred shadow: faint strokes widening to thickness, moved by offset.</summary>
        public void DiffusedShadow(Color color, int thickness, Point offset)
        {
            _ShadowOffset = offset;
            _Shadow = (g, p) => Moved(g, p, offset, gp => Glow(g, gp, color, 0, Math.Max(1, thickness)));
        }

        /// <summary>A solid extrusion: the path repeated at every step from its place to offset.</summary>
        public void Extrude(Color color, int thickness, Point offset)
        {
            _ShadowOffset = offset;
            _Shadow = (g, p) =>
            {
                int steps = Math.Max(Math.Abs(offset.X), Math.Abs(offset.Y));
                for (int i = steps; i > 0; i--)
                    Moved(g, p, new PointF(offset.X * i / (float)steps, offset.Y * i / (float)steps), gp => { Stroke(g, gp, color, thickness, true); g.FillPath(new SolidBrush(color), gp); });
            };
        }

        private static void Moved(Graphics g, GraphicsPath path, PointF offset, Action<GraphicsPath> draw)
        {
            using (GraphicsPath gp = (GraphicsPath)path.Clone())
            using (Matrix m = new Matrix())
            {
                m.Translate(offset.X, offset.Y);
                gp.Transform(m);
                draw(gp);
            }
        }

        /// <summary>Paints the path: shadow first (when enabled), then the effect; fill paints the inside too.</summary>
        public void DrawPath(Graphics graphics, GraphicsPath path, bool fill)
        {
            if (_ShadowEnabled && _Shadow != null)
                _Shadow(graphics, path);
            _Effect(graphics, path, fill);
        }

        public void DrawString(Graphics graphics, FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int fontSize, string text, Point point, StringFormat format)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddString(text, fontFamily, (int)fontStyle, fontSize, point, format);
                DrawPath(graphics, path, true);
            }
        }

        public void DrawString(Graphics graphics, FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int fontSize, string text, Rectangle rect, StringFormat format)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddString(text, fontFamily, (int)fontStyle, fontSize, rect, format);
                DrawPath(graphics, path, true);
            }
        }

        /// <summary>
        /// The area the text covers when drawn at point, outline and shadow included: its left and
        /// top offsets from point, and its width and height.
        /// </summary>
        public bool MeasureString(Graphics graphics, FontFamily fontFamily, System.Drawing.FontStyle fontStyle, int fontSize, string text, Point point, StringFormat format,
            ref float left, ref float top, ref float width, ref float height)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddString(text ?? string.Empty, fontFamily, (int)fontStyle, fontSize, point, format);
                RectangleF b = path.GetBounds();
                b.Inflate(_Extent, _Extent);
                if (_ShadowEnabled && _Shadow != null)
                    b = RectangleF.Union(b, new RectangleF(b.X + _ShadowOffset.X, b.Y + _ShadowOffset.Y, b.Width, b.Height));
                left = b.Left - point.X;
                top = b.Top - point.Y;
                width = b.Width;
                height = b.Height;
                return true;
            }
        }
    }
}
