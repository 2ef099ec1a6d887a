using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Attached by each dialog to itself when it opens: the form previews its keys, so Escape
    /// closes it, and when it closes its owner (or the first open window, the main one) is brought back to the front.
    /// The methods the dialogs call under other names attach the same way.
    /// </summary>
    internal class ColorMixerDialogHelper
    {
        internal Form frm;

        internal ColorMixerDialogHelper(Form form, bool closeOnEscape)
        {
            Attach(form, closeOnEscape);
        }

        internal Form FormParent { get { return frm; } set { frm = value; } }
        internal Form Parent { get { return frm; } set { frm = value; } }
        internal Control EventsSource { get; set; }

        internal void Attach(Control control, bool closeOnEscape)
        {
            Form form = control as Form ?? control.FindForm();
            if (form == null || form == frm) return;
            frm = form;
            form.KeyPreview = true;
            if (closeOnEscape)
                form.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) { e.Handled = true; form.Close(); } };
            form.FormClosed += (s, e) =>
            {
                Form back = form.Owner ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
                if (back != null && !back.IsDisposed) back.Activate();
            };
        }

        internal void LoadLicenseFile(Form form, bool closeOnEscape) { Attach(form, closeOnEscape); }
        internal void HiddenKeyPreview(Form form, bool closeOnEscape) { Attach(form, closeOnEscape); }
        internal void ActivateDialogParent(Form form, bool closeOnEscape) { Attach(form, closeOnEscape); }
        internal void SetUpMouseAndKeyboardEvents(Control control, bool closeOnEscape) { Attach(control, closeOnEscape); }
    }
}
