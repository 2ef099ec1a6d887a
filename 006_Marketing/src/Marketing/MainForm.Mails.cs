/*
 * Adds a Send mails job that opens the mail wizard, disposed when closed.
 */
using Marketing.Forms;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddMailJobs()
        {
            AddJob("Send mails", () => { using (var form = new FormSendMailsWizard()) form.EnterDialog(); });
        }
    }
}
