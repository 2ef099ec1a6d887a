/*
 * Builds HTML5 canvas pages for the campaigns selected in the grid and prepares their upload over
 * FTP. GenerateHtml5Canvas checks the wizard inputs and gives each campaign a fresh output folder
 * copied from the chosen template. It renders the video mockup into three JavaScript files and
 * stores the start page path on the campaign. It then commits the unit of work and offers a
 * preview. LoadTemplateFolders fills the subfolder and start page lists that generation and upload
 * read. StartUpload hands the settings to a background worker, and the FTP helpers report errors
 * through that worker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Net;
using System.Windows.Forms;

using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Views.Grid;

using Lorbefen.BrimeNia.Core;
using VideoTimeline;
using VideoTimeline.TracksCore;
using VideoTimeline.Engine;
using Marketing.BO;
using MarketingBO;
using Shared;

namespace Marketing.Html5Canvas
{
    public partial class Frm_CreateHtml5CanvasMarketing : XtraForm
    {
        #region event handlers
        /// <summary>
        /// Validates the inputs, then runs the whole generation on the UI thread while a wait
        /// cursor shows. Each return in the checks below leaves earlier output on disk untouched.
        /// </summary>
        private void GenerateHtml5Canvas(object sender, EventArgs e)
        {
            // Generation is refused while this flag value is set; the message says the application
            // is simulating.
            if (LauncherProgram.FeatureFlags == OptionFlags.Bit7)
            {

                DialogResult r = XtraMessageBox.Show("No es posible realizar esta acción cuando la aplicación está simulando");

                return;
            }
            if (string.IsNullOrEmpty(Convert.ToString(TemplateCombo.EditValue)))
            {
                DialogResult r = XtraMessageBox.Show("Debe seleccionar la plantilla del video");

                return;

            }
            if (string.IsNullOrEmpty(Convert.ToString(TemplateFolderCombo.EditValue)))
            {
                DialogResult r = XtraMessageBox.Show("Debe seleccionar la plantilla del video");

                return;
            }
            if (string.IsNullOrEmpty(Convert.ToString(ImagesFolderCombo.EditValue)))
            {
                XtraMessageBox.Show("Debe especificar el subdirectorio de imágenes");

                return;
            }
            if (string.IsNullOrEmpty(Convert.ToString(JavascriptFolderCombo.EditValue)))
            {
                DialogResult r = XtraMessageBox.Show("Debe especificar el subdirectorio de scripts");

                return;

            }
            if (string.IsNullOrEmpty(Convert.ToString(MediaFolderCombo.EditValue)))
            {
                XtraMessageBox.Show("Debe especificar el subdirectorio de medios");

                return;
            }
            // A new TracksSource is built on every run and is reused for every selected campaign;
            // it is reopened from the template file inside the loop.
            tracksSource = null;
            string video = ((Video.FormCreateVideo.TemplateItem)TemplateCombo.SelectedItem).FileName;

            // If no progress callback has been set, a do-nothing one is created and kept in the
            // field, so later runs reuse it.
            if (progressHandler == null)
                progressHandler = new Lorbefen.BrimeNia.Core.ProgressEventHandler((s, p) => { });
            var handler = progressHandler;

            tracksSource = new VideoTimeline.TracksSource();

            // Usamos un almacenamiento puro en memoria para sustituir al original.
            var memstorage = new MemSourceStorage(tracksSource);
            // The in-memory storage is initialised with New before it is attached, so the source
            // never points at an unprepared store.
            memstorage.New();
            tracksSource.Storage = memstorage;

             string uploadMediasDirectory = string.Empty;
             string uploadFilesDirectory = string.Empty;
             string uploadScriptsDirectory = string.Empty;

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                Cursor.Current = Cursors.WaitCursor;

                SolveExpressionEventHandler solveExpressionHandler = Solve_Expressions;
                // Expressions met while the mockup is processed are resolved by Solve_Expressions;
                // the handler is removed after the loop.
                tracksSource.SolveExpression += solveExpressionHandler;


                int[] selectedRowHandles = CampaignGrid.GetSelectedRows();
                // Both lists are rebuilt on every run, so they always hold only the latest run's
                // folders and campaigns. ShowUploadLog and the preview below read them.
                campaignFolders.Clear();
                campaigns.Clear();
                foreach (int selectedRowHandle in selectedRowHandles)
                {
                    SelectedCampaign = CampaignGrid.GetRow(selectedRowHandle) as Campaign;
                    // The html5CanvasPages parent folder under OutputRoot is created once and
                    // reused across campaigns.
                    CampaignFolder = System.IO.Path.Combine(OutputRoot, "html5CanvasPages");
                    if (!System.IO.Directory.Exists(CampaignFolder))
                    {
                        DirectoryInfo di = System.IO.Directory.CreateDirectory(CampaignFolder);
                    }
                    // Each campaign gets its own folder named from its Oid, e.g. Oid 42 gives
                    // OutputRoot\html5CanvasPages\html5canvascampaign42.
                    CampaignFolder = System.IO.Path.Combine(CampaignFolder, "html5canvascampaign"  + SelectedCampaign.Oid.ToString());

                    // Any earlier output for the same campaign is deleted recursively, so no files
                    // from a previous run remain before the template is copied in.
                    if (System.IO.Directory.Exists(CampaignFolder))
                    {
                        System.IO.Directory.Delete(CampaignFolder, true);
                    }

                    DirectoryInfo di2 = System.IO.Directory.CreateDirectory(CampaignFolder);
                    campaignFolders.Add(CampaignFolder);
                    campaigns.Add(SelectedCampaign);

                    string templateDirectory = System.IO.Path.Combine(TemplatesRoot, TemplateFolderCombo.SelectedItem.ToString());
                    MergeFieldRegistry.CopyDirectory(templateDirectory, CampaignFolder, true);

                    // These three paths are built from the subfolder names picked in the combos
                    // and are created below if the template copy did not bring them.
                    uploadMediasDirectory = System.IO.Path.Combine(CampaignFolder, ImagesFolderCombo.EditValue.ToString());
                    uploadFilesDirectory = System.IO.Path.Combine(CampaignFolder, JavascriptFolderCombo.EditValue.ToString());
                    uploadScriptsDirectory = System.IO.Path.Combine(CampaignFolder, MediaFolderCombo.EditValue.ToString());


                    if (!System.IO.Directory.Exists(uploadMediasDirectory))
                    {
                        DirectoryInfo di = System.IO.Directory.CreateDirectory(uploadMediasDirectory);
                    }
                    if (!System.IO.Directory.Exists(uploadFilesDirectory))
                        System.IO.Directory.CreateDirectory(uploadFilesDirectory);

                    if (!System.IO.Directory.Exists(uploadScriptsDirectory))
                    {
                        DirectoryInfo di = System.IO.Directory.CreateDirectory(uploadScriptsDirectory);
                    }

                    // Abrir la maqueta del vídeo
                    tracksSource.Open(video, handler);

                    // A mockup whose bounds are invalid ends the whole run at once, so any later
                    // selected campaigns are not processed.
                    if (tracksSource.Bounds.IsInvalid())
                    {
                        Cursor.Current = Cursors.Default;
                        XtraMessageBox.Show("La maqueta de vídeo seleccionada no está construida correctamente.");
                        return;
                    }

                    // Sets the timeline's sequential playback flag and empties its shared caches
                    // before rendering this campaign.
                    TimelineGlobals.PlayingSequentially = true;
                    TimelineGlobals.CachedFrameGrabbers.Clear();
                    TimelineGlobals.CachedParticleEvents.Clear();

                    try
                    {
                        float dpix, dpiy;
                        // The screen DPI is read from a short-lived Graphics object of this form
                        // and passed to the Grapher.
                        using (System.Drawing.Graphics g = this.CreateGraphics())
                        {

                            dpix = g.DpiX;
                            dpiy = g.DpiY;
                        }

                        Grapher grapher = new Grapher(dpix, dpiy);
                        System.Drawing.Size size = new System.Drawing.Size(tracksSource.Width, tracksSource.Height);
                        // The viewport and the window both use the source's width and height, so
                        // one drawing unit maps to one pixel of the video.
                        grapher.SetViewPort(size);
                        
                        RectReal r = new RectReal(0,0,tracksSource.Width,tracksSource.Height);
                        grapher.SetWindow(r.Xmin, r.Xmax, r.Ymin, r.Ymax);

                        RepeatTrackItems(grapher);
                        
                        tracksSource.ReplaceDynamicInfo(grapher);

                        // Returns the generated scripts as a list; entries 0, 1 and 2 are written
                        // below, so the list must hold at least three items.
                        List<string> contents = tracksSource.Source2JavaScript(
                            grapher, 
                            ObfuscateEngineCheck.Checked,
                            ObfuscateAnimatorCheck.Checked, 
                             CopyImagesCheck.Checked,

                            uploadMediasDirectory, 
                             Convert.ToString(ImagesFolderCombo.EditValue) + '/',
                             
                            PreserveAspectCheck.Checked, 
                            CopySoundsCheck.Checked,

                             uploadScriptsDirectory,
                             Convert.ToString(MediaFolderCombo.EditValue) + '/',
                            
                            "wowza",
                            false
                            );
                        // All three script files go into the folder picked in
                        // JavascriptFolderCombo, and any existing file of the same name is
                        // overwritten.
                        StreamWriter html5word = new StreamWriter(System.IO.Path.Combine(uploadFilesDirectory, "Javascripts.js"));
                        html5word.Write(contents[0]);
                        html5word.Close();
                        StreamWriter html5animation = new StreamWriter(System.IO.Path.Combine(uploadFilesDirectory, "Views.js"));
                        html5animation.Write(contents[1]);
                        html5animation.Close();
                        StreamWriter html5video = new StreamWriter(System.IO.Path.Combine(uploadFilesDirectory, "RuntimeVideo.js"));
                        html5video.Write(contents[2]);
                        html5video.Close();
                        
                        // The stored start page is the campaign folder joined with the chosen
                        // start file, e.g. ...\html5canvascampaign42\index.htm.
                        SelectedCampaign.Html5CanvasLocalWebPage = System.IO.Path.Combine(CampaignFolder, Convert.ToString(StartPageCombo.SelectedItem));
                        SelectedCampaign.Save();
                    }
                    catch (Exception ex)
                    {

                        // A failure affects only this campaign. The timeline state is reset and
                        // the error shown, then the loop goes on to the next selected row.
                        TimelineGlobals.PlayingSequentially = false;
                        TimelineGlobals.CachedFrameGrabbers.Clear();
                        TimelineGlobals.CachedParticleEvents.Clear();
                        DialogResult r = XtraMessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                tracksSource.SolveExpression -= solveExpressionHandler;


                // Changes saved on the campaigns are committed only when the unit of work reports
                // an open transaction.
                if (unitOfWork.InTransaction)
                {
                    unitOfWork.CommitChanges();
                }
               if (campaignFolders.Count > 0)
               {
                   
                    // Only the first campaign's output is offered for preview, and only if its
                    // start page exists on disk.
                    string startFile = System.IO.Path.Combine(campaignFolders[0], Convert.ToString(StartPageCombo.SelectedItem));
                    if (File.Exists(startFile))
                    {
                        PreviewBar.EnterControl(startFile);
                        PreviewBar.Enabled = true;

                        DialogResult r = XtraMessageBox.Show("¿Desea previsualizar el contenido creado?");
                    }
                   else
                    {
                        // With no start page to preview, the wizard jumps to the result page,
                        // whose page-changed handler lists the local folders.
                        Wizard.SelectedPage = ResultPage;
                    }

               }
               else
               {
                   Wizard.SelectedPage = ResultPage;

               }
            }
            catch (Exception ex)
            {
                DialogResult r = XtraMessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The cursor is reset on every exit of the try block, including the early return
                // after an invalid mockup.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs when a template folder is chosen. It fills the three subfolder combos from the
        /// template's immediate subfolders and the start page combo from its .htm files.
        /// </summary>
        private void LoadTemplateFolders(object sender, EventArgs e)
        {
            if (TemplateFolderCombo.SelectedIndex < 0)
                return;

            string sc = TemplateFolderCombo.SelectedItem.ToString();

            string templateDirectory = System.IO.Path.Combine(TemplatesRoot, sc);

            ImagesFolderCombo.Properties.Items.Clear();
            JavascriptFolderCombo.Properties.Items.Clear();
            MediaFolderCombo.Properties.Items.Clear();
            string[] directories = System.IO.Directory.GetDirectories(templateDirectory);
            foreach (string directory in directories)
            {
                // The last part of the split path is the subfolder's own name. The same name goes
                // into all three combos, so each can pick any subfolder.
                string[] aPath = directory.Split(System.IO.Path.DirectorySeparatorChar);
                int d = aPath.Length;
                if (d > 0)
                {
                    int nIndex = ImagesFolderCombo.Properties.Items.Add(aPath[d - 1]);
                    int nIndex2 = JavascriptFolderCombo.Properties.Items.Add(aPath[d - 1]);
                    int nIndex3 = MediaFolderCombo.Properties.Items.Add(aPath[d - 1]);
                }
            }

            StartPageCombo.Properties.Items.Clear();
            // With a three-letter extension pattern, .NET's GetFiles also matches longer
            // extensions such as .html.
            string[] files = System.IO.Directory.GetFiles(templateDirectory, "*.htm");
            foreach (string file in files)
            {
                int index = StartPageCombo.Properties.Items.Add(System.IO.Path.GetFileName(file));
            }

            // IndexOf returns -1 when no index.htm exists, which leaves the start page combo with
            // no selection.
            StartPageCombo.SelectedIndex = StartPageCombo.Properties.Items.IndexOf("index.htm");
        }

        /// <summary>
        /// Copies the current choices into an Html5FtpUploadInfo and starts the background worker
        /// with it. The worker gets a snapshot rather than the live controls.
        /// </summary>
        private void StartUpload(object sender, EventArgs e)
        {
            Html5FtpUploadInfo uploadInfo = new Html5FtpUploadInfo();
            uploadInfo.Template = Convert.ToString(TemplateFolderCombo.SelectedItem);

            uploadInfo.ImagesSubdirectory = Convert.ToString(ImagesFolderCombo.SelectedItem);
            uploadInfo.JavascriptSubdirectory = Convert.ToString(JavascriptFolderCombo.SelectedItem);
            uploadInfo.MediaSubdirectory = Convert.ToString(MediaFolderCombo.SelectedItem);
            uploadInfo.StartPage = Convert.ToString(StartPageCombo.SelectedItem);

            uploadInfo.ObfuscateEngine = ObfuscateEngineCheck.Checked;
            uploadInfo.ObfuscateAnimator = ObfuscateAnimatorCheck.Checked;

            uploadInfo.CopyImages = CopyImagesCheck.Checked;

            uploadInfo.CopySounds = CopySoundsCheck.Checked;

            uploadInfo.PreserverAspect = PreserveAspectCheck.Checked;

            // The log is cleared, and publishing and wizard navigation are disabled while the
            // worker runs; abort stays enabled as the only action.
            LogMemo.Text = string.Empty;
            PublishButton.Enabled = false;
            UploadPage.AllowCancel = false;
            UploadPage.AllowBack = false;
            UploadPage.AllowNext = false;

            ProgressLayoutItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            BrowsersBar.Enabled = false;
            AbortButton.Enabled = true;
            // RunWorkerAsync throws if the worker is already busy; disabling PublishButton above
            // prevents a second start from that button.
            UploadWorker.RunWorkerAsync(uploadInfo);
            return;
        }
        #endregion

        #region help methods
        /// <summary>
        /// Uploads each file under the base URI with its own file name, one FTP request per file,
        /// and checks for cancellation before each one.
        /// </summary>
        private void UploadFiles(
              string Uri1,
              string[] filesToUpLoad,
              GeneralInformation ftpInformation
              )
        {
            foreach (string f in filesToUpLoad)
            {
                // Cancellation is checked only between files; a file whose upload has started is
                // sent to the end.
                if (UploadWorker.CancellationPending)
                    return;

                // Abriendo el fichero a subir
                using (System.IO.FileStream ffs1 = new System.IO.FileStream(f, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // ruta + nombre del fichero a crear en el servidor
                    string uriUp1 = MergeFieldRegistry.CombineUri(Uri1, Path.GetFileName(f));
                    // Each target URI is appended to the log, and DoEvents lets the form repaint
                    // between files.
                    this.LogMemo.Text += string.Format("Copiando el archivo a la uri {0}", uriUp1) + Environment.NewLine;
                    this.LogMemo.Refresh();
                    Application.DoEvents();

                    FtpWebRequest request1 = (FtpWebRequest)WebRequest.Create(uriUp1);
                    request1.Credentials = new NetworkCredential(ftpInformation.FtpUser, ftpInformation.FtpPassword);
                    request1.KeepAlive = false;
                    request1.Method = WebRequestMethods.Ftp.UploadFile;
                    // With SSL on, a proxy is built from the configured address with local
                    // addresses bypassed. Without SSL, the proxy is cleared so the request goes
                    // direct.
                    request1.EnableSsl = ftpInformation.FtpEnableSsl;
                    if (ftpInformation.FtpEnableSsl)
                        request1.Proxy = new WebProxy(ftpInformation.FtpWebProxy, true);
                    else
                        request1.Proxy = null;

                    request1.UseBinary = ftpInformation.FtpUseBinary;
                    // The content length is set from the whole file, and the copy starts from
                    // position zero so the byte count sent matches it.
                    request1.ContentLength = ffs1.Length;
                    ffs1.Position = 0;
                    int bufferSize = 2048;
                    byte[] buffer1 = new byte[bufferSize];
                    try
                    {
                        using (Stream sw = request1.GetRequestStream())
                        {
                            // Copies in 2048-byte blocks until Read returns zero at end of file.
                            int bytesRead = ffs1.Read(buffer1, 0, bufferSize);
                            while (bytesRead != 0)
                            {
                                sw.Write(buffer1, 0, bytesRead);
                                bytesRead = ffs1.Read(buffer1, 0, bufferSize);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed file shows its error, and the loop carries on with the
                        // remaining files instead of stopping.
                        DialogResult r = XtraMessageBox.Show(ex.Message);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the FTP directory only when the existence probe reports it missing.
        /// </summary>
        private void EnsureFtpDirectory(string strFtpUri, GeneralInformation cfg)
        {
            if (FtpDirectoryExists(strFtpUri, cfg))
                return;
            try
            {
                FtpWebRequest request = WebRequest.Create(strFtpUri) as FtpWebRequest;
                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                request.Credentials = new NetworkCredential(cfg.FtpUser, cfg.FtpPassword);
                request.UsePassive = cfg.FtpUsePassive;
                request.UseBinary = cfg.FtpUseBinary;
                request.KeepAlive = false;
                // The response is opened and disposed at once; only whether the request completes
                // matters.
                using (WebResponse response = request.GetResponse()) { }
            }
            catch (System.Exception ex)
            {
                // Errors are passed to the worker's progress event rather than thrown, so the
                // caller carries on; ReportProgress needs progress reporting enabled on the
                // worker.
                UploadWorker.ReportProgress(0, ex.Message);
            }
        }

        /// <summary>
        /// Probes the URI with a file-size request and returns true only if it completes without an
        /// exception.
        /// </summary>
        private bool FtpDirectoryExists(string strFtpUri, GeneralInformation cfg)
        {
            bool result = true;
            try
            {
                FtpWebRequest request = WebRequest.Create(strFtpUri) as FtpWebRequest;
                request.Method = WebRequestMethods.Ftp.GetFileSize;
                request.Credentials = new NetworkCredential(cfg.FtpUser, cfg.FtpPassword);
                request.UsePassive = cfg.FtpUsePassive;
                request.UseBinary = cfg.FtpUseBinary;
                request.KeepAlive = false;
                using (System.Net.FtpWebResponse resp = (System.Net.FtpWebResponse)request.GetResponse())
                using (Stream ftpStream = resp.GetResponseStream()) { }
            }
            catch (System.Exception ex)
            {
                UploadWorker.ReportProgress(0, ex.Message);
                // Any failure, including a login or network error, gives false, so false means the
                // probe failed rather than proving the directory is absent.
                result = false;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Runs on every wizard page change but acts only on the result page.
        /// </summary>
        private void ShowUploadLog(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {
            if (Wizard.SelectedPage != ResultPage)
                return;

            StringBuilder r = new StringBuilder();
            r.Append("Local destinations" + Environment.NewLine);
            foreach (string dest in campaignFolders)
            {
                r.Append(dest).Append(Environment.NewLine);
            }

            // Replaces the log text, so lines written by an earlier upload are no longer shown
            // once this page opens.
            LogMemo.Text = r.ToString();
        }

    }
}
