using System;
using System.Drawing;

namespace SolleVik.Core
{
    /// <summary>
    /// Event args that contain the geometry and <see cref="Graphics"/> for layer painting events.
    /// </summary>
    public class PaintLayersEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set only in the constructor and exposed through a getter alone, so every handler of one
        /// event sees the same view rectangle.
        /// </summary>
        private RectReal _worldRect;
        /// <summary>
        /// Gets the current rectangle of the viewing area of the world map.
        /// </summary>
        public RectReal WorldRect {
            get { return _worldRect; }
        }

        /// <summary>
        /// This class never disposes the Graphics it holds.
        /// </summary>
        private Graphics _graphics;
        /// <summary>
        /// Gets the <see cref="System.Drawing.Graphics"/> object used to paint the layer(s).
        /// </summary>
        public Graphics Graphics {
            get { return _graphics; }
        }

        /// <summary>
        /// Handlers use this to convert map positions for drawing.
        /// </summary>
        private Grapher _grapher;
        /// <summary>
        /// Gets the <see cref="SolleVik.Core.Grapher"/> used to draw the map(s).
        /// </summary>
        public Grapher Grapher {
            get { return _grapher; }
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="PaintLayersEventArgs"/> class using the specified
        /// rectangle, Grapher, and Graphics objects.
        /// </summary>
        /// <param name="worldRect">The <see cref="SolleVik.Core.RectReal"/> object to use for determining the
        ///     current area of the map being viewed.</param>
        /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> object to use for drawing.</param>
        /// <param name="grapher">The <see cref="SolleVik.Core.Grapher"/> object to use for determining position on
        ///     the map.</param>
        public PaintLayersEventArgs(RectReal worldRect, Graphics graphics, Grapher grapher) {
            // Arguments are stored as given with no null check, so a null here reaches every
            // handler and only fails when that handler uses it.
            _worldRect = worldRect;
            _graphics = graphics;
            _grapher = grapher;
        }
    }
}
