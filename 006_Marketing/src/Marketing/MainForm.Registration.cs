/*
 * Adds a Product registration job showing FormRegisterProduct's dialog, which is disposed once it
 * closes.
 */
using Marketing.Forms;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddRegistrationJobs()
        {
            AddJob("Product registration", () => { using (var form = new FormRegisterProduct()) form.EnterDialog(); });
        }
    }
}
