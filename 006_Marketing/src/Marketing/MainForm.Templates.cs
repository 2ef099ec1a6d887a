/*
 * Adds a Templates job showing FormPropertiesEditTempl's dialog, which is disposed once it closes.
 */
using Marketing.Forms;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddTemplateJobs()
        {
            AddJob("Templates", () => { using (var form = new FormPropertiesEditTempl()) form.EnterDialog(); });
        }
    }
}
