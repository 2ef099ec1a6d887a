using System.Windows.Forms;

namespace Shared
{
    /// <summary>
    /// Attached by each dialog to itself when it opens: the form previews its keys (so its own key
    /// handlers see them first), and when it closes its owner (or the first open window, the main
    /// one) is brought back to the front. The methods the dialogs call under other names attach
    /// the same way.
    /// </summary>
    internal class ColorMixerDialogHelper
    {
        internal Form frm;

        internal ColorMixerDialogHelper(Form form, bool preview)
        {
            Attach(form, preview);
        }

        internal Form FormParent { get { return frm; } set { frm = value; } }
        internal Form Parent { get { return frm; } set { frm = value; } }
        internal Control EventsSource { get; set; }

        internal void Attach(Control control, bool preview)
        {
            Form form = control as Form ?? control.FindForm();
            if (form == null || form == frm) return;
            frm = form;
            if (preview) form.KeyPreview = true;
            form.FormClosed += (s, e) =>
            {
                Form back = form.Owner ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
                if (back != null && !back.IsDisposed) back.Activate();
            };
        }

        internal void LoadLicenseFile(Form form, bool preview) { Attach(form, preview); }
        internal void HiddenKeyPreview(Form form, bool preview) { Attach(form, preview); }
        internal void ActivateDialogParent(Form form, bool preview) { Attach(form, preview); }
        internal void SetUpMouseAndKeyboardEvents(Control control, bool preview) { Attach(control, preview); }
    }
}
