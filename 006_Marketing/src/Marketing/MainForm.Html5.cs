/*
 * Gives each group campaign an item in the passed menu that opens the HTML5 canvas wizard for it.
 */
using DevExpress.XtraBars;
using MarketingBO;
using Marketing.Html5Canvas;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddHtml5Job(BarSubItem menu, GroupCampaign group)
        {
            AddGroupItem(menu, group, g => { using (var form = new Frm_CreateHtml5CanvasMarketing()) form.EnterDialog(g); });
        }
    }
}
