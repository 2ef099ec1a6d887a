/*
 * Holds one view of a DataSource: a Grapher built with (96, 96), a Selection, a MapPainter and the
 * last painted bitmap, and it enters itself in the source's GraphicMasters list. Repaint paints at
 * once into a fresh bitmap sized from the Grapher's viewport and then swaps it in. Repaint(true),
 * given a control, hands a Graphics to the painter's RepaintAsync and keeps the bitmap in _Pending
 * until EndRepaint swaps it in. The selection events are stored in an EventHandlerList under
 * string keys. The On... methods raise them, and the OnIs... methods tell callers whether any
 * handler is attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>Runs a method on a control's thread.</summary>
    public delegate void ControlInvoker();

    /// <summary>
    /// A control that paints a map asynchronously: the painter calls it back (on its thread) when a paint has finished.
    /// </summary>
    public class ThreadNotifierControl : Control
    {
        public event EventHandler RepaintAsyncCompleted;

        public virtual void OnRepaintAsyncCompleted()
        {
            // Copying the delegate to a local before the null test means an unsubscribe between
            // the test and the call cannot leave a null to be invoked.
            EventHandler h = RepaintAsyncCompleted;
            if (h != null) h(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// One view of a data source: its Grapher (world to device transformation), selection, background colour and the
    /// bitmap it paints the map on; the selection and paint events of the view are raised here.
    /// </summary>
    public class GraphicMaster : IDisposable
    {
        private DataSource _DataSource;
        private Grapher _Grapher;
        private Selection _Selection;
        private MapPainter _Painter;
        private ThreadNotifierControl _Control;
        private Bitmap _Bitmap;
        /// <summary>
        /// All four selection events share this list, keyed by their names as strings. The add,
        /// remove and raise code for an event must spell the key the same way, or handlers are
        /// stored under one key and looked up under another.
        /// </summary>
        private EventHandlerList _handlers = new EventHandlerList();

        public GraphicMaster(DataSource dataSource) : this(dataSource, null)
        {
        }

        /// <summary>
        /// Selection and MapPainter receive this before DataSource is set, and the DataSource
        /// setter runs last, so the view only registers with its source once it is fully built. A
        /// null control leaves Repaint(true) painting synchronously.
        /// </summary>
        public GraphicMaster(DataSource dataSource, ThreadNotifierControl control)
        {
            _Control = control;
            _Grapher = new Grapher(96, 96);
            _Selection = new Selection(this);
            _Painter = new MapPainter(this, control);
            BackColor = Color.White;
            DataSource = dataSource;
        }

        /// <summary>The data source shown; the view registers itself in its GraphicMasters.</summary>
        public DataSource DataSource
        {
            get { return _DataSource; }
            set
            {
                // The view leaves the old source's list before switching, so it is never listed by
                // two sources. Setting null only unregisters, which is how Dispose detaches it.
                // The Contains test keeps a view that is already listed from being added twice.
                if (_DataSource != null) _DataSource.GraphicMasters.Remove(this);
                _DataSource = value;
                if (_DataSource != null && !_DataSource.GraphicMasters.Contains(this)) _DataSource.GraphicMasters.Add(this);
            }
        }

        public Grapher Grapher { get { return _Grapher; } }
        public Selection Selection { get { return _Selection; } }
        public MapPainter Painter { get { return _Painter; } }
        public Color BackColor { get; set; }

        /// <summary>The last painted map.</summary>
        public Bitmap Bitmap { get { return _Bitmap; } }

        /// <summary>Sets the device size (pixels) of the view.</summary>
        public void SetSize(Size size)
        {
            _Grapher.SetViewPort(size);
        }

        /// <summary>Shows the given world area.</summary>
        public void ZoomWindow(RectReal area)
        {
            // An invalid area is ignored and the current view is kept.
            if (area.IsInvalid()) return;
            RectReal current = _Grapher.VisualWindow;
            // The first window sets the scales; later ones zoom from the current view.
            if (current.Width == 0 || current.Height == 0) _Grapher.SetWindow(area);
            else _Grapher.SetViewTo(area);
        }

        /// <summary>Paints the whole view on a new bitmap of the viewport size.</summary>
        public void Repaint()
        {
            // The whole map is drawn on a new bitmap before it replaces _Bitmap, so the Bitmap
            // property never shows a half-drawn image.
            Bitmap bitmap = NewBitmap();
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(BackColor);
                _Painter.PaintShapes(_Grapher.VisualWindow, _DataSource, g, _Grapher, _Selection, PrintMode.All, null);
            }
            // The previous bitmap is disposed here, so a caller still holding the old Bitmap
            // reference must not use it afterwards.
            if (_Bitmap != null) _Bitmap.Dispose();
            _Bitmap = bitmap;
        }

        public void Repaint(bool useThread)
        {
            // Without a control (the one-argument constructor) there is no thread to report
            // completion, so the request falls back to the synchronous paint.
            if (!useThread || _Control == null)
            {
                Repaint();
                return;
            }
            Bitmap bitmap = NewBitmap();
            // Unlike Repaint, the Graphics is not disposed here. It is handed to RepaintAsync, and
            // the bitmap only becomes the view's when EndRepaint runs.
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(BackColor);
            _Pending = bitmap;
            _Painter.RepaintAsync(_Grapher, _Grapher.VisualWindow, g, null);
        }

        /// <summary>
        /// The bitmap of the asynchronous paint in progress; it is null when none is waiting for
        /// EndRepaint.
        /// </summary>
        private Bitmap _Pending;

        /// <summary>A bitmap of the viewport's size (the viewport runs top-down, so its height is negative).</summary>
        private Bitmap NewBitmap()
        {
            RectReal vp = _Grapher.ViewportArea;
            // Example: a viewport of 800.4 by -600 gives an 800 by 600 bitmap. Math.Round rounds
            // halves to even, so 800.5 also gives 800. A zero extent becomes 1, because a Bitmap
            // needs positive sizes.
            return new Bitmap(Math.Max(1, (int)Math.Round(Math.Abs(vp.Width))), Math.Max(1, (int)Math.Round(Math.Abs(vp.Height))));
        }

        /// <summary>Called when an asynchronous paint has finished: its bitmap becomes the view's.</summary>
        public void EndRepaint()
        {
            // With nothing pending this does nothing, so a second call for the same paint is
            // harmless.
            if (_Pending == null) return;
            if (_Bitmap != null) _Bitmap.Dispose();
            _Bitmap = _Pending;
            _Pending = null;
        }

        public void RepaintAsyncCancel()
        {
            // Only the painter is stopped. _Pending is left as it is, so a later EndRepaint still
            // swaps in whatever was drawn.
            _Painter.Stop();
        }

        /// <summary>Repaints the part of the view an area covers (the whole view is repainted).</summary>
        public void RepaintRect(RectReal area, bool runAsync)
        {
            // The area is not used; the whole view is repainted, on the painter's thread when
            // runAsync is true.
            Repaint(runAsync);
        }

        /// <summary>Draws one shape on the view's graphics.</summary>
        public void DrawShape(Graphics graphics, BaseShape shape, ShapeDrawMode drawMode)
        {
            // Draw takes the bitmap by ref, so it gets a local copy. Anything Draw assigns lands
            // in b, and _Bitmap is left unchanged.
            Bitmap b = _Bitmap;
            shape.Draw(_Grapher, ref b, graphics, _Grapher.VisualWindow, null, drawMode);
        }

        /// <summary>Draws the grid of the preferences when it is on.</summary>
        public void OnDrawGrid(Graphics graphics, RectReal visualWindow)
        {
            GridInfo grid = Globals.Preferences.GridInfo;
            MapGrid step = Globals.Preferences.MapGrid;
            // Nothing is drawn unless both preference objects exist, the grid is switched on and
            // both steps are positive.
            if (grid == null || !grid.ShowGrid || step == null) return;
            double dx = step.Step.X, dy = step.Step.Y;
            if (dx <= 0 || dy <= 0) return;
            // Grids whose lines would fall under 4 device units apart are skipped. Example: a step
            // of 10 world units at 0.3 units per world unit maps to 3, so no grid is drawn.
            if (_Grapher.RealToDistX(dx) < 4 || _Grapher.RealToDistY(dy) < 4) return;
            using (Pen pen = new Pen(grid.GridColor))
            {
                // Lines start at the first multiple of the step at or above Xmin. Example: Xmin
                // -25 with dx 10 gives Ceiling(-2.5) = -2, so lines fall at -20, -10, 0 and so on
                // up to Xmax.
                for (double x = Math.Ceiling(visualWindow.Xmin / dx) * dx; x <= visualWindow.Xmax; x += dx)
                {
                    Point p1 = _Grapher.RealToPoint(new PointReal(x, visualWindow.Ymin));
                    Point p2 = _Grapher.RealToPoint(new PointReal(x, visualWindow.Ymax));
                    graphics.DrawLine(pen, p1, p2);
                }
                // Horizontal lines use the same rule on Y, spanning the window from Xmin to Xmax.
                for (double y = Math.Ceiling(visualWindow.Ymin / dy) * dy; y <= visualWindow.Ymax; y += dy)
                {
                    Point p1 = _Grapher.RealToPoint(new PointReal(visualWindow.Xmin, y));
                    Point p2 = _Grapher.RealToPoint(new PointReal(visualWindow.Xmax, y));
                    graphics.DrawLine(pen, p1, p2);
                }
            }
        }

        #region selection events

        public event EventHandler SelectionChanged
        {
            add { _handlers.AddHandler("SelectionChanged", value); }
            remove { _handlers.RemoveHandler("SelectionChanged", value); }
        }

        public event EventHandler<ShapeSelectEventArgs> ShapeSelected
        {
            add { _handlers.AddHandler("ShapeSelected", value); }
            remove { _handlers.RemoveHandler("ShapeSelected", value); }
        }

        public event EventHandler<ShapeSelectEventArgs> ShapeUnselected
        {
            add { _handlers.AddHandler("ShapeUnselected", value); }
            remove { _handlers.RemoveHandler("ShapeUnselected", value); }
        }

        public event EventHandler<BeforeSelectEventArgs> BeforeSelect
        {
            add { _handlers.AddHandler("BeforeSelect", value); }
            remove { _handlers.RemoveHandler("BeforeSelect", value); }
        }

        /// <summary>
        /// These let a caller skip building event data when no handler is attached for that event.
        /// </summary>
        public bool OnIsSelectionChanged() { return _handlers["SelectionChanged"] != null; }
        public bool OnIsAfterSelect() { return _handlers["ShapeSelected"] != null; }
        public bool OnIsAfterUnSelect() { return _handlers["ShapeUnselected"] != null; }
        public bool OnIsBeforeSelect() { return _handlers["BeforeSelect"] != null; }

        public void OnSelectionChanged()
        {
            EventHandler h = _handlers["SelectionChanged"] as EventHandler;
            if (h != null) h(this, EventArgs.Empty);
        }

        /// <summary>
        /// Alias of OnBeforeSelect under a second name.
        /// </summary>
        public void OnShapeSelecting(Layer layer, int oid, ref bool canSelect)
        {
            OnBeforeSelect(layer, oid, ref canSelect);
        }

        public void OnBeforeSelect(Layer layer, int oid, ref bool canSelect)
        {
            EventHandler<BeforeSelectEventArgs> h = _handlers["BeforeSelect"] as EventHandler<BeforeSelectEventArgs>;
            // With no handler, canSelect keeps the value the caller passed in.
            if (h == null) return;
            BeforeSelectEventArgs e = new BeforeSelectEventArgs(layer, oid);
            e.CanSelect = canSelect;
            h(this, e);
            // A handler can veto or allow the selection by setting CanSelect, and the result is
            // written back through the ref parameter.
            canSelect = e.CanSelect;
        }

        public void OnShapeSelected(Layer layer, int oid)
        {
            // Alias of OnAfterSelect.
            OnAfterSelect(layer, oid);
        }

        public void OnAfterSelect(Layer layer, int oid)
        {
            EventHandler<ShapeSelectEventArgs> h = _handlers["ShapeSelected"] as EventHandler<ShapeSelectEventArgs>;
            if (h != null) h(this, new ShapeSelectEventArgs(layer, oid));
        }

        public void OnShapeUnselected(Layer layer, int oid)
        {
            // Alias of OnAfterUnSelect.
            OnAfterUnSelect(layer, oid);
        }

        public void OnAfterUnSelect(Layer layer, int oid)
        {
            EventHandler<ShapeSelectEventArgs> h = _handlers["ShapeUnselected"] as EventHandler<ShapeSelectEventArgs>;
            if (h != null) h(this, new ShapeSelectEventArgs(layer, oid));
        }

        #endregion

        public void Dispose()
        {
            // Detaching first removes the view from its source's GraphicMasters; the bitmap is
            // then disposed and cleared.
            DataSource = null;
            if (_Bitmap != null) _Bitmap.Dispose();
            _Bitmap = null;
        }
    }
}
