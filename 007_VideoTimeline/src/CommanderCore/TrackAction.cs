using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.CommanderCore
{
    /// <summary>What the control draws for the current action while the pointer moves (flags).</summary>
    [Flags]
    public enum MouseDrawElements
    {
        None = 0,
        Line = 1,
        PolyLineConstantFirstPoint = 2,
        FullScreenCursor = 4,
        ActionCursor = 8
    }

    /// <summary>
    /// One interactive command of a TrackCommander (select, move, add, reshape...): while it is
    /// the current action it receives the control's mouse, key, focus and paint events, until it
    /// is Finished. An action may leave a command for the one beneath it (InfoForPrevious) or
    /// hand over to another (ChainedTo).
    /// </summary>
    public class TrackAction : Component
    {
        public TrackCommander Commander { get; set; }
        public string ActionID { get; set; }
        public string Caption { get; set; }
        public string CommandName { get; set; }
        public Cursor Cursor { get; set; } = Cursors.Default;
        public bool Finished { get; set; }
        public bool Finishing { get; set; }
        public bool CanBeSuspended { get; set; } = true;
        public string InfoForPrevious { get; set; }
        public TrackAction ChainedTo { get; set; }
        public string DefaultKeyboardInput { get; set; } = string.Empty;
        public MouseDrawElements MouseDrawElements { get; set; }
        /// <summary>Points given to this action snap to the grid and guides even without the snap key.</summary>
        public bool SnapAlways { get; set; }
        /// <summary>What typed input the action takes.</summary>
        public InputType ExpectedDataType { get; set; }
        /// <summary>The last point clicked in this action (map units), if any.</summary>
        public PointReal? LastClicked { get; set; }
        /// <summary>Where the full-view cursor is drawn (map units).</summary>
        public PointReal FullViewCursorPos { get; set; }

        public event MouseEventHandler MouseDown, MouseMove, MouseUp;
        public event KeyEventHandler KeyDown, KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event PaintEventHandler Paint, AfterPaint;
        public event EventHandler Initialize, Finalized, DoubleClick, GotFocus, LostFocus, SuspendOperation, ContinueOperation;

        public void OnMouseDown(object sender, MouseButtons button, int clicks, Point p, int delta) { if (MouseDown != null) MouseDown(sender, new MouseEventArgs(button, clicks, p.X, p.Y, delta)); }
        public void OnMouseMove(object sender, MouseButtons button, int clicks, Point p, int delta) { if (MouseMove != null) MouseMove(sender, new MouseEventArgs(button, clicks, p.X, p.Y, delta)); }
        public void OnMouseUp(object sender, MouseButtons button, int clicks, Point p, int delta) { if (MouseUp != null) MouseUp(sender, new MouseEventArgs(button, clicks, p.X, p.Y, delta)); }
        public void OnKeyPress(object sender, char keyChar) { if (KeyPress != null) KeyPress(sender, new KeyPressEventArgs(keyChar)); }
        public void OnKeyDown(object sender, Keys keyData) { if (KeyDown != null) KeyDown(sender, new KeyEventArgs(keyData)); }
        public void OnKeyUp(object sender, Keys keyData) { if (KeyUp != null) KeyUp(sender, new KeyEventArgs(keyData)); }
        public void OnGotFocus(object sender) { if (GotFocus != null) GotFocus(sender, EventArgs.Empty); }
        public void OnLostFocus(object sender) { if (LostFocus != null) LostFocus(sender, EventArgs.Empty); }
        public void OnDoubleClick(object sender) { if (DoubleClick != null) DoubleClick(sender, EventArgs.Empty); }
        public void OnPaint(object sender, Graphics graphics, Rectangle clip) { if (Paint != null) Paint(sender, new PaintEventArgs(graphics, clip)); }
        public void OnAfterPaint(object sender, Graphics graphics, Rectangle clip) { if (AfterPaint != null) AfterPaint(sender, new PaintEventArgs(graphics, clip)); }

        /// <summary>Starts the action: it is not finished until it says so.</summary>
        public void OnInitialize()
        {
            Finished = Finishing = false;
            if (Initialize != null) Initialize(this, EventArgs.Empty);
        }

        public void OnFinalized()
        {
            if (Finalized != null) Finalized(this, EventArgs.Empty);
        }

        /// <summary>A command left by the action that finished above this one; handled tells whether it was taken.</summary>
        public virtual void OnActionDoCommand(string command, ref bool handled)
        {
        }

        public void DoSuspendOperation() { if (SuspendOperation != null) SuspendOperation(this, EventArgs.Empty); }
        public void DoContinueOperation() { if (ContinueOperation != null) ContinueOperation(this, EventArgs.Empty); }

        /// <summary>Draws the cross-hair over the whole control at FullViewCursorPos when the action asks for it.</summary>
        public void DrawFullViewCursor()
        {
            if ((MouseDrawElements & MouseDrawElements.FullScreenCursor) != 0 && Commander != null && Commander.TrackControl != null)
                Commander.TrackControl.Invalidate();
        }
    }
}
