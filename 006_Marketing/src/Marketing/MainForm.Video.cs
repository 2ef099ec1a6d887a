/*
 * Gives each group campaign an item in the given menu that opens FormCreateVideo for it.
 */
using DevExpress.XtraBars;
using MarketingBO;
using Marketing.Video;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddVideoJob(BarSubItem menu, GroupCampaign group)
        {
            AddGroupItem(menu, group, g => { using (var form = new FormCreateVideo()) form.EnterDialog(g); });
        }
    }
}
