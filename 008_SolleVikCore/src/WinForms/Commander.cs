using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SolleVik.Core;
using SolleVik.WinForms.OverlayControls;

namespace SolleVik.WinForms
{
    /// <summary>
    /// Snapping settings of the editing actions.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AccuSnap
    {
        public OsnapSetting OsnapSetting { get; set; }
        public bool HiliteSnapped { get; set; }
        public string SnapLayerName { get; set; }
    }

    /// <summary>
    /// Drives the map controls: hands their mouse events to the running action (one at a time;
    /// starting another suspends or stops it; MapDefaultAction while none runs), draws and feeds
    /// the overlay controls, and tracks the shape under the mouse (ShapeEnter/ShapeLeave).
    /// </summary>
    public class Commander : Component
    {
        private readonly MapControls _MapControls = new MapControls();
        private readonly List<OverlayControl> _OverlayControls = new List<OverlayControl>();
        private readonly List<MapAction> _Actions = new List<MapAction>();
        private readonly Stack<MapAction> _Suspended = new Stack<MapAction>();
        private readonly HashSet<MapControl> _Hooked = new HashSet<MapControl>();
        private MapAction _Current;
        private readonly MapAction _Default;
        private MapControl _Focused;
        private Layer _TrackedLayer;
        private int _TrackedOid = -1;

        public Commander()
        {
            _MapControls.Added = Hook;
            _Default = new Actions.MapDefaultAction { Commander = this };
        }

        public Commander(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public AccuSnap AccuSnap { get; } = new AccuSnap();
        public Point GuideSnapAperture { get; set; }
        public bool PartialSelect { get; set; }
        public bool TrackShapeEnter { get; set; }
        public bool TrackShapeLeave { get; set; }
        public string TrackShapeLayerName { get; set; }
        public bool UseFullViewCursor { get; set; }
        public bool UseOrto { get; set; }
        public bool UseRepaintThread { get; set; }

        /// <summary>The control whose keys drive the actions (Escape stops the running one).</summary>
        public Control EventsSource { get; set; }

        public event ShapeEnterEventHandler ShapeEnter;
        public event ShapeEventHandler ShapeLeave;

        /// <summary>The map controls; each one added is hooked as it is added.</summary>
        public MapControls MapControls { get { return _MapControls; } }

        public List<OverlayControl> OverlayControls { get { return _OverlayControls; } }

        /// <summary>The map control last used (the first one until then).</summary>
        public MapControl FocusedMapControl
        {
            get { return _Focused ?? (_MapControls.Count > 0 ? _MapControls[0].MapControl : null); }
        }

        public MapAction CurrentAction { get { return _Current; } }

        private void Hook(MapControl mc)
        {
            if (!_Hooked.Add(mc)) return;
            mc.Paint += (s, e) => { foreach (OverlayControl oc in _OverlayControls) if (oc.MapControl == mc && oc.Visible) oc.Paint(e.Graphics); };
            mc.MouseDown += (s, e) => OnMouse(mc, e, 0);
            mc.MouseMove += (s, e) => OnMouse(mc, e, 1);
            mc.MouseUp += (s, e) => OnMouse(mc, e, 2);
            mc.Enter += (s, e) => _Focused = mc;
        }

        private void OnMouse(MapControl mc, MouseEventArgs e, int kind)
        {
            _Focused = mc;
            if (kind == 0)
                foreach (OverlayControl oc in _OverlayControls)
                    if (oc.MapControl == mc && oc.Visible && oc.Bounds.Contains(e.Location) && oc.Click(e.Location)) return;
            MouseEventArgs2D e2 = mc.ToMap(e);
            if (kind == 1)
            {
                foreach (OverlayControl oc in _OverlayControls) if (oc.MapControl == mc) oc.MouseMove(e2);
                TrackShape(mc, e);
            }
            // With no action running, the mouse selects and moves shapes.
            MapAction action = _Current ?? _Default;
            if (kind == 0) action.OnMouseDown(e2);
            else if (kind == 1) action.OnMouseMove(e2);
            else action.OnMouseUp(e2);
        }

        /// <summary>Raises ShapeEnter/ShapeLeave as the mouse moves onto or off a shape of the tracked layer.</summary>
        private void TrackShape(MapControl mc, MouseEventArgs e)
        {
            if (!TrackShapeEnter && !TrackShapeLeave) return;
            Layer layer;
            int oid, numPoint;
            bool found = string.IsNullOrEmpty(TrackShapeLayerName)
                ? MapUtils.FindShape(mc.GraphicMaster, e.X, e.Y, out layer, out oid, out numPoint)
                : Misc.FindShape(mc.Gis, mc.TileMap, mc.Grapher, mc.CurrentViewArea, e.X, e.Y, Globals.Preferences.ApertureWidth,
                    TrackShapeLayerName, out layer, out oid, out numPoint, null, FindOptions.IncludeNonSelectables, null, null);
            if (found && layer == _TrackedLayer && oid == _TrackedOid) return;
            if (_TrackedLayer != null && TrackShapeLeave && ShapeLeave != null)
                ShapeLeave(this, new ShapeEventArgs(_TrackedLayer, _TrackedOid));
            _TrackedLayer = found ? layer : null;
            _TrackedOid = found ? oid : -1;
            if (found && TrackShapeEnter && ShapeEnter != null)
                ShapeEnter(this, new ShapeEnterEventArgs(layer, oid, mc.Grapher.PointToReal(e.Location)));
        }

        /// <summary>Makes an action known by its ActionID (done when its Commander is set).</summary>
        internal void Register(MapAction action)
        {
            if (!_Actions.Contains(action)) _Actions.Add(action);
        }

        /// <summary>Runs the known action with that id, with the keyboard input given; false when there is none.</summary>
        public bool RunAction(string actionId, string input = null)
        {
            MapAction action = _Actions.Find(a => string.Compare(a.ActionID, actionId, true) == 0);
            if (action == null) return false;
            if (!string.IsNullOrEmpty(input)) action.DefaultKeyboardInput = input;
            action.Run();
            return true;
        }

        /// <summary>Makes the action the running one; the one running before is suspended when it can be, else stopped.</summary>
        internal void Start(MapAction action)
        {
            if (_Current == action) return;
            if (_Current != null)
            {
                if (_Current.CanBeSuspended) _Suspended.Push(_Current);
                else _Current.Stop();
            }
            _Current = action;
            SetCursor(action.Cursor);
        }

        /// <summary>Ends the action; a suspended one resumes.</summary>
        internal void End(MapAction action)
        {
            if (_Current != action) return;
            _Current = _Suspended.Count > 0 ? _Suspended.Pop() : null;
            SetCursor(_Current != null ? _Current.Cursor : Cursors.Default);
        }

        /// <summary>Stops the running action; a suspended one resumes.</summary>
        public void Pop()
        {
            if (_Current != null) _Current.Stop();
        }

        /// <summary>Stops the running action and the suspended ones.</summary>
        public void Clear()
        {
            while (_Suspended.Count > 0) _Suspended.Pop().Stop();
            if (_Current != null) _Current.Stop();
            _Current = null;
            SetCursor(Cursors.Default);
        }

        private void SetCursor(Cursor cursor)
        {
            foreach (MapControlItem item in _MapControls) item.MapControl.Cursor = cursor ?? Cursors.Default;
        }

        /// <summary>Listens to (or stops listening to) the keys of a control: Escape stops the running action.</summary>
        public void SetUpMouseAndKeyboardEvents(Control control, bool attach)
        {
            if (control == null) return;
            if (attach) control.KeyDown += OnKeyDown;
            else control.KeyDown -= OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape && _Current != null) _Current.Stop();
        }
    }

    /// <summary>
    /// An interactive tool on the map: while it runs (Run..Stop) it gets the mouse events of the
    /// commander's map controls, in map coordinates.
    /// </summary>
    public class MapAction : Component
    {
        private Commander _Commander;

        public MapAction() { }

        public MapAction(IContainer container)
        {
            if (container != null) container.Add(this);
        }

        public string ActionID { get; set; }
        public bool CanBeSuspended { get; set; }
        public string Caption { get; set; }
        public MapAction ChainedTo { get; set; }
        public Cursor Cursor { get; set; }
        public string DefaultKeyboardInput { get; set; }
        public object InfoForPrevious { get; set; }
        public MouseDrawElements MouseDrawElements { get; set; }

        public Commander Commander
        {
            get { return _Commander; }
            set
            {
                _Commander = value;
                if (value != null) value.Register(this);
            }
        }

        public bool IsRunning { get; private set; }

        public event MouseEventHandler2D MouseDown;
        public event MouseEventHandler2D MouseMove;
        public event MouseEventHandler2D MouseUp;
        public event EventHandler Finalized;

        public virtual void Run()
        {
            if (_Commander == null || IsRunning) return;
            IsRunning = true;
            _Commander.Start(this);
        }

        /// <summary>Ends the action, raises Finalized, then runs the action it is chained to.</summary>
        public virtual void Stop()
        {
            if (!IsRunning) return;
            IsRunning = false;
            if (_Commander != null) _Commander.End(this);
            if (Finalized != null) Finalized(this, EventArgs.Empty);
            if (ChainedTo != null) ChainedTo.Run();
        }

        protected internal virtual void OnMouseDown(MouseEventArgs2D e)
        {
            if (MouseDown != null) MouseDown(this, e);
        }

        protected internal virtual void OnMouseMove(MouseEventArgs2D e)
        {
            if (MouseMove != null) MouseMove(this, e);
        }

        protected internal virtual void OnMouseUp(MouseEventArgs2D e)
        {
            if (MouseUp != null) MouseUp(this, e);
        }
    }
}
