using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using Marketing.BO;
using MarketingBO;
using Shared;
using VideoTimeline;
using VideoTimeline.Engine;

namespace Marketing.Html5Canvas
{
    /// <summary>The publishing settings StartUpload hands to the upload worker.</summary>
    public class Html5FtpUploadInfo
    {
        public string Template { get; set; }
        public string ImagesSubdirectory { get; set; }
        public string JavascriptSubdirectory { get; set; }
        public string MediaSubdirectory { get; set; }
        public string StartPage { get; set; }
        public bool ObfuscateEngine { get; set; }
        public bool ObfuscateAnimator { get; set; }
        public bool CopyImages { get; set; }
        public bool CopySounds { get; set; }
        public bool PreserverAspect { get; set; }
    }

    // The members of Frm_CreateHtml5CanvasMarketing its own files call and no file of the first
    // commit holds: the progress handler, the expression solver, the upload worker's handlers and
    // the abort button's handler.
    public partial class Frm_CreateHtml5CanvasMarketing
    {
        private Lorbefen.BrimeNia.Core.ProgressEventHandler progressHandler;

        /// <summary>A template expression naming a property of the campaign ([Name]) gets its value.</summary>
        private void Solve_Expressions(object sender, SolveExpressionEventArgs e)
        {
            PropertyInfo property = typeof(Campaign).GetProperty((e.Expression ?? string.Empty).Trim('[', ']'),
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null && SelectedCampaign != null)
                e.Result = Convert.ToString(property.GetValue(SelectedCampaign, null));
        }

        /// <summary>
        /// Sends each generated campaign folder, with its subfolders, to the FTP server of the
        /// general settings, under FtpBaseSubdir/html5canvascampaign&lt;Oid&gt;.
        /// </summary>
        private void UploadWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var info = (Html5FtpUploadInfo)e.Argument;
            using (var uow = new UnitOfWork(AppDatabase.Database.DataLayer))
            {
                GeneralInformation ftp = uow.FindObject<GeneralInformation>(CriteriaOperator.Parse("Oid = 1"));
                if (ftp == null || string.IsNullOrEmpty(ftp.FtpServer)) throw new InvalidOperationException("No FTP server in the general settings.");
                string root = MergeFieldRegistry.CombineUri("ftp://" + ftp.FtpServer, ftp.FtpBaseSubdir ?? string.Empty);
                foreach (string folder in campaignFolders)
                {
                    if (UploadWorker.CancellationPending) { e.Cancel = true; return; }
                    UploadWorker.ReportProgress(0, folder);
                    UploadFolder(MergeFieldRegistry.CombineUri(root, Path.GetFileName(folder)), folder, ftp);
                }
                // An abort after the loop's last check leaves files unsent: no remote page then.
                e.Cancel = UploadWorker.CancellationPending;
                e.Result = info.StartPage;
            }
        }

        private void UploadFolder(string uri, string folder, GeneralInformation ftp)
        {
            EnsureFtpDirectory(uri, ftp);
            UploadFiles(uri, Directory.GetFiles(folder), ftp);
            foreach (string sub in Directory.GetDirectories(folder))
                UploadFolder(MergeFieldRegistry.CombineUri(uri, Path.GetFileName(sub)), sub, ftp);
        }

        private void UploadWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            LogMemo.Text += Convert.ToString(e.UserState) + Environment.NewLine;
        }

        /// <summary>Gives the wizard back and, after a finished upload, sets each campaign's remote page.</summary>
        private void UploadWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PublishButton.Enabled = true;
            UploadPage.AllowCancel = UploadPage.AllowBack = UploadPage.AllowNext = true;
            ProgressLayoutItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            BrowsersBar.Enabled = true;
            AbortButton.Enabled = false;
            if (e.Error != null) { XtraMessageBox.Show(e.Error.Message); return; }
            if (e.Cancelled) return;
            GeneralInformation ftp = unitOfWork.FindObject<GeneralInformation>(CriteriaOperator.Parse("Oid = 1"));
            for (int i = 0; i < campaigns.Count; i++)
            {
                campaigns[i].Html5CanvasRemoteWebPage = MergeFieldRegistry.CombineUri(MergeFieldRegistry.CombineUri(
                    ftp.FtpUrlAccess ?? string.Empty, Path.GetFileName(campaignFolders[i])), Convert.ToString(e.Result));
                campaigns[i].Save();
            }
            if (unitOfWork.InTransaction) unitOfWork.CommitChanges();
            LogMemo.Text += "Upload finished" + Environment.NewLine;
        }

        private void AbortUpload(object sender, EventArgs e)
        {
            UploadWorker.WorkerSupportsCancellation = true;
            UploadWorker.CancelAsync();
            AbortButton.Enabled = false;
        }
    }
}
