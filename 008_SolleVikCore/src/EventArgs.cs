/*
 * Event argument classes that carry data from a raiser to its handlers. One holds the elapsed
 * milliseconds of a tile load. One holds the full drawing context for painting a marker's tooltip.
 * One holds a layer plus an object identifier naming a shape. Each stores its constructor
 * arguments in private fields and exposes them through properties; only the tile-load time can be
 * changed after construction.
 */
using System;
using SolleVik.Core.GMap.ObjectModel;

namespace SolleVik.Core
{
    public class TileLoadCompleteEventArgs : EventArgs
    {
        private long _EllpasedMilliseconds;

        public TileLoadCompleteEventArgs(long ellapsedMilliseconds)
        {
            _EllpasedMilliseconds = ellapsedMilliseconds;
        }
        /// <summary>
        /// Settable, and every handler of one raise receives the same instance, so a handler that
        /// changes the time changes what later handlers read.
        /// </summary>
        public long EllpasedMilliseconds
        {
            get { return _EllpasedMilliseconds; }
            set { _EllpasedMilliseconds = value; }
        }
    }

    public class DrawToolTipsEventArgs : EventArgs
    {
        private GMapOverlay _Overlay;
        private GMapMarker _Marker;
        private Grapher _Grapher;
        private System.Drawing.Graphics _Graphics;
        private RectReal _ClipArea;
        private DrawMode _RenderMode;

        /// <summary>
        /// No argument is checked; each is kept exactly as given, so handlers must cope with
        /// whatever the raiser passed, null included.
        /// </summary>
        public DrawToolTipsEventArgs(GMapOverlay overlay, GMapMarker marker, Grapher grapher, System.Drawing.Graphics graphics, RectReal clipArea, DrawMode renderMode)
        {
            _Overlay = overlay;
            _Marker = marker;
            _Grapher = grapher;
            _Graphics = graphics;
            _ClipArea = clipArea;
            _RenderMode = renderMode;
        }

        public GMapOverlay Overlay
        {
            get
            {
                return _Overlay;
            }
        }

        public GMapMarker Marker
        {
            get
            {
                return _Marker;
            }
        }

        public Grapher Grapher
        {
            get
            {
                return _Grapher;
            }
        }

        public System.Drawing.Graphics Graphics
        {
            get
            {
                return _Graphics;
            }
        }

        public RectReal ClipArea
        {
            get
            {
                return _ClipArea;
            }
        }

        public DrawMode RenderMode
        {
            get
            {
                return _RenderMode;
            }
        }
    }

    public class ShapeEventArgs : EventArgs
    {
        private Layer _Layer;
        private int _Oid;

        public Layer Layer
        {
            get { return _Layer; }
        }

        public int Oid
        {
            get { return _Oid; }
        }

        /// <summary>
        /// The pair is stored as given; nothing here checks that oid exists in layer.
        /// </summary>
        public ShapeEventArgs(Layer layer, int oid)
        {
            _Layer = layer;
            _Oid = oid;
        }
    }
}
