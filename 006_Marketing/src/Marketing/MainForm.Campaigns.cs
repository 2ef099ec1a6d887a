/*
 * Adds a Campaigns job whose form, once closed, rebuilds the group campaign menus.
 */
using Marketing.Forms;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddCampaignJobs()
        {
            AddJob("Campaigns", () => { using (var form = new FormCampaigns()) form.EnterDialog(); RefreshGroupMenus(); });
        }
    }
}
