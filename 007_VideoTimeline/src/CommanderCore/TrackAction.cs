using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace VideoTimeline.CommanderCore
{
    /// <summary>
    /// One interactive command of a TrackCommander (select, move, add, reshape...): it receives
    /// the control's mouse, key and paint events while it is the current action, until Finished.
    /// </summary>
    public class TrackAction : Component
    {
        public TrackCommander Commander { get; set; }
        public string ActionID { get; set; }
        public string Caption { get; set; }
        public string CommandName { get; set; }
        public Cursor Cursor { get; set; } = Cursors.Default;
        public bool Finished { get; set; }

        public event MouseEventHandler MouseDown, MouseMove, MouseUp;
        public event KeyEventHandler KeyDown, KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event PaintEventHandler Paint;
        public event EventHandler Initialize, DoubleClick;

        public void OnMouseDown(object sender, MouseEventArgs e) { if (MouseDown != null) MouseDown(sender, e); }
        public void OnMouseMove(object sender, MouseEventArgs e) { if (MouseMove != null) MouseMove(sender, e); }
        public void OnMouseUp(object sender, MouseEventArgs e) { if (MouseUp != null) MouseUp(sender, e); }
        public void OnKeyDown(object sender, KeyEventArgs e) { if (KeyDown != null) KeyDown(sender, e); }
        public void OnKeyUp(object sender, KeyEventArgs e) { if (KeyUp != null) KeyUp(sender, e); }
        public void OnKeyPress(object sender, KeyPressEventArgs e) { if (KeyPress != null) KeyPress(sender, e); }
        public void OnPaint(object sender, PaintEventArgs e) { if (Paint != null) Paint(sender, e); }
        public void OnDoubleClick(object sender, EventArgs e) { if (DoubleClick != null) DoubleClick(sender, e); }

        /// <summary>Starts the action: it is not finished until it says so.</summary>
        public void OnInitialize()
        {
            Finished = false;
            if (Initialize != null) Initialize(this, EventArgs.Empty);
        }
    }
}
