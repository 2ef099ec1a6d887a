using Marketing.Forms;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddSmsJobs()
        {
            // The SMS wizard has no EnterDialog of its own: it is shown as a dialog.
            AddJob("Send SMS", () => { using (var form = new FormSendSMSWizard()) form.ShowDialog(this); });
        }
    }
}
