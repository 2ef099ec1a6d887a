using System;
using System.Collections.ObjectModel;
using System.Drawing;

namespace SolleVik.Core.GMap.ObjectModel
{
    /// <summary>
    /// A named set of markers drawn over the map of a view.
    /// </summary>
    public class GMapOverlay
    {
        private readonly ObservableCollection<GMapMarker> _Markers = new ObservableCollection<GMapMarker>();

        public GMapOverlay(GraphicMaster graphicMaster, string id)
        {
            GraphicMaster = graphicMaster;
            Id = id;
            IsVisibile = true;
            _Markers.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (GMapMarker m in e.NewItems) m.Overlay = this;
                if (GraphicMaster != null) GraphicMaster.Repaint();
            };
        }

        public GraphicMaster GraphicMaster { get; private set; }

        public string Id { get; private set; }

        public bool IsVisibile { get; set; }

        public ObservableCollection<GMapMarker> Markers
        {
            get { return _Markers; }
        }

        /// <summary>Draws the visible markers with the grapher's transform.</summary>
        public void Render(Graphics graphics, Grapher grapher)
        {
            if (!IsVisibile) return;
            foreach (GMapMarker marker in _Markers)
                if (marker.IsVisible) marker.OnRender(graphics, grapher);
        }
    }

    /// <summary>
    /// A point of interest shown on an overlay.
    /// </summary>
    public abstract class GMapMarker
    {
        protected GMapMarker(PointReal position)
        {
            Position = position;
            IsVisible = true;
        }

        /// <summary>Where the marker stands (map coordinates; latitude as Y).</summary>
        public PointReal Position { get; set; }

        public GMapOverlay Overlay { get; internal set; }

        public Size Size { get; set; }

        public string ToolTipText { get; set; }

        public bool IsVisible { get; set; }

        public object Tag { get; set; }

        /// <summary>The marker's box on screen, centred on its position.</summary>
        public Rectangle LocalArea(Grapher grapher)
        {
            Point p = grapher.RealToPoint(Position);
            return new Rectangle(p.X - Size.Width / 2, p.Y - Size.Height / 2, Size.Width, Size.Height);
        }

        public abstract void OnRender(Graphics graphics, Grapher grapher);
    }

    /// <summary>
    /// A marker drawn as an image centred on its position.
    /// </summary>
    public class GMapMarkerImage : GMapMarker
    {
        public GMapMarkerImage(PointReal position, Image image) : base(position)
        {
            Image = image;
            if (image != null) Size = image.Size;
        }

        public Image Image { get; set; }

        public override void OnRender(Graphics graphics, Grapher grapher)
        {
            if (Image != null) graphics.DrawImage(Image, LocalArea(grapher));
        }
    }
}
