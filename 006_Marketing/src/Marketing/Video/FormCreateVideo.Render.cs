using System.Drawing;
using System.IO;
using DevExpress.XtraWizard;
using Lorbefen.BrimeNia.Core;
using MarketingBO;
using Shared;
using VideoTimeline;

namespace Marketing.Video
{
    // What FormCreateVideo's own files leave unjoined: the start of the render when the wizard
    // reaches its render page.
    public partial class FormCreateVideo
    {
        /// <summary>
        /// On the render page: fills the chosen template with the first selected campaign (its
        /// repeatable items once per image, then its expressions), saves the filled copy in the
        /// temporary folder and hands it to RenderVideo, which runs the encoder on it.
        /// </summary>
        private void wizardControl_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
        {
            if (e.Page != xtraTabPageRender) return;
            int[] rows = gridViewCampaigns.GetSelectedRows();
            campaign = rows.Length > 0 ? gridViewCampaigns.GetRow(rows[0]) as Campaign : null;
            TemplateItem template = comboBoxTemplates.SelectedItem as TemplateItem;
            if (campaign == null || template == null) return;
            imageList.Clear();
            imageFilePrefix = Path.Combine(LauncherProgram.TempFolder, "campaign" + campaign.Oid + "_");
            tracksSource1 = new TracksSource();
            MemSourceStorage storage = new MemSourceStorage(tracksSource1);
            storage.New();
            tracksSource1.Storage = storage;
            tracksSource1.SolveExpression += tracksSource1_SolveExpression;
            tracksSource1.Open(template.FileName, null);
            Grapher grapher = new Grapher(96, 96);
            grapher.SetViewPort(new Size(tracksSource1.Width, tracksSource1.Height));
            grapher.SetWindow(0, tracksSource1.Width, 0, tracksSource1.Height);
            UpdateTemplate(grapher);
            tracksSource1.ReplaceDynamicInfo(grapher);
            templateFileName = Path.Combine(LauncherProgram.TempFolder, Path.GetFileName(template.FileName));
            tracksSource1.SaveAs(templateFileName);
            RenderVideo();
        }
    }
}
