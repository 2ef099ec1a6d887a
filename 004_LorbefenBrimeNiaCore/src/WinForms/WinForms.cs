using System.Windows.Forms;

namespace Lorbefen.BrimeNia.WinForms
{
    /// <summary>What a pointer action on a map or track view is doing with the selection.</summary>
    public enum SelectionMode
    {
        None,
        /// <summary>Moving the selected items.</summary>
        Dragging,
        /// <summary>A selection rectangle is being drawn.</summary>
        Rubber,
        RubberBanding,
        /// <summary>Scaling or rotating the selected items.</summary>
        Transforming
    }

    /// <summary>Cursors of the views.</summary>
    public static class GlobalResources
    {
        /// <summary>The cursor shown while drawing a shape.</summary>
        public static Cursor crDrawCross
        {
            get { return Cursors.Cross; }
        }
    }
}
