/*
 * Routes the mouse, keyboard, focus and paint events of a DrawTrackControl to whichever
 * DrawTrackAction is on top of a stack, and falls back to a default action when the stack is
 * empty. Push and RunAction start actions, Pop retires finished ones and brings in any chained
 * successor, and KillAction finalizes each one that leaves. Hosts do their part through events
 * kept in the component's event list: executing unknown commands, vetoing commands, reading and
 * writing the command-line caption and text, and showing status messages. The class also snaps
 * points to guides or grid, feeds synthetic clicks to the current action, and selects tracks
 * inside a frame. TrackControl must be assigned before any input is routed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using VideoTimeline.CommanderCore;
using VideoTimeline.Engine;
using VideoTimeline.TrackItems;
using MouseDrawElements = VideoTimeline.CommanderCore.MouseDrawElements;

namespace VideoTimeline.MediaDraw.DrawTracks
{
    public delegate void DrawAfterCommandEventHandler(object sender, DrawAfterCommandEventArgs e);
    /// <summary>
    /// Carries the action that is being killed and its ID. KillAction raises AfterCommand with
    /// these before the action is finalized and possibly disposed, so handlers still see a live
    /// action.
    /// </summary>
    public class DrawAfterCommandEventArgs : EventArgs
    {
        public DrawTrackAction Action;
        public string ActionID;

        public DrawAfterCommandEventArgs(DrawTrackAction action, string actionID)
        {
            Action = action;
            ActionID = actionID;
        }
    } 

    /// <summary>
    /// Holds the action stack (ActionList, whose last element is the current action) and the shared
    /// pointer and selection state that each input handler reads and updates.
    /// </summary>
    public class DrawTrackCommander : Component
    {
        
        /// <summary>
        /// The _IsDisposed flag is set only after base disposal has finished.
        /// TrackControl_LostFocus reads it so that focus loss during teardown does not reach an
        /// action.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
            _IsDisposed = true;
        }

        #region Private attributes

        private bool _IsDisposed;
        /// <summary>
        /// Acts as a stack whose last element is the current action. Push appends to it, Pop
        /// removes the top, and Clear empties it from the top down.
        /// </summary>
        private List<DrawTrackAction> _ActionList;
        /// <summary>
        /// Fallback action that is current whenever ActionList is empty. The DefaultAction setter
        /// replaces null with a new default action, so this field never ends up null through the
        /// property.
        /// </summary>
        private DrawTrackAction _DefaultAction;
        private bool _PartialSelect;
        private DrawTrackControl _TrackControl;
        private string _FollowTrackName;
        private bool _FollowTrackItemEnter;
        private bool _FollowTrackItemLeave;
        private bool _UseFullViewCursor;
        /// <summary>
        /// Re-entrancy guard. While Clear is killing actions, a nested Clear or Pop, for example
        /// one triggered from an action's finalization, returns at once.
        /// </summary>
        private bool _Clearing;
        private bool _UseOrto;
        private PointReal _CurrentPoint;
        /// <summary>
        /// True only between a single-click MouseDown and the next MouseUp or KillAction. While it
        /// is true, item enter/leave tracking in MouseMove is suspended.
        /// </summary>
        private bool _IsMouseDown;
        private string _LastActionID;
        private string _LastCommand;
        /// <summary>
        /// Holds the ID of the action being killed, and only for the duration of KillAction, so
        /// that AfterCommand handlers can query it. It is empty at all other times.
        /// </summary>
        private string _DeletingActionID;
        private bool _DefaultCanTransform = true;
        /// <summary>
        /// The track item that was last under the pointer. A null Track means no item is tracked,
        /// and the next hit on any item then raises TrackItemEnter.
        /// </summary>
        private DrawTrackOidPair _TrackedShape;
        /// <summary>
        /// Last left-click position in real coordinates. It stays null until the first left click
        /// after Init.
        /// </summary>
        private PointReal? _LastClicked;

        #endregion

        #region Events

        /// <summary>
        /// Static keys into the component's Events list. Each event gets handler storage only once
        /// someone subscribes to it.
        /// </summary>
        private static readonly object TrackItemEnterEventKey = new object();
        private static readonly object TrackItemLeaveEventKey = new object();
        private static readonly object ExecCommandEventKey = new object();
        private static readonly object ActionChangeEventKey = new object();
        private static readonly object SetStatusMessageEventKey = new object();
        private static readonly object BeforeCommandEventKey = new object();
        private static readonly object AfterCommandEventKey = new object();
        private static readonly object GetCaptionEventKey = new object();
        private static readonly object SetCaptionEventKey = new object();
        private static readonly object GetTextEventKey = new object();
        private static readonly object SetTextEventKey = new object();

        [Description("This event is fired when the mouse pointer enters a given shape.")]
        public event DrawTrackItemEnterEventHandler TrackItemEnter
        {
            add { Events.AddHandler(TrackItemEnterEventKey, value); }
            remove { Events.RemoveHandler(TrackItemEnterEventKey, value); }
        }
        private void OnTrackItemEnter(DrawTrack track, PointReal point)
        {
            DrawTrackItemEnterEventHandler handler = Events[TrackItemEnterEventKey] as DrawTrackItemEnterEventHandler;
            if (handler != null)
            {
                handler(this, new DrawTrackItemEnterEventArgs(track, point));
            }
        }

        [Description("This event is fired the mouse pointer enters a given shape.")]
        public event DrawTrackItemEventHandler TrackItemLeave
        {
            add { Events.AddHandler(TrackItemLeaveEventKey, value); }
            remove { Events.RemoveHandler(TrackItemLeaveEventKey, value); }
        }
        /// <summary>
        /// The raised args carry only the track. The oid parameter is not passed to subscribers.
        /// </summary>
        private void OnTrackItemLeave(DrawTrack track, int oid)
        {
            DrawTrackItemEventHandler handler = Events[TrackItemLeaveEventKey] as DrawTrackItemEventHandler;
            if (handler != null)
            {
                handler(this, new DrawTrackItemEventArgs(track));
            }
        }

        [Description("This event is fired when a command needs to be executed.")]
        public event ExecCommandEventHandler ExecCommand
        {
            add { Events.AddHandler(ExecCommandEventKey, value); }
            remove { Events.RemoveHandler(ExecCommandEventKey, value); }
        }
        /// <summary>
        /// Processed is left unchanged when there is no subscriber. RunAction sets it to false
        /// before calling here, so with no ExecCommand handler the command counts as unprocessed.
        /// </summary>
        private void OnExecCommand(string Command, string ActionID, ref bool Processed)
        {
            ExecCommandEventHandler handler = Events[ExecCommandEventKey] as ExecCommandEventHandler;
            if (handler != null)
            {
                ExecCommandEventArgs args = new ExecCommandEventArgs(Command, ActionID);
                handler(this, args);
                // The handler marks the command as executed by setting Handled on the args.
                Processed = args.Handled;
            }
        }

        [Description("This event fires when the current action has changed.")]
        public event EventHandler ActionChange
        {
            add { Events.AddHandler(ActionChangeEventKey, value); }
            remove { Events.RemoveHandler(ActionChangeEventKey, value); }
        }
        public void OnActionChange()
        {
            EventHandler handler = Events[ActionChangeEventKey] as EventHandler;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        [Description("This event is fired when a status message string is send by the current action.")]
        public event StatusMessageEventHandler SetStatusMessage
        {
            add { Events.AddHandler(SetStatusMessageEventKey, value); }
            remove { Events.RemoveHandler(SetStatusMessageEventKey, value); }
        }
        public void OnSetStatusMessage(string message)
        {
            StatusMessageEventHandler handler = Events[SetStatusMessageEventKey] as StatusMessageEventHandler;
            if (handler != null) handler(this, new StatusMessageEventArgs(message));
        }

        [Description("This event is fired before a command start executing.")]
        public event BeforeCommandEventHandler BeforeCommand
        {
            add { Events.AddHandler(BeforeCommandEventKey, value); }
            remove { Events.RemoveHandler(BeforeCommandEventKey, value); }
        }
        /// <summary>
        /// With no handler, errorMessage and accept keep their incoming values. RunAction calls
        /// this only after OnIsBeforeCommand confirms a subscriber exists.
        /// </summary>
        public void OnBeforeCommand(string command, string actionID, ref string errorMessage, ref bool accept)
        {
            var handler = Events[BeforeCommandEventKey] as BeforeCommandEventHandler;
            if (handler != null)
            {
                var e = new BeforeCommandEventArgs(command, actionID, errorMessage);
                handler(this, e);
                errorMessage = e.ErrorMessage;
                accept = e.Accept;
            }
        }
        /// <summary>
        /// Lets RunAction skip the veto step entirely when nobody listens to BeforeCommand.
        /// </summary>
        public bool OnIsBeforeCommand()
        {
            return (Events[BeforeCommandEventKey] as BeforeCommandEventHandler) != null;
        }

        [Description("This event is fired immediately before the command has finished executing.")]
        public event DrawAfterCommandEventHandler AfterCommand
        {
            add { Events.AddHandler(AfterCommandEventKey, value); }
            remove { Events.RemoveHandler(AfterCommandEventKey, value); }
        }
        /// <summary>
        /// Called from KillAction for every action that leaves the stack, including actions
        /// rejected by Push before they ever ran.
        /// </summary>
        public void OnAfterCommand(DrawTrackAction action, string actionID)
        {
            var handler = Events[AfterCommandEventKey] as DrawAfterCommandEventHandler;
            if (handler != null) handler(this, new DrawAfterCommandEventArgs(action, actionID));
        }
        [Description("This event is fired when the caption of the command line is needed.")]
        public event TextEventHandler GetCaption
        {
            add { Events.AddHandler(GetCaptionEventKey, value); }
            remove { Events.RemoveHandler(GetCaptionEventKey, value); }
        }
        /// <summary>
        /// The caption passes through the handler and comes back possibly replaced. Without a
        /// handler it comes back unchanged, so the Caption getter returns an empty string.
        /// </summary>
        public void OnGetCaption(ref string caption)
        {
            var handler = Events[GetCaptionEventKey] as TextEventHandler;
            if (handler != null)
            {
                var e = new TextEventArgs(caption);
                handler(this, e);
                caption = e.Text;
            }
        }

        [Description("This event is fired when the caption of the command line needs to be updated.")]
        public event TextEventHandler SetCaption
        {
            add { Events.AddHandler(SetCaptionEventKey, value); }
            remove { Events.RemoveHandler(SetCaptionEventKey, value); }
        }
        public void OnSetCaption(string caption)
        {
            var handler = Events[SetCaptionEventKey] as TextEventHandler;
            if (handler != null) handler(this, new TextEventArgs(caption));
        }

        [Description("This event is fired when the text of the command line is needed.")]
        public event TextEventHandler GetText
        {
            add { Events.AddHandler(GetTextEventKey, value); }
            remove { Events.RemoveHandler(GetTextEventKey, value); }
        }
        /// <summary>
        /// Same round trip as OnGetCaption. With no GetText handler UserInput reads as empty, so
        /// mouse-down and key-press routing to the action is never blocked.
        /// </summary>
        public void OnGetText(ref string text)
        {
            var handler = Events[GetTextEventKey] as TextEventHandler;
            if (handler != null)
            {
                var e = new TextEventArgs(text);
                handler(this, e);
                text = e.Text;
            }
        }

        [Description("This event is fired when the text of the command line needs to be updated.")]
        public event TextEventHandler SetText
        {
            add { Events.AddHandler(SetTextEventKey, value); }
            remove { Events.RemoveHandler(SetTextEventKey, value); }
        }
        public void OnSetText(string text)
        {
            var handler = Events[SetTextEventKey] as TextEventHandler;
            if (handler != null) handler(this, new TextEventArgs(text));
        }

        #endregion

        #region ComponentContainer

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The container created here is disposed by Dispose(bool) when disposing is true.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        public DrawTrackCommander()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Registering with the container lets the container dispose this commander together with
        /// its other components.
        /// </summary>
        public DrawTrackCommander(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Both constructors end here. The default action gets this commander, so it can call back
        /// into it before any TrackControl is assigned.
        /// </summary>
        private void Init()
        {
            _ActionList = new List<DrawTrackAction>();
            _DefaultAction = new DrawTrackDefaultAction();
            _DefaultAction.Commander = this;
            LastClicked = null;
            UseFullViewCursor = true;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDisposed { get { return _IsDisposed; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<DrawTrackAction> ActionList
        {
            get { return _ActionList; }
            set { _ActionList = value; }
        }

        /// <summary>
        /// Actions on the stack shadow this value, so it is current only while ActionList is empty.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DrawTrackAction DefaultAction
        {
            get { return _DefaultAction; }
            set
            {
                // Null is replaced by a fresh default action, which keeps CurrentAction non-null
                // when the stack is empty.
                _DefaultAction = (value == null) ? new DrawTrackDefaultAction() : value;
                _DefaultAction.Commander = this;
            }
        }

        public bool PartialSelect
        {
            get { return _PartialSelect; }
            set { _PartialSelect = value; }
        }

        [DefaultValue(true), Description("True if the default action can transform shapes.")]
        public bool DefaultCanTransform
        {
            get { return _DefaultCanTransform; }
            set { _DefaultCanTransform = value; }
        }

        /// <summary>
        /// Assigning the same control again is a no-op, which prevents handlers from being attached
        /// twice. Assigning null detaches everything.
        /// </summary>
        public DrawTrackControl TrackControl
        {
            get { return _TrackControl; }
            set
            {
                if (_TrackControl == value) return;
                // The Disposed hook is moved even in design mode, so the action stack is cleared
                // whenever the attached control goes away.
                if (_TrackControl != null)
                    _TrackControl.Disposed -= TrackControlDisposed;
                if (value != null)
                    value.Disposed += TrackControlDisposed;

                // Input and paint handlers are attached only at run time, so the designer never
                // drives actions.
                if (!IsInDesignMode() && (_TrackControl != null))
                {
                    _TrackControl.MouseDown -= TrackControl_MouseDown;
                    _TrackControl.MouseMove -= TrackControl_MouseMove;
                    _TrackControl.MouseUp -= TrackControl_MouseUp;
                    _TrackControl.DoubleClick -= TrackControl_DoubleClick;
                    _TrackControl.KeyPress -= TrackControl_KeyPress;
                    _TrackControl.KeyDown -= TrackControl_KeyDown;
                    _TrackControl.KeyUp -= TrackControl_KeyUp;
                    _TrackControl.Paint -= TrackControl_Paint;
                    _TrackControl.AfterPaint -= TrackControl_AfterPaint;
                    _TrackControl.GotFocus -= TrackControl_GotFocus;
                    _TrackControl.LostFocus -= TrackControl_LostFocus;
                }
                if (!IsInDesignMode() && (value != null))
                {
                    value.MouseDown += TrackControl_MouseDown;
                    value.MouseMove += TrackControl_MouseMove;
                    value.MouseUp += TrackControl_MouseUp;
                    value.DoubleClick += TrackControl_DoubleClick;
                    value.KeyPress += TrackControl_KeyPress;
                    value.KeyDown += TrackControl_KeyDown;
                    value.KeyUp += TrackControl_KeyUp;
                    value.Paint += TrackControl_Paint;
                    value.AfterPaint += TrackControl_AfterPaint;
                    value.GotFocus += TrackControl_GotFocus;
                    value.LostFocus += TrackControl_LostFocus;
                }

                _TrackControl = value;
            }
        }

        public string FollowTrackName
        {
            get { return _FollowTrackName; }
            set { _FollowTrackName = value; }
        }

        public bool FollowTrackItemEnter
        {
            get { return _FollowTrackItemEnter; }
            set { _FollowTrackItemEnter = value; }
        }

        public bool FollowTrackItemLeave
        {
            get { return _FollowTrackItemLeave; }
            set { _FollowTrackItemLeave = value; }
        }

        [Description("Get or sets if the full screen cursor is used.")]
        public bool UseFullViewCursor
        {
            get { return _UseFullViewCursor; }
            set { _UseFullViewCursor = value; }
        }

        [Browsable(false)]
        public bool UseOrto
        {
            get { return _UseOrto; }
            set { _UseOrto = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PointReal CurrentPoint
        {
            get { return _CurrentPoint; }
            set { _CurrentPoint = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsMouseDown
        {
            get { return _IsMouseDown; }
            set { _IsMouseDown = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastActionID
        {
            get { return _LastActionID; }
            set { _LastActionID = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LastCommand
        {
            get { return _LastCommand; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DeletingActionID
        {
            get { return _DeletingActionID; }
            set { _DeletingActionID = value; }
        }

        /// <summary>
        /// Nothing is stored here. Reads and writes go through the GetCaption and SetCaption
        /// events, so the host's command line owns the text.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Caption
        {
            get
            {
                string caption = string.Empty;
                OnGetCaption(ref caption);
                return caption;
            }
            set { OnSetCaption(value); }
        }

        /// <summary>
        /// Also owned by the host through GetText and SetText. When this reads as non-empty,
        /// MouseDown and KeyPress do not reach the current action, because the typed text takes
        /// priority.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string UserInput
        {
            get
            {
                string text = string.Empty;
                OnGetText(ref text);
                return text;
            }
            set { OnSetText(value); }
        }

        #region Commander specific events

        /// <summary>
        /// Error text is forwarded through StatusMessage, which raises SetStatusMessage.
        /// </summary>
        private void ParserErrorMsg(string errorMessage)
        {
            StatusMessage = errorMessage;
        }

        /// <summary>
        /// CurrentPoint is updated before the UserInput check, so even a blocked click moves the
        /// tracked position.
        /// </summary>
        internal void TrackControl_MouseDown(object sender, MouseEventArgs e)
        {
            CurrentPoint = _TrackControl.Grapher.PointToReal(new Point(e.X, e.Y));
            if (!string.IsNullOrEmpty(UserInput)) return;

            // A double-click press (Clicks == 2) leaves _IsMouseDown false, so hover tracking
            // keeps running during double clicks.
            _IsMouseDown = (e.Clicks == 1);
            CurrentAction.OnMouseDown(sender, e.Button, e.Clicks, new Point(e.X, e.Y), e.Delta);
            CurrentAction.DrawFullViewCursor();
            // An action can finish on the press itself. Pop then makes the next action on the
            // stack, or the default, current.
            if (CurrentAction.Finished) Pop();
            if ((e.Button & MouseButtons.Left) != 0)
            {
                LastClicked = CurrentPoint;
                // This runs after any Pop, so the click point is given to the action that is now
                // current, not necessarily to the one that handled the press.
                CurrentAction.LastClicked = LastClicked.Value;
            }
        }

        /// <summary>
        /// Forgets the tracked item without raising TrackItemLeave, so the next hit on any item
        /// raises TrackItemEnter again.
        /// </summary>
        public void ClearTrackedShape()
        {
            _TrackedShape.Track = null;
        }

        internal void TrackControl_MouseMove(object sender, MouseEventArgs e)
        {

            // The full-view cursor is drawn at the new pointer position before any other work, and
            // drawn again after the action has handled the move.
            CurrentAction.FullViewCursorPos = _TrackControl.Grapher.PointToReal(new PointF(e.X, e.Y));
            CurrentAction.DrawFullViewCursor();

            // Hovering takes keyboard focus, so the key handlers below receive keys without the
            // user clicking first.
            if (!_TrackControl.Focused) _TrackControl.Focus();
            CurrentPoint = _TrackControl.Grapher.PointToReal(new Point(e.X, e.Y));
            // Hit-test tolerance for FindTrackItem, taken from the global preferences.
            int Distance = TimelineGlobals.Preferences.ApertureWidth;
            
            // Enter and leave are tracked only while no button is held and no action is running.
            // In every other state, a tracked item gets its Leave and is forgotten.
            if (!_IsMouseDown && (CurrentAction == DefaultAction))
            {
                // Both tracking flags are off or there are no tracks to test: a pending Leave is
                // still delivered in the else branch below.
                if ((_FollowTrackItemEnter || _FollowTrackItemLeave) && (_TrackControl.Source != null) && (_TrackControl.Source.Count > 0))
                {
                    DrawTrack Track;
                    int Oid;
                    int Index;
                    // Finds the item under the pointer within the aperture, restricted to
                    // FollowTrackName. Track and Oid identify the item that was hit.
                    bool WasFound = _TrackControl.FindTrackItem(CurrentPoint.X, CurrentPoint.Y, Distance, FollowTrackName, out Track, out Oid, out Index, null, FindOptions.None);
                    if (WasFound)
                    {
                        // Example: moving from oid 3 to oid 5 on the same track raises Leave for
                        // 3, then Enter for 5. Moving within oid 3 raises nothing, because both
                        // the track and the oid match.
                        if (_FollowTrackItemLeave && (_TrackedShape.Track != null)  && 
                            ((_TrackedShape.Track != Track) || (_TrackedShape.Oid != Oid)))
                        {
                            OnTrackItemLeave(_TrackedShape.Track, _TrackedShape.Oid);
                        }
                           
                        // _TrackedShape records the item under the pointer whether or not Enter
                        // tracking is on, so the Leave check always compares against it.
                        if (_FollowTrackItemEnter && ((_TrackedShape.Track != Track) || (_TrackedShape.Oid != Oid)))
                        {
                            OnTrackItemEnter(Track, CurrentPoint);
                        }
                        _TrackedShape = new DrawTrackOidPair(Track, Oid);
                    }
                    else
                    {
                        // The pointer is over no item, so the previously tracked one gets its
                        // Leave and tracking resets.
                        if (_FollowTrackItemLeave && (_TrackedShape.Track != null))
                        {
                            OnTrackItemLeave(_TrackedShape.Track, _TrackedShape.Oid);
                        }
                        _TrackedShape.Track = null;
                    }
                } 
                else
                {
                    if (_FollowTrackItemLeave && (_TrackedShape.Track != null))
                    {
                        OnTrackItemLeave(_TrackedShape.Track, _TrackedShape.Oid);
                        _TrackedShape.Track = null;
                    }
                }
            }
            else
            {
                // A button is held or an action is running, so any hover state is closed out
                // before the action processes the move.
                if (_FollowTrackItemLeave && (_TrackedShape.Track != null))
                {
                    OnTrackItemLeave(_TrackedShape.Track, _TrackedShape.Oid);
                    _TrackedShape.Track = null;
                }
            }

            // The action handles the move only after enter/leave events have fired, so it sees the
            // state those handlers may have changed.
            CurrentAction.OnMouseMove(sender, e.Button, e.Clicks, new Point(e.X, e.Y), e.Delta);

            // If the move finished the action, the successor takes over. Otherwise the cursor is
            // redrawn at the snapped-free real position.
            if (CurrentAction.Finished) Pop();
            else
            {
                CurrentAction.FullViewCursorPos = CurrentPoint;
                CurrentAction.DrawFullViewCursor();
            }
            
            // Repaints only when the control holds rubber-band shapes, which the action may have
            // just changed.
            _TrackControl.RefreshIfRubberList();
        }

        /// <summary>
        /// Mouse handlers are not wrapped in try/catch, unlike the key, focus and paint handlers
        /// below.
        /// </summary>
        internal void TrackControl_MouseUp(object sender, MouseEventArgs e)
        {
            CurrentPoint = _TrackControl.Grapher.PointToReal(new Point(e.X, e.Y));

            // Cleared before the action runs, so hover tracking can resume on the next move even
            // if the action throws.
            _IsMouseDown = false;
            CurrentAction.OnMouseUp(sender, e.Button, e.Clicks, new Point(e.X, e.Y), e.Delta);
            
            if (CurrentAction.Finished) Pop();
            // Always invalidates, because the action may have changed the drawing on release.
            _TrackControl.Invalidate();
        }

        /// <summary>
        /// Escape does not return here. After the host text is cleared, the check below decides
        /// whether the action also receives the key.
        /// </summary>
        internal void TrackControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Escape with typed text clears it. The refresh runs only while the default action is
            // current, that is, when IsBusy is false.
            if (e.KeyChar == Convert.ToChar(Keys.Escape))
            {
                if ((UserInput != null) && (UserInput.Length > 0))
                    UserInput = string.Empty;
                if (!IsBusy())
                    _TrackControl.Refresh();
            }

            // Keys reach the action only when the command line is empty, so typed text is not also
            // treated as an action shortcut.
            try
            {
                if ((UserInput == null) || (UserInput.Length == 0))
                {
                    CurrentAction.OnKeyPress(sender, e.KeyChar);
                    if (CurrentAction.Finished) Pop();
                }
            }
            catch (Exception E)
            {
                // Any failure in an action tears down the whole stack before it is reported. The
                // key, focus, paint and double-click handlers all follow this pattern.
                Clear();
                TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }

        /// <summary>
        /// KeyDown is sent to the action regardless of UserInput, unlike KeyPress.
        /// </summary>
        internal void TrackControl_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                CurrentAction.OnKeyDown(sender, e.KeyData);
                if (CurrentAction.Finished) Pop();
            }
            catch (Exception E)
            {
                Clear();
               TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }
        
        internal void TrackControl_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                CurrentAction.OnKeyUp(sender, e.KeyData);
                if (CurrentAction.Finished) Pop();
            }
            catch (Exception E)
            {
                Clear();
                TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }

        /// <summary>
        /// Focus can be lost while the component is being disposed, and this flag keeps that from
        /// reaching an action.
        /// </summary>
        internal void TrackControl_LostFocus(object sender, EventArgs e)
        {
            if (_IsDisposed) return;
            try
            {
                CurrentAction.OnLostFocus(sender);
                if (CurrentAction.Finished) Pop();
                _TrackControl.InvalidateIfRubberList();
            }
            catch (Exception E)
            {
                Clear();
                TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }

        internal void TrackControl_GotFocus(object sender, EventArgs e)
        {
            try
            {
                CurrentAction.OnGotFocus(sender);
                if (CurrentAction.Finished) Pop();
                _TrackControl.InvalidateIfRubberList();
            }
            catch (Exception E)
            {
                Clear();
                TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }

        /// <summary>
        /// An exception while painting also clears every running action, which restores the default
        /// action's drawing.
        /// </summary>
        internal void TrackControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                CurrentAction.OnPaint(sender, e.Graphics, e.ClipRectangle);
            }
            catch (Exception E)
            {
                Clear();
                TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }

        internal void TrackControl_AfterPaint(object sender, PaintEventArgs e)
        {
            try
            {
                CurrentAction.OnAfterPaint(sender, e.Graphics, e.ClipRectangle);
            }
            catch (Exception E)
            {
                Clear();
                TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }

        /// <summary>
        /// The current action is captured once, so the Finished check applies to the action that
        /// handled the double click.
        /// </summary>
        internal void TrackControl_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                DrawTrackAction T = CurrentAction;
                if (T != null) T.OnDoubleClick(sender);
                if (T.Finished) Pop();
            }
            catch (Exception E)
            {
                Clear();
                TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }
        #endregion

        #region Public properties & methods


        /// <summary>
        /// Setting this raises SetStatusMessage. No value is stored, and the getter returns null.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StatusMessage { get
        {
            return null;
        }
            set { OnSetStatusMessage(value); }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PointReal? LastClicked
        {
            get { return _LastClicked; }
            set { _LastClicked = value; }
        }

        /// <summary>
        /// Top of the stack, or the default action when the stack is empty or null. Example: [A, B]
        /// gives B, and [] gives the default.
        /// </summary>
        [Browsable(false)]
        public DrawTrackAction CurrentAction
        {
            get
            {
                return ((ActionList != null) && (ActionList.Count > 0)) ? _ActionList[_ActionList.Count - 1] : _DefaultAction;
            }
        }

        /// <summary>
        /// Second-from-top action. Example: [A, B] gives A, while [A] or [] gives the default
        /// action.
        /// </summary>
        public DrawTrackAction PreviousAction()
        {
            return ((ActionList != null) && (ActionList.Count >= 2)) ? ActionList[ActionList.Count - 2] : _DefaultAction;            
        }

        /// <summary>
        /// Does not remove the action from ActionList; callers do that. Through the ref parameter,
        /// the caller's variable becomes null when the action is disposed here.
        /// </summary>
        public void KillAction(ref DrawTrackAction action)
        {
            // Set before AfterCommand fires, so handlers can tell which action is leaving through
            // DeletingActionID.
            _DeletingActionID= action.ActionID;
            OnAfterCommand(action, _DeletingActionID);
            action.Caption = string.Empty;
            action.OnFinalized();
            // Actions that sit in a component Container are left for that container to dispose.
            // Only loose actions are disposed here.
            if (action.Container == null)
            {
                action.Dispose();
                action = null;
            }
            _DeletingActionID = string.Empty;
            // Resets the press flag so that a kill during a drag does not block hover tracking
            // afterwards.
            _IsMouseDown = false;
        }

        /// <summary>
        /// Kills every stacked action and returns to the default action. With an empty stack it
        /// returns early, so the caption, input and cursor are then not reset.
        /// </summary>
        public void Clear()
        {
            if ((ActionList == null) || (ActionList.Count == 0) || _Clearing) return;
            _Clearing = true;
            try
            {
                // Walks from the top down, so the newest action is finalized first. Finishing is
                // set beforehand so the action knows it is being ended.
                for (int K = ActionList.Count - 1; K >= 0; K--)
                {
                    DrawTrackAction action = ActionList[K];
                    action.Finishing = true;
                    KillAction(ref action);
                    ActionList.RemoveAt(K);
                }
                ActionList.Clear();
                // Resets the host command line to its idle prompt and clears any typed text.
                Caption = "Command :";
                UserInput = string.Empty;
                // Uses _TrackControl, so it expects a control to be assigned whenever the stack is
                // non-empty.
                _TrackControl.Cursor = _DefaultAction.Cursor;
            }
            finally
            {
                _Clearing = false;
            }
        }

        private bool AcceptTrackControl()
        {
            return true;
        }
 
        /// <summary>
        /// The action's own CommandName and ActionID are used as the command and ID.
        /// </summary>
        public void RunAction(DrawTrackAction action, bool clearBefore)
        {
            Push(action, clearBefore, action.CommandName, action.ActionID);
        }

        /// <summary>
        /// Same as the overload above, with clearBefore true, so any running actions are killed
        /// first.
        /// </summary>
        public void RunAction(DrawTrackAction action)
        {
            Push(action, true, action.CommandName, action.ActionID);
        }

        /// <summary>
        /// Starts an action, either replacing the stack or suspending the current action. If the
        /// current action cannot be suspended, or there is no control, the new action is killed
        /// straight away and never runs.
        /// </summary>
        public void Push(DrawTrackAction action, bool clearBefore, string cmd, string actionID)
        {
            // On rejection, the killed action still raises AfterCommand. The cursor and caption
            // are restored to those of the action that stays current.
            if ((_TrackControl == null) || !CurrentAction.CanBeSuspended)
            {
                KillAction(ref action);
                if (_TrackControl!=null) _TrackControl.Cursor = CurrentAction.Cursor;
                CaptionChange(CurrentAction.Caption);
            }
            else
            {
                // With clearBefore the whole stack is killed. Otherwise the current action is
                // suspended and resumes later through DoContinueOperation when this one is popped.
                if (clearBefore) Clear();
                else CurrentAction.DoSuspendOperation();
                
                // An action created elsewhere is bound to this commander before initialization, so
                // OnInitialize can call back into it.
                if (action.Commander == null) action.Commander = this;
                action.Finished = false;
                // Finished is reset first because OnInitialize may complete the action at once,
                // for example a one-shot command.
                action.OnInitialize();
                // An action that finished during initialization is not added to the stack. The
                // previously current action resumes and the command line is reset.
                if (action.Finished)
                {
                    CurrentAction.DoContinueOperation();
                    UserInput = string.Empty;
                    CaptionChange(CurrentAction.Caption);
                }
                else
                {
                    // The action's own cursor is used when it draws its own full-screen cursor or
                    // when the full-view cursor is off. Otherwise the cross-hair from global
                    // resources is shown.
                    if ((action.MouseDrawElements & MouseDrawElements.FullScreenCursor)!=0 || !UseFullViewCursor)
                        _TrackControl.Cursor = action.Cursor;
                    else
                        _TrackControl.Cursor = Lorbefen.BrimeNia.WinForms.GlobalResources.crDrawCross;
                    
                    // The ID and command name are assigned after the action joins the stack.
                    // LastCommand lets RunAction with an empty name repeat this command.
                    ActionList.Add(action);
                    action.ActionID = actionID;
                    LastActionID = actionID;
                    action.CommandName = cmd;
                    _LastCommand = cmd;
                    // Pre-fills the command line with the action's default input, which also
                    // blocks mouse-down routing until that text is cleared.
                    UserInput = action.DefaultKeyboardInput;
                    Caption = action.Caption;
                    _TrackControl.Invalidate();
                    OnActionChange();
                }
            }
        }

        /// <summary>
        /// Ends the top action. Does nothing while Clear runs or when no control is attached, and
        /// does nothing on an empty stack.
        /// </summary>
        public void Pop()
        {
            if (_Clearing || (_TrackControl == null)) return;
            int i = ActionList.Count - 1;
            if (i < 0) return;

            string AfterPopCommand;
            DrawTrackAction action = ActionList[i];
            action.Finishing = true;
            AfterPopCommand = action.InfoForPrevious;

            // A chained successor is initialized and appended before the finished action is
            // removed, and it inherits that action's ID. Example: [A, B] where B chains to C
            // becomes [A, B, C], then [A, C].
            DrawTrackAction NewAction = action.ChainedTo;
            if (NewAction != null)
            {
                NewAction.Commander = this;
                NewAction.OnInitialize();
                NewAction.ActionID = action.ActionID;
                ActionList.Add(NewAction);
            }

            if ((i >= 0) && (i < ActionList.Count))
                ActionList.RemoveAt(i);

            KillAction(ref action);

            // The cursor follows the new current action. Without the full-screen cursor flag it
            // falls back to Cursors.Cross, which differs from the resource cross-hair used in
            // Push.
            if ((CurrentAction.MouseDrawElements & MouseDrawElements.FullScreenCursor) != 0)
                _TrackControl.Cursor = CurrentAction.Cursor;
            else 
                _TrackControl.Cursor = Cursors.Cross;

            // The finished action's InfoForPrevious is sent to the new current action as a
            // command. The processed flag that comes back is ignored.
            if ((AfterPopCommand != null) && (AfterPopCommand.Length > 0))
            {
                var dummy = false;
                CurrentAction.OnActionDoCommand(AfterPopCommand, ref dummy);
            }

            // Resumes whichever action is now current, whether it is the chained successor, a
            // suspended action, or the default.
            CurrentAction.DoContinueOperation();

            // Idle prompt once the stack is empty. Note that this text is "Command:", whereas
            // Clear uses "Command :".
            if (ActionList.Count == 0)
            {
                UserInput = string.Empty;
                Caption = "Command:";
            }

            // Rubber-band shapes of the finished action are removed before the full refresh.
            _TrackControl.ClearRubberList();
            _TrackControl.Refresh();
            OnActionChange();
        }

        public void RunAction(string actionName)
        {
            RunAction(actionName, string.Empty);
        }

        /// <summary>
        /// Runs a command by name: first the optional BeforeCommand veto, then the built-in
        /// executor, then the ExecCommand event. Any exception clears the stack.
        /// </summary>
        public void RunAction(string actionName, string actionID)
        {
            if (_TrackControl==null) return;

            // A null or empty name repeats LastCommand. Example: after "move" was pushed,
            // RunAction("") runs "move" again.
            string Action = (actionName != null && (actionName.Length > 0)) ? actionName : LastCommand;
            if ((Action == null) || (Action.Length == 0)) return;

            // No command runs while the control has no tracks.
            if (_TrackControl.Source.Count == 0) return;

            try
            {
                string ErrorMessage = "Unknown Command !";
                bool OK;
                bool Processed = true;
                
                // A veto empties the command line and shows the handler's message, if it left one,
                // in a message box.
                if (OnIsBeforeCommand())
                {
                    OK = true;
                    OnBeforeCommand(Action, actionID, ref ErrorMessage, ref OK);
                    if (!OK)
                    {
                        UserInput = string.Empty;
                        if ((ErrorMessage != null) && (ErrorMessage.Length > 0))
                            MessageBox.Show(ErrorMessage);
                        return;
                    }
                }

                // Built-in commands take priority. Only names the executor cannot handle reach the
                // ExecCommand handlers.
                if (DrawCommandExecutorDef.QueryCanExecute(Action))
                    Processed = DrawCommandExecutorDef.Execute(this, Action, actionID);
                else
                {
                    Processed = false;
                    OnExecCommand(Action, actionID, ref Processed);
                }

                // Unprocessed commands report ErrorMessage, which is "Unknown Command !" unless a
                // BeforeCommand handler replaced it.
                if (!Processed)
                    TimelineGlobals.Preferences.OnGeneralError(ErrorMessage, false);
                
                // The command-line text is kept only when the command was processed.
                if (!Processed || (Action.Length <= 0)) 
                    UserInput = string.Empty;
            }
            catch (Exception E)
            {
                Clear();
                TimelineGlobals.Preferences.OnGeneralError(E, false);
            }
        }

        /// <summary>
        /// True whenever any action is stacked above the default action.
        /// </summary>
        public bool IsBusy()
        {
            return CurrentAction != _DefaultAction;
        }

        /// <summary>
        /// Null or empty captions fall back to the idle prompt "Command :".
        /// </summary>
        public void CaptionChange(string value)
        {
            Caption = string.IsNullOrEmpty(value) ? "Command :" : value;
        }

        public bool IsSnapped()
        {
            return true;
        }

        public string CurrentActionID()
        {
            return CurrentAction.ActionID;
        }

        /// <summary>
        /// Use this method only for first getting of the point in a new action
        /// </summary>
        public PointReal GetSnappedPoint(out SnapType snapType, out PointReal from, out PointReal to)
        {
            // Constrained to the allowed quadrant, and snapping against selected tracks is
            // included.
            return GetSnappedPoint(true, out snapType, out from, out to);
        }

        /// <summary>
        /// Use this method only for first getting of the point in a new action
        /// </summary>
        public PointReal GetSnappedPoint(bool constrained, out SnapType snapType, out PointReal from, out PointReal to)
        {
            // Starts from CurrentPoint, which the mouse handlers keep up to date.
            return GetSnappedPoint(CurrentPoint, constrained, true, out snapType, out from, out to);
        }

        /// <summary>
        /// Snaps the point first, then optionally clamps it. The snap kind and the guide line
        /// endpoints come back through the out parameters.
        /// </summary>
        public PointReal GetSnappedPoint(PointReal current, bool constrained, bool includeSelection, out SnapType snapType, out PointReal from, out PointReal to)
        {
            PointReal value = current;
            value = SnapPointToGridOrGuides(current, includeSelection, out snapType, out from, out to);
            // Clamps X to at least 0 and Y to at most 0. Example: (-2.5, 3) becomes (0, 0), while
            // (4, -1) is unchanged.
            if (constrained)
            {
                if (value.X < 0) value.X = 0;
                if (value.Y > 0) value.Y = 0;
            }
            return value;
        }

        /// <summary>
        /// Replays a point as a full left click (move, press, release), so the action sees it
        /// exactly like user input, including hover tracking and LastClicked.
        /// </summary>
        public void AddPointToCurrentAction(PointReal p)
        {
            if (_TrackControl == null) return;
            Point P = _TrackControl.Grapher.RealToPoint(p);
            // One click and a delta of 1 are passed. Clicks == 1 makes MouseDown set _IsMouseDown
            // as a real single click would.
            var arg = new MouseEventArgs(MouseButtons.Left, 1, P.X, P.Y, 1);
            TrackControl_MouseMove(this, arg);
            TrackControl_MouseDown(this, arg);
            TrackControl_MouseUp(this, arg);
        }

        public void AddRelativePointToCurrentAction(PointReal P)
        {
            // Offsets from the current action's last click and does nothing before that action has
            // a click. Example: last (10, 5) plus (2, -1) clicks (12, 4).
            if (CurrentAction.LastClicked != null)
            {
                double X = P.X;
                double Y = P.Y;
                AddPointToCurrentAction(new PointReal(CurrentAction.LastClicked.Value.X + X, CurrentAction.LastClicked.Value.Y + Y));
            }
        }

        public void AddRelativeAngleToCurrentAction(double Dist, double Angle)
        {
            if (CurrentAction.LastClicked != null)
            {
                // Degrees are converted to radians and the angle is measured from the +X axis.
                // Example: Dist 10, Angle 90 gives an offset of about (0, 10).
                double Rad = Angle * (Math.PI / 180);
                double X = Dist * Math.Cos(Rad);
                double Y = Dist * Math.Sin(Rad);
                AddPointToCurrentAction(new PointReal(CurrentAction.LastClicked.Value.X + X, CurrentAction.LastClicked.Value.Y + Y));
            }
        }

        /// <summary>
        /// Each point becomes its own click, in list order, so an action may finish and pop partway
        /// through the list.
        /// </summary>
        public void AddPointListToCurrentAction(Vector P)
        {
           for (int i = 0;i<P.Count;i++)
                AddPointToCurrentAction(P[i]);
        }

        #endregion

        #region Snap methods

        /// <summary>
        /// Tries guides first and returns on the first edge within the aperture. Otherwise it may
        /// snap X to the grid. Only X is ever changed, and Y stays as given.
        /// </summary>
        private PointReal SnapPointToGridOrGuides(PointReal value, bool includeSelection, out SnapType snapType, out PointReal from, out PointReal to)
        {
            snapType = SnapType.None;
            from = PointReal.Empty;
            to = PointReal.Empty;
            PointReal centre = PointReal.Empty;
            PointReal origin = value;
            PointReal snapped;
            RectReal box;
            // Tracks whose background lies outside this visible window are skipped, so only
            // visible edges attract the pointer.
            RectReal visualWindow = TrackControl.Grapher.CurrentParams.VisualWindow;
            BackgroundTrack background;
            DrawTrackItem item;
            if (TrackControl.SnapToGuides)
            {
                // The guide aperture is stored in screen units and converted to real distances
                // here, so snapping feels the same at every zoom level.
                PointReal aperture = new PointReal(
                    TrackControl.Grapher.DistToRealX(TrackControl.GuideSnapAperture.X),
                    TrackControl.Grapher.DistToRealY(TrackControl.GuideSnapAperture.Y));
                foreach (DrawTrack track in TrackControl.Source)
                {
                    background = TrackControl.GetBackgroundTrack(track);
                    if (!Globals.IsRectVisible(background.Bounds, visualWindow))
                        continue;
                    item = track.GetDrawTrackItem(TrackControl);
                    // Missing or disabled items are skipped. When includeSelection is false,
                    // selected tracks are skipped too, so a dragged selection does not snap to
                    // itself.
                    if (item == null || !item.Enabled ||
                        (!includeSelection && TrackControl.Selection.IsSelected(track)))
                    {
                        continue;
                    }
     
                    // set Start anchors
                    centre = new PointReal(item.Bounds.Xmin, value.Y);

                    // The box is centred on (edge X, value.Y), so the Y test always passes and
                    // only horizontal distance decides. Example: aperture 0.5, Xmin 10, X 10.3
                    // snaps to 10.
                    box = Globals.Rect2D(centre.X - aperture.X, centre.Y - aperture.Y, centre.X + aperture.X, centre.Y + aperture.Y);
                    
                    // from and to describe the guide line, running from the snapped point to the
                    // vertical middle of the item at that edge.
                    if (Globals.IsPointInBox2D(value, box))
                    {
                        origin.X = item.Bounds.Xmin;
                        snapType = SnapType.Guide;
                        from = new PointReal(item.Bounds.Xmin, value.Y);
                        to = new PointReal(item.Bounds.Xmin, (item.Bounds.Ymin + item.Bounds.Ymax) / 2);
                        return origin;
                    }

                    // set End anchors
                    centre = new PointReal(item.Bounds.Xmax, value.Y);

                    // The end edge is tested only after the start edge missed. When both are
                    // within the aperture, the start edge wins.
                    box = Globals.Rect2D(centre.X - aperture.X, centre.Y - aperture.Y, centre.X + aperture.X, centre.Y + aperture.Y);
                    
                    if (Globals.IsPointInBox2D(value, box))
                    {
                        origin.X = item.Bounds.Xmax;
                        snapType = SnapType.Guide;
                        from = new PointReal(item.Bounds.Xmax, value.Y);
                        to = new PointReal(item.Bounds.Xmax, (item.Bounds.Ymin + item.Bounds.Ymax) / 2);
                        return origin;
                    }
                }
            }

            int gridSpaceX, gridSpaceY;
            // The grid snaps only when both grid spacings are at least 8 pixels on screen, so a
            // dense grid at low zoom does not pull the point.
            if (TrackControl.SnapToGrid)
            {
                gridSpaceX = (int)Math.Abs(TrackControl.Grapher.RealToDistX(TrackControl.GridSnapSepX));
                gridSpaceY = (int)Math.Abs(TrackControl.Grapher.RealToDistY(TrackControl.GridSnapSepY));
                if (gridSpaceX >= 8 && gridSpaceY >= 8)
                {
                    // X is rounded to the nearest grid multiple using Math.Round's default to-even
                    // midpoint rule. Example: sep 2, X 5.2 gives 6, and X 5.0 gives 4.
                    origin.X = Math.Round(value.X / TrackControl.GridSnapSepX) * TrackControl.GridSnapSepX;
                    snapType = SnapType.Grid;
                }

            }
            return origin;
        }

        #endregion

        #region Helper methods
        
        public bool IsInDesignMode()
        {
            return DesignMode;
        }

        /// <summary>
        /// Hooked to the control's Disposed event by the TrackControl setter, so running actions
        /// end with their control.
        /// </summary>
        public void TrackControlDisposed(object sender, EventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Same as the full overload with an empty filter expression.
        /// </summary>
        public bool SelectInFrame(RectReal frame, GroupMode mode, ref RectReal selRect, List<string> selectedLayers, bool select)
        {
            return SelectInFrame(frame,  mode, ref  selRect, selectedLayers,  select, string.Empty);
        }
        /// <summary>
        /// Selects or unselects visible tracks matched by the frame and reports their combined
        /// bounds in selRect. Returns true if any track matched, and false at once when there is no
        /// control or no tracks.
        /// </summary>
        public bool SelectInFrame(RectReal frame, GroupMode mode, ref RectReal selRect, List<string> selectedLayers, bool select, string filterExpression)
        {
            if (_TrackControl == null || (_TrackControl.Source.Count == 0)) return false;
            
            DrawTrackItem item;
            int i;
            DrawTrack track;
            int MinDrawLimit;
            bool Changed = false;
            RectReal visualWindow = _TrackControl.Grapher.CurrentParams.VisualWindow;
            // Reordering lets the frame be dragged in any direction.
            frame = Globals.ReorderRect2D(frame);
          
            bool stop = false;
            RectReal selection = RectReal.Invalid;

            Dictionary<int, TrackItem> ItemsBeyondLimit = new Dictionary<int, TrackItem>();
            // MinDrawLimit is forced to 0 while testing and restored in finally, even if a test
            // throws.
            MinDrawLimit = TimelineGlobals.Preferences.MinDrawLimit;
            TimelineGlobals.Preferences.MinDrawLimit = 0;
            // Selection updates are batched. EndUpdate receives whether anything matched, so it
            // can tell when nothing changed.
            _TrackControl.Selection.BeginUpdate();
            bool atLeastOneSelected = false;
            // The wait cursor is shown during the scan, and the previous cursor is restored in
            // finally.
            Cursor prev = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                int start = Environment.TickCount;

                // Scans from the last track to the first.
                for (i = _TrackControl.Source.Count - 1; i >= 0; i--)
                {

                    track = _TrackControl.Source[i];
                    item = track.GetDrawTrackItem(_TrackControl);
                    if (item == null)
                        continue;

                    RectReal itemBoundsGeo = item.Bounds;

                    if (!Globals.IsRectVisible(itemBoundsGeo, visualWindow))
                        continue;

                    // Normal mode compares bounding boxes. Any other mode tests whether the item's
                    // transformed draw points cross the frame.
                    if (mode == GroupMode.Normal)
                    {
                        RectReal box = itemBoundsGeo;

                        // In partial mode, an item that only touches the frame matches. Otherwise
                        // it must lie fully inside.
                        if (PartialSelect)
                        {
                            if (box.IsInsideBounds(frame))
                            {
                                if (select)
                                {
                                    _TrackControl.Selection.Add(track);
                                }
                                else
                                {
                                    _TrackControl.Selection.Unselect(track);
                                }
                                atLeastOneSelected = true;


                                // Starting from RectReal.Invalid, the result is widened with each
                                // matched item's bounds through MaxBound and MinBound.
                                PointReal maxBound = selection.Emax;
                                PointReal minBound = selection.Emin;
                                Globals.MaxBound(ref maxBound, itemBoundsGeo.Emax);
                                selection.Emax = maxBound;
                                Globals.MinBound(ref minBound, itemBoundsGeo.Emin);
                                selection.Emin = minBound;
                                Changed = true;
                            }
                        }
                        else
                        {
                            if (box.IsFullInsideBounds(frame))
                            {
                                if (select)
                                {
                                    _TrackControl.Selection.Add(track);
                                    atLeastOneSelected = true;
                                }
                                else
                                {
                                    _TrackControl.Selection.Unselect(track);
                                    atLeastOneSelected = true;
                                }

                                PointReal maxBound = selection.Emax;
                                PointReal minBound = selection.Emin;
                                Globals.MaxBound(ref maxBound, itemBoundsGeo.Emax);
                                selection.Emax = maxBound;
                                Globals.MinBound(ref minBound, itemBoundsGeo.Emin);
                                selection.Emin = minBound;
                                Changed = true;
                            }
                        }
                    }
                    else
                    {
                        // Uses the item's own transform, so rotated or scaled shapes are matched
                        // by their drawn outline rather than their box.
                        if (item.DrawPoints.CrossFrame(frame, item.TransformMatrix))
                        {
                            if (select)
                            {
                                _TrackControl.Selection.Add(track);
                                atLeastOneSelected = true;
                            }
                            else
                            {
                                _TrackControl.Selection.Unselect(track);
                                atLeastOneSelected = true;
                            }

                            PointReal maxBound = selection.Emax;
                            PointReal minBound = selection.Emin;
                            Globals.MaxBound(ref maxBound, itemBoundsGeo.Emax);
                            selection.Emax = maxBound;
                            Globals.MinBound(ref minBound, itemBoundsGeo.Emin);
                            selection.Emin = minBound;
                            Changed = true;
                        }
                    }
                    if (stop)
                        break;
                }
            }
            finally
            {
                // Runs even if a test throws, so the selection never stays locked in its update
                // state.
                _TrackControl.Selection.EndUpdate(atLeastOneSelected);
                TimelineGlobals.Preferences.MinDrawLimit = MinDrawLimit;
                Cursor.Current = prev;
            }
            // selRect is still RectReal.Invalid when nothing matched.
            selRect = selection;
            return Changed;
        }
        #endregion // helper methods

    }
}
