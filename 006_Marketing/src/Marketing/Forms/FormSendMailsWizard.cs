/*
 * Runs a wizard that picks a campaign and an RTF template, filters the customers to mail, previews
 * the merged message and then sends one HTML email per customer on a background worker.
 * EnterDialog loads the GeneralInformation row with Oid 1 and opens the form. The page-change
 * handler fills the interest summary on one page and renders a preview on the next. The send
 * button copies the grid's rows into a SendInfo and hands it to bwSendMail, whose DoWork renders
 * each message through ProcessHTML on the UI thread, sends it over SMTP and reports progress.
 * ProcessHTML merges template fields, writes output.html and, through SustVariablesImg and
 * BuscarURLImagen, swaps each image source for a remote URL, uploading images whose SHA-256
 * checksum has no working stored URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using MarketingBO;
using System.Net;
using System.Net.Mail;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraLayout;
using DevExpress.Xpo;
using System.Data;
using DevExpress.Data.Filtering;
using MediaUploader;
using System.Security.Cryptography;
using DevExpress.XtraRichEdit.Services;
using DevExpress.XtraRichEdit;
using System.IO;
using Marketing.Mails;
using DevExpress.XtraEditors;
using Marketing.BO;
using HtmlAgilityPack;
using System.Text;
using Shared;

namespace Marketing.Forms
{
    public class FormSendMailsWizard : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Carries the recipients to the worker as two parallel lists: index i of ListaCorreos is
        /// the address of the customer whose Oid is at index i of UsersIds, so both must be filled
        /// together and keep the same length.
        /// </summary>
        public class SendInfo
        {
            /// <summary>
            /// Lista de correos donde se enviará la información
            /// </summary>
            public List<string> ListaCorreos { get; set; }

            /// <summary>
            /// Se guardaran los ids de usuario a los que se les envío el correo
            /// </summary>
            public List<int> UsersIds { get; set; }

            /// <summary>
            /// Both lists start empty so the caller can append without null checks.
            /// </summary>
            public SendInfo()
            {
                ListaCorreos = new List<string>();
                UsersIds = new List<int>();
            }
        }

        /// <summary>
        /// Session for template, GeneralInformation and ImagesStatic lookups; EnterDialog,
        /// LoadWizard and each ProcessHTML call replace it with a new UnitOfWork, while campaigns
        /// and customers are read through the designer's unitOfWork1.
        /// </summary>
        UnitOfWork unitOfWork;
        /// <summary>
        /// Last rendered message body; ProcessHTML writes it on the UI thread and bwSendMail_DoWork
        /// reads it right after the blocking Invoke returns to fill msg.Body.
        /// </summary>
        string BodyHtml;
        string FormatDate;
        string Subject;
        string pathImages;
        String ServiceVideo;
        String ServicePhoto;
        /// <summary>
        /// Set while the Delete button clears lueCampaign so the resulting EditValueChanged does
        /// not refresh the grid; the button handler then refreshes once itself.
        /// </summary>
        bool _isLoadingChild;
        GeneralInformation generalConfiguration;
        DataTable dtDatosXpo;
        ColorMixerDialogHelper clsUserManager;
        /// <summary>
        /// Number of recipients in the current send; DoWork sets it from UsersIds.Count, the -1
        /// progress report copies it into the bar's Maximum, and RunWorkerCompleted sets it back to
        /// 0.
        /// </summary>
        int CountRecords = 0;
        private System.ComponentModel.IContainer components = null;

        #region DowloadData

        /// <summary>
        /// Export images folder with a trailing separator; output.html is written here and image
        /// sources are resolved relative to it, and string joins such as pathhtml + "output.html"
        /// depend on that trailing separator.
        /// </summary>
        String pathhtml = Path.Combine(LauncherProgram.ExportFolder, "images") + Path.DirectorySeparatorChar;
        /// <summary>
        /// Local path of the image being resolved by BuscarURLImagen; overwritten on every call.
        /// </summary>
        String pathDowloadImages = string.Empty;

        #endregion

        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup1;
        private SimpleButton btnReporteListaDistribucion;
        private UnitOfWork unitOfWork1;
        private GridLookUpEdit lueCampaign;
        private DevExpress.XtraGrid.Views.Grid.GridView arTemplatesView;
        private DevExpress.XtraGrid.GridControl grcDiffusion;
        private DevExpress.XtraGrid.Views.Grid.GridView grvDiffusionList;
        private XPCollection cmpC3dmCampaignBindingSource;
        private XPCollection cmpC4dmCampaignBindingSource;
        private XPCollection cmpsMailwizardCampaignBindingSource;
        private GridColumn grcName;
        private GridColumn grcLastName;
        private XPCollection cmpC3dmCampaignBindingDet;
        private GridColumn grcCompanyName;
        private GridColumn grcTitle;
        private ProgressBarControl progressBar;
        private MemoEdit meStatus;
        private SimpleButton ceStop;
        private BackgroundWorker bwSendMail;
        private DevExpress.XtraWizard.WizardControl wizardControl1;
        private DevExpress.XtraWizard.WelcomeWizardPage wzcWelcome;
        private DevExpress.XtraWizard.WizardPage wzcCampaign;
        private DevExpress.XtraWizard.CompletionWizardPage wzCancel;
        private LayoutControlItem layoutControlItem1;
        private LayoutControl layoutControl2;
        private LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraWizard.WizardPage wzcDataLoad;
        private LayoutControl layoutControl3;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutControlItem layoutControlItem5;
        private LayoutControlItem layoutControlItem6;
        private DevExpress.XtraWizard.WizardPage wzcPageMessage;
        private LayoutControl layoutControl4;
        private LayoutControlGroup layoutControlGroup4;
        private DevExpress.XtraWizard.WizardPage wzcShippingInformation;
        private LayoutControl layoutControl5;
        private LayoutControlGroup layoutControlGroup5;
        private LayoutControlItem layoutControlItem2_2;
        private LayoutControlItem layoutControlItem3_2;
        private LayoutControlItem layoutControlItem5_2;
        private LayoutControlItem layoutControlItem6_2;
        private EmptySpaceItem emptySpaceItem1_2;
        private RichEditControl reMessageInformation;
        private LayoutControlItem layoutControlItem4;
        private ListBoxControl lbDiffusionList;
        private LayoutControlItem layoutControlItem10;
        private ListBoxControl lbInterest;
        private LayoutControlItem layoutControlItem7;
        private CheckEdit chkMailsProcessed;
        private LayoutControlItem layoutControlItem8;
        private TextEdit txtInterest;
        private LayoutControlItem layoutControlItem11;
        private CheckEdit chkFilterInterest;
        private LayoutControlItem layoutControlItem12;
        private GridColumn GOId;
        private GridColumn GOName;
        private GridColumn GOPriority;
        private GridColumn gridColumn1;
        private GridColumn gridColumn2;
        private GridColumn gridColumn5;
        private CheckEdit chSendTestEmail;
        private LayoutControlItem layoutControlItem3_3;

        /// <summary>
        /// Only builds the controls; data loading happens in EnterDialog and in LoadWizard on
        /// Form.Load.
        /// </summary>
        public FormSendMailsWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the wizard modally. Nothing is shown when there is no GeneralInformation record
        /// with Oid 1 (the row FormFieldsGeneral keeps).
        /// </summary>
        public void EnterDialog()
        {
            clsUserManager = new ColorMixerDialogHelper(this, true);

            // LoadWizard replaces this session again when the form loads, so the template list
            // ends up bound to that later one.
            unitOfWork = new UnitOfWork(AppDatabase.Database.DataLayer);

            var collection = new XPCollection<Templates>(unitOfWork);
            generalConfiguration = unitOfWork.FindObject<GeneralInformation>(
                CriteriaOperator.Parse("Oid = 1"));

            // Without the configuration row the form is never shown and the caller gets no
            // message.
            if (generalConfiguration == null)
            {
                return;
            }

            //Se cargan las propiedades de la configuración
            try
            {
                // Any failure reading these settings or creating the folder is swallowed by the
                // empty catch below, leaving the remaining fields unset while the dialog is still
                // shown.
                FormatDate = generalConfiguration.FormatDate;
                // Same folder as pathhtml; CreateDirectory makes sure it exists before ProcessHTML
                // saves output.html there and does nothing if it already exists.
                pathImages = Path.Combine(LauncherProgram.ExportFolder, "images") + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(pathImages);
                ServiceVideo = generalConfiguration.ServiceVideo;
                ServicePhoto = generalConfiguration.ServicePhoto;
            }
            catch
            {
            }

            // Blocks until the wizard closes.
            var result = ShowDialog();

        }

        /// <summary>
        /// Starts the send: collects every row currently shown in the customer grid, disables the
        /// selectors, the button and the page navigation, enables Cancelar and passes the lists to
        /// bwSendMail; bwSendMail_RunWorkerCompleted undoes these settings.
        /// </summary>
        private void btnReporteListaDistribucion_Click(Object sender, EventArgs e)
        {
            //Preparamos la lista para mostrar los avances basándonos en el total de datos
            progressBar.EditValue = 0;
            progressBar.Properties.Step = 1;
            progressBar.Properties.PercentView = true;
            // CountRecords is 0 here on a first send, so Maximum stays 0 until the worker's -1
            // report sets the real count.
            progressBar.Properties.Maximum = CountRecords;
            progressBar.Properties.Minimum = 0;

            layoutControlItem3_2.Text = "Se cargarán los datos, esto puede tardar unos minutos por favor espere...";

            // BeginUpdate keeps the grid from repainting while SelectAll selects every row that
            // passes the current filter, which is how those rows are enumerated.
            grvDiffusionList.BeginUpdate();
            grvDiffusionList.OptionsSelection.MultiSelect = true;
            grvDiffusionList.SelectAll();

            SendInfo sendInfo = new SendInfo();

            foreach (var rowHandle in grvDiffusionList.GetSelectedRows())
            {
                // Rows are Customer objects from cmpC3dmCampaignBindingDet; their Email and Oid go
                // into the same position of both lists.
                var persona = grvDiffusionList.GetRow(rowHandle) as Customer;

                sendInfo.ListaCorreos.Add(persona.Email);
                sendInfo.UsersIds.Add(persona.Oid);
            }
            // Selection is cleared again so the grid looks unchanged; MultiSelect stays on.
            grvDiffusionList.ClearSelection();
            grvDiffusionList.EndUpdate();

            //Deshabilitamos los controles
            lueCampaign.Enabled = false;
            lbDiffusionList.Enabled = false;
            lbInterest.Enabled = false;
            btnReporteListaDistribucion.Enabled = false;
            ceStop.Enabled = true;

            // Navigation stays locked until RunWorkerCompleted turns it back on.
            wzcShippingInformation.AllowBack = false;
            wzcShippingInformation.AllowCancel = false;
            wzcShippingInformation.AllowNext = false;

            //Iniciamos el envío
            bwSendMail.RunWorkerAsync(sendInfo);
        }

        /// <summary>
        /// Refreshes the customer filter when a group is picked, unless the change came from the
        /// Delete button.
        /// </summary>
        private void lueCampaign_EditValueChanged(object sender, EventArgs e)
        {
            if (_isLoadingChild)
            {
                return;
            }

            RefreshChildDS();
        }

        /// <summary>
        /// Only the Delete button is handled; it clears the group and refreshes once, with
        /// _isLoadingChild suppressing the extra refresh from EditValueChanged.
        /// </summary>
        private void repositoryItemButtonEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind != DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
            {
                return;
            }

            _isLoadingChild = true;
            lueCampaign.EditValue = null;
            _isLoadingChild = false;
            RefreshChildDS();
        }

        /// <summary>
        /// Runs on Form.Load: gives the template list's collection (cmpC4dmCampaignBindingSource) a
        /// session, since the designer sets none for it, and turns on the grid's auto filter row.
        /// </summary>
        private void LoadWizard(Object sender, EventArgs e)
        {
            grvDiffusionList.OptionsView.ShowAutoFilterRow = true;
            unitOfWork = new UnitOfWork(AppDatabase.Database.DataLayer);
            cmpC4dmCampaignBindingSource.Session = unitOfWork;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Renders the template selected in lbInterest for one customer and returns HTML. It builds
        /// a one-row DataTable whose columns come from MergeFieldRegistry, fills it from the
        /// configuration row, the selected campaign, the customer and the campaign's images, loads
        /// the RTF and mail-merges it in richText. It then either exports through
        /// RichEditMailMessageExporter into m or saves output.html and rewrites its image sources.
        /// It touches controls, so DoWork calls it through Invoke.
        /// </summary>
        private String ProcessHTML(int OidCustomer, RichEditControl richText, bool showMessages, System.Net.Mail.MailMessage m)
        {
            Cursor lastCursor = Cursor.Current;

            // The wait cursor is used only for the preview call (showMessages false); during a
            // send the status memo shows progress instead.
            if (!showMessages)
            {
                Cursor.Current = Cursors.WaitCursor;
            }

            // Rebuilt on each call so the table matches the current registry and holds only this
            // customer's row.
            dtDatosXpo = new DataTable("Datos"); //DataTable que combina el documento HTML y los datos

            //Se cambia el origen de automatizacion del correo
            richText.Options.MailMerge.DataSource = null;

            //Se limpia el editor de texto
            richText.CreateNewDocument();

            //Schema de la tabla con los campos de la plantilla

            foreach (KeyValuePair<String, MergeFieldInfo> kvp in MergeFieldRegistry.MergeFields)
            {
                // Image fields take two columns: a string column under the field name and a column
                // holding the picture under the name plus "Value"; e.g. a field Logo gives Logo =
                // "LogoValue" and LogoValue = the image, and the table is later handed to
                // DBUriStreamProvider.
                if (kvp.Value.PropertyInfo.PropertyType.Equals(typeof(System.Drawing.Image)))
                {
                    DataColumn dcImageName = new DataColumn(kvp.Value.Name, typeof(String));
                    dtDatosXpo.Columns.Add(dcImageName);

                    DataColumn dcImageValue = new DataColumn(kvp.Value.Name + "Value", kvp.Value.PropertyInfo.PropertyType);
                    dtDatosXpo.Columns.Add(dcImageValue);
                }
                else
                {
                    DataColumn dc = new DataColumn(kvp.Value.Name, kvp.Value.PropertyInfo.PropertyType);
                    dtDatosXpo.Columns.Add(dc);
                }
            }

            // A fresh session on each call, so the template and configuration are read again for
            // every recipient.
            unitOfWork = new UnitOfWork(AppDatabase.Database.DataLayer);
            // lbInterest's ValueMember is Oid; a missing template makes template.Template throw
            // inside the try below, which is handled by the catch.
            Templates template = unitOfWork.FindObject<Templates>(CriteriaOperator.Parse("Oid=?", lbInterest.SelectedValue));

            //cargamos el layout en el editor
            try
            {
                //Cargamos el layout del RTF de la base de datos
                using (MemoryStream templateStream = new MemoryStream(template.Template))
                {
                    richText.LoadDocument(templateStream, DevExpress.XtraRichEdit.DocumentFormat.Rtf);
                }
            }
            catch
            {
                // During a send the error propagates out of DoWork's Invoke into its outer catch,
                // ending the whole loop; in preview mode it is shown in a message box and an empty
                // string is returned.
                if (showMessages)
                {
                    throw;
                }

                Cursor.Current = lastCursor;
                XtraMessageBox.Show("No se pudo cargar la plantilla seleccionada");
                return string.Empty;
            }

            GeneralInformation geninf = unitOfWork.FindObject<GeneralInformation>(CriteriaOperator.Parse("Oid = 1"));

            // lbDiffusionList lists Campaign objects by Oid; with no selection
            // Convert.ToInt32(null) gives 0.
            int CampaignOid = Convert.ToInt32(lbDiffusionList.SelectedValue);
            MarketingBO.Campaign campaign = unitOfWork1.GetObjectByKey<MarketingBO.Campaign>(CampaignOid);
            Customer customer = unitOfWork1.GetObjectByKey<Customer>(OidCustomer);

            DataRow dataDatosXpo = dtDatosXpo.NewRow();

            foreach (KeyValuePair<String, MergeFieldInfo> kvp in MergeFieldRegistry.MergeFields)
            {
                Object TargetObject = null;

                // Each registry entry reads a property by reflection from the object matching its
                // ReflectedType; entries of other types are skipped and leave their column DBNull.
                if (kvp.Value.PropertyInfo.ReflectedType.Equals(typeof(GeneralInformation)))
                {
                    TargetObject = geninf;
                }
                else if (kvp.Value.PropertyInfo.ReflectedType.Equals(typeof(Customer)))
                {
                    TargetObject = customer;
                }
                else if (kvp.Value.PropertyInfo.ReflectedType.Equals(typeof(MarketingBO.Campaign)))
                {
                    TargetObject = campaign;
                }
                else if (kvp.Value.PropertyInfo.ReflectedType.Equals(typeof(MarketingBO.CampaignImage)))
                {
                    // Image entries carry an Index into campaign.Images; an index outside
                    // 0..Count-1 skips the field, e.g. Index 2 when the campaign has two images.
                    if (kvp.Value.Index >= 0 && kvp.Value.Index < campaign.Images.Count)
                    {
                        TargetObject = campaign.Images[kvp.Value.Index];
                    }
                    else
                    { continue; }
                }
                else
                { continue; }

                if (kvp.Value.PropertyInfo.PropertyType.Equals(typeof(System.Drawing.Image)))
                {
                    dataDatosXpo[kvp.Value.Name] = kvp.Value.Name + "Value";
                    dataDatosXpo[kvp.Value.Name + "Value"] = kvp.Value.PropertyInfo.GetValue(TargetObject, null);
                }
                else
                {
                    if (kvp.Value.Name == "RedireccionatPage")
                    {
                        dataDatosXpo[kvp.Value.Name] = string.Format("<a href=\"http://{0}\">{1} {2}</a>", campaign.Html5CanvasRemoteWebPage, customer.Name, customer.LastName);
                    }
                    else
                    {
                        dataDatosXpo[kvp.Value.Name] = kvp.Value.PropertyInfo.GetValue(TargetObject, null);
                    }
                }
            }

            dtDatosXpo.PrimaryKey = new DataColumn[]
            {
                dtDatosXpo.Columns["UrlPhoto"]
            };

            dtDatosXpo.Rows.Add(dataDatosXpo);

            if (showMessages)
            {
                //Se coloca el origen en el texto
                meStatus.EditValue += "Preparando imagenes..." + Environment.NewLine;
            }
            
            //loads the image from the database's image column

            DevExpress.XtraRichEdit.Services.IUriStreamService service =
                                (IUriStreamService)richText.GetService(typeof(IUriStreamService));
            service.RegisterProvider(new DBUriStreamProvider(dtDatosXpo));

            // ViewMergedData makes the control show merged values, so what is saved or exported
            // below is this customer's message rather than the field codes.
            richText.Options.MailMerge.DataSource = dtDatosXpo;
            richText.Options.MailMerge.ViewMergedData = true;

            //Convertimos a HTML para poder enviar el email

            if (showMessages && chSendTestEmail.Checked)
            {
                //COnverter
                RichEditMailMessageExporter exporter = new RichEditMailMessageExporter(richText, m);
                // Reached only with showMessages set, so it runs only from DoWork, where m is the
                // message being built.
                BodyHtml = exporter.Export();
            }
            else
            {
                //Se solicita guardar el documento
                richText.SaveDocument(Path.Combine(pathhtml, "output.html"), DevExpress.XtraRichEdit.DocumentFormat.Html);
                // Reads back the file just saved; SustVariablesImg reloads, edits and saves that
                // same file, and its return value replaces this text.
                BodyHtml = Read_HTML(pathhtml + "output.html");

                if (showMessages)
                {
                    meStatus.EditValue += "Reemplazando variables de imagenes..." + Environment.NewLine;
                }

                // Every render that takes this branch, the preview included, goes through the
                // image lookup and possible upload in BuscarURLImagen.
                BodyHtml = SustVariablesImg(BodyHtml, CampaignOid, OidCustomer, showMessages);
            }

            if (!showMessages)
                Cursor.Current = lastCursor;

            return BodyHtml;
        }

        /// <summary>
        /// Lee el archivo HTML indicado y devuelve su contenido en una sola cadena.
        /// </summary>
        public string Read_HTML(string DirArchivo)
        {
            // Lines are appended without their line breaks, e.g. "<p>a" and "b</p>" become
            // "<p>ab</p>", so the returned HTML is a single line.
            String linea = String.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (StreamReader lector = new StreamReader(DirArchivo))
            {
                do
                {
                    linea = lector.ReadLine();

                    if (linea != null)
                    {
                        sb.Append(linea);
                    }
                }
                while (linea != null);

                lector.Close();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reemplaza las rutas de las imagenes del HTML generado por sus direcciones en el servidor y devuelve el HTML resultante
        /// </summary>
        public String SustVariablesImg(String HTML, int OidCamp, int OidUser, bool showmsg)
        {
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();

            // Works on output.html on disk, not on the HTML argument, so ProcessHTML must have
            // saved that file just before.
            doc.Load(pathhtml + "output.html");
            HtmlAttribute att;

            // SelectNodes returns null rather than an empty collection when no img has a src,
            // hence the check.
            var imgs = doc.DocumentNode.SelectNodes("//img[@src]");
            if (imgs != null)
            foreach (var img in imgs)
            {
                att = img.Attributes["src"];

                //Se guardan los nombres de las imagenes que están en el servidor.
                if (showmsg)
                {
                    meStatus.EditValue += "Buscando Imagen" + Environment.NewLine;
                }

                // Each src, a path relative to pathhtml as written by the HTML export, is replaced
                // by the remote URL; if no uploader matches ServicePhoto it becomes an empty
                // string.
                att.Value = BuscarURLImagen(att.Value);
            }

            // Saving and rereading the file yields the final HTML that is returned.
            doc.Save(pathhtml + "output.html");

            //Read Data From SAve
            HTML = Read_HTML(pathhtml + "output.html");

            //Limpiar Directorio

            var path = pathhtml + "images/uploadImages";

            // Deletes only .png files in the images/uploadImages folder below pathhtml; other
            // files and the folder itself stay.
            if (Directory.Exists(path)) 
            {
                if (showmsg)
                {
                    meStatus.EditValue += "Eliminado Imagenes temporales" + Environment.NewLine;
                }

                //Se lstan todos los ficheros del directorio
                string[] ficheros = System.IO.Directory.GetFiles(path, "*.png");

                foreach (string fichero in ficheros) 
                {
                    //Borramos el fichero seleccionado
                    System.IO.File.Delete(fichero);
                }            
            }

            // With messages on, the whole status memo is emptied at the end of each render,
            // including earlier lines logged for this recipient.
            if (showmsg)
            {
                meStatus.EditValue = String.Empty;
            }

            return HTML;
        }

        /// <summary>
        /// Maps a local image path to a URL on the photo service. It hashes the file with SHA-256
        /// and reuses the URL of an ImagesStatic row with that checksum when
        /// DownloadImage.TestDownload succeeds on it. Otherwise it uploads the file with the
        /// uploader whose UploaderID equals ServicePhoto and stores the checksum, a new upper-case
        /// GUID and the returned URL, updating an existing row for that checksum instead of adding
        /// a second one. It returns an empty string when no uploader matches.
        /// </summary>
        public String BuscarURLImagen(String nameimage) 
        {
            String URLSERVIDOR = null;

            XPCollection<ImagesStatic> xpImageStatic = new XPCollection<ImagesStatic>(unitOfWork);

            DownloadImage downloader = null;
            bool uploaded = false;

            String pathFotoLocal;
            Boolean subir = true;

            string img_guid = Convert.ToString(Guid.NewGuid()).ToUpper();
            string remote_url = string.Empty;

            // forward slashes become the platform separator and the path is resolved under
            // pathhtml, e.g. "images/a.png" becomes pathhtml + "images\a.png" on Windows.
            pathDowloadImages = Path.Combine(pathhtml, (nameimage).Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar));

            foreach (IMediaUploader myUploader in LauncherProgram.MainWindow.Uploaders)
            {
                if (myUploader.UploaderID == ServicePhoto)
                {
                    pathFotoLocal = pathDowloadImages;
                    String checkSumPhoto = CalculateChecksum(pathFotoLocal);
                    string guidimage = img_guid;

                    // Every stored row is scanned without stopping at a match, so with several
                    // rows of the same checksum the last one decides subir.
                    foreach (ImagesStatic imgtest in xpImageStatic)
                    {
                        //Si Imagen Existe Sigue
                        if (imgtest.CheckSum == checkSumPhoto)
                        {
                            //Verifica que existe la imagen en internet
                            downloader = new DownloadImage(imgtest.URL);

                            if (downloader.TestDownload())
                            {
                                subir = false;
                                remote_url = imgtest.URL;
                            }
                            else
                            {
                                subir = true; //Descarga con error
                            }
                        }
                    }

                    if (subir == true)
                    {
                        //Si No Existe Sube la imagen al servidor 2.
                        meStatus.EditValue += "Subiendo nueva imagen Al servidor.." + Environment.NewLine;
                        // Looks the checksum up again so a row whose URL failed the test is
                        // updated in place.
                        ImagesStatic srvimg = unitOfWork.FindObject<ImagesStatic>(CriteriaOperator.Parse("CheckSum=?", checkSumPhoto));

                        if (srvimg == null)
                        {
                            srvimg = new ImagesStatic(unitOfWork);
                        }

                        // The uploader fills URLSERVIDOR and remote_url by reference; remote_url
                        // is the value stored and returned.
                        uploaded = myUploader.UploadPhoto(pathDowloadImages, string.Empty, "album", string.Empty, true, ref URLSERVIDOR, ref remote_url);
                        srvimg.CheckSum = checkSumPhoto; srvimg.Guid = guidimage; srvimg.URL = remote_url;
                        srvimg.Save();                        

                        // Committed at once so later images in the same render, and later
                        // recipients, find this checksum.
                        unitOfWork.CommitChanges();

                    }
                    // Only the first uploader matching ServicePhoto is used.
                    break;

                }
            }

            return remote_url;
        }

        /// <summary>
        /// Returns the file's SHA-256 as 64 upper-case hex digits with BitConverter's dashes
        /// removed, e.g. bytes 0A-FF become "0AFF"; File.OpenRead throws if the file cannot be
        /// opened.
        /// </summary>
        private static String CalculateChecksum(String filename) 
        {
            using (var stream = File.OpenRead(filename)) 
            {
                var sha = new SHA256Managed();
                byte[] checksum = sha.ComputeHash(stream);
                return BitConverter.ToString(checksum).Replace("-", String.Empty);
            }
        }

        /// <summary>
        /// Only requests cancellation; DoWork checks CancellationPending before each recipient, so
        /// a message already being rendered or sent still completes.
        /// </summary>
        private void CancelProcess_Click(object sender, EventArgs e)
        {
            bwSendMail.CancelAsync();
        }

        /// <summary>
        /// Progress code -1 means the worker has set CountRecords and the bar's Maximum should
        /// follow it; 0 means one message was sent and advances the bar by its Step of 1. Other
        /// values are ignored.
        /// </summary>
        private void bwSendMail_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            switch (e.ProgressPercentage)
            {
                case -1:
                    if (progressBar.Properties.Maximum != CountRecords)
                    {
                        progressBar.Properties.Maximum = CountRecords;
                    }
                    break;
                case 0:
                    progressBar.PerformStep();
                    progressBar.Update();
                    break;
            }
        }

        /// <summary>
        /// Runs on the UI thread once DoWork returns, after a full run, a cancellation or a caught
        /// error alike; it logs the success line and re-enables what the send button disabled.
        /// </summary>
        private void bwSendMail_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            layoutControlItem3_2.Text = string.Empty;
            meStatus.EditValue += "El envío de correo ha sido realizado exitosamente" + Environment.NewLine;
            CountRecords = 0;
            progressBar.Reset();

            lueCampaign.Enabled = true;
            lbDiffusionList.Enabled = true;
            lbInterest.Enabled = true;
            btnReporteListaDistribucion.Enabled = true;
            ceStop.Enabled = false;

            wzcShippingInformation.AllowBack = true;
            wzcShippingInformation.AllowCancel = true;
            wzcShippingInformation.AllowNext = true;
        }

        /// <summary>
        /// Runs on the worker thread and sends one message per recipient. Rendering runs on the UI
        /// thread through Invoke because ProcessHTML uses controls, status lines go to meStatus
        /// through Invoke or BeginInvoke, and progress goes through ReportProgress.
        /// </summary>
        private void bwSendMail_DoWork(object sender, DoWorkEventArgs e)
        {
            SendInfo sendInfo = e.Argument as SendInfo;

            this.generalConfiguration = unitOfWork.FindObject<GeneralInformation>(CriteriaOperator.Parse("Oid = 1"));
            // The subject is the name of the campaign selected in the list box.
            MarketingBO.Campaign campaign = unitOfWork1.GetObjectByKey<MarketingBO.Campaign>(lbDiffusionList.SelectedValue);
            
            this.Subject = campaign.Name;

            //Se cargan todos los campos que posiblemente tenga el mail
            try
            {
                // Line breaks are stripped because MailMessage rejects a subject that contains CR
                // or LF.
                Subject = Subject.Replace(Environment.NewLine, "");
                Subject = Subject.Replace("\r\n", "");

                CountRecords = sendInfo.UsersIds.Count;
                // -1 tells ProgressChanged to take the new CountRecords as the bar's maximum.
                bwSendMail.ReportProgress(-1);

                // These two delegates are built once and reused; they capture the for-loop
                // variable i, which C# shares across iterations, so each call prints the address
                // of the current recipient.
                MethodInvoker reportMethod = null;
                MethodInvoker enabledSendButton = null;

                for (int i = 0 ; i < sendInfo.UsersIds.Count ; i++)
                {
                    if (bwSendMail.CancellationPending)
                    {
                        break;
                    }

                    var msg = new System.Net.Mail.MailMessage();

                    // Empty addresses are skipped without a log line and do not advance the
                    // progress bar.
                    if (string.IsNullOrEmpty(sendInfo.ListaCorreos[i]))
                    {
                        continue;
                    }                    

                    // MailAddressCollection.Add throws FormatException for an invalid address; it
                    // is logged and that recipient skipped.
                    try
                    {
                        msg.To.Add(sendInfo.ListaCorreos[i]);
                    }
                    catch (FormatException fex)
                    {
                        // The address is copied before the lambda so the asynchronous BeginInvoke
                        // logs this recipient even after the loop has moved on.
                        string badAddress = sendInfo.ListaCorreos[i];
                        MethodInvoker badAddressMethod = () =>
                        {
                            meStatus.EditValue += fex.Message + " " + badAddress + Environment.NewLine;
                        };

                        BeginInvoke(badAddressMethod);
                        continue;
                    }
                    // The sender is the configured Email and Name; the same Email is also the SMTP
                    // user name below.
                    msg.From = new MailAddress(generalConfiguration.Email, generalConfiguration.Name, Encoding.UTF8);
                    msg.Subject = this.Subject;
                    msg.SubjectEncoding = Encoding.UTF8;

                    // Rendering uses reMessageInformation and meStatus, so it must run on the UI
                    // thread; it sets BodyHtml, which is read after the call returns.
                    MethodInvoker prepareMethod = () =>
                    {
                        meStatus.EditValue += "Preparando mensaje..." + Environment.NewLine;
                        BodyHtml = ProcessHTML(sendInfo.UsersIds[i], reMessageInformation, true, msg);
                    };

                    if (reportMethod == null)
                    {
                        reportMethod = () =>
                        {
                            meStatus.EditValue += "Preparando envío..." + sendInfo.ListaCorreos[i] + Environment.NewLine;
                        };
                    }

                    if (enabledSendButton == null)
                    {
                        enabledSendButton = () =>
                        {
                            meStatus.EditValue += "Envío Exitoso " + sendInfo.ListaCorreos[i] + Environment.NewLine;
                        };
                    }

                    // Invoke blocks until rendering finishes, so BodyHtml is ready for msg.Body
                    // below.
                    if (InvokeRequired)
                    {
                        Invoke(prepareMethod);
                    }
                    else
                    {
                        prepareMethod();
                    }                    
                    
                    msg.Priority = MailPriority.High;

                    SmtpClient client = new SmtpClient();

                    msg.Body = BodyHtml;
                    // The body is encoded as UTF-16 while the subject uses UTF-8.
                    msg.BodyEncoding = Encoding.Unicode;
                    msg.IsBodyHtml = true;

                    client.DeliveryMethod = SmtpDeliveryMethod.Network;
                    client.UseDefaultCredentials = false;

                    client.Credentials = new NetworkCredential(
                        generalConfiguration.Email,
                        generalConfiguration.SmtpPassword);

                    // A port of 0 or less falls back to 25, e.g. SmtpPort 0 gives 25 while 587
                    // stays 587.
                    client.Port = generalConfiguration.SmtpPort <= 0 ? 25 : generalConfiguration.SmtpPort;
                    client.Host = generalConfiguration.ServerSMTP;
                    client.EnableSsl = generalConfiguration.SmtpEnableSSL;

                    try
                    {
                        // The report and success lines use blocking Invoke so they appear in order
                        // around Send; only a successful Send reports progress.
                        var dolo = Invoke(reportMethod);
                        client.Send(msg);
                        var dolo2 = Invoke(enabledSendButton);

                        bwSendMail.ReportProgress(0);
                    }
                    catch (SmtpException ex)
                    {
                        // SMTP errors are logged with their inner message and a beep, and the loop
                        // moves to the next recipient; any other exception escapes to the outer
                        // catch and ends the whole send.
                        MethodInvoker method3 = () =>
                        {
                            meStatus.EditValue +=
                                (ex.InnerException != null ?
                                    ex.Message + Environment.NewLine + ex.InnerException.Message + Environment.NewLine :
                                    ex.Message);
                            System.Media.SystemSounds.Beep.Play();
                        };

                        BeginInvoke(method3);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged asynchronously; the worker then returns and RunWorkerCompleted unlocks
                // the form.
                MethodInvoker method = () =>
                {
                    meStatus.EditValue +=
                        (ex.InnerException != null ?
                            ex.Message + Environment.NewLine + ex.InnerException.Message + Environment.NewLine :
                            ex.Message);
                    System.Media.SystemSounds.Beep.Play();
                };

                BeginInvoke(method);
            }
        }

        /// <summary>
        /// Reacts by page index in Pages order: 0 welcome, 1 campaign, 2 data load, 3 message
        /// preview, 4 sending, 5 completion. Index 2 fills the interest summary and index 3 renders
        /// a preview for one customer.
        /// </summary>
        private void wzComplete_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {
            int pageIndex = ((DevExpress.XtraWizard.WizardControl)sender).SelectedPageIndex;

            if (pageIndex == 2)
            {
                // The map filter option is usable only when the main window holds customer Oids
                // from its map filter.
                chkFilterInterest.Enabled = LauncherProgram.MainWindow.MapFilteredCustomerOids.Count > 0;

                if (lbDiffusionList.SelectedValue == null)
                {
                    XtraMessageBox.Show("Debe seleccionar una campaña y una plantilla");
                }
                else
                {
                    int CampaignOid = Convert.ToInt32(lbDiffusionList.SelectedValue);
                    MarketingBO.Campaign campaign = unitOfWork1.GetObjectByKey<MarketingBO.Campaign>(CampaignOid);

                    if (campaign == null)
                    {
                        return;
                    }

                    //Se toman los intereses
                    StringBuilder Interests = new StringBuilder();
                    foreach (CampaignInterestDet det in campaign.Interests)
                    {
                        if (det.Interest == null)
                        {
                            continue;
                        }

                        // A comma follows every name except the one on the last detail row, e.g.
                        // Sports and Music give "Sports, Music"; if the last row has no Interest,
                        // the text ends with ", ".
                        Interests.Append(det != campaign.Interests.Last() ?
                            det.Interest.Name + ", " :
                            det.Interest.Name);
                    }

                    txtInterest.Text = Interests.ToString();
                }
            }
            else if (pageIndex == 3)
            {
                // The preview uses the first Customer returned from the whole table, not from the
                // filtered grid; customers[0] throws if there is none.
                XPCollection<Customer> customers = new XPCollection<Customer>(unitOfWork1);
                customers.TopReturnedObjects = 1;

                if (lbDiffusionList.SelectedValue != null && lbInterest.SelectedValue != null)
                {
                    // Preview mode: wait cursor and a message box on template errors; the merged
                    // document stays visible in reMessageInformation and the HTML is also kept in
                    // BodyHtml.
                    ProcessHTML(customers[0].Oid, reMessageInformation, false, null);
                }
                else
                {
                    XtraMessageBox.Show("Debe seleccionar una campaña y una plantilla");
                }
            }
        }

        private void RefreshViewDS(object sender, EventArgs e)
        {
            RefreshChildDS();
        }

        /// <summary>
        /// Rebuilds the customer grid filter from up to three parts joined with AND: the group
        /// chosen in lueCampaign, customers having any of the selected campaign's interests when
        /// chkMailsProcessed is checked, and the map's customer Oids when chkFilterInterest is
        /// checked. With none set the filter is null and all customers show; with no campaign
        /// selected the filter is left unchanged.
        /// </summary>
        private void RefreshChildDS()
        {
            int CampaignOid = Convert.ToInt32(lbDiffusionList.SelectedValue);
            MarketingBO.Campaign campaign = unitOfWork1.GetObjectByKey<MarketingBO.Campaign>(CampaignOid);

            if (campaign == null)
            {
                return;
            }

            CriteriaOperator filter = null;
            BinaryOperator groupFilter = null;
            CriteriaOperator interestFilter = null;
            InOperator mapFilter = null;

            if (lueCampaign.EditValue != null && lueCampaign.EditValue is MarketingBO.Group)
            {
                // The group is matched by Oid, e.g. group 7 gives Group.Oid = 7.
                groupFilter = new BinaryOperator("Group.Oid", (lueCampaign.EditValue as MarketingBO.Group).Oid, BinaryOperatorType.Equal);
            }

            if (chkMailsProcessed.Checked)
            {
                //Se toman los intereses
                List<string> interests = new List<string>();
                foreach (CampaignInterestDet det in campaign.Interests)
                {
                    if (det.Interest == null)
                    {
                        continue;
                    }

                    interests.Add(det.Interest.Oid.ToString());
                }

                if (interests.Count > 0)
                {
                    // The Oids are written into the criteria text, e.g. interests 3 and 5 give
                    // Interests[Interest.Oid In (3,5)], matching customers with at least one such
                    // interest; a campaign without interests adds no condition.
                    interestFilter = CriteriaOperator.Parse(string.Format("Interests[Interest.Oid In ({0})]", string.Join(",", interests.ToArray())));
                }
            }

            if (chkFilterInterest.Checked && LauncherProgram.MainWindow.MapFilteredCustomerOids.Count > 0)
            {
                mapFilter = new InOperator("Oid", (ICollection)LauncherProgram.MainWindow.MapFilteredCustomerOids);
            }

            // Each part present becomes the filter if none exists yet, or is joined with AND onto
            // the filter built so far.
            if (!object.ReferenceEquals(groupFilter, null))
            {
                filter = object.ReferenceEquals(filter, null) ? groupFilter : CriteriaOperator.And(filter, groupFilter);
            }

            if (!object.ReferenceEquals(interestFilter, null))
            {
                filter = object.ReferenceEquals(filter, null) ? interestFilter : CriteriaOperator.And(filter, interestFilter);
            }

            if (!object.ReferenceEquals(mapFilter, null))
            {
                filter = object.ReferenceEquals(filter, null) ? mapFilter : CriteriaOperator.And(filter, mapFilter);
            }

            // Applies to the collection bound to grcDiffusion, whose visible rows the send button
            // later reads.
            cmpC3dmCampaignBindingDet.Filter = filter;
        }

        /// <summary>
        /// Disposes the designer's components container before the base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout with six wizard pages in the order welcome, campaign, data load,
        /// preview, sending, completion. The campaign list binds Campaign objects, the group lookup
        /// Group objects and the grid Customer objects through unitOfWork1, while the template list
        /// binds Templates with no session. It also wires the page-change, button, check-box,
        /// lookup, Load and worker events.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSendMailsWizard));
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.wizardControl1 = new DevExpress.XtraWizard.WizardControl();
            this.wzcWelcome = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.wzcCampaign = new DevExpress.XtraWizard.WizardPage();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.lbInterest = new DevExpress.XtraEditors.ListBoxControl();
            this.cmpC4dmCampaignBindingSource = new DevExpress.Xpo.XPCollection();
            this.lbDiffusionList = new DevExpress.XtraEditors.ListBoxControl();
            this.cmpC3dmCampaignBindingSource = new DevExpress.Xpo.XPCollection();
            this.unitOfWork1 = new DevExpress.Xpo.UnitOfWork();
            this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.wzCancel = new DevExpress.XtraWizard.CompletionWizardPage();
            this.wzcDataLoad = new DevExpress.XtraWizard.WizardPage();
            this.layoutControl3 = new DevExpress.XtraLayout.LayoutControl();
            this.chkFilterInterest = new DevExpress.XtraEditors.CheckEdit();
            this.txtInterest = new DevExpress.XtraEditors.TextEdit();
            this.chkMailsProcessed = new DevExpress.XtraEditors.CheckEdit();
            this.lueCampaign = new DevExpress.XtraEditors.GridLookUpEdit();
            this.cmpsMailwizardCampaignBindingSource = new DevExpress.Xpo.XPCollection();
            this.arTemplatesView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grcDiffusion = new DevExpress.XtraGrid.GridControl();
            this.cmpC3dmCampaignBindingDet = new DevExpress.Xpo.XPCollection();
            this.grvDiffusionList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.grcName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grcLastName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grcCompanyName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.grcTitle = new DevExpress.XtraGrid.Columns.GridColumn();
            this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
            this.wzcPageMessage = new DevExpress.XtraWizard.WizardPage();
            this.layoutControl4 = new DevExpress.XtraLayout.LayoutControl();
            this.reMessageInformation = new DevExpress.XtraRichEdit.RichEditControl();
            this.layoutControlGroup4 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.wzcShippingInformation = new DevExpress.XtraWizard.WizardPage();
            this.layoutControl5 = new DevExpress.XtraLayout.LayoutControl();
            this.chSendTestEmail = new DevExpress.XtraEditors.CheckEdit();
            this.meStatus = new DevExpress.XtraEditors.MemoEdit();
            this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.btnReporteListaDistribucion = new DevExpress.XtraEditors.SimpleButton();
            this.ceStop = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlGroup5 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem2_2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3_2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5_2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6_2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1_2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem3_3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.bwSendMail = new System.ComponentModel.BackgroundWorker();
            this.GOId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.GOName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.GOPriority = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.wizardControl1.SuspendLayout();
            this.wzcCampaign.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            this.layoutControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lbInterest)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmpC4dmCampaignBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbDiffusionList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmpC3dmCampaignBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitOfWork1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            this.wzcDataLoad.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).BeginInit();
            this.layoutControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkFilterInterest.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtInterest.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMailsProcessed.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lueCampaign.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmpsMailwizardCampaignBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.arTemplatesView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grcDiffusion)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmpC3dmCampaignBindingDet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grvDiffusionList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
            this.wzcPageMessage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl4)).BeginInit();
            this.layoutControl4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            this.wzcShippingInformation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl5)).BeginInit();
            this.layoutControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chSendTestEmail.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.meStatus.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3_3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.wizardControl1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(790, 482);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // wizardControl1
            // 
            this.wizardControl1.Controls.Add(this.wzcWelcome);
            this.wizardControl1.Controls.Add(this.wzcCampaign);
            this.wizardControl1.Controls.Add(this.wzCancel);
            this.wizardControl1.Controls.Add(this.wzcDataLoad);
            this.wizardControl1.Controls.Add(this.wzcPageMessage);
            this.wizardControl1.Controls.Add(this.wzcShippingInformation);
            this.wizardControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardControl1.Location = new System.Drawing.Point(12, 12);
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.wzcWelcome,
            this.wzcCampaign,
            this.wzcDataLoad,
            this.wzcPageMessage,
            this.wzcShippingInformation,
            this.wzCancel});
            this.wizardControl1.Size = new System.Drawing.Size(766, 458);
            this.wizardControl1.Text = "Generador de Email Marketing";
            this.wizardControl1.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wzComplete_SelectedPageChanged);
            // 
            // wzcWelcome
            // 
            this.wzcWelcome.IntroductionText = "Este asistente será de mucha utilidad para realizar envíos de correos en red capi" +
    "lar en la plataforma, por lo que en el siguiente proceso se guiará para efectua" +
    "r el envío.";
            this.wzcWelcome.Name = "wzcWelcome";
            this.wzcWelcome.Size = new System.Drawing.Size(549, 325);
            this.wzcWelcome.Text = "Bienvenidos a Email Marketing";
            // 
            // wzcCampaign
            // 
            this.wzcCampaign.Controls.Add(this.layoutControl2);
            this.wzcCampaign.DescriptionText = "Seleccione la Campaña y Plantilla";
            this.wzcCampaign.Name = "wzcCampaign";
            this.wzcCampaign.Size = new System.Drawing.Size(734, 313);
            this.wzcCampaign.Text = "Campaña";
            // 
            // layoutControl2
            // 
            this.layoutControl2.Controls.Add(this.lbInterest);
            this.layoutControl2.Controls.Add(this.lbDiffusionList);
            this.layoutControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl2.Location = new System.Drawing.Point(0, 0);
            this.layoutControl2.Name = "layoutControl2";
            this.layoutControl2.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(270, 12, 250, 350);
            this.layoutControl2.Root = this.layoutControlGroup3;
            this.layoutControl2.Size = new System.Drawing.Size(734, 313);
            this.layoutControl2.TabIndex = 0;
            this.layoutControl2.Text = "layoutControl2";
            // 
            // lbInterest
            // 
            this.lbInterest.DataSource = this.cmpC4dmCampaignBindingSource;
            this.lbInterest.DisplayMember = "Name";
            this.lbInterest.Location = new System.Drawing.Point(354, 28);
            this.lbInterest.Name = "lbInterest";
            this.lbInterest.Size = new System.Drawing.Size(368, 273);
            this.lbInterest.StyleController = this.layoutControl2;
            this.lbInterest.TabIndex = 10;
            this.lbInterest.ValueMember = "Oid";
            // 
            // cmpC4dmCampaignBindingSource
            // 
            this.cmpC4dmCampaignBindingSource.DisplayableProperties = "CreateDate;Name";
            this.cmpC4dmCampaignBindingSource.ObjectType = typeof(Marketing.BO.Templates);
            // 
            // lbDiffusionList
            // 
            this.lbDiffusionList.DataSource = this.cmpC3dmCampaignBindingSource;
            this.lbDiffusionList.DisplayMember = "Name";
            this.lbDiffusionList.Location = new System.Drawing.Point(12, 28);
            this.lbDiffusionList.Name = "lbDiffusionList";
            this.lbDiffusionList.Size = new System.Drawing.Size(338, 273);
            this.lbDiffusionList.StyleController = this.layoutControl2;
            this.lbDiffusionList.TabIndex = 9;
            this.lbDiffusionList.ValueMember = "Oid";
            // 
            // cmpC3dmCampaignBindingSource
            // 
            this.cmpC3dmCampaignBindingSource.DisplayableProperties = "Oid;Name";
            this.cmpC3dmCampaignBindingSource.ObjectType = typeof(MarketingBO.Campaign);
            this.cmpC3dmCampaignBindingSource.Session = this.unitOfWork1;
            // 
            // layoutControlGroup3
            // 
            this.layoutControlGroup3.CustomizationFormText = "layoutControlGroup3";
            this.layoutControlGroup3.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup3.GroupBordersVisible = false;
            this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem10,
            this.layoutControlItem7});
            this.layoutControlGroup3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup3.Name = "layoutControlGroup3";
            this.layoutControlGroup3.Size = new System.Drawing.Size(734, 313);
            this.layoutControlGroup3.Text = "layoutControlGroup3";
            this.layoutControlGroup3.TextVisible = false;
            // 
            // layoutControlItem10
            // 
            this.layoutControlItem10.Control = this.lbDiffusionList;
            this.layoutControlItem10.CustomizationFormText = "layoutControlItem10";
            this.layoutControlItem10.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem10.Name = "layoutControlItem10";
            this.layoutControlItem10.Size = new System.Drawing.Size(342, 293);
            this.layoutControlItem10.Text = "Listas de Envío";
            this.layoutControlItem10.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem10.TextSize = new System.Drawing.Size(315, 13);
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.lbInterest;
            this.layoutControlItem7.CustomizationFormText = "layoutControlItem7";
            this.layoutControlItem7.Location = new System.Drawing.Point(342, 0);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(372, 293);
            this.layoutControlItem7.Text = "Interés";
            this.layoutControlItem7.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem7.TextSize = new System.Drawing.Size(315, 13);
            // 
            // wzCancel
            // 
            this.wzCancel.FinishText = "Puede comenzar a migrar la información en el siguiente paso";
            this.wzCancel.Name = "wzCancel";
            this.wzCancel.Size = new System.Drawing.Size(549, 325);
            this.wzCancel.Text = "Terminando Asistente";
            // 
            // wzcDataLoad
            // 
            this.wzcDataLoad.Controls.Add(this.layoutControl3);
            this.wzcDataLoad.DescriptionText = "Presione terminar para comenzar la carga de datos.";
            this.wzcDataLoad.Name = "wzcDataLoad";
            this.wzcDataLoad.Size = new System.Drawing.Size(734, 313);
            this.wzcDataLoad.Text = "Cargar Datos";
            // 
            // layoutControl3
            // 
            this.layoutControl3.Controls.Add(this.chkFilterInterest);
            this.layoutControl3.Controls.Add(this.txtInterest);
            this.layoutControl3.Controls.Add(this.chkMailsProcessed);
            this.layoutControl3.Controls.Add(this.lueCampaign);
            this.layoutControl3.Controls.Add(this.grcDiffusion);
            this.layoutControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl3.Location = new System.Drawing.Point(0, 0);
            this.layoutControl3.Name = "layoutControl3";
            this.layoutControl3.Root = this.layoutControlGroup2;
            this.layoutControl3.Size = new System.Drawing.Size(734, 313);
            this.layoutControl3.TabIndex = 0;
            this.layoutControl3.Text = "layoutControl3";
            // 
            // chkFilterInterest
            // 
            this.chkFilterInterest.Location = new System.Drawing.Point(12, 60);
            this.chkFilterInterest.Name = "chkFilterInterest";
            this.chkFilterInterest.Properties.Caption = "Usar filtros avanzados del mapa";
            this.chkFilterInterest.Size = new System.Drawing.Size(710, 19);
            this.chkFilterInterest.StyleController = this.layoutControl3;
            this.chkFilterInterest.TabIndex = 9;
            this.chkFilterInterest.CheckedChanged += new System.EventHandler(this.RefreshViewDS);
            // 
            // txtInterest
            // 
            this.txtInterest.Location = new System.Drawing.Point(290, 36);
            this.txtInterest.Name = "txtInterest";
            this.txtInterest.Properties.ReadOnly = true;
            this.txtInterest.Size = new System.Drawing.Size(432, 20);
            this.txtInterest.StyleController = this.layoutControl3;
            this.txtInterest.TabIndex = 8;
            // 
            // chkMailsProcessed
            // 
            this.chkMailsProcessed.Location = new System.Drawing.Point(12, 36);
            this.chkMailsProcessed.Name = "chkMailsProcessed";
            this.chkMailsProcessed.Properties.Caption = "Enviar solo a quienes tienen el interés en la campaña";
            this.chkMailsProcessed.Size = new System.Drawing.Size(274, 19);
            this.chkMailsProcessed.StyleController = this.layoutControl3;
            this.chkMailsProcessed.TabIndex = 7;
            this.chkMailsProcessed.CheckedChanged += new System.EventHandler(this.RefreshViewDS);
            // 
            // lueCampaign
            // 
            this.lueCampaign.EditValue = "";
            this.lueCampaign.Location = new System.Drawing.Point(149, 12);
            this.lueCampaign.Name = "lueCampaign";
            this.lueCampaign.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.lueCampaign.Properties.DataSource = this.cmpsMailwizardCampaignBindingSource;
            this.lueCampaign.Properties.DisplayMember = "Name";
            this.lueCampaign.Properties.NullText = "Seleccione una campaña";
            this.lueCampaign.Properties.PopupFormSize = new System.Drawing.Size(560, 145);
            this.lueCampaign.Properties.View = this.arTemplatesView;
            this.lueCampaign.Size = new System.Drawing.Size(573, 20);
            this.lueCampaign.StyleController = this.layoutControl3;
            this.lueCampaign.TabIndex = 5;
            this.lueCampaign.ToolTip = "Seleccione una campaña para realizar el envío";
            this.lueCampaign.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEdit1_ButtonClick);
            this.lueCampaign.EditValueChanged += new System.EventHandler(this.lueCampaign_EditValueChanged);
            // 
            // cmpsMailwizardCampaignBindingSource
            // 
            this.cmpsMailwizardCampaignBindingSource.DisplayableProperties = "Oid;Name";
            this.cmpsMailwizardCampaignBindingSource.ObjectType = typeof(MarketingBO.Group);
            this.cmpsMailwizardCampaignBindingSource.Session = this.unitOfWork1;
            // 
            // arTemplatesView
            // 
            this.arTemplatesView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn2,
            this.gridColumn5});
            this.arTemplatesView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.arTemplatesView.Name = "arTemplatesView";
            this.arTemplatesView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.arTemplatesView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.arTemplatesView.OptionsBehavior.AutoPopulateColumns = false;
            this.arTemplatesView.OptionsBehavior.Editable = false;
            this.arTemplatesView.OptionsBehavior.ReadOnly = true;
            this.arTemplatesView.OptionsCustomization.AllowColumnMoving = false;
            this.arTemplatesView.OptionsCustomization.AllowFilter = false;
            this.arTemplatesView.OptionsCustomization.AllowGroup = false;
            this.arTemplatesView.OptionsCustomization.AllowSort = false;
            this.arTemplatesView.OptionsDetail.EnableMasterViewMode = false;
            this.arTemplatesView.OptionsFind.AllowFindPanel = false;
            this.arTemplatesView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.arTemplatesView.OptionsView.ShowGroupPanel = false;
            this.arTemplatesView.OptionsView.ShowIndicator = false;
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = "Oid";
            this.gridColumn1.FieldName = "Oid";
            this.gridColumn1.Name = "gridColumn1";
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 0;
            this.gridColumn1.Width = 40;
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = "Name";
            this.gridColumn2.FieldName = "Name";
            this.gridColumn2.Name = "gridColumn2";
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 1;
            this.gridColumn2.Width = 170;
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = "Description";
            this.gridColumn5.FieldName = "Description";
            this.gridColumn5.Name = "gridColumn5";
            this.gridColumn5.Visible = true;
            this.gridColumn5.VisibleIndex = 2;
            this.gridColumn5.Width = 350;
            // 
            // grcDiffusion
            // 
            this.grcDiffusion.DataSource = this.cmpC3dmCampaignBindingDet;
            this.grcDiffusion.Location = new System.Drawing.Point(12, 99);
            this.grcDiffusion.MainView = this.grvDiffusionList;
            this.grcDiffusion.Name = "grcDiffusion";
            this.grcDiffusion.Size = new System.Drawing.Size(710, 202);
            this.grcDiffusion.TabIndex = 6;
            this.grcDiffusion.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grvDiffusionList});
            // 
            // cmpC3dmCampaignBindingDet
            // 
            this.cmpC3dmCampaignBindingDet.DisplayableProperties = "CreateDate;Name;Email;LastName;FullName";
            this.cmpC3dmCampaignBindingDet.ObjectType = typeof(MarketingBO.Customer);
            this.cmpC3dmCampaignBindingDet.Session = this.unitOfWork1;
            // 
            // grvDiffusionList
            // 
            this.grvDiffusionList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.grcName,
            this.grcLastName,
            this.grcCompanyName,
            this.grcTitle});
            this.grvDiffusionList.GridControl = this.grcDiffusion;
            this.grvDiffusionList.Name = "grvDiffusionList";
            this.grvDiffusionList.OptionsBehavior.Editable = false;
            this.grvDiffusionList.OptionsCustomization.AllowGroup = false;
            this.grvDiffusionList.OptionsDetail.EnableMasterViewMode = false;
            this.grvDiffusionList.OptionsDetail.ShowDetailTabs = false;
            this.grvDiffusionList.OptionsView.ShowAutoFilterRow = true;
            this.grvDiffusionList.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
            this.grvDiffusionList.OptionsView.ShowGroupPanel = false;
            this.grvDiffusionList.OptionsView.ShowIndicator = false;
            // 
            // grcName
            // 
            this.grcName.FieldName = "Oid";
            this.grcName.Name = "grcName";
            this.grcName.Visible = true;
            this.grcName.VisibleIndex = 0;
            this.grcName.Width = 51;
            // 
            // grcLastName
            // 
            this.grcLastName.FieldName = "Name";
            this.grcLastName.Name = "grcLastName";
            this.grcLastName.Visible = true;
            this.grcLastName.VisibleIndex = 1;
            this.grcLastName.Width = 196;
            // 
            // grcCompanyName
            // 
            this.grcCompanyName.Caption = "Correo Electrónico";
            this.grcCompanyName.FieldName = "Email";
            this.grcCompanyName.Name = "grcCompanyName";
            this.grcCompanyName.Visible = true;
            this.grcCompanyName.VisibleIndex = 2;
            this.grcCompanyName.Width = 226;
            // 
            // grcTitle
            // 
            this.grcTitle.Caption = "Title";
            this.grcTitle.FieldName = "Title";
            this.grcTitle.Name = "grcTitle";
            this.grcTitle.Visible = true;
            this.grcTitle.VisibleIndex = 3;
            this.grcTitle.Width = 239;
            // 
            // layoutControlGroup2
            // 
            this.layoutControlGroup2.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup2.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup2.GroupBordersVisible = false;
            this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem5,
            this.layoutControlItem6,
            this.layoutControlItem8,
            this.layoutControlItem11,
            this.layoutControlItem12});
            this.layoutControlGroup2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup2.Name = "layoutControlGroup1";
            this.layoutControlGroup2.Size = new System.Drawing.Size(734, 313);
            this.layoutControlGroup2.Text = "layoutControlGroup1";
            this.layoutControlGroup2.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.lueCampaign;
            this.layoutControlItem5.CustomizationFormText = "Seleccione una campaña:";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem5.Name = "layoutControlItem2";
            this.layoutControlItem5.Size = new System.Drawing.Size(714, 24);
            this.layoutControlItem5.Text = "Seleccione una campaña:";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(133, 13);
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.grcDiffusion;
            this.layoutControlItem6.CustomizationFormText = "Reporte de Listas de Distribución";
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 71);
            this.layoutControlItem6.Name = "layoutControlItem3";
            this.layoutControlItem6.Size = new System.Drawing.Size(714, 222);
            this.layoutControlItem6.Text = "Reporte de Listas de Distribución";
            this.layoutControlItem6.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(133, 13);
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.chkMailsProcessed;
            this.layoutControlItem8.CustomizationFormText = "layoutControlItem8";
            this.layoutControlItem8.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(278, 24);
            this.layoutControlItem8.Text = "layoutControlItem8";
            this.layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem8.TextToControlDistance = 0;
            this.layoutControlItem8.TextVisible = false;
            // 
            // layoutControlItem11
            // 
            this.layoutControlItem11.Control = this.txtInterest;
            this.layoutControlItem11.CustomizationFormText = "Interés";
            this.layoutControlItem11.Location = new System.Drawing.Point(278, 24);
            this.layoutControlItem11.Name = "layoutControlItem11";
            this.layoutControlItem11.Size = new System.Drawing.Size(436, 24);
            this.layoutControlItem11.Text = "Interés";
            this.layoutControlItem11.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem11.TextToControlDistance = 0;
            this.layoutControlItem11.TextVisible = false;
            // 
            // layoutControlItem12
            // 
            this.layoutControlItem12.Control = this.chkFilterInterest;
            this.layoutControlItem12.CustomizationFormText = "layoutControlItem12";
            this.layoutControlItem12.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItem12.Name = "layoutControlItem12";
            this.layoutControlItem12.Size = new System.Drawing.Size(714, 23);
            this.layoutControlItem12.Text = "layoutControlItem12";
            this.layoutControlItem12.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem12.TextToControlDistance = 0;
            this.layoutControlItem12.TextVisible = false;
            // 
            // wzcPageMessage
            // 
            this.wzcPageMessage.Controls.Add(this.layoutControl4);
            this.wzcPageMessage.DescriptionText = resources.GetString("wzcPageMessage.DescriptionText");
            this.wzcPageMessage.Name = "wzcPageMessage";
            this.wzcPageMessage.Size = new System.Drawing.Size(734, 313);
            this.wzcPageMessage.Text = "Verificación";
            // 
            // layoutControl4
            // 
            this.layoutControl4.Controls.Add(this.reMessageInformation);
            this.layoutControl4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl4.Location = new System.Drawing.Point(0, 0);
            this.layoutControl4.Name = "layoutControl4";
            this.layoutControl4.Root = this.layoutControlGroup4;
            this.layoutControl4.Size = new System.Drawing.Size(734, 313);
            this.layoutControl4.TabIndex = 0;
            this.layoutControl4.Text = "layoutControl4";
            // 
            // reMessageInformation
            // 
            this.reMessageInformation.Location = new System.Drawing.Point(12, 28);
            this.reMessageInformation.Name = "reMessageInformation";
            this.reMessageInformation.ReadOnly = true;
            this.reMessageInformation.Size = new System.Drawing.Size(710, 273);
            this.reMessageInformation.TabIndex = 4;
            // 
            // layoutControlGroup4
            // 
            this.layoutControlGroup4.CustomizationFormText = "layoutControlGroup4";
            this.layoutControlGroup4.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup4.GroupBordersVisible = false;
            this.layoutControlGroup4.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem4});
            this.layoutControlGroup4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup4.Name = "layoutControlGroup4";
            this.layoutControlGroup4.Size = new System.Drawing.Size(734, 313);
            this.layoutControlGroup4.Text = "layoutControlGroup4";
            this.layoutControlGroup4.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.reMessageInformation;
            this.layoutControlItem4.CustomizationFormText = "Mensaje";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem4.Name = "layoutControlItem3";
            this.layoutControlItem4.Size = new System.Drawing.Size(714, 293);
            this.layoutControlItem4.Text = "Mensaje";
            this.layoutControlItem4.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(282, 13);
            // 
            // wzcShippingInformation
            // 
            this.wzcShippingInformation.Controls.Add(this.layoutControl5);
            this.wzcShippingInformation.DescriptionText = "Envío de Email Marketing";
            this.wzcShippingInformation.Name = "wzcShippingInformation";
            this.wzcShippingInformation.Size = new System.Drawing.Size(734, 313);
            this.wzcShippingInformation.Text = "Inicio de Envío";
            // 
            // layoutControl5
            // 
            this.layoutControl5.Controls.Add(this.chSendTestEmail);
            this.layoutControl5.Controls.Add(this.meStatus);
            this.layoutControl5.Controls.Add(this.progressBar);
            this.layoutControl5.Controls.Add(this.btnReporteListaDistribucion);
            this.layoutControl5.Controls.Add(this.ceStop);
            this.layoutControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl5.Location = new System.Drawing.Point(0, 0);
            this.layoutControl5.Name = "layoutControl5";
            this.layoutControl5.Root = this.layoutControlGroup5;
            this.layoutControl5.Size = new System.Drawing.Size(734, 313);
            this.layoutControl5.TabIndex = 0;
            this.layoutControl5.Text = "layoutControl5";
            // 
            // chSendTestEmail
            // 
            this.chSendTestEmail.Enabled = false;
            this.chSendTestEmail.Location = new System.Drawing.Point(12, 12);
            this.chSendTestEmail.Name = "chSendTestEmail";
            this.chSendTestEmail.Properties.Caption = "Enviar correos de prueba, unicamente los usuarios cargados como Tipo de Usuario " +
    "Prueba";
            this.chSendTestEmail.Size = new System.Drawing.Size(710, 19);
            this.chSendTestEmail.StyleController = this.layoutControl5;
            this.chSendTestEmail.TabIndex = 13;
            this.chSendTestEmail.Visible = false;
            // 
            // meStatus
            // 
            this.meStatus.Location = new System.Drawing.Point(12, 51);
            this.meStatus.Name = "meStatus";
            this.meStatus.Size = new System.Drawing.Size(710, 202);
            this.meStatus.StyleController = this.layoutControl5;
            this.meStatus.TabIndex = 11;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(151, 257);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(571, 18);
            this.progressBar.StyleController = this.layoutControl5;
            this.progressBar.TabIndex = 9;
            // 
            // btnReporteListaDistribucion
            // 
            this.btnReporteListaDistribucion.Location = new System.Drawing.Point(532, 279);
            this.btnReporteListaDistribucion.Name = "btnReporteListaDistribucion";
            this.btnReporteListaDistribucion.Size = new System.Drawing.Size(113, 22);
            this.btnReporteListaDistribucion.StyleController = this.layoutControl5;
            this.btnReporteListaDistribucion.TabIndex = 4;
            this.btnReporteListaDistribucion.Text = "Iniciar Envío";
            this.btnReporteListaDistribucion.ToolTip = "Al presionar este campo procesará los datos para el envío";
            this.btnReporteListaDistribucion.Click += new System.EventHandler(this.btnReporteListaDistribucion_Click);
            // 
            // ceStop
            // 
            this.ceStop.Location = new System.Drawing.Point(649, 279);
            this.ceStop.Name = "ceStop";
            this.ceStop.Size = new System.Drawing.Size(73, 22);
            this.ceStop.StyleController = this.layoutControl5;
            this.ceStop.TabIndex = 12;
            this.ceStop.Text = "Cancelar";
            this.ceStop.ToolTip = "Al presionar este campo cancelará el envío masivo";
            this.ceStop.Click += new System.EventHandler(this.CancelProcess_Click);
            // 
            // layoutControlGroup5
            // 
            this.layoutControlGroup5.CustomizationFormText = "layoutControlGroup2";
            this.layoutControlGroup5.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup5.GroupBordersVisible = false;
            this.layoutControlGroup5.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem2_2,
            this.layoutControlItem3_2,
            this.layoutControlItem5_2,
            this.layoutControlItem6_2,
            this.emptySpaceItem1_2,
            this.layoutControlItem3_3});
            this.layoutControlGroup5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup5.Name = "layoutControlGroup2";
            this.layoutControlGroup5.Size = new System.Drawing.Size(734, 313);
            this.layoutControlGroup5.Text = "layoutControlGroup2";
            this.layoutControlGroup5.TextVisible = false;
            // 
            // layoutControlItem2_2
            // 
            this.layoutControlItem2_2.Control = this.meStatus;
            this.layoutControlItem2_2.CustomizationFormText = "Resumen del detalle";
            this.layoutControlItem2_2.Location = new System.Drawing.Point(0, 23);
            this.layoutControlItem2_2.Name = "layoutControlItem2";
            this.layoutControlItem2_2.Size = new System.Drawing.Size(714, 222);
            this.layoutControlItem2_2.Text = "Resumen del detalle del envío";
            this.layoutControlItem2_2.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem2_2.TextSize = new System.Drawing.Size(135, 13);
            // 
            // layoutControlItem3_2
            // 
            this.layoutControlItem3_2.Control = this.progressBar;
            this.layoutControlItem3_2.CustomizationFormText = "Avance Total";
            this.layoutControlItem3_2.Location = new System.Drawing.Point(0, 245);
            this.layoutControlItem3_2.Name = "layoutControlItem3";
            this.layoutControlItem3_2.Size = new System.Drawing.Size(714, 22);
            this.layoutControlItem3_2.Text = "Avance Total";
            this.layoutControlItem3_2.TextSize = new System.Drawing.Size(135, 13);
            // 
            // layoutControlItem5_2
            // 
            this.layoutControlItem5_2.Control = this.btnReporteListaDistribucion;
            this.layoutControlItem5_2.CustomizationFormText = "layoutControlItem4";
            this.layoutControlItem5_2.Location = new System.Drawing.Point(520, 267);
            this.layoutControlItem5_2.MaxSize = new System.Drawing.Size(117, 26);
            this.layoutControlItem5_2.MinSize = new System.Drawing.Size(117, 26);
            this.layoutControlItem5_2.Name = "layoutControlItem4";
            this.layoutControlItem5_2.Size = new System.Drawing.Size(117, 26);
            this.layoutControlItem5_2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem5_2.Text = "layoutControlItem4";
            this.layoutControlItem5_2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5_2.TextToControlDistance = 0;
            this.layoutControlItem5_2.TextVisible = false;
            // 
            // layoutControlItem6_2
            // 
            this.layoutControlItem6_2.Control = this.ceStop;
            this.layoutControlItem6_2.CustomizationFormText = "layoutControlItem5";
            this.layoutControlItem6_2.Location = new System.Drawing.Point(637, 267);
            this.layoutControlItem6_2.MaxSize = new System.Drawing.Size(77, 26);
            this.layoutControlItem6_2.MinSize = new System.Drawing.Size(77, 26);
            this.layoutControlItem6_2.Name = "layoutControlItem5";
            this.layoutControlItem6_2.Size = new System.Drawing.Size(77, 26);
            this.layoutControlItem6_2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6_2.Text = "layoutControlItem5";
            this.layoutControlItem6_2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6_2.TextToControlDistance = 0;
            this.layoutControlItem6_2.TextVisible = false;
            // 
            // emptySpaceItem1_2
            // 
            this.emptySpaceItem1_2.AllowHotTrack = false;
            this.emptySpaceItem1_2.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem1_2.Location = new System.Drawing.Point(0, 267);
            this.emptySpaceItem1_2.Name = "emptySpaceItem1";
            this.emptySpaceItem1_2.Size = new System.Drawing.Size(520, 26);
            this.emptySpaceItem1_2.Text = "emptySpaceItem1";
            this.emptySpaceItem1_2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem3_3
            // 
            this.layoutControlItem3_3.Control = this.chSendTestEmail;
            this.layoutControlItem3_3.CustomizationFormText = "layoutControlItem3";
            this.layoutControlItem3_3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem3_3.Name = "layoutControlItem3";
            this.layoutControlItem3_3.Size = new System.Drawing.Size(714, 23);
            this.layoutControlItem3_3.Text = "layoutControlItem3";
            this.layoutControlItem3_3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3_3.TextToControlDistance = 0;
            this.layoutControlItem3_3.TextVisible = false;
            this.layoutControlItem3_3.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(790, 482);
            this.layoutControlGroup1.Text = "layoutControlGroup1";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.wizardControl1;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(770, 462);
            this.layoutControlItem1.Text = "layoutControlItem1";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextToControlDistance = 0;
            this.layoutControlItem1.TextVisible = false;
            // 
            // bwSendMail
            // 
            this.bwSendMail.WorkerReportsProgress = true;
            this.bwSendMail.WorkerSupportsCancellation = true;
            this.bwSendMail.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwSendMail_DoWork);
            this.bwSendMail.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwSendMail_RunWorkerCompleted);
            this.bwSendMail.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bwSendMail_ProgressChanged);
            // 
            // GOId
            // 
            this.GOId.Caption = "Oid";
            this.GOId.FieldName = "Oid";
            this.GOId.Name = "GOId";
            this.GOId.Visible = true;
            this.GOId.VisibleIndex = 0;
            // 
            // GOName
            // 
            this.GOName.Caption = "Name";
            this.GOName.FieldName = "Name";
            this.GOName.Name = "GOName";
            this.GOName.Visible = true;
            this.GOName.VisibleIndex = 1;
            // 
            // GOPriority
            // 
            this.GOPriority.Caption = "Description";
            this.GOPriority.FieldName = "Description";
            this.GOPriority.Name = "GOPriority";
            this.GOPriority.Visible = true;
            this.GOPriority.VisibleIndex = 2;
            // 
            // FormSendMailsWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(790, 482);
            this.Controls.Add(this.layoutControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormSendMailsWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Historial de envíos";
            this.Load += new System.EventHandler(this.LoadWizard);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
            this.wizardControl1.ResumeLayout(false);
            this.wzcCampaign.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            this.layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lbInterest)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmpC4dmCampaignBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbDiffusionList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmpC3dmCampaignBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitOfWork1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            this.wzcDataLoad.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).EndInit();
            this.layoutControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkFilterInterest.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtInterest.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkMailsProcessed.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lueCampaign.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmpsMailwizardCampaignBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.arTemplatesView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grcDiffusion)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmpC3dmCampaignBindingDet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grvDiffusionList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
            this.wzcPageMessage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl4)).EndInit();
            this.layoutControl4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            this.wzcShippingInformation.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl5)).EndInit();
            this.layoutControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chSendTestEmail.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.meStatus.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3_3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
