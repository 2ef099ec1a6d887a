/*
 * These handlers run the campaign editing form: the buttons, validation on close and on the
 * navigator, the status filter, deletes, picking an image file, and keeping the interest checklist
 * in step with the current campaign's interest records. PrepareGeneralInfoFolder sets two shared
 * fields that SaveCampaignWithUploads needs: filterText, the local photo folder that
 * CreateFileImage writes into, and captionText, the uploader ID read from the settings record.
 * Accepting and saving both stop while an error provider reports errors, and they commit the
 * shared session only when a transaction is open. The isDirty flag silences OnInterestItemChecked
 * while LoadCampaignSelection sets check states in code, so only user clicks rewrite a campaign's
 * interests.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraGrid.Views.Grid;
using MarketingBO;
using MediaUploader;
using DevExpress.Xpo.DB.Helpers;
using Marketing.BO;
using System.IO;
using Shared;


namespace Marketing.Forms
{
    public partial class FormCampaigns : DevExpress.XtraEditors.XtraForm
    {

        #region Buttons

        /// <summary>
        /// Switches to the details tab and, when titleEdit holds a positive number, shows the add
        /// button and loads the photo upload settings into filterText and captionText.
        /// </summary>
        private void PrepareGeneralInfoFolder(object sender, EventArgs e)
        {
            
            tabGroup.SelectedTabPage = detailsGroup;
            
            // Convert.ToInt32 turns a null EditValue into 0, so an empty editor skips all setup;
            // non-numeric text throws instead.
            if (Convert.ToInt32(titleEdit.EditValue) > 0)
            {
                addButtonItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                

                // Reads settings through a new UnitOfWork on the application data layer rather
                // than the form's session, and keeps it in the unitOfWork field.
                unitOfWork = new UnitOfWork(AppDatabase.Database.DataLayer);
                // Takes the first GeneralInformation with a positive Oid as the settings record.
                GeneralInformation gobj = unitOfWork.FindObject<GeneralInformation>(CriteriaOperator.Parse("Oid > 0"));
                // With no settings record, filterText and captionText keep whatever values they
                // held before.
                if (gobj != null)
                {
                    // Failures here are swallowed; because captionText is assigned last, a failed
                    // folder step leaves it unchanged.
                    try
                    {
                        // For example, an export folder C:\Export gives C:\Export\Media\Photos,
                        // where CreateFileImage writes its PNG files.
                        filterText = Path.Combine(LauncherProgram.ExportFolder, @"Media\Photos");


                        if (!System.IO.Directory.Exists(filterText))
                        {
                            System.IO.DirectoryInfo objDir = System.IO.Directory.CreateDirectory(filterText);
                        }
                        // The stored value is later compared case-insensitively with each
                        // uploader's UploaderID to choose the upload service.
                        captionText = gobj.ServicePhoto;
                    }
                    catch
                    {

                    }


                }
            }
        }

        /// <summary>
        /// Saves the image as PNG in filterText under nameImg with its extension replaced, so
        /// "imgcampaign" becomes &lt;filterText&gt;\imgcampaign.png; the path is also left in the
        /// sourceText field.
        /// </summary>
        public string CreateFileImage(Image customImage,string nameImg)
        {
            sourceText = Path.Combine(filterText, Path.ChangeExtension(nameImg, ".png"));
            customImage.Save(sourceText, ImageFormat.Png);

            return sourceText;
        }
        /// <summary>
        /// Stays open while errors exist, rejects a name already used by another campaign, and
        /// otherwise commits and closes with OK.
        /// </summary>
        private void AcceptCampaignEdit(object sender, EventArgs e)
        {
            if (errorProvider.HasErrors == true || ownerErrorProvider.HasErrors == true)
            {
                DialogResult rs = XtraMessageBox.Show("Faltan valores por ingresar");
                // Resetting DialogResult to None keeps the modal form from closing after the error
                // message.
                this.DialogResult = DialogResult.None;
                return;
            }

            // The lookup uses the lowercased name; a match counts as a duplicate only when its Oid
            // differs from the current campaign's, so editing campaign 7 and finding campaign 7
            // still passes.
            Campaign existing = session.FindObject<Campaign>(CriteriaOperator.Parse("Name = ?", Convert.ToString(nameEdit.EditValue).ToLower()));
            if (existing != null && existing.Oid != ((Campaign)campaignBindings.Current).Oid)
            {
                DialogResult rs = XtraMessageBox.Show("El nombre : " + nameEdit.EditValue);
                return;
            }
            
            // Pending changes are committed only if the session has an open transaction.
            if (session.InTransaction == true) session.CommitChanges();
            this.DialogResult = DialogResult.OK;
        }
        
        
        /// <summary>
        /// After confirmation, exports the main image and each non-null extra image to PNG files,
        /// uploads them through the uploader matching captionText, and stores the returned photo ID
        /// and URL on each object.
        /// </summary>
        private void SaveCampaignWithUploads(object sender, EventArgs e)
        {


            if (errorProvider.HasErrors == true || ownerErrorProvider.HasErrors == true)
            {
                DialogResult rs = XtraMessageBox.Show("Faltan valores por ingresar");
                return;
            }
            else
            {
                string photoId = null;
                string photoUrl = null;
                try
                {
                    DialogResult msgresult = DevExpress.XtraEditors.XtraMessageBox.Show("¿Desea guardar sólo la información de la campaña o también hacer publicaciones?\r\n" 
                    + "Hacer publicaciones consume tiempo que dependerá de la razón de tamaño de la imagen y la velocidad de internet del servicio Web",
                    "Información", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                    // Any answer other than OK returns without writing or uploading anything.
                    if (msgresult != DialogResult.OK)
                        return;

                    Campaign objcampaign = campaignBindings.Current as Campaign;
                    // A campaign with neither a main image nor extra images skips the uploads and
                    // the commit.
                    if (objcampaign != null && (objcampaign.MainImage != null || objcampaign.Images.Count != 0))
                    {

                        Random rnd = new Random();
                        // Next's upper bound is exclusive, so the suffix ranges from 100 to 998
                        // and is shared by every extra image in this save, e.g. image_2_457.png.
                        int indexRandom = rnd.Next(100, 999);
                        bool result = false;
                        if (objcampaign.MainImage != null)
                        {
                            sourceText =  CreateFileImage(objcampaign.MainImage, "imgcampaign");
                            // Only the first uploader whose ID matches captionText is used; if
                            // none matches, the PNG is still written but PhotoID and PhotoUrl stay
                            // as they were.
                            foreach (IMediaUploader uploader in LauncherProgram.MainWindow.Uploaders)
                            {
                                if (string.Compare(uploader.UploaderID, captionText, true) == 0)
                                {

                                    // photoId and photoUrl are passed by ref and reused for every
                                    // upload, so each result is copied onto its object right after
                                    // the call.
                                    result = uploader.UploadPhoto(sourceText, Convert.ToString(objcampaign.Name), "Camapaña creada con aplicación VideoMarketing",
                                                          Convert.ToString(objcampaign.Description), true, ref photoId, ref photoUrl);

                                    objcampaign.PhotoID = photoId;
                                    objcampaign.PhotoUrl = photoUrl;
                                    objcampaign.Save();
                                    break;
                                }
                            }
                        }
                        // countimg counts only images that are not null, so images [img, null,
                        // img] produce files numbered 1 and 2 with no gap.
                        int countimg = 0;

                        foreach (CampaignImage img in objcampaign.Images)
                        {
                            if (img.Image == null)
                                continue;
                            else
                            {
                            countimg++;
                            sourceText =  CreateFileImage(img.Image, string.Format("image_{0}_{1}",countimg, indexRandom));
                                    foreach (IMediaUploader uploader in LauncherProgram.MainWindow.Uploaders)
                                    {
                                        if (string.Compare(uploader.UploaderID, captionText, true) == 0)
                                        {

                                            result = uploader.UploadPhoto(sourceText, Convert.ToString(objcampaign.Name), "Camapaña creada con aplicación VideoMarketing",
                                                                  Convert.ToString(objcampaign.Description), true, ref photoId, ref photoUrl);

                                            img.PhotoID = photoId;
                                            img.Url = photoUrl;
                                            img.Save();
                                            break;
                                        }
                                    }

                            }
                        }

                        
                        
                        // An exception in any earlier upload goes to the catch below, so this
                        // commit is skipped.
                        if (session.InTransaction == true) session.CommitChanges();
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is shown; changes already made to the objects are not
                    // undone here.
                    DialogResult msg = XtraMessageBox.Show(ex.Message);
                }
            }
        }

        #endregion

        #region Main Events

        /// <summary>
        /// Cancels closing while either error provider reports errors.
        /// </summary>
        private void OnFormClosingValidate(object sender, FormClosingEventArgs e)
        {
            if (errorProvider.HasErrors == true || ownerErrorProvider.HasErrors == true)
            {
                DialogResult rs = XtraMessageBox.Show("Faltan valores por ingresar");
                e.Cancel = true;

            }
        }
        private void OnCampaignChanged(object sender, EventArgs e)
        {
            
            
            LoadCampaignSelection();
        }
        /// <summary>
        /// Clears every interest check when a new record is being added; unlike
        /// LoadCampaignSelection, it does not set isDirty around the loop.
        /// </summary>
        private void OnAddingNewClearInterests(object sender, AddingNewEventArgs e)
        {
            
            for (int i = 0; i < interestCheckList.Items.Count; i++)
            { interestCheckList.SetItemChecked(i, false); }
        }
        private void OnFilterModeChanged(object sender, EventArgs e)
        {
            // Index 0 removes the fixed filter, index 1 keeps only campaigns active today, and any
            // other index leaves the current filter in place.
            switch (statusComboBox.SelectedIndex)
            {
                case 0:
                    campaignSource.FixedFilterString = string.Empty;
                    break;
                case 1:
                    #region Get the campaigns active today

                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {

                        List<int> lOid = new List<int>();

                        // Walks every campaign in the form's session, loading 100 at a time.
                        XPCursor cursor = new XPCursor(this.session, typeof(Campaign), DevExpress.Data.Filtering.CriteriaOperator.Parse("Not IsNull( Oid )", true));
                        cursor.PageSize = 100;
                        // Times are cut to midnight on both sides, so a campaign that ends today
                        // at 9:00 still counts as active at 18:00.
                        DateTime dnow = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                        foreach (Campaign obj in cursor)
                        {
                            DateTime dateStart = new DateTime(obj.DateStart.Year, obj.DateStart.Month, obj.DateStart.Day);
                            DateTime dateEnd = new DateTime(obj.DateEnd.Year, obj.DateEnd.Month, obj.DateEnd.Day);
                            if (dateStart <= dnow && dateEnd >= dnow)
                            {
                                lOid.Add(obj.Oid);

                            }
                        }


                        // The matching Oids become an In criterion on Oid, which is applied as the
                        // source's fixed filter.
                        DevExpress.Data.Filtering.InOperator insqlfilter = new DevExpress.Data.Filtering.InOperator("Oid", lOid);

                        campaignSource.FixedFilterCriteria = insqlfilter;

                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }

                    #endregion
                    break;
            }
        }

        #endregion

        #region Validator

        /// <summary>
        /// For every navigator button except Remove and CancelEdit, blocks the action while
        /// ownerErrorProvider has errors; errorProvider is not checked here.
        /// </summary>
        private void OnNavigatorButtonValidate(object sender, NavigatorButtonClickEventArgs e)
        {
            if (e.Button.ButtonType != NavigatorButtonType.Remove && e.Button.ButtonType != NavigatorButtonType.CancelEdit)
            {
                if (ownerErrorProvider.HasErrors == true)
                {

                    DialogResult rs = XtraMessageBox.Show("Faltan valores por ingresar");
                    e.Handled = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// On Remove, asks for confirmation using resource strings; on cancel, marking the event
        /// handled stops the navigator from removing the record.
        /// </summary>
        private void OnNavigatorDeleteClicked(object sender, NavigatorButtonClickEventArgs e)
        {
            if (e.Button.ButtonType == NavigatorButtonType.Remove)
            {
                DialogResult answer = XtraMessageBox.Show(StringResources.ReadString(53303), StringResources.ReadString(53895),
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                if (answer != DialogResult.OK)
                {
                    e.Handled = true;
                }
                else
                {
                    Campaign campaign = campaignBindings.Current as Campaign;
                    // The campaign is deleted here, and the event is marked handled so the
                    // navigator does not also try to remove it.
                    campaign.Delete();
                    // The campaigns field is replaced by a new collection over the same session
                    // that deletes objects removed from it.
                    campaigns = new XPCollection<Campaign>(session);
                    campaigns.DeleteObjectOnRemove = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Reacts only to the ellipsis button: copies the chosen file into TempFolder under its own
        /// name and puts that name in ownerEdit.
        /// </summary>
        private void OnBrowseFileButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind != DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)
                return;

            string newFilename = string.Empty;
            string newFilepath = string.Empty;

            imageDialog.Filter = "All supported files |*.bmp;*.jpg;*.png;*.jpeg;*.gif;*.txt |" +
            "Image files (*.bmp;*.jpg;*.png;*.jpeg;*.gif)|*.bmp;*.jpg;*.png;*.jpeg;*.gif|" +
            "Text files (*.txt)|*.txt";

            imageDialog.FilterIndex = 1;
            imageDialog.FileName = "";
            imageDialog.Title = "Selecciona imagen de tu computadora";
            imageDialog.InitialDirectory = LauncherProgram.TempFolder;

            if (imageDialog.ShowDialog() == DialogResult.OK)
            {
                newFilename = imageDialog.SafeFileName;
                newFilepath = Path.Combine(LauncherProgram.TempFolder, newFilename);

                ownerEdit.EditValue = newFilename;

                // Full paths are compared case-insensitively so a file picked from TempFolder
                // itself is not copied onto itself; otherwise the copy overwrites any file of that
                // name.
                if (string.Compare(Path.GetFullPath(imageDialog.FileName), Path.GetFullPath(newFilepath), true) != 0)
                    System.IO.File.Copy(imageDialog.FileName, newFilepath, true);
                ownerEdit.Focus();
            }
        }


        /// <summary>
        /// Enables the image editors only while an image row is current, so the fields cannot be
        /// edited with nothing bound.
        /// </summary>
        private void UpdateImageButtonsState()
        {
            if (imageBindings.Current == null)
            {

                fileNameEdit.Enabled = false;
                pictureEdit.Enabled = false;
                notesEdit.Enabled = false;
                widthEdit.Enabled = false;
                sizeEdit.Enabled = false;
            }
            else
            {
                fileNameEdit.Enabled = true;
                pictureEdit.Enabled = true;
                notesEdit.Enabled = true;
                widthEdit.Enabled = true;
                sizeEdit.Enabled = true;
            }
        }

        private void OnPositionChanged(object sender, EventArgs e)
        {
            UpdateImageButtonsState();
        }

        private void OnRefreshRequested(object sender, EventArgs e)
        {
            UpdateBindingsEnabled();
        }

        #region Campaign

        private void LoadCampaignSelection()
        {
            // isDirty makes OnInterestItemChecked ignore the check changes made while clearing.
            isDirty = true;

            for (int i = 0; i < interestCheckList.Items.Count; i++)
            { interestCheckList.SetItemChecked(i, false); }
            isDirty = false;
            if (campaignBindings.Current == null)
            {
                try
                {
                    // Errors raised while unbinding the image list are ignored.
                    imageBindings.DataSource = null;
                }
                catch
                {
                }
                nameEdit.Enabled = false;
                descriptionEdit.Enabled = false;
                productLookUp.Enabled = false;
                statusRadioGroup.Enabled = false;
                endDateEdit.Enabled = false;
                startDateEdit.Enabled = false;
                limitComboBox.Enabled = false;
                ownerNameEdit.Enabled = false;
                typeRadioGroup.Enabled = false;
                ownerEdit.Enabled = false;
                codeEdit.Enabled = false;
                tabGroup.SelectedTabPage = detailsGroup;
                imageGroup.Enabled = false;
                interestCheckList.Enabled = false;
            }
            else
            {
                Campaign campaign = campaignBindings.Current as Campaign;

                // The image editors follow the selected campaign through its Images collection.
                if (campaign != null) imageBindings.DataSource = campaign.Images;

                nameEdit.Enabled = true;
                descriptionEdit.Enabled = true;
                productLookUp.Enabled = true;
                statusRadioGroup.Enabled = true;
                endDateEdit.Enabled = true;
                startDateEdit.Enabled = true;
                limitComboBox.Enabled = true;
                ownerNameEdit.Enabled = true;
                typeRadioGroup.Enabled = true;
                ownerEdit.Enabled = true;
                codeEdit.Enabled = true;
                imageGroup.Enabled = true;
                interestCheckList.Enabled = true;
                // Set again so that restoring the saved checks does not rewrite the campaign's
                // interests.
                isDirty = true;

                // Each list item holds a UserInterest; it is checked when any campaign interest
                // with a non-null Interest has the same Oid.
                for (int i = 0; i < interestCheckList.Items.Count; i++)
                {
                    foreach (CampaignInterestDet campaignInt in campaign.Interests)
                    {
                        if (campaignInt.Interest == null)
                            continue;
                        else if (((UserInterest)((DevExpress.XtraEditors.Controls.ListBoxItem)this.interestCheckList.Items[i]).Value).Oid == campaignInt.Interest.Oid)
                        {
                            interestCheckList.SetItemChecked(i, true);
                            break;
                        }
                    }
                }
                isDirty = false;
            }
            // Runs in both branches so the image editors match the image binding that was just set
            // or cleared.
            UpdateImageButtonsState();
        }
        /// <summary>
        /// Rebuilds the current campaign's interest records from all currently checked items
        /// whenever the user changes a check.
        /// </summary>
        private void OnInterestItemChecked(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            if (isDirty == true || campaignBindings.Current == null)
                return;
            Campaign campaign = campaignBindings.Current as Campaign;

            // Copying to a separate list first lets the records be removed without changing the
            // collection being enumerated.
            List<CampaignInterestDet> temp = new List<CampaignInterestDet>();
            foreach (CampaignInterestDet interest in campaign.Interests)
            { temp.Add(interest); }

            foreach (CampaignInterestDet obj in temp)
            { campaign.Interests.Remove(obj); }
            for (int i = 0; i < interestCheckList.CheckedItems.Count; i++)
            {
                UserInterest intr = interestCheckList.CheckedItems[i] as UserInterest;
                // Reloads each interest by key in the campaign's own session so the new detail
                // record refers to an object from the same session.
                UserInterest objInterest = campaign.Session.GetObjectByKey<UserInterest>(intr.Oid);
                CampaignInterestDet dt = new CampaignInterestDet(campaign.Session);
                dt.Interest = objInterest;
                campaign.Interests.Add(dt);
            }
        }
        /// <summary>
        /// Appends the caption of each checked column to commentEdit as a space, the caption and a
        /// line break; running it again appends the same captions again.
        /// </summary>
        private void AppendCheckedInterestNames(object sender, EventArgs e)
        {
            for (int i = 0; i < columnCheckList.Items.Count; i++)
            {
                if (columnCheckList.Items[i].CheckState == CheckState.Checked)
                {
                    commentEdit.Text = commentEdit.Text + " " + ((DataColumn)((DevExpress.XtraEditors.Controls.ListBoxItem)this.columnCheckList.Items[i]).Value).Caption.ToString() + "\r\n";
                }
            }
        }
        #endregion

    }
}
