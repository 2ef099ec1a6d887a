/*
 * Connects a TrackControl to a stack of TrackAction objects, turning mouse, keyboard, focus and
 * paint input into calls on the action that is running. Once a control is assigned, its events
 * come here. Overlay controls get each mouse event first, and then CurrentAction gets it: the top
 * of ActionList, or the default action when the list is empty. After each forwarded event, an
 * action whose Finished flag is set is popped. A pop may start a chained action and then resumes
 * the action below. Named commands pass through RunAction, which lets BeforeCommand veto them,
 * runs them through CommandExecutorDef or the ExecCommand event, and actions reach the stack
 * through Push. Caption, command-line text and status messages are not stored here but are passed
 * through events to the host; point snapping and frame selection helpers work on the same control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;
using VideoTimeline.TracksCore;
using VideoTimeline.TrackItems;
using VideoTimeline.Engine;

namespace VideoTimeline.CommanderCore {
	/// <summary>
	/// Interpreter that processes command operations and 
	/// executes actions--to create and modify Track items--comprising the command sequences.
	/// </summary>
	public class TrackCommander : Component {
		private bool _IsDisposed = false;

		/// <summary>
		/// One static key per event, used to store and look up that event's delegate in the
		/// Component's per-instance Events list; the keys are compared by reference, so each must
		/// be a distinct object.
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
		public event TrackItemEnterEventHandler TrackItemEnter
		{
			add { Events.AddHandler(TrackItemEnterEventKey, value); }
			remove { Events.RemoveHandler(TrackItemEnterEventKey, value); }
		}
		/// <summary>
		/// Raised only from TrackControl_MouseMove when FollowTrackItemEnter is on and the item
		/// under the pointer differs from the one recorded in _TrackedShape.
		/// </summary>
		private void OnTrackItemEnter(Track track, int oid, PointReal point) {
			TrackItemEnterEventHandler handler = (TrackItemEnterEventHandler)Events[TrackItemEnterEventKey];
			if (handler != null) {
				handler(this, new TrackItemEnterEventArgs(track, oid, point));
			}
		}

		[Description("This event is fired the mouse pointer enters a given shape.")]
		public event TrackItemEventHandler TrackItemLeave
		{
			add { Events.AddHandler(TrackItemLeaveEventKey, value); }
			remove { Events.RemoveHandler(TrackItemLeaveEventKey, value); }
		}
		/// <summary>
		/// Raised from TrackControl_MouseMove when the recorded item is left, or when tracking
		/// stops while an item is still recorded.
		/// </summary>
		private void OnTrackItemLeave(Track track, int oid) {
			TrackItemEventHandler handler = (TrackItemEventHandler)Events[TrackItemLeaveEventKey];
			if (handler != null) {
				handler(this, new TrackItemEventArgs(track, oid));
			}
		}

		/// <summary>
		/// Set only by a single-click mouse down; cleared on mouse up and in KillAction. While it
		/// is true, MouseMove does no enter/leave hit testing.
		/// </summary>
		private bool _IsMouseDown;
		private string _LastActionID;
		private string _LastCommand;
		/// <summary>
		/// Holds the ID of the action being killed only while KillAction runs, so AfterCommand
		/// handlers can read it; it is reset to empty before KillAction returns.
		/// </summary>
		private string _DeletingActionID;
		/// <summary>
		/// Track and oid of the item last found under the pointer for enter/leave tracking; a null
		/// Track means no item is recorded.
		/// </summary>
		private TrackOidPair _TrackedShape;
		/// <summary>
		/// World point of the last left-button mouse down; null until the first such click.
		/// </summary>
		private PointReal? _LastClicked;
		private bool _FollowTrackItemEnter = false;
		private bool _FollowTrackItemLeave = false;
		private bool _UseFullViewCursor = false;
		[DefaultValue(true)]
		[Description("True if the default action can transform shapes.")]
		public bool DefaultCanTransform
		{
			get { return _DefaultCanTransform; }
			set { _DefaultCanTransform = value; }
		}
		private bool _DefaultCanTransform = true;
		/// <summary>
		/// Used as a stack: the last element is the running action and the ones below it are
		/// suspended.
		/// </summary>
		private List<TrackAction> _ActionList;
		/// <summary>
		/// Fallback action returned by CurrentAction whenever the stack is empty.
		/// </summary>
		private TrackAction _DefaultAction;
		private bool _PartialSelect = false;
		private TrackControl _TrackControl;
		private string _FollowTrackName;
		/// <summary>
		/// Consulted in list order on mouse events; the first control whose handler returns true
		/// consumes the event and the action never sees it.
		/// </summary>
		private List<IOverlayControl> _OverlayControls = new List<IOverlayControl>();
		/// <summary>
		/// Re-entrancy guard: Clear sets it for its whole run, so Clear returns at once and Pop
		/// does nothing if reached again while actions are being killed.
		/// </summary>
		private bool _Clearing = false;
		private bool _UseOrto = false;

		private System.ComponentModel.IContainer components = null;

		public TrackCommander()
		{
			InitializeComponent();
			Init();
		}

		public TrackCommander(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
			Init();
		}

		/// <summary>
		/// Starts with an empty stack and a default action bound back to this commander.
		/// UseFullViewCursor ends up true here even though its field starts false.
		/// </summary>
		private void Init()
		{
			_ActionList = new List<TrackAction>();
			_DefaultAction = new TrackDefaultAction();
			_DefaultAction.Commander = this;
			LastClicked = null;
			UseFullViewCursor = true;
		}

		public bool IsDisposed {
			get { return _IsDisposed; }
		}

		public List<IOverlayControl> OverlayControls
		{
			get { return _OverlayControls; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public List<TrackAction> ActionList
		{
			get { return _ActionList; }
			set { _ActionList = value; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TrackAction DefaultAction
		{
			get { return _DefaultAction; }
			// A null value is replaced by a new TrackDefaultAction, so CurrentAction never returns
			// null for an empty stack; the assigned action is always bound to this commander.
			set { _DefaultAction = value == null ? new TrackDefaultAction() : value; _DefaultAction.Commander = this; }
		}

		public bool PartialSelect
		{
			get { return _PartialSelect; }
			set { _PartialSelect = value; }
		}

		public TrackControl TrackControl
		{
			get { return _TrackControl; }
			set {
				// Assigning the control already held returns early, so its handlers are never
				// attached twice.
				if (_TrackControl == value)
					return;

				// Disposed is moved from the old control to the new one even in design mode, so
				// disposing whichever control is current triggers Clear.
				if (_TrackControl != null)
					_TrackControl.Disposed -= new EventHandler(TrackControlDisposed);

				if (value != null)
					value.Disposed += new EventHandler(TrackControlDisposed);

				// Input and paint handlers are wired only at run time. The old control's handlers
				// are removed before the new control's are added, so the commander listens to one
				// control at a time.
				if (!IsInDesignMode() && _TrackControl != null) { // disconnect events
					_TrackControl.MouseDown -= new MouseEventHandler(TrackControl_MouseDown);
					_TrackControl.MouseMove -= new MouseEventHandler(TrackControl_MouseMove);
					_TrackControl.MouseUp -= new MouseEventHandler(TrackControl_MouseUp);
					_TrackControl.DoubleClick -= new EventHandler(TrackControl_DoubleClick);
					_TrackControl.KeyPress -= new KeyPressEventHandler(TrackControl_KeyPress);
					_TrackControl.KeyDown -= new KeyEventHandler(TrackControl_KeyDown);
					_TrackControl.KeyUp -= new KeyEventHandler(TrackControl_KeyUp);
					_TrackControl.Paint -= new PaintEventHandler(TrackControl_Paint);
					_TrackControl.AfterPaint -= new PaintEventHandler(TrackControl_AfterPaint);
					_TrackControl.GotFocus -= new EventHandler(TrackControl_GotFocus);
					_TrackControl.LostFocus -= new EventHandler(TrackControl_LostFocus);
				}

				if (!IsInDesignMode() && value != null) { // connect events
					value.MouseDown += new MouseEventHandler(TrackControl_MouseDown);
					value.MouseMove += new MouseEventHandler(TrackControl_MouseMove);
					value.MouseUp += new MouseEventHandler(TrackControl_MouseUp);
					value.DoubleClick += new EventHandler(TrackControl_DoubleClick);
					value.KeyPress += new KeyPressEventHandler(TrackControl_KeyPress);
					value.KeyDown += new KeyEventHandler(TrackControl_KeyDown);
					value.KeyUp += new KeyEventHandler(TrackControl_KeyUp);
					value.Paint += new PaintEventHandler(TrackControl_Paint);
					value.AfterPaint += new PaintEventHandler(TrackControl_AfterPaint);
					value.GotFocus += new EventHandler(TrackControl_GotFocus);
					value.LostFocus += new EventHandler(TrackControl_LostFocus);
				}
				// Stored last so that the unsubscribe step above could still reach the previous
				// control through _TrackControl.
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

		private PointReal _CurrentPoint;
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

		[Description("This event is fired when a command needs to be executed.")]
		public event ExecCommandEventHandler ExecCommand
		{
			add { Events.AddHandler(ExecCommandEventKey, value); }
			remove { Events.RemoveHandler(ExecCommandEventKey, value); }
		}
		/// <summary>
		/// Processed is left as passed when no handler is attached; otherwise it takes the
		/// handler's Handled flag. RunAction passes false, so with no subscriber a command counts
		/// as unprocessed.
		/// </summary>
		private void OnExecCommand(string Command, string ActionID, ref bool Processed)
		{
			ExecCommandEventHandler handler = (ExecCommandEventHandler)Events[ExecCommandEventKey];
			if (handler != null) {
				ExecCommandEventArgs e = new ExecCommandEventArgs(Command, ActionID);
				handler((object)this, e);
				Processed = e.Handled;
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
			EventHandler handler = (EventHandler)Events[ActionChangeEventKey];
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		[Description("This event is fired when a status message string is send by the current action.")]
		public event StatusMessageEventHandler SetStatusMessage
		{
			add { Events.AddHandler(SetStatusMessageEventKey, value); }
			remove { Events.RemoveHandler(SetStatusMessageEventKey, value); }
		}
		public void OnSetStatusMessage(string message)
		{
			StatusMessageEventHandler handler = (StatusMessageEventHandler)Events[SetStatusMessageEventKey];
			if (handler != null)
				handler(this, new StatusMessageEventArgs(message));
		}

		private void ParserErrorMsg(string errorMessage) {
			StatusMessage = errorMessage;
		}

		[Description("This event is fired before a command start executing.")]
		public event BeforeCommandEventHandler BeforeCommand
		{
			add { Events.AddHandler(BeforeCommandEventKey, value); }
			remove { Events.RemoveHandler(BeforeCommandEventKey, value); }
		}
		/// <summary>
		/// A handler can replace the error text and veto the command by clearing Accept; with no
		/// handler both ref values come back unchanged.
		/// </summary>
		public void OnBeforeCommand(string command, string actionID, ref string errorMessage, ref bool accept)
		{
			BeforeCommandEventHandler handler = (BeforeCommandEventHandler)Events[BeforeCommandEventKey];
			if (handler != null) {
				BeforeCommandEventArgs e = new BeforeCommandEventArgs(command, actionID, errorMessage);
				handler((object)this, e);
				errorMessage = e.ErrorMessage;
				accept = e.Accept;
			}
		}
		/// <summary>
		/// Lets RunAction skip the veto step entirely when nobody is listening.
		/// </summary>
		public bool OnIsBeforeCommand()
		{
			return (BeforeCommandEventHandler)Events[BeforeCommandEventKey] != null;
		}

		[Description("This event is fired immediately before the command has finished executing.")]
		public event AfterCommandEventHandler AfterCommand
		{
			add { Events.AddHandler(AfterCommandEventKey, value); }
			remove { Events.RemoveHandler(AfterCommandEventKey, value); }
		}
		public void OnAfterCommand(TrackAction action, string actionID)
		{
			AfterCommandEventHandler handler = (AfterCommandEventHandler)Events[AfterCommandEventKey];
			if (handler != null)
				handler(this, new AfterCommandEventArgs(action, actionID));
		}

		[Description("This event is fired when the caption of the command line is needed.")]
		public event TextEventHandler GetCaption
		{
			add { Events.AddHandler(GetCaptionEventKey, value); }
			remove { Events.RemoveHandler(GetCaptionEventKey, value); }
		}
		/// <summary>
		/// The host supplies the caption; with no handler the passed value comes back as it was.
		/// </summary>
		public void OnGetCaption(ref string caption)
		{
			TextEventHandler handler = (TextEventHandler)Events[GetCaptionEventKey];
			if (handler != null) {
				TextEventArgs e = new TextEventArgs(caption);
				handler((object)this, e);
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
			TextEventHandler handler = (TextEventHandler)Events[SetCaptionEventKey];
			if (handler != null)
				handler((object)this, new TextEventArgs(caption));
		}

		[Description("This event is fired when the text of the command line is needed.")]
		public event TextEventHandler GetText
		{
			add { Events.AddHandler(GetTextEventKey, value); }
			remove { Events.RemoveHandler(GetTextEventKey, value); }
		}
		public void OnGetText(ref string text)
		{
			TextEventHandler handler = (TextEventHandler)Events[GetTextEventKey];
			if (handler != null) {
				TextEventArgs e = new TextEventArgs(text);
				handler((object)this, e);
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
			TextEventHandler handler = (TextEventHandler)Events[SetTextEventKey];
			if (handler != null)
				handler((object)this, new TextEventArgs(text));
		}

		/// <summary>
		/// Not backed by a field: the getter starts from an empty string and asks GetCaption
		/// handlers, so with no subscriber it reads as empty. The setter only raises SetCaption.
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
			set
			{
				OnSetCaption(value);
			}
		}
		/// <summary>
		/// Command-line text, routed through GetText/SetText the same way as Caption. A non-empty
		/// value blocks mouse-down and key-press delivery to the current action.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string UserInput
		{
			get
			{
				string userInput = string.Empty;
				OnGetText(ref userInput);
				return userInput;
			}
			set
			{
				OnSetText(value);
			}
		}

		/// <summary>
		/// The pointer is converted to world coordinates before the overlays run, so CurrentPoint
		/// is current even when an overlay consumes the event.
		/// </summary>
		internal void TrackControl_MouseDown(object sender, MouseEventArgs e) {
			CurrentPoint = _TrackControl.Grapher.PointToReal(new Point(e.X, e.Y));
			foreach (IOverlayControl ctrl in _OverlayControls) {
				if (ctrl.MouseDown(e))
					return;
			}
			// While the command line holds text, mouse downs are not passed to the action.
			if (!string.IsNullOrEmpty(UserInput))
				return;
			// Only a single click counts as a press; the second down of a double click leaves
			// _IsMouseDown false.
			_IsMouseDown = (e.Clicks == 1);
			CurrentAction.OnMouseDown(sender, e.Button, e.Clicks, new Point(e.X, e.Y), e.Delta);
			CurrentAction.DrawFullViewCursor();
			if (CurrentAction.Finished)
				Pop();
			// LastClicked is copied into whatever action is current after a possible Pop. If
			// action B finished on this click and A was resumed, A receives the point.
			if ((e.Button & MouseButtons.Left) != 0) {
				LastClicked = CurrentPoint;
				CurrentAction.LastClicked = LastClicked;
			}
		}

		/// <summary>
		/// Forgets the recorded item without raising TrackItemLeave, so the next MouseMove over
		/// that same item raises TrackItemEnter again.
		/// </summary>
		public void ClearTrackedShape() {
			_TrackedShape.Track = null;
		}

		internal void TrackControl_MouseMove(object sender, MouseEventArgs e) {
			// The full-view cursor is placed at the raw pointer before the overlays run, so it
			// follows the mouse even when an overlay consumes the move.
			CurrentAction.FullViewCursorPos = _TrackControl.Grapher.PointToReal(new PointF(e.X, e.Y));
			CurrentAction.DrawFullViewCursor();

			// Keeps keyboard focus on the control while the mouse is over it, so key events reach
			// the current action.
			if (!_TrackControl.Focused)
				_TrackControl.Focus();
			CurrentPoint = _TrackControl.Grapher.PointToReal(new Point(e.X, e.Y));
			foreach (IOverlayControl ctrl in _OverlayControls) {
				if (ctrl.MouseMove(e))
					return;
			}
			int apertureWidth = TimelineGlobals.Preferences.ApertureWidth;
			Track track;
			int oid;
			int priority;
			bool ret;
			// Enter/leave hit testing runs only while idle, with no button held and the default
			// action current.
			if (!_IsMouseDown && object.ReferenceEquals(CurrentAction, DefaultAction)) {
				if ((_FollowTrackItemEnter || FollowTrackItemLeave) && _TrackControl.TracksSource != null && 
												_TrackControl.TracksSource.Tracks.Count > 0) {
					// Hit test within the preference aperture width, limited to the track named by
					// _FollowTrackName.
					ret = _TrackControl.FindTrackItem(CurrentPoint.X, CurrentPoint.Y, apertureWidth, _FollowTrackName, out track, out oid, out priority, null, FindOptions.None);
					if (ret) {
						// Example: moving from item (A,5) to item (A,7) raises Leave(A,5), then
						// Enter(A,7), and records (A,7). A further move within (A,7) raises
						// neither event.
						if (_FollowTrackItemLeave && _TrackedShape.Track != null && (!object.ReferenceEquals(_TrackedShape.Track, track) || _TrackedShape.Oid != oid)) {
						  OnTrackItemLeave(_TrackedShape.Track, _TrackedShape.Oid);
						}
						// _TrackedShape records the item under the pointer whether or not Enter
						// tracking is on, so the Leave check always compares against it.
						if (_FollowTrackItemEnter && (!object.ReferenceEquals(_TrackedShape.Track, track) || _TrackedShape.Oid != oid)) {
							OnTrackItemEnter(track, oid, CurrentPoint);
						}
						_TrackedShape = new TrackOidPair(track, oid);
					}
					else {
						// Pointer over empty space: Leave fires once and the record is cleared, so
						// later moves over empty space raise nothing more.
						if (_FollowTrackItemLeave && _TrackedShape.Track != null) {
							OnTrackItemLeave(_TrackedShape.Track, _TrackedShape.Oid);
						}
						_TrackedShape.Track = null;
					}
				}
				else {
					// Tracking switched off or no tracks loaded: any recorded item is flushed with
					// a Leave, but only when Leave tracking is on.
					if (_FollowTrackItemLeave && _TrackedShape.Track != null) {
						OnTrackItemLeave(_TrackedShape.Track, _TrackedShape.Oid);
						_TrackedShape.Track = null;
					}
				}
			}
			else {
				// During a drag, or while a non-default action runs, a recorded item is flushed
				// the same way, so Leave is raised before the action takes over.
				if (_FollowTrackItemLeave && _TrackedShape.Track != null) {
					OnTrackItemLeave(_TrackedShape.Track, _TrackedShape.Oid);
					_TrackedShape.Track = null;
				}
			}
			// The action sees the move after tracking. If it finished, it is popped; otherwise the
			// full-view cursor is redrawn at the world point.
			CurrentAction.OnMouseMove(sender, e.Button, e.Clicks, new Point(e.X, e.Y), e.Delta);
			if (CurrentAction.Finished)
				Pop();
			else {
				CurrentAction.FullViewCursorPos = CurrentPoint;
				CurrentAction.DrawFullViewCursor();
			}

			_TrackControl.RefreshIfRubberList();
		}

		/// <summary>
		/// Mouse up always invalidates the control, whether or not the action finished.
		/// </summary>
		internal void TrackControl_MouseUp(object sender, MouseEventArgs e) {
			CurrentPoint = _TrackControl.Grapher.PointToReal(new Point(e.X, e.Y));
			foreach (IOverlayControl ctrl in _OverlayControls) {
				if (ctrl.MouseUp(e))
					return;
			}
			_IsMouseDown = false;
			CurrentAction.OnMouseUp(sender, e.Button, e.Clicks, new Point(e.X, e.Y), e.Delta);
			if (CurrentAction.Finished)
				Pop();
			_TrackControl.Invalidate();
		}

		/// <summary>
		/// Escape empties the command line and, only when idle, refreshes the control. Because key
		/// delivery below checks the line again, the same Escape can also reach the action if the
		/// host now reports the line as empty.
		/// </summary>
		internal void TrackControl_KeyPress(object sender, KeyPressEventArgs e) {
			if (e.KeyChar == Convert.ToChar(Keys.Escape)) {
				if (UserInput != null && UserInput.Length > 0)
					UserInput = string.Empty;
				if (!IsBusy())
					_TrackControl.Refresh();
			}
			try {
				if (UserInput == null || UserInput.Length == 0) {
					CurrentAction.OnKeyPress(sender, e.KeyChar);
					if (CurrentAction.Finished)
						Pop();
				}
			}
			catch (Exception ex) {
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		/// <summary>
		/// Key down and key up reach the action even while the command line holds text, unlike key
		/// press.
		/// </summary>
		internal void TrackControl_KeyDown(object sender, KeyEventArgs e) {
			try {
				CurrentAction.OnKeyDown(sender, e.KeyData);
				if (CurrentAction.Finished)
					Pop();
			}
			catch (Exception ex) {
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		internal void TrackControl_KeyUp(object sender, KeyEventArgs e) {
			try {
				CurrentAction.OnKeyUp(sender, e.KeyData);
				if (CurrentAction.Finished)
					Pop();
			}
			catch (Exception ex) {
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		/// <summary>
		/// Ignored once the commander has been disposed.
		/// </summary>
		internal void TrackControl_LostFocus(object sender, EventArgs e) {
			if (_IsDisposed)
				return;
			try {
				// A focus change can itself end an action; the rubber list is then invalidated so
				// stale feedback is redrawn.
				CurrentAction.OnLostFocus(sender);
				if (CurrentAction.Finished)
					Pop();
				_TrackControl.InvalidateIfRubberList();
			}
			catch (Exception ex) {
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		internal void TrackControl_GotFocus(object sender, EventArgs e) {
			try {
				CurrentAction.OnGotFocus(sender);
				if (CurrentAction.Finished)
					Pop();
				_TrackControl.InvalidateIfRubberList();
			}
			catch (Exception ex) {
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		/// <summary>
		/// The action paints first and the overlays after it, so overlay drawing lands on top.
		/// </summary>
		internal void TrackControl_Paint(object sender, PaintEventArgs e) {
			try {
				CurrentAction.OnPaint(sender, e.Graphics, e.ClipRectangle);
				foreach (IOverlayControl ctrl in _OverlayControls) {
					ctrl.Paint(e);
				}
			}
			catch (Exception ex) {
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		internal void TrackControl_AfterPaint(object sender, PaintEventArgs e) {
			try {
				// Same order after the control's own paint pass: action first, overlays second.
				CurrentAction.OnAfterPaint(sender, e.Graphics, e.ClipRectangle);
				foreach (IOverlayControl ctrl in _OverlayControls) {
					ctrl.AfterPaint(e);
				}
			}
			catch (Exception ex) {
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		internal void TrackControl_DoubleClick(object sender, EventArgs e) {
			try {
				// The action is read once, so the same instance receives the double click and is
				// tested for Finished.
				TrackAction action = CurrentAction;
				if (action != null)
					action.OnDoubleClick(sender);
				if (action.Finished)
					Pop();
			}
			catch (Exception ex) {
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		/// <summary>
		/// The getter returns null; setting raises SetStatusMessage, which is the only way messages
		/// leave this class.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string StatusMessage
		{
			get { return null; }
			set { OnSetStatusMessage(value); }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PointReal? LastClicked
		{
			get { return _LastClicked; }
			set { _LastClicked = value; }
		}

		/// <summary>
		/// Gets the current Track action running.
		/// </summary>
		[Browsable(false)]
		public TrackAction CurrentAction
		{
			// Example: with ActionList [A, B] this is B; with an empty or null list it is the
			// default action.
			get { return ActionList != null && ActionList.Count > 0 ? _ActionList[_ActionList.Count - 1] : _DefaultAction; }
		}

		/// <summary>
		/// Gets the last Track action executed.
		/// </summary>
		public TrackAction PreviousAction()
		{
			// The action one below the top. With [A, B] it is A; with a single action, or none, it
			// is the default action.
			return ActionList != null && ActionList.Count >= 2 ? ActionList[ActionList.Count - 2] : _DefaultAction;
		}

		/// <summary>
		/// Finishes a command, regardless its current state, not calling onFinished or onExit events.
		/// </summary>
		/// <param name="action"></param>
		public void KillAction(ref TrackAction action)
		{
			_DeletingActionID = action.ActionID;
			OnAfterCommand(action, _DeletingActionID);
			action.Caption = string.Empty;
			action.OnFinalized();
			if (action.Container == null)
			{
				action.Dispose();
				action = null;
			}
			_DeletingActionID = string.Empty;
			_IsMouseDown = false;
		}

		/// <summary>
		/// Clear the entire Track actions list.
		/// </summary>
		public void Clear()
		{
			// Nothing to do for an empty stack or while a Clear is already running.
			if (ActionList == null || ActionList.Count == 0 || _Clearing)
				return;
			_Clearing = true;
			try {
				// Kills from the top down, marking each action Finishing first. A Pop triggered
				// from those callbacks returns early because _Clearing is set.
				for (int i = ActionList.Count - 1; i >= 0; i--) {
					TrackAction action = ActionList[i];
					action.Finishing = true;
					KillAction(ref action);
					ActionList.RemoveAt(i);
				}
				ActionList.Clear();
				// Resets the command line and restores the default action's cursor on the control.
				Caption = "Command :";
				UserInput = string.Empty;
				_TrackControl.Cursor = _DefaultAction.Cursor;
			}
			finally {
				// Reset in finally so a throwing action does not leave Pop permanently disabled.
				_Clearing = false;
			}
		}

		private bool AcceptTrackControl()
		{
			return true;
		}

		/// <summary>
		/// Adds an Track action to the stack without removing the current one.
		/// </summary>
		public void RunAction(TrackAction action, bool clearBefore)
		{
			// Command name and ID are taken from the action itself; the one-argument overload
			// always clears the stack first.
			Push(action, clearBefore, action.CommandName, action.ActionID);
		}

		public void RunAction(TrackAction action)
		{
			Push(action, true, action.CommandName, action.ActionID);
		}

		/// <summary>
		/// Adds an Track action to the stack without removing the current one.
		/// </summary>
		public void Push(TrackAction action, bool clearBefore, string cmd, string actionID)
		{
			// With no control, or a current action that cannot be suspended, the new action is
			// killed without running. AfterCommand still fires for it, and cursor and caption are
			// restored from the action that stays current.
			if (_TrackControl == null || !CurrentAction.CanBeSuspended)
			{
				KillAction(ref action);
				if (_TrackControl != null) _TrackControl.Cursor = CurrentAction.Cursor;
				CaptionChange(CurrentAction.Caption);
			}
			else
			{
				// clearBefore kills the whole stack; otherwise the current action is suspended and
				// stays below the new one.
				if (clearBefore)
					Clear();
				else
					CurrentAction.DoSuspendOperation();
				if (action.Commander == null)
					action.Commander = this;
				// Finished is reset before OnInitialize. An action that finishes during
				// initialization is never pushed, and whatever is now current continues.
				action.Finished = false;
				action.OnInitialize();
				if (action.Finished)
				{
					CurrentAction.DoContinueOperation();
					UserInput = string.Empty;
					CaptionChange(CurrentAction.Caption);
				}
				else
				{
					// The action's own cursor is used when it asks for ActionCursor or the
					// full-view cursor is off; otherwise the cross cursor from GlobalResources is
					// shown.
					if ((action.MouseDrawElements & MouseDrawElements.ActionCursor) != 0 || !UseFullViewCursor)
						_TrackControl.Cursor = action.Cursor;
					else
						_TrackControl.Cursor = GlobalResources.crDrawCross;
					// Pushed, then stamped with ID and command name. _LastCommand is recorded
					// here, which lets RunAction with an empty name repeat this command.
					ActionList.Add(action);
					action.ActionID = actionID;
					LastActionID = actionID;
					action.CommandName = cmd;
					_LastCommand = cmd;
					// The command line is preloaded with the action's default keyboard input, and
					// listeners are told the current action changed.
					UserInput = action.DefaultKeyboardInput;
					Caption = action.Caption;
					_TrackControl.Invalidate();
					OnActionChange();
				}
			}
		}

		/// <summary>
		/// Removes an Track action from the stack without adding a new one.
		/// </summary>
		public void Pop()
		{
			// Does nothing during Clear, without a control, or on an empty stack.
			if (_Clearing || _TrackControl == null)
				return;
			int index = ActionList.Count - 1;
			if (index < 0)
				return;
			string previousAction;
			TrackAction terminatingCommand = ActionList[index];
			// Finishing is set and InfoForPrevious is read before KillAction, which may dispose
			// the action and null the reference.
			terminatingCommand.Finishing = true;
			previousAction = terminatingCommand.InfoForPrevious;
			TrackAction chainedAction = terminatingCommand.ChainedTo;
			// A chained action is initialized, given the terminating action's ID and appended
			// above it, and then the terminating one is removed by index. Example: [A, B] with B
			// chained to C becomes [A, B, C], then [A, C]; without a chain [A, B] becomes [A].
			if (chainedAction != null) {
				chainedAction.Commander = this;
				chainedAction.OnInitialize();
				chainedAction.ActionID = terminatingCommand.ActionID;
				ActionList.Add(chainedAction);
			}
			if (index >= 0 && index < ActionList.Count)
				ActionList.RemoveAt(index);
			KillAction(ref terminatingCommand);
			
			// The cursor follows the new current action when it asks for ActionCursor; otherwise
			// the standard cross cursor is shown.
			if ((CurrentAction.MouseDrawElements & MouseDrawElements.ActionCursor) == MouseDrawElements.ActionCursor)
				_TrackControl.Cursor = CurrentAction.Cursor;
			else
				_TrackControl.Cursor = Cursors.Cross;
			// A non-empty InfoForPrevious string from the finished action is handed as a command
			// to the new current action; its processed flag is discarded.
			if (previousAction != null && previousAction.Length > 0) {
				bool notUsed = false;
				CurrentAction.OnActionDoCommand(previousAction, ref notUsed);
			}
			// The action now on top is resumed, matching the DoSuspendOperation call Push made
			// when it was covered.
			CurrentAction.DoContinueOperation();
			// An empty stack resets the command line and caption.
			if (_ActionList.Count == 0) {
				UserInput = string.Empty;
				Caption = "Command:";
			}
			_TrackControl.ClearRubberList();
			_TrackControl.Refresh();
			OnActionChange();
		}

		/// <summary>
		/// Runs a named command with an empty action ID.
		/// </summary>
		public void RunAction(string actionName)
		{
			RunAction(actionName, string.Empty);
		}

		/// <summary>
		/// Parses the command textbox input to execute an action.
		/// </summary>
		public void RunAction(string actionName, string actionID)
		{
			// Nothing happens without a control, without a command, or when the control has no
			// tracks. An empty name repeats LastCommand.
			if (_TrackControl == null)
				return;

			string cmd = !string.IsNullOrEmpty(actionName) ? actionName : LastCommand;
			if (string.IsNullOrEmpty(cmd))
				return;
			if (_TrackControl.TracksSource.Tracks.Count == 0) {
				return;
			}
			try {
				// Used as the error text unless a BeforeCommand handler replaces it.
				string errorMessage = "Unknown Command !";
				bool accept;
				bool processed = true;
				// A veto clears the command line, shows the error text in a message box if there
				// is any, and stops.
				if (OnIsBeforeCommand()) {
					accept = true;
					OnBeforeCommand(cmd, actionID, ref errorMessage, ref accept);
					if (!accept) {
						UserInput = string.Empty;
						if (errorMessage != null && errorMessage.Length > 0)
							MessageBox.Show(errorMessage);
						return;
					}
				}

				// Built-in commands known to CommandExecutorDef run first; any other name goes to
				// ExecCommand handlers, starting from false, so an unhandled name is reported as
				// an error.
				if (CommandExecutorDef.QueryCanExecute(cmd)) {
					processed = CommandExecutorDef.Execute(this, cmd, actionID);
				}
				else {
					processed = false;
					OnExecCommand(cmd, actionID, ref processed);
				}
				
				if (!processed) {
					TimelineGlobals.Preferences.OnGeneralError(errorMessage, false);
				}
				// An unprocessed command clears the command line; a processed one leaves it as the
				// action set it, for example Push's default keyboard input.
				if (!processed || cmd.Length <= 0)
					UserInput = string.Empty;
			}
			catch (Exception ex) {
				// Any exception while running the command clears the whole stack before it is
				// reported.
				Clear();
				TimelineGlobals.Preferences.OnGeneralError(ex, false);
			}
		}

		/// <summary>
		/// Compares by reference, so this is true whenever the current action is not the default
		/// instance.
		/// </summary>
		public bool IsBusy() {
			return CurrentAction != _DefaultAction;
		}

		public void CaptionChange(string value)
		{
			// Null or empty falls back to the generic command prompt.
			Caption = String.IsNullOrEmpty(value) ? "Command :" : value;
		}

		/// <summary>
		/// Tells if the current cursor position is snapped to some particular location. If that is the case, it has a different draw overlay.
		/// </summary>
		public bool IsSnapped()
		{
			return true;
		}

		/// <summary>
		/// Gets the UniqueID for the active command.
		/// </summary>
		public string CurrentActionID()
		{
			// ID of the top action, or of the default action when the stack is empty.
			return CurrentAction.ActionID;
		}

		/// <summary>
		/// Gets the current point where the mouse pointer lies.
		/// </summary>
		public PointReal GetSnappedPoint(out SnapType snapType, out PointReal from, out PointReal to) {
			// Snaps the current pointer with constraining and selected items included.
			return GetSnappedPoint(true, out snapType, out from, out to);
		}

		/// <summary>
		/// Gets the current point where the mouse pointer lies.
		/// </summary>
		public PointReal GetSnappedPoint(bool constrained, out SnapType snapType, out PointReal from, out PointReal to) {
			return GetSnappedPoint(CurrentPoint, constrained, true, out snapType, out from, out to);
		}

		/// <summary>
		/// Gets the current point where the mouse pointer lies.
		/// </summary>
		public PointReal GetSnappedPoint(PointReal current, bool constrained, bool includeSelection, out SnapType snapType, out PointReal from, out PointReal to) {
			// The snap result is clamped when constrained: X to at least zero and Y to at most
			// zero. Example: a snap result of (-3.2, 1.5) becomes (0, 0), while (4, -2) is
			// unchanged.
			PointReal result = current;
			result = SnapPointToGridOrGuides(current, includeSelection, out snapType, out from, out to);
			if (constrained) {
				if (result.X < 0.0) result.X = 0.0;
				if (result.Y > 0.0) result.Y = 0.0;
			}
			return result;
		}

		/// <summary>
		/// Allows action to add a point in the action.
		/// </summary>
		public void AddPointToCurrentAction(PointReal p) {
			// Simulates a single left click at the world point, converted to pixels, as move, down
			// and up in that order, so overlays and the action see the same sequence as real
			// input. The down step reaches the action only if the command line reads as empty at
			// that moment.
			if (_TrackControl == null)
				return;
			Point pt = _TrackControl.Grapher.RealToPoint(p);
			MouseEventArgs me = new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 1);
			TrackControl_MouseMove(this, me);
			TrackControl_MouseDown(this, me);
			TrackControl_MouseUp(this, me);
		}

		/// <summary>
		/// Allows the current action to add a point relatively in the action.
		/// </summary>
		public void AddRelativePointToCurrentAction(PointReal P) {
			// The point is taken as an offset from the current action's LastClicked; nothing
			// happens when that is null. Example: last click (10, 5) plus P (2, -1) clicks at (12,
			// 4).
			if (CurrentAction.LastClicked != null) {
				double dX = P.X;
				double dY = P.Y;
				AddPointToCurrentAction(new PointReal(CurrentAction.LastClicked.Value.X + (double)dX,
												CurrentAction.LastClicked.Value.Y + (double)dY));
			}
		}

		/// <summary>
		/// Adds a relative point with an angle measure, use to trace orthomode lines.
		/// </summary>
		public void AddRelativeAngleToCurrentAction(double Dist, double Angle) {
			if (CurrentAction.LastClicked != null) {
				// The angle is in degrees and converted to radians. Example: Dist 10 and Angle 90
				// from (0, 0) gives about (0, 10).
				double angle = Angle * Math.PI / 180.0;
				double dX = Dist * Math.Cos(angle);
				double dY = Dist * Math.Sin(angle);
				AddPointToCurrentAction(new PointReal(CurrentAction.LastClicked.Value.X + (double)dX,
														CurrentAction.LastClicked.Value.Y + (double)dY));
			}
		}

		/// <summary>
		/// Adds all points of the list to the current action, one by one.
		/// </summary>
		public void AddPointListToCurrentAction(Vector P) {
			// Each point goes through a full simulated click, so an action that finishes midway
			// receives the remaining points after the pop.
			for (int i = 0; i < P.Count; i++)
				AddPointToCurrentAction(P[i]);
		}

		/// <summary>
		/// Only X is changed. Guides take precedence: the first visible item edge within the
		/// aperture wins and returns at once, and the grid is tried only when no guide matched.
		/// from/to describe the guide line to draw.
		/// </summary>
		private PointReal SnapPointToGridOrGuides(PointReal value, bool includeSelection, out SnapType snapType, out PointReal from, out PointReal to) {
			snapType = SnapType.None;
			from = PointReal.Empty;
			to = PointReal.Empty;
			PointReal result, current;
			result = value;
			if (TrackControl.SnapToGuides) { // to position
				RectReal viewWindow = TrackControl.Grapher.CurrentParams.VisualWindow;
				// The guide aperture is given in pixels and converted to world units separately
				// for each axis.
				PointReal aperture = new PointReal(TrackControl.Grapher.DistToRealX(TrackControl.GuideSnapAperture.X), TrackControl.Grapher.DistToRealY(TrackControl.GuideSnapAperture.Y));
				foreach (Track track in TrackControl.TracksSource.Tracks) {
					// Closed or hidden tracks are skipped, as are tracks whose background is
					// outside the visible window.
					if (!track.IsOpened || !track.Visible) {
						continue;
					}
					BackgroundTrack backTrack = TrackControl.GetBackgroundTrack(track);
					if (!Globals.IsRectVisible(backTrack.Bounds, viewWindow)) {
						continue;
					}
					TrackItemStorageEnumerator trackItemEnum = track.GetTrackItemStorageEnumerator();
					foreach (TrackItemStorage trackItem in trackItemEnum) {
						if (trackItem.IsDeleted) {
							continue;
						}
						if (!Globals.IsRectVisible(trackItem.Bounds, viewWindow))
							continue;
						TrackItem item = trackItem.LoadTrackItem();
						// Disabled items are always skipped; selected items are skipped only when
						// includeSelection is false.
						if (!item.Enabled || !includeSelection && TrackControl.Selection.IsSelected(track, trackItem.Oid)) {
							continue;
						}

						// The box is centered at the pointer's own Y, so only X distance matters.
						// Example: Xmin 10, aperture X 0.5, pointer X 10.3 snaps X to 10. The
						// guide runs from the pointer's height to the item's vertical middle.
						current = new PointReal(item.Bounds.Xmin, value.Y);
						RectReal itemRect = Globals.Rect2D(current.X - aperture.X, current.Y - aperture.Y, current.X + aperture.X, current.Y + aperture.Y);
						if (Globals.IsPointInBox2D(value, itemRect)) {
							result.X = item.Bounds.Xmin;
							snapType = SnapType.Guide;
							from = new PointReal(item.Bounds.Xmin, value.Y);
							to = new PointReal(item.Bounds.Xmin, (item.Bounds.Ymin + item.Bounds.Ymax) / 2.0);
							return result;
						}
						// The right edge is tried only when the left edge missed.
						current = new PointReal(item.Bounds.Xmax, value.Y);
						itemRect = Globals.Rect2D(current.X - aperture.X, current.Y - aperture.Y, current.X + aperture.X, current.Y + aperture.Y);
						if (Globals.IsPointInBox2D(value, itemRect)) {
							result.X = item.Bounds.Xmax;
							snapType = SnapType.Guide;
							from = new PointReal(item.Bounds.Xmax, value.Y);
							to = new PointReal(item.Bounds.Xmax, (item.Bounds.Ymin + item.Bounds.Ymax) / 2.0);
							return result;
						}
					}
				}
			}
			if (TrackControl.SnapToGrid) { // to grid
				// The grid spacing is measured in screen pixels; snapping happens only when both
				// spacings are at least 8 pixels. Example: spacing 1.0 and X 7.6 gives X 8.0,
				// while Y is left as it was.
				int spanX = (int)Math.Abs(TrackControl.Grapher.RealToDistX(TrackControl.GridSnapSepX));
				int spanY = (int)Math.Abs(TrackControl.Grapher.RealToDistY(TrackControl.GridSnapSepY));
				if (spanX >= 8 && spanY >= 8) {
					result.X = Math.Round(value.X / TrackControl.GridSnapSepX) * TrackControl.GridSnapSepX;
					snapType = SnapType.Grid;
				}
			}
			return result;
		}

		public bool IsInDesignMode() {
			return DesignMode;
		}

		/// <summary>
		/// Clears the stack when the control is disposed, ending every pending action through
		/// KillAction.
		/// </summary>
		public void TrackControlDisposed(object sender, EventArgs e) {
			Clear();
		}

		public bool SelectInFrame(RectReal frame, GroupMode mode,
													ref RectReal selRect, List<string> selectedLayers, bool select) {
			return SelectInFrame(frame, mode, ref selRect, selectedLayers, select, string.Empty);
		}

		/// <summary>
		/// Selects or unselects items on visible, open, unlocked tracks, optionally only those
		/// named in selectedLayers. Returns true when any item matched and sets selRect to the
		/// union of the matched items' bounds, which stays RectReal.Invalid when nothing matched.
		/// </summary>
		public bool SelectInFrame(RectReal frame, GroupMode mode, 
					ref RectReal selRect, List<string> selectedLayers, bool select, string filterExpression) {
			if (_TrackControl == null || _TrackControl.TracksSource.Tracks.Count == 0) {
				return false;
			}
			bool selected = false;
			RectReal viewWindow = _TrackControl.Grapher.CurrentParams.VisualWindow;
			// Reordered so its corners are min and max, whichever way the frame was dragged.
			frame = Globals.ReorderRect2D(frame);
			bool hasSelection = false;
			RectReal outSelRect = RectReal.Invalid;
			TrackItem item;

			// Crossing mode keeps one reusable TrackItem per TrackItemID and loads each stored
			// record into it, instead of creating an object per item.
			Dictionary<int, TrackItem> items = new Dictionary<int, TrackItem>();
			// MinDrawLimit is set to zero for the scan and restored in finally. Selection changes
			// are batched between BeginUpdate and EndUpdate, and the wait cursor is shown
			// meanwhile.
			int state = TimelineGlobals.Preferences.MinDrawLimit;
			TimelineGlobals.Preferences.MinDrawLimit = 0;
			_TrackControl.Selection.BeginUpdate();
			bool updated = false;
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try {
				int start = Environment.TickCount;
				int index, trackIndex;
				Track track;
				// Tracks are scanned from last to first.
				for (trackIndex = _TrackControl.TracksSource.Tracks.Count - 1; trackIndex >= 0; trackIndex--) {
					track = _TrackControl.TracksSource.Tracks[trackIndex];
					if (!track.Visible || !track.IsOpened || !track.Unlocked || 
							(selectedLayers != null && selectedLayers.Count > 0 && selectedLayers.IndexOf(track.Name) < 0)) {
						continue;
					}
					// The enumerator is limited to the frame and disposed in finally, even when an
					// item throws.
					TrackItemStorageEnumerator trackItemEnum = track.GetTrackItemStorageEnumerator(frame, true);
					try {
						foreach (TrackItemStorage trackItem in trackItemEnum) {
							if (trackItem.IsDeleted)
								continue;
							RectReal itemBounds = trackItem.Bounds;
							if (!Globals.IsRectVisible(itemBounds, viewWindow))
								continue;
							index = trackItem.Oid;

							// Window mode decides containment with the bounds tests. Without
							// PartialSelect, IsFullInsideBounds is used instead of IsInsideBounds.
							if (mode == GroupMode.Window) {
								RectReal bounds = trackItem.Bounds;
								// With PartialSelect, the IsInsideBounds test is used.
								if (PartialSelect) {
									if (bounds.IsInsideBounds(frame)) {
										if (select)
											_TrackControl.Selection.Add(track, index);
										else
											_TrackControl.Selection.Unselect(track, index);
										updated = true;
										// The union rectangle grows by taking the larger max
										// corner and the smaller min corner of each matched item.
										PointReal maxBounds = outSelRect.Emax;
										PointReal minBounds = outSelRect.Emin;
										Globals.MaxBound(ref maxBounds, itemBounds.Emax);
										outSelRect.Emax = maxBounds;
										Globals.MinBound(ref minBounds, itemBounds.Emin);
										outSelRect.Emin = minBounds;
										hasSelection = true;
									}
								}
								else {
									if (bounds.IsFullInsideBounds(frame)) {
										if (select) {
											_TrackControl.Selection.Add(track, index);
											updated = true;
										}
										else {
											_TrackControl.Selection.Unselect(track, index);
											updated = true;
										}
										PointReal maxBounds = outSelRect.Emax;
										PointReal minBounds = outSelRect.Emin;
										Globals.MaxBound(ref maxBounds, itemBounds.Emax);
										outSelRect.Emax = maxBounds;
										Globals.MinBound(ref minBounds, itemBounds.Emin);
										outSelRect.Emin = minBounds;
										hasSelection = true;
									}
								}
							}
							else {
								// Other modes load the item's points and test whether its draw
								// points, under its transform, cross the frame.
								int trackItemId = trackItem.TrackItemID;
								if (!items.TryGetValue(trackItemId, out item)) {
									item = TimelineGlobals.CreateTrackItem(trackItemId, TrackItemPhases.Points);
									items.Add(trackItemId, item);
								}
								trackItem.LoadTrackItem(item);

								if (item.DrawPoints.CrossFrame(frame, item.TransformMatrix)) {
									if (select) {
										_TrackControl.Selection.Add(track, index);
										updated = true;
									}
									else {
										_TrackControl.Selection.Unselect(track, index);
										updated = true;
									}
									PointReal maxBounds = outSelRect.Emax;
									PointReal minBounds = outSelRect.Emin;
									Globals.MaxBound(ref maxBounds, itemBounds.Emax);
									outSelRect.Emax = maxBounds;
									Globals.MinBound(ref minBounds, itemBounds.Emin);
									outSelRect.Emin = minBounds;
									hasSelection = true;
								}
							}
						}
					}
					finally {
						if (trackItemEnum != null) trackItemEnum.Dispose();
					}
					if (selected) {
						break;
					}
				}
			}
			finally {
				// EndUpdate gets updated, which is true only if some item was added or unselected.
				_TrackControl.Selection.EndUpdate(updated);
				TimelineGlobals.Preferences.MinDrawLimit = state;
				Cursor.Current = oldCursor;
			}
			selRect = outSelRect;
			return hasSelection;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
			_IsDisposed = true;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
