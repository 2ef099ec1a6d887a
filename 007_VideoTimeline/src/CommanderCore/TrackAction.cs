using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.CommanderCore
{
    /// <summary>
    /// Base of the interactive tools a TrackCommander runs on a TrackControl. The commander hands
    /// the control's input to the current action through the On* methods; an action reacts through
    /// the matching events, and sets Finished when its work is done so the commander pops it.
    /// </summary>
    public class TrackAction : Component
    {
        private static readonly object MouseDownEventKey = new object();
        private static readonly object MouseMoveEventKey = new object();
        private static readonly object MouseUpEventKey = new object();
        private static readonly object KeyPressEventKey = new object();
        private static readonly object KeyDownEventKey = new object();
        private static readonly object KeyUpEventKey = new object();
        private static readonly object PaintEventKey = new object();
        private static readonly object AfterPaintEventKey = new object();
        private static readonly object DoubleClickEventKey = new object();
        private static readonly object GotFocusEventKey = new object();
        private static readonly object LostFocusEventKey = new object();
        private static readonly object InitializeEventKey = new object();
        private static readonly object FinalizedEventKey = new object();
        private static readonly object SuspendEventKey = new object();
        private static readonly object ContinueEventKey = new object();

        private string _Caption = string.Empty;

        public TrackCommander Commander { get; set; }
        public bool Finished { get; set; }
        public bool Finishing { get; set; }
        public string ActionID { get; set; }
        public string CommandName { get; set; }
        public Cursor Cursor { get; set; } = Cursors.Cross;
        public bool CanBeSuspended { get; set; } = true;
        public bool SnapAlways { get; set; }
        public MouseDrawElements MouseDrawElements { get; set; }
        /// <summary>The kind of input the command line expects while the action runs.</summary>
        public InputType ExpectedDataType { get; set; }
        public string DefaultKeyboardInput { get; set; } = string.Empty;
        /// <summary>A command string handed to the action that resumes when this one finishes.</summary>
        public string InfoForPrevious { get; set; }
        /// <summary>An action that takes this one's place when it finishes.</summary>
        public TrackAction ChainedTo { get; set; }
        public PointReal? LastClicked { get; set; }
        public PointReal FullViewCursorPos { get; set; }

        /// <summary>The caption of the command line while the action runs; setting it updates the commander's.</summary>
        public string Caption
        {
            get { return _Caption; }
            set
            {
                _Caption = value;
                if (Commander != null && object.ReferenceEquals(Commander.CurrentAction, this))
                    Commander.Caption = value;
            }
        }

        /// <summary>Sends a message to the commander's status line.</summary>
        public string StatusMessage
        {
            get { return null; }
            set { if (Commander != null) Commander.StatusMessage = value; }
        }

        public event MouseEventHandler MouseDown { add { Events.AddHandler(MouseDownEventKey, value); } remove { Events.RemoveHandler(MouseDownEventKey, value); } }
        public event MouseEventHandler MouseMove { add { Events.AddHandler(MouseMoveEventKey, value); } remove { Events.RemoveHandler(MouseMoveEventKey, value); } }
        public event MouseEventHandler MouseUp { add { Events.AddHandler(MouseUpEventKey, value); } remove { Events.RemoveHandler(MouseUpEventKey, value); } }
        public event KeyPressEventHandler KeyPress { add { Events.AddHandler(KeyPressEventKey, value); } remove { Events.RemoveHandler(KeyPressEventKey, value); } }
        public event KeyEventHandler KeyDown { add { Events.AddHandler(KeyDownEventKey, value); } remove { Events.RemoveHandler(KeyDownEventKey, value); } }
        public event KeyEventHandler KeyUp { add { Events.AddHandler(KeyUpEventKey, value); } remove { Events.RemoveHandler(KeyUpEventKey, value); } }
        public event PaintEventHandler Paint { add { Events.AddHandler(PaintEventKey, value); } remove { Events.RemoveHandler(PaintEventKey, value); } }
        public event PaintEventHandler AfterPaint { add { Events.AddHandler(AfterPaintEventKey, value); } remove { Events.RemoveHandler(AfterPaintEventKey, value); } }
        public event EventHandler DoubleClick { add { Events.AddHandler(DoubleClickEventKey, value); } remove { Events.RemoveHandler(DoubleClickEventKey, value); } }
        public event EventHandler GotFocus { add { Events.AddHandler(GotFocusEventKey, value); } remove { Events.RemoveHandler(GotFocusEventKey, value); } }
        public event EventHandler LostFocus { add { Events.AddHandler(LostFocusEventKey, value); } remove { Events.RemoveHandler(LostFocusEventKey, value); } }
        public event EventHandler Initialize { add { Events.AddHandler(InitializeEventKey, value); } remove { Events.RemoveHandler(InitializeEventKey, value); } }
        public event EventHandler Finalized { add { Events.AddHandler(FinalizedEventKey, value); } remove { Events.RemoveHandler(FinalizedEventKey, value); } }
        public event EventHandler Suspend { add { Events.AddHandler(SuspendEventKey, value); } remove { Events.RemoveHandler(SuspendEventKey, value); } }
        public event EventHandler Continue { add { Events.AddHandler(ContinueEventKey, value); } remove { Events.RemoveHandler(ContinueEventKey, value); } }

        private void Raise(object key, object sender, EventArgs e)
        {
            Delegate handler = Events[key];
            if (handler != null) handler.DynamicInvoke(sender, e);
        }

        public void OnMouseDown(object sender, MouseButtons button, int clicks, Point p, int delta)
        {
            Raise(MouseDownEventKey, sender, new MouseEventArgs(button, clicks, p.X, p.Y, delta));
        }
        public void OnMouseMove(object sender, MouseButtons button, int clicks, Point p, int delta)
        {
            Raise(MouseMoveEventKey, sender, new MouseEventArgs(button, clicks, p.X, p.Y, delta));
        }
        public void OnMouseUp(object sender, MouseButtons button, int clicks, Point p, int delta)
        {
            Raise(MouseUpEventKey, sender, new MouseEventArgs(button, clicks, p.X, p.Y, delta));
        }
        public void OnKeyPress(object sender, char keyChar) { Raise(KeyPressEventKey, sender, new KeyPressEventArgs(keyChar)); }
        public void OnKeyDown(object sender, Keys keyData) { Raise(KeyDownEventKey, sender, new KeyEventArgs(keyData)); }
        public void OnKeyUp(object sender, Keys keyData) { Raise(KeyUpEventKey, sender, new KeyEventArgs(keyData)); }
        public void OnPaint(object sender, Graphics graphics, Rectangle clip) { Raise(PaintEventKey, sender, new PaintEventArgs(graphics, clip)); }
        public void OnAfterPaint(object sender, Graphics graphics, Rectangle clip) { Raise(AfterPaintEventKey, sender, new PaintEventArgs(graphics, clip)); }
        public void OnDoubleClick(object sender) { Raise(DoubleClickEventKey, sender, EventArgs.Empty); }
        public void OnGotFocus(object sender) { Raise(GotFocusEventKey, sender, EventArgs.Empty); }
        public void OnLostFocus(object sender) { Raise(LostFocusEventKey, sender, EventArgs.Empty); }
        public void OnInitialize() { Raise(InitializeEventKey, this, EventArgs.Empty); }
        public void OnFinalized() { Raise(FinalizedEventKey, this, EventArgs.Empty); }
        public void DoSuspendOperation() { Raise(SuspendEventKey, this, EventArgs.Empty); }
        public void DoContinueOperation() { Raise(ContinueEventKey, this, EventArgs.Empty); }

        /// <summary>
        /// A command string sent to the action (typed, or handed on by a finishing action). The base
        /// action knows none and leaves processed unchanged.
        /// </summary>
        public virtual void OnActionDoCommand(string command, ref bool processed)
        {
        }

        /// <summary>
        /// The full view cursor is drawn by the control over its picture; the action asks for a
        /// repaint of the rubber items at the cursor position.
        /// </summary>
        public void DrawFullViewCursor()
        {
            if (Commander != null && Commander.TrackControl != null)
                Commander.TrackControl.InvalidateIfRubberList();
        }
    }
}
