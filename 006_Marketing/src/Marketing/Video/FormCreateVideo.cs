/*
 * Runs a wizard dialog that turns a chosen campaign and a timeline template into a rendered video
 * file. EnterDialog fills the campaign grid, the template, compressor and resolution lists, then
 * shows the form modally. UpdateTemplate expands a loaded timeline by cloning its repeatable track
 * items once per extra campaign image, and UpdateShapes renumbers the image placeholders inside
 * the copied shapes. The SolveExpression handler answers template expressions from the campaign,
 * writing images to temporary files recorded in imageList. RenderVideo then runs an external
 * converter with settings chosen by resolution, stores the video name on the campaign and deletes
 * the temporary images, so campaign, imageFilePrefix, templateFileName and tracksSource1 must be
 * set before those two run.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Data;
using System.Drawing;

using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

using DevExpress.XtraEditors;

using Lorbefen.BrimeNia.Core;

using DirectShowLib;
using Splicer.Renderer;
using Splicer.WindowsMedia;

using VideoTimeline;
using VideoTimeline.Engine;
using VideoTimeline.TracksCore;
using VideoTimeline.MediaDraw;
using VideoTimeline.TrackItems;
using VideoTimeline.MediaDraw.Shapes;
using VideoTimeline.MemCad;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraGrid.Views.Grid;

using DevExpress.Xpo;
using DevExpress.Data;
using DevExpress.Data.Filtering;

using MarketingBO;
using Shared;
using System.Runtime.InteropServices;

namespace Marketing.Video
{
    public partial class FormCreateVideo : XtraForm
    {
        #region VARIABLES

        // The placeholder of the main image in the template
        private string ImageMain = StringResources.ReadString(51722);

        // The placeholder of the images in the template
        // It must have the index appended at the end
        private string ImagePlaceHolder = StringResources.ReadString(51775);

        // The placeholder of the image summary in the template. Must not contain ordinal
        private string ImageSummary = StringResources.ReadString(51826);

        /// <summary>
        /// COM compressor filters held by the form. RenderVideo releases them with
        /// Marshal.ReleaseComObject and sets them to null, so any code that stores a filter here
        /// hands its ownership to this form.
        /// </summary>
        private IBaseFilter _filterAudioCompressor = null;
        private IBaseFilter _filterVideoCompressor = null;

        // List of images generated as result of using the properties of the module in the template
        private List<string> imageList = new List<string>();

        /// <summary>
        /// Timeline being expanded and rendered. UpdateTemplate adds cloned items to its tracks in
        /// place, and RenderVideo restores its dynamic info and reads Width, Height,
        /// SampleRateAudio and FrameRate from it to build the converter arguments.
        /// </summary>
        private TracksSource tracksSource1;
        /// <summary>
        /// Current renderer. CancelRender only cancels it while its state is not GraphCompleted,
        /// and RendererStateChanged disposes it and sets it back to null.
        /// </summary>
        private AbstractRenderer renderer;
        /// <summary>
        /// Full path of the chosen template. RenderVideo passes it to the converter and builds the
        /// output file name from it.
        /// </summary>
        private string templateFileName;
        /// <summary>
        /// Campaign that supplies every expression value and the image count that decides how many
        /// times repeatable items are copied; SolveExpression and UpdateTemplate dereference it
        /// without a null check.
        /// </summary>
        private Campaign campaign;
        /// <summary>
        /// Path prefix for the temporary image files; SolveExpression appends a resource suffix to
        /// it for each image it saves.
        /// </summary>
        private string imageFilePrefix;
        #endregion

        #region GETTER/SETTER
        /// <summary>
        /// Server-mode campaign collection built from unitOfWork1; EnterDialog replaces it on each
        /// call with a new filter.
        /// </summary>
        private XPServerCollectionSource dataSource = null;
        private BindingSource bindingSourceCampaigns = null;

        /// <summary>
        /// Container created in InitializeComponent and disposed in Dispose together with the
        /// components registered in it, such as the binding source.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region CONTROLS
        private DevExpress.XtraEditors.SimpleButton btnRenderVideo;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private DevExpress.XtraEditors.ProgressBarControl progressBar;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxVideoCompressor;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxAudioCompressor;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxResolution;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxTemplates;
        private DevExpress.Xpo.UnitOfWork unitOfWork1;
        private DevExpress.XtraGrid.GridControl gridControlCampaigns;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewCampaigns;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraLayout.LayoutControl layoutControlMain;
        private DevExpress.XtraWizard.WizardControl wizardControl;
        private DevExpress.XtraWizard.WelcomeWizardPage welcomeWizardPage1;
        private DevExpress.XtraWizard.WizardPage wizardPageSettings;
        private DevExpress.XtraWizard.CompletionWizardPage completionWizardPage;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupMain;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemWizard;
        private DevExpress.XtraLayout.LayoutControl layoutControlSettings;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupSettings;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemCampaigns;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemTemplates;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemResolution;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemAudioCompressor;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemVideoCompressor;
        private DevExpress.XtraWizard.WizardPage xtraTabPageRender;
        private DevExpress.XtraEditors.LabelControl labelInfo;
        private DevExpress.XtraEditors.LabelControl labelStatus;
        private DevExpress.XtraEditors.CheckEdit checkBoxPlayVideoAfterRender;
        #endregion

        /// <summary>
        /// P/Invoke to the OLE property frame in oleaut32. QueryCodecProp uses it to show a
        /// filter's property pages as a modal dialog owned by this form's window handle.
        /// </summary>
        [DllImport("oleaut32.dll", EntryPoint = "OleCreatePropertyFrame", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern int OleCreatePropertyFrame(IntPtr hwndOwner, int x, int y, [MarshalAs(UnmanagedType.LPWStr)] string lpszCaption, int cObjects, [MarshalAs(UnmanagedType.Interface)] ref object ppUnk, int cPages, IntPtr lpPageClsID, int lcid, int dwReserved, IntPtr lpvReserved);

        public FormCreateVideo()
        {
            // Builds every control before the rest of the form touches them.
            InitializeComponent();
            // CheckForIllegalCrossThreadCalls is a static property, so this switches off the
            // cross-thread check for every control in the process, not just for this form.
            Control.CheckForIllegalCrossThreadCalls = false;

            // Turn off the error checking for illegal cross-thread operations.
            // These operations will result in unspecified and undesirable behavior.
            // This property is intended for debugging purposes only; 
            // the app should not be run with this property set to false.
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        /// <summary>
        /// Fills the dialog and shows it.
        /// </summary>
        /// <param name="groupcamp"></param>
        public void EnterDialog(GroupCampaign groupcamp)
        {
            // Each call starts the wizard again from the welcome page, whatever page was shown
            // last time.
            wizardControl.SelectedPage = welcomeWizardPage1;

            // Register the Mediashapes.
            // It is necessary for the templates
            MediaGlobals.RegisterMediaShapes();

            #region DATA_SOURCE

            // Filter the campaigns by group when one is given
            CriteriaOperator cr;
            // Without a group the criteria come from one resource string with no parameter; with a
            // group a second resource string is parsed with the group's Oid as its parameter.
            if (groupcamp == null)
                cr = CriteriaOperator.Parse(StringResources.ReadString(44221));
            else
                cr = CriteriaOperator.Parse(StringResources.ReadString(44260), groupcamp.Oid);

            // The server-mode source loads campaign rows on demand through unitOfWork1's session,
            // filtered by the criteria above.
            dataSource = new XPServerCollectionSource(unitOfWork1, typeof(Campaign), cr);
            this.bindingSourceCampaigns.DataSource = dataSource;
            #endregion

            #region TEMPLATES

            //
            // Default path for templates
            string[] templateFiles = Directory.GetFiles(Globals.RemoveSlash(TimelineGlobals.Preferences.TemplatesPath), StringResources.ReadString(22498));
            // Scratch timeline used only to read each template's description; it is separate from
            // tracksSource1, so listing templates leaves the timeline to be rendered untouched.
            TracksSource m_Tracks = new TracksSource();

            // Create a memory storage for the data of the timeline.
            MemSourceStorage m_Storage = new MemSourceStorage(m_Tracks);
            // The memory storage is created for this timeline and initialised with New before it
            // is assigned, so each Open below has storage to load into.
            m_Storage.New();
            m_Tracks.Storage = m_Storage;
            //				 
            foreach (string tmplFile in templateFiles)
            {
                // The same scratch timeline is reopened for every file, so Description read right
                // after Open belongs to the file just opened; with no template files the list
                // stays empty and no item is selected.
                m_Tracks.Open(tmplFile, null);
                this.comboBoxTemplates.Properties.Items.Add(new TemplateItem(tmplFile, m_Tracks.Description));
            }
            if (this.comboBoxTemplates.Properties.Items.Count > 0)
                this.comboBoxTemplates.SelectedIndex = 0;
            #endregion

            #region COMPRESSORS_DLG

            // Lists the registered DirectShow audio compressors by friendly name; CreateFilter
            // later finds the device again by this name, so two devices sharing a name resolve to
            // the first one listed.
            DsDevice[] devices = DsDevice.GetDevicesOfCat(FilterCategory.AudioCompressorCategory);
            foreach (DsDevice device in devices)
                this.comboBoxAudioCompressor.Properties.Items.Add(device.Name);
            //
            devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoCompressorCategory);
            // Same enumeration for the video compressor category.
            foreach (DsDevice device in devices)
                this.comboBoxVideoCompressor.Properties.Items.Add(device.Name);
            #endregion

            //
            // Resolution of the render
            this.comboBoxResolution.Properties.Items.Clear();
            // Ten fixed resolution entries. RenderVideo uses the lower-cased text before a
            // separator in the selected entry as the key that picks the converter settings, so the
            // entry text and those keys must match.
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44299));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44356));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44429));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44466));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44519));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44574));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44609));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44628));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44655));
            this.comboBoxResolution.Properties.Items.Add(StringResources.ReadString(44702));
            // The first resolution entry is the default selection.
            this.comboBoxResolution.SelectedIndex = 0;

            // The render button starts disabled; RenderVideo also leaves it disabled when it
            // finishes.
            this.btnRenderVideo.Enabled = false;

            // Clears any wait cursor left by the loading above before the dialog appears.
            Cursor.Current = Cursors.Default;

            // Present the dialog
            DialogResult dr = this.ShowDialog();
        }


        /// <summary>
        /// Creates the compressor filter with the given friendly name
        /// </summary>
        IBaseFilter CreateFilter(Guid category, string friendlyname)
        {
            // Stays null when no device name matches, so the cast at the end then returns null
            // too.
            object source = null;
            // Interface ID passed to BindToObject so the moniker returns the filter through its
            // IBaseFilter interface.
            Guid iid = typeof(IBaseFilter).GUID;

            // Enumerates the devices of the requested category afresh on every call.
            foreach (DsDevice device in DsDevice.GetDevicesOfCat(category))
            {
                // Case-insensitive comparison; the first matching device is used and the loop
                // ends.
                if (string.Compare(device.Name, friendlyname, true) == 0)
                {
                    try
                    {
                        // Binding the moniker creates a new instance of the filter.
                        device.Mon.BindToObject(null, null, ref iid, out source);
                    }
                    catch (Exception E)
                    {
                        // The failure is shown to the user and null is returned, which both
                        // callers check before using the filter.
                        DialogResult dr0 = XtraMessageBox.Show(E.Message);
                        return null;
                    }
                    break;
                }
            }
            // The caller owns the returned COM object and must release it, as both compressor
            // button handlers do.
            return (IBaseFilter)source;
        }

        /// <summary>
        /// Shows the property pages or the configuration dialog of the compressor
        /// </summary>
        private void QueryCodecProp(IBaseFilter filter)
        {
            // Property pages are preferred; if the filter has none, the Video for Windows
            // configuration dialog is tried, and if that is missing too a message is shown.
            ISpecifyPropertyPages propertyPages = filter as ISpecifyPropertyPages;
            int hr = 0;

            if (propertyPages == null)
            {
                IAMVfwCompressDialogs compressDialogs = filter as IAMVfwCompressDialogs;
                if (compressDialogs != null)
                {
                    // Opens the codec's configuration dialog with no owner window.
                    hr = compressDialogs.ShowDialog(VfwCompressDialogs.Config, IntPtr.Zero);
                    // A failing HRESULT becomes an exception, which the calling button handlers
                    // catch and show.
                    DsError.ThrowExceptionForHR(hr);
                }
                else
                {
                    XtraMessageBox.Show(StringResources.ReadString(45604));
                }
            }
            else
            {
                FilterInfo filterInfo;
                // The filter info supplies the frame caption and a graph reference that has to be
                // released afterwards.
                hr = filter.QueryFilterInfo(out filterInfo);
                DsError.ThrowExceptionForHR(hr);

                DsCAUUID caGuid;
                // GetPages returns a counted array of page CLSIDs in COM task memory, which is
                // freed after the frame closes.
                hr = propertyPages.GetPages(out caGuid);
                DsError.ThrowExceptionForHR(hr);

                // Copied into an object variable because the P/Invoke takes the filter as a ref
                // object.
                object filterObject = filter;
                // Shows one object with all its pages at the owner's origin, with locale 0, and
                // returns only when the user closes the frame.
                hr = OleCreatePropertyFrame(this.Handle, 0, 0, filterInfo.achName, 1, ref filterObject, caGuid.cElems, caGuid.pElems, 0, 0, IntPtr.Zero);
                DsError.ThrowExceptionForHR(hr);

                // Frees the CLSID array and releases the property page interface obtained by the
                // cast.
                Marshal.FreeCoTaskMem(caGuid.pElems);
                Marshal.ReleaseComObject(propertyPages);
                // pGraph is null when the filter is not part of a filter graph, as with a filter
                // just created by CreateFilter.
                if (filterInfo.pGraph != null)
                    Marshal.ReleaseComObject(filterInfo.pGraph);
            }
        }

        #region PROCESSING

        #region SEARCH_AND_DISPLAY_CAMPAIGN_INFO

        // Search the mediashapes in the layers of the datasource 
        // and set the index of the image placeholders
        bool UpdateShapes(MemoryCad cad, Grapher grapher, int index)
        {
            // Returns true when any shape, at any nesting depth, was rewritten, so the caller
            // knows whether the container has to be saved again.
            string strText;
            bool modified = false;

            // Each shape type's registered index is compared with the enumerator's ShapeIndex, so
            // only shapes of the four handled types are ever loaded.
            int imageShapeIndex = (int)Globals.GetShapeIndex(typeof(MediaTextExShape));
            int photoShapeIndex = (int)Globals.GetShapeIndex(typeof(MediaImageShape));
            int imageWarpShapeIndex = (int)Globals.GetShapeIndex(typeof(MediaImageWarpShape));
            int animatorShapeIndex = (int)Globals.GetShapeIndex(typeof(MediaAnimatorShape));

            // Visits every layer of the drawing and every live shape in it.
            for (int j = 0; j < cad.Layers.Count; j++)
            {
                Layer currLayer = cad.Layers[j];
                IShapeEnumerator iShape = currLayer.GetEnumerator();
                // Reset positions the enumerator before the first MoveNext.
                iShape.Reset();

                while (iShape.MoveNext())
                {
                    // Deleted entries stay in the layer and are skipped.
                    if (iShape.IsDeleted)
                        continue;

                    // An animator shape holds its own nested drawing, so the method recurses into
                    // it with the same image index.
                    if (iShape.ShapeIndex == animatorShapeIndex)
                    {
                        MediaAnimatorShape mas = iShape.LoadShape() as MediaAnimatorShape;
                        // Animators with empty bounds are skipped, because no viewport could be
                        // built for them.
                        if (mas.Bounds.IsEmpty()==false)
                        {
                            // Converts the animator's real-world bounds to a device rectangle in
                            // the parent grapher.
                            Rectangle rect = grapher.RealToRect(mas.Bounds);

                            // The nested grapher keeps the parent's DPI, uses the animator's
                            // rectangle as viewport and the movie size as window, so nested
                            // coordinates land inside the animator; text sizes measured in the
                            // recursion use this mapping.
                            Grapher g = new Grapher(grapher.DpiX, grapher.DpiY);
                            g.SetViewPort(rect);
                            g.PreserveAspectRatio = mas.PreserveAspectRatio;
                            g.SetWindow(0, mas.MovieWidth, 0, mas.MovieHeight);

                            // The animator is written back only when something inside it changed.
                            if (UpdateShapes(mas.Cad, g, index))
                            {
                                iShape.UpdateShape(mas);
                                modified = true;
                            }
                        }
                    }
                    else if (iShape.ShapeIndex == imageShapeIndex)
                    {
                        // Text shapes can hold both the image placeholder and the summary
                        // placeholder; each is replaced by a resource format string filled with
                        // the index, for example index 3 yields the format's result for 3.
                        MediaTextExShape tshp = iShape.LoadShape() as MediaTextExShape;

                        strText = tshp.Text;
                        bool addIt = false;

                        if (strText.IndexOf(ImagePlaceHolder, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            strText = strText.Replace(ImagePlaceHolder, string.Format(StringResources.ReadString(44739), index));
                            addIt = true;
                        }
                        if (strText.IndexOf(ImageSummary, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            strText = strText.Replace(ImageSummary, string.Format(StringResources.ReadString(44786), index));
                            addIt = true;
                        }
                        if (addIt)
                        {
                            // The size is adjusted for the new text through the current grapher
                            // before the text is assigned and the shape stored.
                            tshp.AdjustSize(grapher, strText);
                            tshp.Text = strText;
                            //
                            iShape.UpdateShape(tshp);
                            modified = true;
                        }
                    }
                    else if (iShape.ShapeIndex == photoShapeIndex)
                    {
                        // An image shape whose field name contains the main-image placeholder gets
                        // a whole new field name built from a resource format and the index, so
                        // the shape then binds to that numbered image.
                        MediaImageShape tshp = iShape.LoadShape() as MediaImageShape;
                        if (!string.IsNullOrEmpty(tshp.FieldName) &&
                            tshp.FieldName.IndexOf(ImageMain, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            tshp.FieldName = string.Format(StringResources.ReadString(44847), index);
                            //
                            iShape.UpdateShape(tshp);
                            modified = true;
                        }
                    }
                    else if (iShape.ShapeIndex == imageWarpShapeIndex)
                    {
                        // Warped image shapes are renamed the same way, with the same format as
                        // plain image shapes.
                        MediaImageWarpShape tshp = iShape.LoadShape() as MediaImageWarpShape;
                        if (!string.IsNullOrEmpty(tshp.FieldName) &&
                            tshp.FieldName.IndexOf(ImageMain, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            tshp.FieldName = string.Format(StringResources.ReadString(44847), index);
                            //
                            iShape.UpdateShape(tshp);
                            modified = true;
                        }
                    }
                }
            }
            // False when nothing matched, including when the drawing has no layers.
            return modified;
        }

        #endregion

        #region ADD_SHAPES_FROM_CAMPAIGN

        // Repeats the repeatable track items once for each image of the campaign
        private void UpdateTemplate(Grapher grapher)
        {
            // Works on tracksSource1 in place; clones are added to the same tracks as their
            // originals.
            TracksSource m_Tracks = this.tracksSource1;
            BaseTrackItem bip;
            int imageTrackItemIndex;
            //
            List<Track> orgTrkItm = new List<Track>();
            // Three parallel lists, one entry per repeatable item at the same position: its track,
            // the loaded item, and the storage Oid used to write the original back.
            List<BaseTrackItem> lastTrackItem = new List<BaseTrackItem>();
            List<int> indexTrackItm = new List<int>();

            // Tracks are scanned from last to first, which sets the order in which items are
            // collected and processed.
            for (int j = m_Tracks.Tracks.Count - 1; j >= 0; j--)
            {
                Track trk = m_Tracks.Tracks[j];
                using (TrackItemStorageEnumerator tie = trk.GetTrackItemStorageEnumerator())
                {
                    foreach (TrackItemStorage ts in tie)
                    {
                        if (ts.IsDeleted)
                            continue;

                        // Entries that do not load as a BaseTrackItem, and disabled or
                        // non-repeatable items, are left alone.
                        bip = ts.LoadTrackItem() as BaseTrackItem;
                        if (bip == null || !bip.Enabled || !bip.Repeatable)
                            continue;
                        //

                        orgTrkItm.Add(trk);
                        lastTrackItem.Add(bip);
                        indexTrackItm.Add(ts.Oid);
                    }
                }
            }
            // A template with no repeatable items is left unchanged.
            if (lastTrackItem.Count == 0)
                return;

            //
            // Compute the min trackitem start
            TimeSpan minStart = lastTrackItem.Min(ev => ev.TrackStart);

            //
            // There exist t.i. that start after the minStart
            if (lastTrackItem.Count > 1)
            {
                var ll = lastTrackItem.Where(ev => ev.TrackStart > minStart);
                if (ll.Count() > 0)
                {
                    // new minStart
                    minStart = ll.Min(ev => ev.TrackStart);
                }
            }
            //
            TimeSpan timeEnd = lastTrackItem.Max(ev => ev.TrackEnd);
            // Span between that start and the latest end, used as the offset step for each copy;
            // with a 2 s start and a latest end of 10 s it is 8 s, and the copy for image i is
            // shifted by i × 8 s.
            TimeSpan maxLength = timeEnd - minStart;


            // Copies are made for i from 1 to imageCount minus 1, so with 0 or 1 image nothing is
            // cloned and the originals keep their placeholders unnumbered; with 3 images and an 8
            // s span, an item at 2–5 s gets copies at 10–13 s and 18–21 s.
            int imageCount = this.campaign.Images.Count;
            for (int indexTrack = 0; indexTrack < lastTrackItem.Count; indexTrack++)
            {
                bip = lastTrackItem[indexTrack];
                // Animator items get their nested drawing renumbered, so the copies carry numbers
                // 2 to imageCount and the original gets 1.
                if (bip is AnimatorTrackItem)
                {
                    AnimatorTrackItem atip = (AnimatorTrackItem)bip;

                    for (int i = 1; i < imageCount; i++)
                    {
                        // Each clone is taken from the original before it is renumbered, because
                        // the original is rewritten only in the last iteration, after that
                        // iteration's clone exists.
                        AnimatorTrackItem nti = bip.Clone() as AnimatorTrackItem;
                        // AddTrackItem returns the index under which the clone's storage is
                        // updated once it has been retimed.
                        imageTrackItemIndex = orgTrkItm[indexTrack].AddTrackItem(nti);
                        TimeSpan duration = atip.Duration;

                        // Offset for copy i is i times the repeat span; the copy keeps the
                        // original's duration.
                        TimeSpan delayChange = TimeSpan.FromMilliseconds(maxLength.TotalMilliseconds * i);

                        bool modified = UpdateShapes(nti.Cad, grapher, i + 1);

                        nti.TrackStart = atip.TrackStart + delayChange;
                        nti.TrackEnd = atip.TrackStart + delayChange + duration;
                        // Bounds are recomputed after the start and end times change, before the
                        // item is stored.
                        nti.UpdateBounds();

                        orgTrkItm[indexTrack].UpdateTrackItem(imageTrackItemIndex, nti);

                        if (i == imageCount - 1)
                        {
                            // In the last iteration the original's nested shapes are numbered 1
                            // and the original is stored again under its own Oid.
                            bool modif0 = UpdateShapes(atip.Cad, grapher, 1);
                            orgTrkItm[indexTrack].UpdateTrackItem(indexTrackItm[indexTrack], atip);
                        }
                    }
                }
                else if (bip is ImageTrackItem)
                {
                    // Image items are repeated only when their shape's field name contains the
                    // main-image placeholder; other image items keep a single instance.
                    ImageTrackItem itip = (ImageTrackItem)bip;
                    MediaImageShape mis = itip.ImageShape;

                    if (!string.IsNullOrEmpty(mis.FieldName) &&
                        mis.FieldName.IndexOf(ImageMain, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        for (int i = 1; i < imageCount; i++)
                        {
                            ImageTrackItem nti = ((TrackItem)bip).Clone() as ImageTrackItem;
                            imageTrackItemIndex = orgTrkItm[indexTrack].AddTrackItem(nti);

                            TimeSpan duration = itip.Duration;
                            // Copies use the same numbered field-name format that UpdateShapes
                            // gives image shapes, with number i + 1.
                            nti.FieldName = string.Format(StringResources.ReadString(44847), i + 1);

                            TimeSpan delayChange = TimeSpan.FromMilliseconds(maxLength.TotalMilliseconds * i);

                            nti.TrackStart = itip.TrackStart + delayChange;
                            nti.TrackEnd = itip.TrackStart + delayChange + duration;
                            nti.UpdateBounds();

                            orgTrkItm[indexTrack].UpdateTrackItem(imageTrackItemIndex, nti);

                            // The original is renamed only after the last clone is taken, so every
                            // copy still starts from the unnumbered main-image field. The original
                            // uses a different format string from the copies, with 1 as
                            // its number.
                            if (i == imageCount - 1)
                            {
                                itip.FieldName = string.Format(StringResources.ReadString(44886), 1);
                                orgTrkItm[indexTrack].UpdateTrackItem(indexTrackItm[indexTrack], itip);
                            }

                        }
                    }
                }
                else if (bip is AudioTrackItem)
                {
                    // Audio items are copied and retimed only; neither the copies nor the original
                    // are renamed.
                    AudioTrackItem atip = (AudioTrackItem)bip;

                    for (int i = 1; i < imageCount; i++)
                    {
                        AudioTrackItem nti = ((TrackItem)bip).Clone() as AudioTrackItem;
                        imageTrackItemIndex = orgTrkItm[indexTrack].AddTrackItem(nti);
                        //
                        TimeSpan duration = atip.Duration;
                        TimeSpan delayChange = TimeSpan.FromMilliseconds(maxLength.TotalMilliseconds * i);
                        //
                        nti.TrackStart = atip.TrackStart + delayChange;
                        nti.TrackEnd = atip.TrackStart + delayChange + duration;
                        nti.UpdateBounds();
                        //
                        orgTrkItm[indexTrack].UpdateTrackItem(imageTrackItemIndex, nti);
                    }
                }
                else if (bip is MultilineTextTrackItem)
                {
                    // The checks below read the original's text shape, which stays unchanged until
                    // the last iteration, so every iteration finds the same placeholders.
                    MultilineTextTrackItem mtext = (MultilineTextTrackItem)bip;
                    MediaTextExShape mis = mtext.TextShape;

                    for (int i = 1; i < imageCount; i++)
                    {
                        MultilineTextTrackItem nti = bip.Clone() as MultilineTextTrackItem;
                        imageTrackItemIndex = orgTrkItm[indexTrack].AddTrackItem(nti);

                        TimeSpan delayChange = TimeSpan.FromMilliseconds(maxLength.TotalMilliseconds * i);

                        if (mis.Text.IndexOf(ImagePlaceHolder, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            TimeSpan duration = bip.Duration;

                            // The clone's text gets the image placeholder replaced with number i +
                            // 1, using the same format as text shapes inside animators.
                            nti.TextShape.Text = nti.TextShape.Text.Replace(ImagePlaceHolder, string.Format(StringResources.ReadString(44739), i + 1));

                            nti.TrackStart = bip.TrackStart + delayChange;
                            nti.TrackEnd = bip.TrackStart + delayChange + duration;
                            nti.UpdateBounds();

                            orgTrkItm[indexTrack].UpdateTrackItem(imageTrackItemIndex, nti);
                        }

                        // When both placeholders are present, both replacements build up in the
                        // same clone, which is stored again after each one.
                        if (mis.Text.IndexOf(ImageSummary, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            TimeSpan duration = bip.Duration;

                            nti.TextShape.Text = nti.TextShape.Text.Replace(ImageSummary, string.Format(StringResources.ReadString(44786), i + 1));

                            nti.TrackStart = bip.TrackStart + delayChange;
                            nti.TrackEnd = bip.TrackStart + delayChange + duration;
                            nti.UpdateBounds();

                            orgTrkItm[indexTrack].UpdateTrackItem(imageTrackItemIndex, nti);
                        }

                        //
                        if (i == imageCount - 1)
                        {
                            //
                            // This is the original copy of the media, not a copy.
                            if (mis.Text.IndexOf(ImagePlaceHolder, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                // Unlike the copies, the original's placeholders are replaced with
                                // fixed resource strings that are not formatted with a number.
                                mis.Text = mis.Text.Replace(ImagePlaceHolder, StringResources.ReadString(44921));
                            }
                            if (mis.Text.IndexOf(ImageSummary, StringComparison.CurrentCultureIgnoreCase) >= 0)
                            {
                                mis.Text = mis.Text.Replace(ImageSummary, StringResources.ReadString(44964));
                            }
                            // The original multiline item is written back under its saved Oid.
                            orgTrkItm[indexTrack].UpdateTrackItem(indexTrackItm[indexTrack], mtext);
                        }
                    }
                }
                else if (bip is SubtitlesTrackItem)
                {
                    // Subtitle items are copied and retimed only; their text is not changed.
                    SubtitlesTrackItem mtext = (SubtitlesTrackItem)bip;

                    for (int i = 1; i < imageCount; i++)
                    {
                        SubtitlesTrackItem nti = bip.Clone() as SubtitlesTrackItem;
                        imageTrackItemIndex = orgTrkItm[indexTrack].AddTrackItem(nti);
                        //
                        TimeSpan duration = bip.Duration;
                        TimeSpan delayChange = TimeSpan.FromMilliseconds(maxLength.TotalMilliseconds * i);
                        //
                        nti.TrackStart = bip.TrackStart + delayChange;
                        nti.TrackEnd = bip.TrackStart + delayChange + duration;
                        nti.UpdateBounds();
                        //
                        orgTrkItm[indexTrack].UpdateTrackItem(imageTrackItemIndex, nti);
                    }
                }
                else if (bip is TextToSpeechTrackItem)
                {
                    // Text-to-speech copies get the same placeholder replacements as multiline
                    // text, but the original's text is never replaced here.
                    TextToSpeechTrackItem mtext = (TextToSpeechTrackItem)bip;
                    for (int i = 1; i < imageCount; i++)
                    {
                        TextToSpeechTrackItem nti = bip.Clone() as TextToSpeechTrackItem;
                        imageTrackItemIndex = orgTrkItm[indexTrack].AddTrackItem(nti);
                        //
                        TimeSpan delayChange = TimeSpan.FromMilliseconds(maxLength.TotalMilliseconds * i);

                        if (mtext.Text.IndexOf(ImagePlaceHolder, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            TimeSpan duration = bip.Duration;

                            nti.Text = nti.Text.Replace(ImagePlaceHolder, string.Format(StringResources.ReadString(44739), i + 1));

                            nti.TrackStart = bip.TrackStart + delayChange;
                            nti.TrackEnd = bip.TrackStart + delayChange + duration;
                            nti.UpdateBounds();

                            orgTrkItm[indexTrack].UpdateTrackItem(imageTrackItemIndex, nti);
                        }

                        if (mtext.Text.IndexOf(ImageSummary, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        {
                            TimeSpan duration = bip.Duration;

                            nti.Text = nti.Text.Replace(ImageSummary, string.Format(StringResources.ReadString(44786), i + 1));

                            nti.TrackStart = bip.TrackStart + delayChange;
                            nti.TrackEnd = bip.TrackStart + delayChange + duration;
                            nti.UpdateBounds();

                            orgTrkItm[indexTrack].UpdateTrackItem(imageTrackItemIndex, nti);
                        }
                    }
                }
            }
        }
        #endregion

        #region SOLVE_EXPRESSIONS

        // Gives the values of the campaign for the expressions of the template
        private void tracksSource1_SolveExpression(object sender, SolveExpressionEventArgs e)
        {
            // Expressions are compared case-insensitively against resource keys in the order
            // written, and the first match wins; the prefix branches use IndexOf, so they match
            // the prefix anywhere in the expression. When no branch matches or the data is
            // missing, e.Result is left as it was.
            string imageFile;
            int start;
            int end;
            int index;
            string imagePrefix = StringResources.ReadString(50350);
            string titlePrefix = StringResources.ReadString(50379);
            string descriptionPrefix = StringResources.ReadString(50416);

            if (string.Compare(e.Expression, StringResources.ReadString(50467), true) == 0)
            {
                if (campaign.MainImage != null)
                {
                    // The main image is saved to a temporary file whose path becomes the result;
                    // it is also recorded so RenderVideo can delete it after the conversion.
                    imageFile = string.Concat(imageFilePrefix, StringResources.ReadString(50508));
                    campaign.MainImage.Save(imageFile);
                    e.Result = imageFile;
                    imageList.Add(imageFile);
                }
            }
            else if ((start = e.Expression.IndexOf(imagePrefix, StringComparison.CurrentCultureIgnoreCase)) >= 0)
            {
                // The number is the text between the prefix and the next terminator string; with
                // no terminator the expression gets no result.
                end = e.Expression.IndexOf(StringResources.ReadString(50535), start + imagePrefix.Length);
                if (end >= 0)
                {
                    // The number is one-based: text "3" gives index 2, the campaign's third image.
                    // Text that is not a number makes Convert.ToInt32 throw, and this handler does
                    // not catch it.
                    index = Convert.ToInt32(e.Expression.Substring(start + imagePrefix.Length, end - (start + imagePrefix.Length))) - 1;
                    // Out-of-range numbers and images without data give no result.
                    if (index >= 0 && index < campaign.Images.Count && campaign.Images[index].Image != null)
                    {
                        // The temporary file name is built from the zero-based index, so number 3
                        // is saved under the name formatted with 2.
                        imageFile = string.Concat(imageFilePrefix, string.Format(StringResources.ReadString(50538), index));
                        campaign.Images[index].Image.Save(imageFile);
                        e.Result = imageFile;
                        imageList.Add(imageFile);
                    }
                }
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50563), true) == 0)
            {
                // Group name and description are returned only when the campaign belongs to a
                // group.
                if (campaign.GroupCamp != null)
                    e.Result = campaign.GroupCamp.Name;
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50606), true) == 0)
            {
                if (campaign.GroupCamp != null)
                    e.Result = campaign.GroupCamp.Description;
            }
            else if ((start = e.Expression.IndexOf(titlePrefix, StringComparison.CurrentCultureIgnoreCase)) >= 0)
            {
                end = e.Expression.IndexOf(StringResources.ReadString(50535), start + titlePrefix.Length);
                if (end >= 0)
                {
                    // Titles use the same one-based numbering and range check as images.
                    index = Convert.ToInt32(e.Expression.Substring(start + titlePrefix.Length, end - (start + titlePrefix.Length))) - 1;
                    if (index >= 0 && index < campaign.Images.Count)
                        e.Result = campaign.Images[index].Title;
                }
            }
            else if ((start = e.Expression.IndexOf(descriptionPrefix, StringComparison.CurrentCultureIgnoreCase)) >= 0)
            {
                end = e.Expression.IndexOf(StringResources.ReadString(50535), start + descriptionPrefix.Length);
                if (end >= 0)
                {
                    // Descriptions follow the same numbering and range check.
                    index = Convert.ToInt32(e.Expression.Substring(start + descriptionPrefix.Length, end - (start + descriptionPrefix.Length))) - 1;
                    if (index >= 0 && index < campaign.Images.Count)
                        e.Result = campaign.Images[index].Description;
                }
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50663), true) == 0)
            {
                e.Result = campaign.Name;
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50694), true) == 0)
            {
                e.Result = campaign.Description;
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50739), true) == 0)
            {
                // The campaign's audio file is expected in the launcher's temporary folder.
                e.Result = Path.Combine(LauncherProgram.TempFolder, campaign.NameAudio);
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50780), true) == 0)
            {
                // Start and end dates are formatted with the same resource format string.
                e.Result = campaign.DateStart.ToString(StringResources.ReadString(50821));
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50844), true) == 0)
            {
                e.Result = campaign.DateEnd.ToString(StringResources.ReadString(50821));
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50881), true) == 0)
            {
                e.Result = campaign.CampaignLimit.ToString();
            }
            else if (string.Compare(e.Expression, StringResources.ReadString(50930), true) == 0)
            {
                e.Result = campaign.Rating.ToString();
            }
        }
        #endregion

        #endregion

        #region EVENT_HANDLERS

        #region RENDERING
        void RendererProgressChanged(object sender, Splicer.Renderer.ProgressChangedEventArgs e)
        {
            MethodInvoker method =
                delegate
                {
                    // There can be a slight difference between how the calling
                    // method has calculated the progress, and the max value we
                    // use in the progress bar. Make sure we don't exceed the max
                    // value we've set on the progress bar.
                    int value = (int)Math.Round((progressBar.Properties.Maximum - progressBar.Properties.Minimum + 1) * e.Progress);
                    // Position is the rounded product of range plus one and the progress fraction;
                    // with 0 to 100 and progress 0.5, 101 × 0.5 = 50.5, which Math.Round rounds to
                    // the even 50.
                    progressBar.Position = value;
                    progressBar.Refresh();
                    // Pumps pending messages so the bar repaints while work is still running.
                    Application.DoEvents();
                };

            // Progress events can be raised off the UI thread, so the update is queued to the
            // form's thread with BeginInvoke in that case.
            if (this.InvokeRequired)
                this.BeginInvoke(method);
            else
                method();
        }

        /// <summary>
        /// Every state change disposes the current renderer, runs RenderVideo on the UI thread and
        /// then forces a garbage collection.
        /// </summary>
        void RendererStateChanged(object sender, EventArgs e)
        {
            // Cleanup so the GC can dispose of the renderer.
            // We'll also call Dispose() to free up any other resources held
            // by the renderer.
            if (renderer != null)
            {
                // Dispose is called through the concrete renderer type, and only for AVI and
                // Windows Media renderers.
                if (renderer is AviFileRenderer)
                    ((AviFileRenderer)renderer).Dispose();
                else if (renderer is WindowsMediaRenderer)
                    ((WindowsMediaRenderer)renderer).Dispose();

                renderer = null;
            }

            // Convert the video on the main thread.
            MethodInvoker method = new MethodInvoker(RenderVideo);

            // RenderVideo touches controls, so from a worker thread it is queued with BeginInvoke;
            // on the UI thread it runs at once, before GC.Collect.
            if (this.InvokeRequired)
                this.BeginInvoke(method);
            else
                method();

            
            GC.Collect();
        }

        #region CANCEL_RENDER
        /// <summary>
        /// Does nothing when there is no renderer or its graph has already completed.
        /// </summary>
        private void CancelRender()
        {
            // Stop the render if it's ongoing.
            if (renderer != null && renderer.State != RendererState.GraphCompleted)
            {
                // The wait cursor is shown only while Cancel runs, and the finally block restores
                // the default cursor even if Cancel throws.
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    renderer.Cancel();
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }
        #endregion

        #endregion

        #region BUTTON_HANDLERS

        #region AUDIO COMPRESSOR ButtonPressed
        /// <summary>
        /// The ellipsis button configures the selected audio compressor; the delete button clears
        /// the selection.
        /// </summary>
        private void buttonAudioComp_ButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)
            {
                // With nothing selected there is no name to look up, so the handler returns.
                if (comboBoxAudioCompressor.SelectedIndex < 0)
                    return;

                string nameAudioCompressor = comboBoxAudioCompressor.SelectedItem.ToString();

                // A fresh filter instance is created only to show its settings and is released
                // right after, whether or not the dialog failed.
                IBaseFilter filterAudioCompressor = CreateFilter(FilterCategory.AudioCompressorCategory, nameAudioCompressor);
                //
                if (filterAudioCompressor != null)
                {
                    try
                    {
                        QueryCodecProp(filterAudioCompressor);
                    }
                    catch (Exception E)
                    {
                        // Errors from the property dialog are shown instead of being passed on, so
                        // the filter below is still released.
                        DialogResult dr = XtraMessageBox.Show(E.Message);
                    }

                    int hr = Marshal.ReleaseComObject(filterAudioCompressor);
                    filterAudioCompressor = null;
                }
            }
            else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
            {
                // Clearing the selection leaves no audio compressor chosen.
                this.comboBoxAudioCompressor.SelectedIndex = -1;
            }
        }
        #endregion

        #region VIDEO COMPRESSOR ButtonPressed
        /// <summary>
        /// Video counterpart of the audio handler, with the same create, configure and release
        /// steps.
        /// </summary>
        private void buttonVideoCompressorEditorButton_ButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)
            {
                if (comboBoxVideoCompressor.SelectedIndex < 0)
                    return;

                string nameVideoCompressor = comboBoxVideoCompressor.SelectedItem.ToString();
                // Looks the video compressor up again by its friendly name in the video compressor
                // category.
                IBaseFilter filterVideoCompressor = CreateFilter(FilterCategory.VideoCompressorCategory, nameVideoCompressor);

                if (filterVideoCompressor != null)
                {
                    try
                    {
                        QueryCodecProp(filterVideoCompressor);
                    }
                    catch (Exception E)
                    {
                        DialogResult dr = XtraMessageBox.Show(E.Message);
                    }
                    // Released whatever happened in the dialog.
                    Marshal.ReleaseComObject(filterVideoCompressor);
                    filterVideoCompressor = null;
                }
            }
            else if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)
            {
                // Clears the video compressor selection.
                this.comboBoxVideoCompressor.SelectedIndex = -1;
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// The render button's click asks whether to cancel the running render instead of starting
        /// one; the question is queued to the UI thread when needed.
        /// </summary>
        void btnRenderMovie_Click(object sender, EventArgs e)
        {
            MethodInvoker method = new MethodInvoker(ConfirmCancelRender);

            if (this.InvokeRequired)
                this.BeginInvoke(method);
            else
                method();
        }
        #endregion

        #region CANCEL_CONFIRMATION
        /// <summary>
        /// Cancels only when the user answers Yes; the answer comes from a modal message box.
        /// </summary>
        void ConfirmCancelRender()
        {
            // Ask for another try to cancel the rendering
            if (XtraMessageBox.Show(StringResources.ReadString(51602), StringResources.ReadString(51707), MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                // Stop the render if it's ongoing.
                CancelRender();
            }
        }
        #endregion

        #region RENDER_VIDEO
        /// <summary>
        /// Runs on the UI thread after a render state change. It converts the template with an
        /// external program and blocks the UI until that program exits.
        /// </summary>
        private void RenderVideo()
        {
            // Release the compressors
            if (_filterAudioCompressor != null)
            {
                // Compressor filters kept in the fields are released before conversion.
                int hr = Marshal.ReleaseComObject(_filterAudioCompressor);
                _filterAudioCompressor = null;
            }
            if (_filterVideoCompressor != null)
            {
                Marshal.ReleaseComObject(_filterVideoCompressor);
                _filterVideoCompressor = null;
            }
            Cursor.Current = Cursors.Default;

            //
            // Restore the original fields.
            TracksSource m_Tracks = tracksSource1;
            m_Tracks.RestoreDynamicInfo();

            // Before rendering
            TimelineGlobals.PlayingSequentially = false;

            // Global frame-grabber and particle caches are emptied so the run starts with no
            // cached data.
            TimelineGlobals.CachedFrameGrabbers.Clear();
            TimelineGlobals.CachedParticleEvents.Clear();
            //
            this.xtraTabPageRender.AllowCancel = true;
            this.xtraTabPageRender.AllowBack = true;
            this.xtraTabPageRender.AllowNext = true;


            //
            // Change the text
            labelStatus.Text = StringResources.ReadString(50965);
            labelStatus.Refresh();
            // Lets the status label repaint before the long blocking run starts.
            Application.DoEvents();

            // Build the conversion command line for the chosen resolution.
            string resText = this.comboBoxResolution.SelectedItem.ToString();

            // The settings key is the lower-cased part of the resolution text before a resource
            // separator; if the text has no separator, IndexOf returns -1 and Substring throws.
            string resLink = resText.Substring(0, resText.IndexOf(StringResources.ReadString(51040))).ToLower();

            // Takes the template name without its extension and drops its last character; for
            // example "Promo1" becomes "Promo".
            string fileName1 = Path.ChangeExtension(Path.GetFileName(templateFileName), null);
            fileName1 = fileName1.Substring(0, fileName1.Length - 1);
            // The output goes to the videos folder, with an extension made of a resource string
            // followed by the resolution key.
            string outputFile = Path.Combine(LauncherProgram.VideosFolder, Path.ChangeExtension(fileName1, StringResources.ReadString(51045) + resLink));

            // An older output file is deleted first, so the existence check before playback only
            // finds the file this run produced.
            if (File.Exists(outputFile))
                File.Delete(outputFile);

            string arguRender;
            // Each key picks a format string from the application settings, filled in with the
            // template path, output path and, for some keys, the timeline's size, sample rate or
            // frame rate; any key not listed uses the last setting.
            if (string.Compare(resLink, StringResources.ReadString(51048), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51055)].ToString(), 
                    templateFileName, m_Tracks.Width, m_Tracks.Height, outputFile, m_Tracks.SampleRateAudio, m_Tracks.FrameRate);
            else if (string.Compare(resLink, StringResources.ReadString(51076), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51085)].ToString(), templateFileName,
                    Path.ChangeExtension(outputFile, StringResources.ReadString(45476)), m_Tracks.SampleRateAudio);
            else if (string.Compare(resLink, StringResources.ReadString(51108), true) == 0 && resText.IndexOf(StringResources.ReadString(51115), StringComparison.CurrentCultureIgnoreCase) > 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51124)].ToString(), templateFileName, outputFile);
            else if (string.Compare(resLink, StringResources.ReadString(51145), true) == 0 && resText.IndexOf(StringResources.ReadString(51152), StringComparison.CurrentCultureIgnoreCase) > 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51159)].ToString(), templateFileName, outputFile);
            else if (string.Compare(resLink, StringResources.ReadString(51180), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51187)].ToString(), templateFileName, outputFile);
            else if (string.Compare(resLink, StringResources.ReadString(51210), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51217)].ToString(), templateFileName, outputFile);
            else if (string.Compare(resLink, StringResources.ReadString(51238), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51245)].ToString(), templateFileName, outputFile);
            else if (string.Compare(resLink, StringResources.ReadString(51266), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51273)].ToString(), templateFileName, outputFile);
            else if (string.Compare(resLink, StringResources.ReadString(51294), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51301)].ToString(), templateFileName, outputFile);
            else if (string.Compare(resLink, StringResources.ReadString(51322), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51329)].ToString(), templateFileName, outputFile);
            else if (string.Compare(resLink, StringResources.ReadString(51350), true) == 0)
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51359)].ToString(), templateFileName, outputFile);
            else
                arguRender = string.Format(Marketing.Properties.Settings.Default[StringResources.ReadString(51382)].ToString(), templateFileName, outputFile, m_Tracks.SampleRateAudio,
                    m_Tracks.FrameRate);

            //
            string exeLink = Globals.AddSlash(Path.GetDirectoryName(Application.ExecutablePath)) + StringResources.ReadString(51413);
            // When the converter next to the application executable is missing, a message is shown
            // and the method returns before the temporary images are deleted and the controls are
            // re-enabled.
            if (!File.Exists(exeLink))
            {
                DialogResult dr = XtraMessageBox.Show(StringResources.ReadString(51434));
                return;
            }

            // Runs without the shell and without a window, with both output streams redirected.
            ProcessStartInfo oInfo = new ProcessStartInfo(exeLink, arguRender);
            oInfo.WorkingDirectory = Path.GetDirectoryName(exeLink);
            oInfo.UseShellExecute = false;
            oInfo.CreateNoWindow = true;
            oInfo.RedirectStandardOutput = true;
            oInfo.RedirectStandardError = true;

            Process pp = Process.Start(oInfo);
            // Standard output is read asynchronously so its pipe cannot fill up while standard
            // error is read to the end synchronously below.
            pp.BeginOutputReadLine();
            StreamReader oener = pp.StandardError;

            // ReadToEnd blocks until the converter closes standard error, normally when it exits.
            string eerFile = oener.ReadToEnd();

            pp.WaitForExit();
            // The exit code decides between reporting an error and updating the campaign.
            int exitCode = pp.ExitCode;

            // Close the process
            pp.Close();

            // Closes the error stream reader after the process handle is closed.
            if (oener != null)
                oener.Close();

            if (exitCode != 0)
            {
                // A non-zero exit shows the converter's error text, and the campaign is left
                // unchanged.
                DialogResult dr = XtraMessageBox.Show(eerFile);
            }
            else if (campaign != null)
            {
                // Update Campaign with video 
                campaign.NameVideo = Path.GetFileName(outputFile);
                // The new file name is stored on the campaign and the upload flag cleared, so the
                // new video counts as not uploaded.
                campaign.VideoUploaded = false;
                campaign.Save();
                // Changes are committed only when the unit of work has an open transaction.
                if (unitOfWork1.InTransaction)
                {
                    unitOfWork1.CommitChanges();
                }
            }

            // Release the temporal images
            foreach (string ss in imageList)
            {
                // Paths may repeat or already be gone, so each one is checked before it is
                // deleted.
                if (!File.Exists(ss))
                    continue;

                File.Delete(ss);
            }
            //
            this.comboBoxResolution.Enabled = true;
            // Restores the settings controls; the render button stays disabled after a run.
            this.comboBoxAudioCompressor.Enabled = true;
            this.comboBoxVideoCompressor.Enabled = true;
            this.btnClose.Enabled = true;
            this.btnRenderVideo.Enabled = false;
            this.checkBoxPlayVideoAfterRender.Enabled = true;

            //
            if (checkBoxPlayVideoAfterRender.Checked && !string.IsNullOrEmpty(outputFile) && File.Exists(outputFile))
            {
                // Opening the output path with Process.Start plays it in the application
                // associated with its extension.
                Process pmb = Process.Start(outputFile);
            }

            //
            // Change to the last page that shows the results
            this.wizardControl.SelectedPage = completionWizardPage;
        }

        #endregion

        #region DISPOSE
        /// <summary>
        /// Disposes the components registered in the designer container before the base form cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region DESIGNER
        /// <summary>
        /// Builds the wizard and its layout. It hooks the compressor combo box buttons, the render
        /// and close buttons and the wizard page change, and makes the campaign grid read-only with
        /// multi-select and a find panel. The pages run welcome, settings, render, completion.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCreateVideo));
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            this.gridControlCampaigns = new DevExpress.XtraGrid.GridControl();
            this.bindingSourceCampaigns = new System.Windows.Forms.BindingSource(this.components);
            this.gridViewCampaigns = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.comboBoxTemplates = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControlSettings = new DevExpress.XtraLayout.LayoutControl();
            this.comboBoxResolution = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxAudioCompressor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.comboBoxVideoCompressor = new DevExpress.XtraEditors.ComboBoxEdit();
            this.layoutControlGroupSettings = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutItemCampaigns = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemTemplates = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemResolution = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemAudioCompressor = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemVideoCompressor = new DevExpress.XtraLayout.LayoutControlItem();
            this.btnRenderVideo = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.progressBar = new DevExpress.XtraEditors.ProgressBarControl();
            this.unitOfWork1 = new DevExpress.Xpo.UnitOfWork();
            this.layoutControlMain = new DevExpress.XtraLayout.LayoutControl();
            this.wizardControl = new DevExpress.XtraWizard.WizardControl();
            this.welcomeWizardPage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.wizardPageSettings = new DevExpress.XtraWizard.WizardPage();
            this.completionWizardPage = new DevExpress.XtraWizard.CompletionWizardPage();
            this.xtraTabPageRender = new DevExpress.XtraWizard.WizardPage();
            this.checkBoxPlayVideoAfterRender = new DevExpress.XtraEditors.CheckEdit();
            this.labelStatus = new DevExpress.XtraEditors.LabelControl();
            this.labelInfo = new DevExpress.XtraEditors.LabelControl();
            this.layoutControlGroupMain = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutItemWizard = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlCampaigns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceCampaigns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewCampaigns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxTemplates.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlSettings)).BeginInit();
            this.layoutControlSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxResolution.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxAudioCompressor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxVideoCompressor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCampaigns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemTemplates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemResolution)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemAudioCompressor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemVideoCompressor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitOfWork1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).BeginInit();
            this.layoutControlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.wizardControl.SuspendLayout();
            this.wizardPageSettings.SuspendLayout();
            this.xtraTabPageRender.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkBoxPlayVideoAfterRender.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemWizard)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControlCampaigns
            // 
            this.gridControlCampaigns.DataSource = this.bindingSourceCampaigns;
            resources.ApplyResources(this.gridControlCampaigns, StringResources.ReadString(21481));
            this.gridControlCampaigns.MainView = this.gridViewCampaigns;
            this.gridControlCampaigns.Name = StringResources.ReadString(21481);
            this.gridControlCampaigns.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewCampaigns});
            // 
            // gridViewCampaigns
            // 
            this.gridViewCampaigns.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn1,
            this.gridColumn2,
            this.gridColumn3,
            this.gridColumn4});
            this.gridViewCampaigns.GridControl = this.gridControlCampaigns;
            this.gridViewCampaigns.Name = StringResources.ReadString(21506);
            this.gridViewCampaigns.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewCampaigns.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewCampaigns.OptionsBehavior.Editable = false;
            this.gridViewCampaigns.OptionsBehavior.ReadOnly = true;
            this.gridViewCampaigns.OptionsCustomization.AllowColumnMoving = false;
            this.gridViewCampaigns.OptionsCustomization.AllowGroup = false;
            this.gridViewCampaigns.OptionsDetail.EnableMasterViewMode = false;
            this.gridViewCampaigns.OptionsFind.AlwaysVisible = true;
            this.gridViewCampaigns.OptionsSelection.MultiSelect = true;
            this.gridViewCampaigns.OptionsView.ShowAutoFilterRow = true;
            this.gridViewCampaigns.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
            this.gridViewCampaigns.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumn1
            // 
            resources.ApplyResources(this.gridColumn1, StringResources.ReadString(7272));
            this.gridColumn1.FieldName = StringResources.ReadString(4106);
            this.gridColumn1.Name = StringResources.ReadString(7272);
            // 
            // gridColumn2
            // 
            resources.ApplyResources(this.gridColumn2, StringResources.ReadString(7295));
            this.gridColumn2.FieldName = StringResources.ReadString(17076);
            this.gridColumn2.Name = StringResources.ReadString(7295);
            // 
            // gridColumn3
            // 
            resources.ApplyResources(this.gridColumn3, StringResources.ReadString(21759));
            this.gridColumn3.FieldName = StringResources.ReadString(45707);
            this.gridColumn3.Name = StringResources.ReadString(21759);
            // 
            // gridColumn4
            // 
            resources.ApplyResources(this.gridColumn4, StringResources.ReadString(21782));
            this.gridColumn4.FieldName = StringResources.ReadString(45726);
            this.gridColumn4.Name = StringResources.ReadString(21782);
            // 
            // comboBoxTemplates
            // 
            resources.ApplyResources(this.comboBoxTemplates, StringResources.ReadString(45741));
            this.comboBoxTemplates.Name = StringResources.ReadString(45741);
            this.comboBoxTemplates.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject(StringResources.ReadString(45770)))))});
            this.comboBoxTemplates.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxTemplates.StyleController = this.layoutControlSettings;
            // 
            // layoutControlSettings
            // 
            this.layoutControlSettings.Controls.Add(this.gridControlCampaigns);
            this.layoutControlSettings.Controls.Add(this.comboBoxTemplates);
            this.layoutControlSettings.Controls.Add(this.comboBoxResolution);
            this.layoutControlSettings.Controls.Add(this.comboBoxAudioCompressor);
            this.layoutControlSettings.Controls.Add(this.comboBoxVideoCompressor);
            resources.ApplyResources(this.layoutControlSettings, StringResources.ReadString(45837));
            this.layoutControlSettings.Name = StringResources.ReadString(45837);
            this.layoutControlSettings.Root = this.layoutControlGroupSettings;
            // 
            // comboBoxResolution
            // 
            resources.ApplyResources(this.comboBoxResolution, StringResources.ReadString(45866));
            this.comboBoxResolution.Name = StringResources.ReadString(45866);
            this.comboBoxResolution.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject(StringResources.ReadString(45897)))))});
            this.comboBoxResolution.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxResolution.StyleController = this.layoutControlSettings;
            // 
            // comboBoxAudioCompressor
            // 
            resources.ApplyResources(this.comboBoxAudioCompressor, StringResources.ReadString(45966));
            this.comboBoxAudioCompressor.Name = StringResources.ReadString(45966);
            this.comboBoxAudioCompressor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject(StringResources.ReadString(46003))))),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject(StringResources.ReadString(46078)))), resources.GetString(StringResources.ReadString(46155)), ((int)(resources.GetObject(StringResources.ReadString(46232)))), ((bool)(resources.GetObject(StringResources.ReadString(46309)))), ((bool)(resources.GetObject(StringResources.ReadString(46386)))), ((bool)(resources.GetObject(StringResources.ReadString(46463)))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject(StringResources.ReadString(46540)))), ((System.Drawing.Image)(resources.GetObject(StringResources.ReadString(46617)))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, resources.GetString(StringResources.ReadString(46694)), resources.GetObject(StringResources.ReadString(46771)), ((DevExpress.Utils.SuperToolTip)(resources.GetObject(StringResources.ReadString(46850)))), ((bool)(resources.GetObject(StringResources.ReadString(46929))))),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject(StringResources.ReadString(47008)))), resources.GetString(StringResources.ReadString(47087)), ((int)(resources.GetObject(StringResources.ReadString(47166)))), ((bool)(resources.GetObject(StringResources.ReadString(47245)))), ((bool)(resources.GetObject(StringResources.ReadString(47324)))), ((bool)(resources.GetObject(StringResources.ReadString(47403)))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject(StringResources.ReadString(47482)))), ((System.Drawing.Image)(resources.GetObject(StringResources.ReadString(47561)))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, resources.GetString(StringResources.ReadString(47640)), resources.GetObject(StringResources.ReadString(47719)), ((DevExpress.Utils.SuperToolTip)(resources.GetObject(StringResources.ReadString(47798)))), ((bool)(resources.GetObject(StringResources.ReadString(47877)))))});
            this.comboBoxAudioCompressor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxAudioCompressor.StyleController = this.layoutControlSettings;
            this.comboBoxAudioCompressor.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonAudioComp_ButtonPressed);
            // 
            // comboBoxVideoCompressor
            // 
            resources.ApplyResources(this.comboBoxVideoCompressor, StringResources.ReadString(47956));
            this.comboBoxVideoCompressor.Name = StringResources.ReadString(47956);
            this.comboBoxVideoCompressor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject(StringResources.ReadString(47993))))),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject(StringResources.ReadString(48068)))), resources.GetString(StringResources.ReadString(48145)), ((int)(resources.GetObject(StringResources.ReadString(48222)))), ((bool)(resources.GetObject(StringResources.ReadString(48299)))), ((bool)(resources.GetObject(StringResources.ReadString(48376)))), ((bool)(resources.GetObject(StringResources.ReadString(48453)))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject(StringResources.ReadString(48530)))), ((System.Drawing.Image)(resources.GetObject(StringResources.ReadString(48607)))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject3, resources.GetString(StringResources.ReadString(48684)), resources.GetObject(StringResources.ReadString(48761)), ((DevExpress.Utils.SuperToolTip)(resources.GetObject(StringResources.ReadString(48840)))), ((bool)(resources.GetObject(StringResources.ReadString(48919))))),
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject(StringResources.ReadString(48998)))), resources.GetString(StringResources.ReadString(49077)), ((int)(resources.GetObject(StringResources.ReadString(49156)))), ((bool)(resources.GetObject(StringResources.ReadString(49235)))), ((bool)(resources.GetObject(StringResources.ReadString(49314)))), ((bool)(resources.GetObject(StringResources.ReadString(49393)))), ((DevExpress.XtraEditors.ImageLocation)(resources.GetObject(StringResources.ReadString(49472)))), ((System.Drawing.Image)(resources.GetObject(StringResources.ReadString(49551)))), new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject4, resources.GetString(StringResources.ReadString(49630)), resources.GetObject(StringResources.ReadString(49709)), ((DevExpress.Utils.SuperToolTip)(resources.GetObject(StringResources.ReadString(49788)))), ((bool)(resources.GetObject(StringResources.ReadString(49867)))))});
            this.comboBoxVideoCompressor.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboBoxVideoCompressor.StyleController = this.layoutControlSettings;
            this.comboBoxVideoCompressor.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.buttonVideoCompressorEditorButton_ButtonPressed);
            // 
            // layoutControlGroupSettings
            // 
            resources.ApplyResources(this.layoutControlGroupSettings, StringResources.ReadString(3442));
            this.layoutControlGroupSettings.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroupSettings.GroupBordersVisible = false;
            this.layoutControlGroupSettings.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemCampaigns,
            this.layoutItemTemplates,
            this.layoutItemResolution,
            this.layoutItemAudioCompressor,
            this.layoutItemVideoCompressor});
            this.layoutControlGroupSettings.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroupSettings.Name = StringResources.ReadString(3442);
            this.layoutControlGroupSettings.Size = new System.Drawing.Size(701, 337);
            this.layoutControlGroupSettings.TextVisible = false;
            // 
            // layoutItemCampaigns
            // 
            this.layoutItemCampaigns.Control = this.gridControlCampaigns;
            resources.ApplyResources(this.layoutItemCampaigns, StringResources.ReadString(3888));
            this.layoutItemCampaigns.Location = new System.Drawing.Point(0, 0);
            this.layoutItemCampaigns.MinSize = new System.Drawing.Size(257, 40);
            this.layoutItemCampaigns.Name = StringResources.ReadString(3888);
            this.layoutItemCampaigns.Size = new System.Drawing.Size(681, 221);
            this.layoutItemCampaigns.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutItemCampaigns.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutItemCampaigns.TextSize = new System.Drawing.Size(92, 13);
            // 
            // layoutItemTemplates
            // 
            this.layoutItemTemplates.Control = this.comboBoxTemplates;
            resources.ApplyResources(this.layoutItemTemplates, StringResources.ReadString(2667));
            this.layoutItemTemplates.Location = new System.Drawing.Point(0, 221);
            this.layoutItemTemplates.Name = StringResources.ReadString(2667);
            this.layoutItemTemplates.Size = new System.Drawing.Size(681, 24);
            this.layoutItemTemplates.TextSize = new System.Drawing.Size(92, 13);
            // 
            // layoutItemResolution
            // 
            this.layoutItemResolution.Control = this.comboBoxResolution;
            resources.ApplyResources(this.layoutItemResolution, StringResources.ReadString(2478));
            this.layoutItemResolution.Location = new System.Drawing.Point(0, 245);
            this.layoutItemResolution.Name = StringResources.ReadString(2478);
            this.layoutItemResolution.Size = new System.Drawing.Size(681, 24);
            this.layoutItemResolution.TextSize = new System.Drawing.Size(92, 13);
            // 
            // layoutItemAudioCompressor
            // 
            this.layoutItemAudioCompressor.Control = this.comboBoxAudioCompressor;
            resources.ApplyResources(this.layoutItemAudioCompressor, StringResources.ReadString(2515));
            this.layoutItemAudioCompressor.Location = new System.Drawing.Point(0, 293);
            this.layoutItemAudioCompressor.Name = StringResources.ReadString(2515);
            this.layoutItemAudioCompressor.Size = new System.Drawing.Size(681, 24);
            this.layoutItemAudioCompressor.TextSize = new System.Drawing.Size(92, 13);
            // 
            // layoutItemVideoCompressor
            // 
            this.layoutItemVideoCompressor.Control = this.comboBoxVideoCompressor;
            resources.ApplyResources(this.layoutItemVideoCompressor, StringResources.ReadString(2630));
            this.layoutItemVideoCompressor.Location = new System.Drawing.Point(0, 269);
            this.layoutItemVideoCompressor.Name = StringResources.ReadString(2630);
            this.layoutItemVideoCompressor.Size = new System.Drawing.Size(681, 24);
            this.layoutItemVideoCompressor.TextSize = new System.Drawing.Size(92, 13);
            // 
            // btnRenderVideo
            // 
            resources.ApplyResources(this.btnRenderVideo, StringResources.ReadString(22617));
            this.btnRenderVideo.Name = StringResources.ReadString(22617);
            this.btnRenderVideo.Click += new System.EventHandler(this.btnRenderMovie_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, StringResources.ReadString(49946));
            this.btnClose.Name = StringResources.ReadString(49946);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, StringResources.ReadString(49971));
            this.progressBar.Name = StringResources.ReadString(49971);
            // 
            // layoutControlMain
            // 
            this.layoutControlMain.Controls.Add(this.wizardControl);
            resources.ApplyResources(this.layoutControlMain, StringResources.ReadString(66));
            this.layoutControlMain.Name = StringResources.ReadString(66);
            this.layoutControlMain.Root = this.layoutControlGroupMain;
            // 
            // wizardControl
            // 
            this.wizardControl.Controls.Add(this.welcomeWizardPage1);
            this.wizardControl.Controls.Add(this.wizardPageSettings);
            this.wizardControl.Controls.Add(this.completionWizardPage);
            this.wizardControl.Controls.Add(this.xtraTabPageRender);
            resources.ApplyResources(this.wizardControl, StringResources.ReadString(50010));
            this.wizardControl.ImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.wizardControl.Name = StringResources.ReadString(50010);
            this.wizardControl.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizardControl_SelectedPageChanged);
            this.wizardControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.welcomeWizardPage1,
            this.wizardPageSettings,
            this.xtraTabPageRender,
            this.completionWizardPage});
            // 
            // welcomeWizardPage1
            // 
            resources.ApplyResources(this.welcomeWizardPage1, StringResources.ReadString(50039));
            this.welcomeWizardPage1.Name = StringResources.ReadString(50039);
            // 
            // wizardPageSettings
            // 
            this.wizardPageSettings.Controls.Add(this.layoutControlSettings);
            resources.ApplyResources(this.wizardPageSettings, StringResources.ReadString(50076));
            this.wizardPageSettings.Name = StringResources.ReadString(50076);
            // 
            // completionWizardPage
            // 
            resources.ApplyResources(this.completionWizardPage, StringResources.ReadString(50099));
            this.completionWizardPage.Name = StringResources.ReadString(50099);
            // 
            // xtraTabPageRender
            // 
            this.xtraTabPageRender.Controls.Add(this.checkBoxPlayVideoAfterRender);
            this.xtraTabPageRender.Controls.Add(this.labelStatus);
            this.xtraTabPageRender.Controls.Add(this.labelInfo);
            this.xtraTabPageRender.Controls.Add(this.btnClose);
            this.xtraTabPageRender.Controls.Add(this.btnRenderVideo);
            this.xtraTabPageRender.Controls.Add(this.progressBar);
            resources.ApplyResources(this.xtraTabPageRender, StringResources.ReadString(50142));
            this.xtraTabPageRender.Name = StringResources.ReadString(50142);
            // 
            // checkBoxPlayVideoAfterRender
            // 
            resources.ApplyResources(this.checkBoxPlayVideoAfterRender, StringResources.ReadString(50165));
            this.checkBoxPlayVideoAfterRender.Name = StringResources.ReadString(50165);
            this.checkBoxPlayVideoAfterRender.Properties.Caption = resources.GetString(StringResources.ReadString(50202));
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, StringResources.ReadString(50277));
            this.labelStatus.Name = StringResources.ReadString(50277);
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, StringResources.ReadString(50296));
            this.labelInfo.Name = StringResources.ReadString(50296);
            // 
            // layoutControlGroupMain
            // 
            resources.ApplyResources(this.layoutControlGroupMain, StringResources.ReadString(2439));
            this.layoutControlGroupMain.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroupMain.GroupBordersVisible = false;
            this.layoutControlGroupMain.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemWizard});
            this.layoutControlGroupMain.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroupMain.Name = StringResources.ReadString(2439);
            this.layoutControlGroupMain.Size = new System.Drawing.Size(757, 506);
            this.layoutControlGroupMain.TextVisible = false;
            // 
            // layoutItemWizard
            // 
            this.layoutItemWizard.Control = this.wizardControl;
            resources.ApplyResources(this.layoutItemWizard, StringResources.ReadString(2552));
            this.layoutItemWizard.Location = new System.Drawing.Point(0, 0);
            this.layoutItemWizard.Name = StringResources.ReadString(2552);
            this.layoutItemWizard.Size = new System.Drawing.Size(737, 486);
            this.layoutItemWizard.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemWizard.TextToControlDistance = 0;
            this.layoutItemWizard.TextVisible = false;
            // 
            // FormCreateVideo
            // 
            resources.ApplyResources(this, StringResources.ReadString(3987));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = StringResources.ReadString(50319);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlCampaigns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceCampaigns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewCampaigns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxTemplates.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlSettings)).EndInit();
            this.layoutControlSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxResolution.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxAudioCompressor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxVideoCompressor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCampaigns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemTemplates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemResolution)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemAudioCompressor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemVideoCompressor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitOfWork1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).EndInit();
            this.layoutControlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.wizardControl.ResumeLayout(false);
            this.wizardPageSettings.ResumeLayout(false);
            this.xtraTabPageRender.ResumeLayout(false);
            this.xtraTabPageRender.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkBoxPlayVideoAfterRender.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemWizard)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region TEMPLATE_ITEM
        /// <summary>
        /// Combo box entry for a template file, pairing its path with the description read from the
        /// file.
        /// </summary>
        public class TemplateItem
        {
            private string fileName;
            private string description;

            public TemplateItem(string fileName, string description)
            {
                FileName = fileName;
                Description = description;
            }

            public string FileName
            {
                get { return fileName; }
                set { fileName = value; }
            }

            public string Description
            {
                get { return description; }
                set { description = value; }
            }

            /// <summary>
            /// The combo box displays the description rather than the path.
            /// </summary>
            public override string ToString()
            {
                return Description;
            }
        }
        #endregion
    }
}
