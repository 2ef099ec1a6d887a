using System.Resources;
using System.Timers;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace SolleVik.Core
{
	/// <summary>
	/// Structure that represents the parameters to the the command repaint
	/// </summary>
	public struct RepaintParams
	{
		public Grapher Grapher;
		/// <summary>
		/// A null View means no particular area was given for the repaint.
		/// </summary>
		public RectReal? View;
		public bool Clear;


		/// <summary>
		/// Parameter to the command repaint
		/// </summary>
		public RepaintParams(Grapher grapher, bool clear)
			: this(grapher, null, clear)
		{
		}
	
		/// <summary>
		/// Parameter to the command repaint
		/// </summary>
		public RepaintParams(Grapher grapher, RectReal? view, bool clear)
		{
			Grapher = grapher;
			View = view;
			Clear = clear;
		}
	}

    /// <summary>
    /// Structure that represents the parameters to the the command paint task
    /// </summary>
    public struct PaintTask
    {
        public Gis Gis;
        public Grapher Grapher;
        public Graphics Graphics;
        public Selection Selection;
        public RectReal Area;
        public bool PaintExtras;
        /// <summary>
        /// Canceled, DrawCount and the timer and thread flags are internal state, reset by the
        /// constructor, that the painting code updates while the task runs.
        /// </summary>
        internal bool Canceled;
        internal int DrawCount;
        internal bool IsTimerDefined;
        internal bool IsThread;


        /// <summary>
        /// Parameter to the command paint task
        /// </summary>
        public PaintTask(Gis gis, Grapher grapher, Graphics graphics, RectReal area, Selection selection,bool isThread,bool paintExtras)
        {
            Area = area;
            Gis = gis;
            Graphics = graphics;
            Grapher = grapher;
            Selection = selection;
            Canceled = false;
            DrawCount = 0;
            IsTimerDefined = false;
            IsThread = isThread;
            PaintExtras = paintExtras;
        }
    }
}
