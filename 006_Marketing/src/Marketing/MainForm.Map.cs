/*
 * Adds a Customer map job that opens MapMainForm's dialog and disposes it.
 */
using Marketing.Map;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddMapJobs()
        {
            AddJob("Customer map", () => { using (var form = new MapMainForm()) form.EnterDialog(); });
        }
    }
}
