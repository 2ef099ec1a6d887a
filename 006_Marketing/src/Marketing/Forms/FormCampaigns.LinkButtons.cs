/*
 * Handles button presses on two editor controls of the campaigns form, showing the entered text in
 * a browse dialog or in Windows Explorer, and frees the form's components on disposal.
 */
using System;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace Marketing.Forms
{
    public partial class FormCampaigns : DevExpress.XtraEditors.XtraForm
    {
        private void HandleUrlButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (this.linkEdit.Text != String.Empty)
            {
                // The pressed button's Tag picks the action: 0 opens the browse dialog and 1 opens
                // Explorer. A null Tag converts to 0, and any other value does nothing.
                int buttonAction = Convert.ToInt32(e.Button.Tag);
                if (buttonAction == 0)
                {
                    using (Frm_BrowseUrl browseDialog = new Frm_BrowseUrl())
                        browseDialog.EnterDialog(this.linkEdit.Text);
                    return;
                }
                if (buttonAction == 1)
                {
                    // Explorer's /select switch opens the containing folder with the named item
                    // highlighted.
                    System.Diagnostics.Process.Start("EXPLORER.EXE", "/select, \"" + this.linkEdit.Text);
                }
            }
        }

        private void HandleDialogButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (this.browseEdit.Text != String.Empty)
                using (Frm_BrowseUrl browseDialog = new Frm_BrowseUrl())
                    browseDialog.EnterDialog(this.browseEdit.Text);
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
