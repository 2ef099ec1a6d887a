/*
 * Edits the single GeneralInformation row with Oid 1 through a modal dialog and publishes its
 * stored photo through a media uploader. EnterDialog opens the unit of work and makes sure that
 * row exists. It fills the photo list (listBoxControl1) and the video list (fontSourceList) from
 * the main window's uploaders, preselects the stored services, binds the checkboxes and shows the
 * form. On OK it commits and saves the chosen service names. unitOfWork, imagesFolder and
 * imagePath are form members shared by the handlers: EnterDialog must run first, and
 * InitializePhotoFolder must set imagesFolder before CreateFileImage writes a file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Marketing.BO;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using MediaUploader;

using Shared;

namespace Marketing.Workspaces
{
    public partial class FormFieldsGeneral : DevExpress.XtraEditors.XtraForm
    {

        public void EnterDialog()
        {

            formDataSource = new ColorMixerDialogHelper(this, true);

            // Every lookup and commit in this form, including those in the event handlers, goes
            // through the unitOfWork assigned here.
            unitOfWork = new UnitOfWork(AppDatabase.Database.DataLayer);

            // Only the row with Oid 1 is used. A missing row is created and committed at once, so
            // it remains even if the dialog is later cancelled.
            GeneralInformation generalInfo = unitOfWork.FindObject<GeneralInformation>(CriteriaOperator.Parse("Oid = 1"));
            if (generalInfo == null)
            {
                generalInfo =new  GeneralInformation(unitOfWork);
                generalInfo.Save();
                unitOfWork.CommitChanges();
            }

            int i = 0;

            // An uploader that supports both photos and videos is added to both lists.
            foreach (IMediaUploader item in LauncherProgram.MainWindow.Uploaders)
            {
                if (item.SupportsPhotos)
                    listBoxControl1.Items.Add(item);
                if (item.SupportsVideos)
                    fontSourceList.Items.Add(item);
            }

            // Index 0 is the fallback selection, kept when no item below matches the stored
            // service name.
            fontSourceList.SelectedIndex = 0;
            listBoxControl1.SelectedIndex = 0;

            // Each item's string is cut at the first space, comma, dot, colon or tab, and
            // "Uploader" is removed. For example, "XUploader: 2" gives "X". That is compared
            // case-insensitively with ServiceVideo, and if several items match, the last one stays
            // selected.
            foreach (object value in fontSourceList.Items)
            {  
                string[] parts =   Convert.ToString(value).Split(new char[] { ' ', ',', '.', ':', '\t' });
                string name = parts[0].Replace("Uploader", "");

                if (string.Compare(generalInfo.ServiceVideo, name, true) == 0)
                {
                    fontSourceList.SelectedIndex = i;
                }
                i++;
            }
            // The index counter is shared with the loop above, so it must restart at zero for the
            // photo list.
            i = 0;
            foreach (object value in listBoxControl1.Items)
            {
                string[] parts = Convert.ToString(value).Split(new char[] { ' ', ',', '.', ':', '\t' });
                string name = parts[0].Replace("Uploader", "");

                if (string.Compare(generalInfo.ServicePhoto, name, true) == 0)
                {
                    listBoxControl1.SelectedIndex = i;
                }
                i++;
            }

            // Every GeneralInformation row loaded in this unit of work becomes the binding source,
            // and the checkboxes edit whichever row the source has as current.
            XPCollection<GeneralInformation> generalInfoRows = new XPCollection<GeneralInformation>(unitOfWork);
            try
            {
                this.chkBusiness.DataBindings.Add("Checked", this.bindingSource, "Business", true);
                this.chkImage.DataBindings.Add("Checked", this.bindingSource, "Image", true);
                this.chkLawyers.DataBindings.Add("Checked", this.bindingSource, "Lawyers", true);
                this.chkName.DataBindings.Add("Checked", this.bindingSource, "Name", true);
                this.chkAttention.DataBindings.Add("Checked", this.bindingSource, "Attention", true);
                this.chkDescription.DataBindings.Add("Checked", this.bindingSource, "Description", true);
                this.chkSlogan.DataBindings.Add("Checked", this.bindingSource, "Slogan", true);
                this.chkAddress.DataBindings.Add("Checked", this.bindingSource, "Address", true);
                this.chkPhoneNumber.DataBindings.Add("Checked", this.bindingSource, "PhoneNumber", true);
                this.chkContact.DataBindings.Add("Checked", this.bindingSource, "Contact", true);
                this.chkCellphone.DataBindings.Add("Checked", this.bindingSource, "Cellphone", true);
                this.chkEmail.DataBindings.Add("Checked", this.bindingSource, "Email", true);
                this.chkWebPage.DataBindings.Add("Checked", this.bindingSource, "WebPage", true);
                this.chkFacebook.DataBindings.Add("Checked", this.bindingSource, "Facebook", true);
                this.chkGooglePlus.DataBindings.Add("Checked", this.bindingSource, "GooglePlus", true);
                this.chkTwitter.DataBindings.Add("Checked", this.bindingSource, "Twitter", true);
                this.chkYoutube.DataBindings.Add("Checked", this.bindingSource, "Youtube", true);
                this.chkInstagram.DataBindings.Add("Checked", this.bindingSource, "Instagram", true);
                this.chkPinterest.DataBindings.Add("Checked", this.bindingSource, "Pinterest", true);
                this.chkGibbon.DataBindings.Add("Checked", this.bindingSource, "Gibbon", true);
                this.chkLickr.DataBindings.Add("Checked", this.bindingSource, "Lickr", true);
                this.chkLinkedIn.DataBindings.Add("Checked", this.bindingSource, "LinkedIn", true);
                this.chkVimeo.DataBindings.Add("Checked", this.bindingSource, "Vimeo", true);
                this.chkStumbleupon.DataBindings.Add("Checked", this.bindingSource, "Stumbleupon", true);
                this.chkViadeo.DataBindings.Add("Checked", this.bindingSource, "Viadeo", true);
                this.chkTumblIr.DataBindings.Add("Checked", this.bindingSource, "TumblIr", true);
                this.chkDelicius.DataBindings.Add("Checked", this.bindingSource, "Delicius", true);
                this.chkDigg.DataBindings.Add("Checked", this.bindingSource, "Digg", true);
                this.chkTuenti.DataBindings.Add("Checked", this.bindingSource, "Tuenti", true);
                this.chkFriendFeed.DataBindings.Add("Checked", this.bindingSource, "FriendFeed", true);
                this.chkIdentica.DataBindings.Add("Checked", this.bindingSource, "Identica", true);
                this.chkAboutMe.DataBindings.Add("Checked", this.bindingSource, "AboutMe", true);
                this.chkBadoo.DataBindings.Add("Checked", this.bindingSource, "Badoo", true);
                this.chkVirb.DataBindings.Add("Checked", this.bindingSource, "Virb", true);
                this.bindingSource.DataSource = generalInfoRows;

                // ShowDialog blocks until the form closes, so all of the saving below runs after
                // the user has finished editing.
                if (this.ShowDialog() != DialogResult.OK)
                {
                    // On cancel, only an open transaction is rolled back. The Oid 1 row committed
                    // above stays.
                    if (unitOfWork.InTransaction)
                        unitOfWork.RollbackTransaction();
                }
                else
                {
                    if (unitOfWork.InTransaction)
                    {
                        unitOfWork.CommitChanges();
                    }

                    // The names are derived the same way as in the matching loops, so the values
                    // saved here match again the next time the dialog opens.
                    string[] parts = Convert.ToString(fontSourceList.SelectedValue).Split(new char[] { ' ', ',', '.', ':', '\t' });
                    string videoServiceName = parts[0].Replace("Uploader", "");

                    string[] photoParts = Convert.ToString(listBoxControl1.SelectedValue).Split(new char[] { ' ', ',', '.', ':', '\t' });
                    string photoServiceName = photoParts[0].Replace("Uploader", "");

                    generalInfo.ServicePhoto = photoServiceName;
                    generalInfo.ServiceVideo = videoServiceName;
                    generalInfo.Save();
                    unitOfWork.CommitChanges();
                }


            }
            finally
            {
                // Disposes the bound collection whether the dialog ends with OK, with cancel or
                // with an exception.
                if (generalInfoRows != null) generalInfoRows.Dispose();
            }


        }

        /// <summary>
        /// Ensures the Oid 1 row exists, the same way EnterDialog does, and sets the folder that
        /// CreateFileImage writes into.
        /// </summary>
        private void InitializePhotoFolder(object sender, EventArgs e)
        {
            XPCollection<GeneralInformation> GeiInfo = new XPCollection<GeneralInformation>(unitOfWork);
            GeneralInformation generalInfo = unitOfWork.FindObject<GeneralInformation>(CriteriaOperator.Parse("Oid = 1"));
            if (generalInfo == null)
            {
                generalInfo = new GeneralInformation(unitOfWork);
                generalInfo.Save();
                unitOfWork.CommitChanges();
            }
            // The trailing separator lets CreateFileImage append a file name directly. For
            // example, ExportFolder "C:\Export" gives "C:\Export\Newsletter\Content\Images\".
            imagesFolder = System.IO.Path.Combine(LauncherProgram.ExportFolder, @"Newsletter\Content\Images") + System.IO.Path.DirectorySeparatorChar;
            //generar la ruta de las imagenes 

        }

        /// <summary>
        /// Evento disparado cuando desed crear la imagen de la firma
        /// seleccionada.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UploadPhotoToService(object sender, EventArgs e)
        {
            string urlPhoto = null;

            // The confirmation warns that the company logo will be replaced everywhere. Cancel is
            // the default button (Button2), so pressing Enter does nothing.
            messageCaption = "Pregunta";
            messageText = "¿Está seguro que desea sustituir el logo de su empresa actual por este? El cambio será global.";

            bool bResult = false;

            if (XtraMessageBox.Show(messageText, messageCaption, System.Windows.Forms.MessageBoxButtons.OKCancel,
            System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.OK)
            {
                GeneralInformation generalInfo = unitOfWork.FindObject<GeneralInformation>(CriteriaOperator.Parse("Oid = 1"));
                Random random = new Random();//es para que genere cualquier numero
                // Next(100, 999) returns 100 through 998, which gives file names such as
                // "Image437".
                int randomNumber = random.Next(100, 999);
                bResult = false;
                try
                {
                    if (generalInfo.Photo != null)
                    {
                        // With two arguments this resolves to the Image overload, so Photo is
                        // saved as a PNG under imagesFolder before the upload.
                        imagePath = CreateFileImage(generalInfo.Photo, "Image" + randomNumber.ToString());
                        //Enviar la imagen al servidor
                        foreach (MediaUploader.IMediaUploader service in LauncherProgram.MainWindow.Uploaders)
                        {
                            // The service is matched by exact, case-sensitive equality of
                            // UploaderID with ServicePhoto. Every uploader that matches runs the
                            // upload.
                            if (service.UploaderID == generalInfo.ServicePhoto)
                            {

                                // Sends the file path, the row's Name and Slogan, a maps query
                                // prefix and true. photoId and urlPhoto come back through ref.
                                bResult = service.UploadPhoto(imagePath, Convert.ToString(generalInfo.Name), "https://maps.google.com/maps?q=", Convert.ToString(generalInfo.Slogan), true, ref photoId, ref urlPhoto);
                                // PhotoID and URLPhoto take what the call left in the ref
                                // arguments only when bResult reports success.
                                if (bResult)
                                {
                                    generalInfo.PhotoID = photoId;
                                    generalInfo.URLPhoto = urlPhoto;
                                }
                            }
                        }
                    }
                    else
                    {
                        // With no photo, the handler shows this notice and returns before any
                        // commit.
                        messageText = "Esta firma no tiene ninguna imagen";

                        XtraMessageBox.Show(messageText);
                        return;
                    }


                    // Writes PhotoID and URLPhoto to the database only when the unit of work
                    // reports an open transaction.
                    if (unitOfWork.InTransaction)
                    {
                        unitOfWork.CommitChanges();
                    }
                }
                catch (Exception ex)
                {

                    // Any failure, whether saving the file, uploading or committing, is shown to
                    // the user as a message and is not rethrown.
                    XtraMessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Decodes the bytes into an image and saves it as a PNG named nameImg under imagesFolder.
        /// The nested usings keep the stream open until Save finishes, which Image.FromStream
        /// needs, and both are disposed afterwards.
        /// </summary>
        public string CreateFileImage(byte[] byteArrayIn, string nameImg, int x, int y)
        {
            using (MemoryStream ms = new MemoryStream(byteArrayIn))
            using (System.Drawing.Image returnImage = System.Drawing.Image.FromStream(ms))
            {
                // imagePath also keeps the last written path as form state, which the upload
                // handler reads.
                imagePath = imagesFolder + nameImg + ".png";//Obteniendo la url de donde se guardara la image y ponyendole la extencion y el nobre de la image.
                returnImage.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png); //Guardar la ampliacion seleccionada.
            }
            return imagePath;
        }

        /// <summary>
        /// Crea una nueva ruta de Imagen en una Ruta dada
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="nameImg">string</param>
        public string CreateFileImage(Image image, string nameImg)
        {

            // Plain concatenation relies on imagesFolder ending with a separator. For example,
            // "Image437" gives "...\Images\Image437.png", and that path is also kept in imagePath.
            imagePath = imagesFolder + nameImg + ".png";//Obteniendo la url de donde se guardara la image y ponyendole la extencion y el nobre de la image.
            image.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png); //Guardar la ampliacion seleccionada.
            return imagePath;
        }

        /// <summary>
        /// Metodo para convertir un byte array a una Imagen
        /// </summary>
        /// <param name="byteArrayIn">byte[]</param>
        /// <returns>Image</returns>
        public System.Drawing.Image byteArrayToImage(byte[] byteArrayIn)
        {
            // new Bitmap copies the pixels, so the returned image stays usable after the stream
            // and the decoded image are disposed. The caller owns the returned Bitmap.
            using (MemoryStream ms = new MemoryStream(byteArrayIn))
            {
                using (System.Drawing.Image returnImage = System.Drawing.Image.FromStream(ms))
                    return new Bitmap(returnImage);
            }
        }

        /// <summary>
        /// Owner-draws each video uploader row as an icon followed by the uploader's name.
        /// </summary>
        private void DrawVideoUploaderItem(object sender, DevExpress.XtraEditors.ListBoxDrawItemEventArgs e)
        {
            // A negative index means there is no item to draw, so the handler returns without
            // setting Handled.
            if (e.Index < 0)
            {
                return;
            }
            MediaUploader.IMediaUploader item;
            // Only IMediaUploader objects are added to fontSourceList in EnterDialog, so this cast
            // finds an uploader.
            item = fontSourceList.Items[e.Index] as MediaUploader.IMediaUploader;
            // The background uses a flag test, so a selected row is highlighted even when other
            // state flags are set.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                using (Brush selectedBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Highlight)))
                {
                    e.Graphics.FillRectangle(selectedBrush, e.Bounds);
                }
            }
            else
            {
                using (Brush normalBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlLight)))
                {
                    e.Graphics.FillRectangle(normalBrush, e.Bounds);
                }
            }

            using (Image uploaderIcon = item.GetUploaderIcon)
            {
                // The icon is a square with sides equal to the row height, shrunk by 2 px on each
                // side. For a 20 px row, that is 16x16 at Left+2, Top+2.
                Rectangle uploaderIconBounds = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
                uploaderIconBounds.Inflate(-2, -2);
                e.Graphics.DrawImage(uploaderIcon, uploaderIconBounds);

                Brush textBrush = null;

                // The text colour checks for a state of exactly Selected, so a selected row that
                // also carries Focus or other flags gets ControlText.
                if (e.State == DrawItemState.Selected)
                    textBrush = new SolidBrush(Color.FromKnownColor(KnownColor.HighlightText));
                else
                    textBrush = new SolidBrush(Color.FromKnownColor(KnownColor.ControlText));

                Rectangle textBounds;
                textBounds = e.Bounds;
                // The text starts after the icon square plus a 2 px gap: 22 px to the right for a
                // 20 px row.
                textBounds.Offset(e.Bounds.Height + 2, 0);

                e.Graphics.DrawString(item.UploaderName, this.fontSourceList.Font, textBrush, textBounds);
                textBrush.Dispose();
            }

            // Setting Handled stops the list box from drawing the row again on top of this
            // drawing.
            e.Handled = true;
        }
    }
}
