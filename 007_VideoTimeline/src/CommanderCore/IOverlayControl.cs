/*
 * Declares what an overlay control must provide: three mouse handlers that each return a bool,
 * Paint and AfterPaint passes, a Visible flag and a settable TrackCommander; SnapType lists None,
 * Guide and Grid.
 */
using System.Windows.Forms;

namespace VideoTimeline.CommanderCore
{
    public interface IOverlayControl
    {
        bool MouseDown(MouseEventArgs e);
        bool MouseMove(MouseEventArgs e);
        bool MouseUp(MouseEventArgs e);
        void Paint(PaintEventArgs e);
        void AfterPaint(PaintEventArgs e);
        bool Visible { get; set; }
        TrackCommander Commander { get; set; }
    }

    public enum SnapType
    {
        None,
        Guide,
        Grid
    }
}
