/*
 * Adds a General settings job showing FormFieldsGeneral's dialog, which is disposed once it
 * closes.
 */
using Marketing.Workspaces;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddSettingsJobs()
        {
            AddJob("General settings", () => { using (var form = new FormFieldsGeneral()) form.EnterDialog(); });
        }
    }
}
