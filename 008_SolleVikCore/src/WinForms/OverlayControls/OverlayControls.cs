using System;
using System.Drawing;
using SolleVik.Core;
using SolleVik.Core.GMap;

namespace SolleVik.WinForms.OverlayControls
{
    /// <summary>
    /// A small control drawn over a map control by its commander, which also passes it the
    /// clicks inside its Bounds and the mouse moves.
    /// </summary>
    public abstract class OverlayControl
    {
        protected OverlayControl(MapControl mapControl, Commander commander)
        {
            MapControl = mapControl;
            Commander = commander;
            Visible = true;
        }

        public MapControl MapControl { get; private set; }
        public Commander Commander { get; private set; }
        public bool Visible { get; set; }

        /// <summary>Where the control sits on the map control.</summary>
        public abstract Rectangle Bounds { get; }

        public abstract void Paint(Graphics graphics);

        /// <summary>Handles a click inside Bounds; true when it was used.</summary>
        public virtual bool Click(Point location) { return false; }

        public virtual void MouseMove(MouseEventArgs2D e) { }

        /// <summary>Zooms the view in (steps &gt; 0) or out: a tile zoom level, or a factor of 2.</summary>
        protected void ZoomBy(int steps)
        {
            if (MapControl.GMapType != MapType.Default)
                MapControl.TileMap.Zoom += steps;
            else
                MapControl.Grapher.Zoom(steps > 0 ? 2 : 0.5);
            MapControl.Invalidate();
        }

        /// <summary>Moves the view by a fraction of its width (dx) and height (dy): the tile view's position, or the window.</summary>
        protected void PanBy(double dx, double dy)
        {
            if (MapControl.GMapType != MapType.Default)
            {
                RectReal t = MapControl.Grapher.TileParams.VisualWindow;
                PointReal c = MapControl.TileMap.CurrentPositionGPixel;
                MapControl.TileMap.CurrentPositionGPixel = new PointReal(c.X + dx * t.Width, c.Y - dy * t.Height);
            }
            else
            {
                RectReal v = MapControl.CurrentViewArea;
                PointReal m = MapControl.Grapher.CurrentParams.MidPoint;
                MapControl.Grapher.ReCentre(m.X + dx * v.Width, m.Y + dy * v.Height);
            }
            MapControl.Invalidate();
        }
    }

    /// <summary>A zoom in (+) and zoom out (−) button in the upper right corner.</summary>
    public class OverlayControlZoomer : OverlayControl
    {
        public OverlayControlZoomer(MapControl mapControl, Commander commander) : base(mapControl, commander) { }

        public override Rectangle Bounds
        {
            get { return new Rectangle(MapControl.ClientSize.Width - 34, 10, 24, 50); }
        }

        public override void Paint(Graphics graphics)
        {
            Rectangle b = Bounds;
            graphics.FillRectangle(Brushes.White, b);
            graphics.DrawRectangle(Pens.Gray, b);
            graphics.DrawLine(Pens.Gray, b.Left, b.Top + 25, b.Right, b.Top + 25);
            graphics.DrawString("+", SystemFonts.DefaultFont, Brushes.Black, b.Left + 7, b.Top + 5);
            graphics.DrawString("-", SystemFonts.DefaultFont, Brushes.Black, b.Left + 8, b.Top + 30);
        }

        public override bool Click(Point location)
        {
            ZoomBy(location.Y < Bounds.Top + 25 ? 1 : -1);
            return true;
        }
    }

    /// <summary>Four arrows in the upper left corner that move the view by half its size.</summary>
    public class OverlayControlPanner : OverlayControl
    {
        public OverlayControlPanner(MapControl mapControl, Commander commander) : base(mapControl, commander) { }

        public override Rectangle Bounds
        {
            get { return new Rectangle(10, 10, 60, 60); }
        }

        public override void Paint(Graphics graphics)
        {
            Rectangle b = Bounds;
            graphics.FillEllipse(Brushes.White, b);
            graphics.DrawEllipse(Pens.Gray, b);
            int cx = b.Left + 30, cy = b.Top + 30;
            graphics.FillPolygon(Brushes.Gray, new[] { new Point(cx, b.Top + 4), new Point(cx - 6, b.Top + 14), new Point(cx + 6, b.Top + 14) });
            graphics.FillPolygon(Brushes.Gray, new[] { new Point(cx, b.Bottom - 4), new Point(cx - 6, b.Bottom - 14), new Point(cx + 6, b.Bottom - 14) });
            graphics.FillPolygon(Brushes.Gray, new[] { new Point(b.Left + 4, cy), new Point(b.Left + 14, cy - 6), new Point(b.Left + 14, cy + 6) });
            graphics.FillPolygon(Brushes.Gray, new[] { new Point(b.Right - 4, cy), new Point(b.Right - 14, cy - 6), new Point(b.Right - 14, cy + 6) });
        }

        public override bool Click(Point location)
        {
            int dx = location.X - (Bounds.Left + 30), dy = location.Y - (Bounds.Top + 30);
            if (Math.Abs(dx) > Math.Abs(dy)) PanBy(Math.Sign(dx) * 0.5, 0);
            else if (dy != 0) PanBy(0, -Math.Sign(dy) * 0.5);
            return true;
        }
    }

    /// <summary>
    /// A small picture of the whole map (the map's bounds) in the lower right corner, with the
    /// area in view outlined; a click centres the view there.
    /// </summary>
    public class OverlayControlBirdEyeView : OverlayControl
    {
        private const int Size = 120;

        public OverlayControlBirdEyeView(Commander commander, MapControl mapControl) : base(mapControl, commander) { }

        public override Rectangle Bounds
        {
            get { return new Rectangle(MapControl.ClientSize.Width - Size - 10, MapControl.ClientSize.Height - Size - 30, Size, Size); }
        }

        private Grapher SmallGrapher()
        {
            Grapher g = new Grapher(MapControl.Grapher);
            Rectangle b = Bounds;
            g.SetViewPort(b.Left, b.Top, b.Right, b.Bottom);
            g.SetWindow(MapControl.Gis.Bounds);
            return g;
        }

        public override void Paint(Graphics graphics)
        {
            Rectangle b = Bounds;
            Grapher g = SmallGrapher();
            GraphicsStateClip(graphics, b, () =>
            {
                graphics.FillRectangle(Brushes.White, b);
                MapControl.GraphicMaster.PaintShapes(MapControl.Gis, g, graphics, g.CurrentParams.VisualWindow, null, false, false);
                Rectangle view = Globals.ReorderRect(g.RealToRect(MapControl.CurrentViewArea));
                graphics.DrawRectangle(Pens.Red, view);
            });
            graphics.DrawRectangle(Pens.Gray, b);
        }

        private static void GraphicsStateClip(Graphics graphics, Rectangle clip, Action paint)
        {
            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
            graphics.SetClip(clip);
            try { paint(); }
            finally { graphics.Restore(state); }
        }

        public override bool Click(Point location)
        {
            PointReal p = SmallGrapher().PointToReal(location);
            MapControl.Grapher.ReCentre(p.X, p.Y);
            MapControl.Invalidate();
            return true;
        }
    }

    /// <summary>What a part of the footer shows.</summary>
    public enum FooterInfoType { NONE, TEXT, ZOOM, COORDINATES, SCALE }

    /// <summary>One part of the footer: its kind and, for TEXT, its text.</summary>
    public class FooterInfo
    {
        public FooterInfoType Type { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// A bar along the bottom of the map control with a left, centre and right part: fixed text,
    /// the zoom, the coordinates under the mouse, or the scale.
    /// </summary>
    public class OverlayControlFooterInfo : OverlayControl
    {
        private PointReal _Mouse;

        public OverlayControlFooterInfo(MapControl mapControl, Commander commander) : base(mapControl, commander)
        {
            Font = SystemFonts.DefaultFont;
        }

        public Font Font { get; set; }
        public FooterInfo LeftInfo { get; } = new FooterInfo();
        public FooterInfo CenterInfo { get; } = new FooterInfo();
        public FooterInfo RightInfo { get; } = new FooterInfo();

        public override Rectangle Bounds
        {
            get { return new Rectangle(0, MapControl.ClientSize.Height - 20, MapControl.ClientSize.Width, 20); }
        }

        public override void MouseMove(MouseEventArgs2D e)
        {
            _Mouse = e.PointReal;
            MapControl.Invalidate(Bounds);
        }

        /// <summary>The text a footer part shows now.</summary>
        public string TextOf(FooterInfo info)
        {
            switch (info.Type)
            {
                case FooterInfoType.TEXT: return info.Text ?? string.Empty;
                case FooterInfoType.ZOOM: return "Zoom: " + MapControl.TileMap.Zoom;
                case FooterInfoType.COORDINATES:
                    return LatLngToDMS(_Mouse.Lat, 2, true, MapControl) + "  " + LatLngToDMS(_Mouse.Lng, 2, false, MapControl);
                case FooterInfoType.SCALE: return "1 : " + Math.Round(1 / MapControl.Grapher.CurrentParams.XScale, 2);
                default: return string.Empty;
            }
        }

        public override void Paint(Graphics graphics)
        {
            Rectangle b = Bounds;
            using (Brush back = new SolidBrush(Color.FromArgb(160, Color.White)))
                graphics.FillRectangle(back, b);
            using (StringFormat f = new StringFormat { LineAlignment = StringAlignment.Center })
            {
                f.Alignment = StringAlignment.Near;
                graphics.DrawString(TextOf(LeftInfo), Font, Brushes.Black, b, f);
                f.Alignment = StringAlignment.Center;
                graphics.DrawString(TextOf(CenterInfo), Font, Brushes.Black, b, f);
                f.Alignment = StringAlignment.Far;
                graphics.DrawString(TextOf(RightInfo), Font, Brushes.Black, b, f);
            }
        }

        /// <summary>
        /// A latitude or longitude in degrees as degrees, minutes and seconds (seconds with the
        /// given decimals) and its hemisphere letter, e.g. 45°30'15.00"N. A map not in
        /// latitude/longitude gives the plain number.
        /// </summary>
        public static string LatLngToDMS(double value, int decimals, bool isLat, MapControl mapControl)
        {
            if (mapControl != null && mapControl.GMapType == MapType.Default && mapControl.Gis.CoordSystem != CoordSystem.LatLon)
                return Math.Round(value, decimals).ToString(System.Globalization.CultureInfo.InvariantCulture);
            char letter = isLat ? (value < 0 ? 'S' : 'N') : (value < 0 ? 'W' : 'E');
            double a = Math.Abs(value);
            int d = (int)a;
            double m = (a - d) * 60;
            int mi = (int)m;
            double s = Math.Round((m - mi) * 60, decimals);
            if (s >= 60) { s -= 60; mi++; }
            if (mi >= 60) { mi -= 60; d++; }
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}°{1:00}'{2:00." + new string('0', Math.Max(0, decimals)) + "}\"{3}", d, mi, s, letter);
        }
    }
}
