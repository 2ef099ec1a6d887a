/*
 * Lets a user look up an address through a web geocoding service, see the returned coordinates and
 * address parts, show that point on the main map window, and store it on a customer. EnterDialog
 * must be called to bind the customer and starting address and to show the form modelessly, owned
 * by the map window. The Find handler fills fLng and fLat, which the other handlers share: GotoXY
 * and Save do nothing while either one is zero. GotoXY places a marker and pans the map when the
 * point is off screen. Save writes the coordinates to the customer and moves its shape on the
 * customers layer, and closing the form clears the map's markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared;
using SolleVik.Core.GMap;
using System.IO;
using NetServ.Net.Json;
using System.Net;
using SolleVik.Core;
using SolleVik.Core.GMap.ObjectModel;
using SolleVik.WinForms.Animate;
using MarketingBO.MapXpo;
using MarketingBO;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo;
using DevExpress.XtraEditors.Repository;

namespace Marketing.Map
{
    /// <summary>
    /// Modeless lookup window whose buttons act on the shared coordinate fields set by the last
    /// Find.
    /// </summary>
    public class FormFindAddress : XtraForm
    {
        private DevExpress.XtraLayout.LayoutControl layoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup_root;
        private DevExpress.XtraEditors.MemoEdit memoEdit_outInfo;
        private DevExpress.XtraEditors.TextEdit textBox_inputLat;
        private DevExpress.XtraEditors.TextEdit textBox_inputLng;
        private DevExpress.XtraEditors.SimpleButton simpleButton_cancel;
        private DevExpress.XtraEditors.SimpleButton simpleButton_find;
        private DevExpress.XtraEditors.MemoEdit memoEdit_inputAddres;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_inputAddres;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_find;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_cancel;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_inputLng;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_inputLat;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_outInfo;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup_result;
        private DevExpress.XtraEditors.SimpleButton simpleButton_GotoXY;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_GotoXY;
        private DevExpress.XtraEditors.SimpleButton simpleButton_save;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem_save;

        /// <summary>
        /// Coordinates of the last geocoded result. Zero in either one means there is no usable
        /// point, and both are reset to 0 at the start of each OK response.
        /// </summary>
        double fLng = 0, fLat = 0;
        /// <summary>
        /// Customer given to EnterDialog; it may be null, and then Save has no effect.
        /// </summary>
        Customer fCustomer;

        /// <summary>
        /// Built in EnterDialog, which also calls its HiddenKeyPreview on this form.
        /// </summary>
        ColorMixerDialogHelper FormFindAddress_Worker;

        private System.ComponentModel.IContainer components = null;

        public FormFindAddress()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the address memo on top, then a result group with read-only
        /// longitude, latitude and info boxes that only Find fills, then the button row. It also
        /// wires each Click handler and hooks FormClosing to TerminateForm.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.simpleButton_save = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_GotoXY = new DevExpress.XtraEditors.SimpleButton();
            this.memoEdit_outInfo = new DevExpress.XtraEditors.MemoEdit();
            this.textBox_inputLat = new DevExpress.XtraEditors.TextEdit();
            this.textBox_inputLng = new DevExpress.XtraEditors.TextEdit();
            this.simpleButton_cancel = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_find = new DevExpress.XtraEditors.SimpleButton();
            this.memoEdit_inputAddres = new DevExpress.XtraEditors.MemoEdit();
            this.layoutControlGroup_root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem_inputAddres = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem_find = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem_cancel = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlGroup_result = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem_inputLng = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem_inputLat = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem_outInfo = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem_GotoXY = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem_save = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_outInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox_inputLat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox_inputLng.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_inputAddres.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup_root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_inputAddres)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_find)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_cancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup_result)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_inputLng)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_inputLat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_outInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_GotoXY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_save)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl
            // 
            this.layoutControl.Controls.Add(this.simpleButton_save);
            this.layoutControl.Controls.Add(this.simpleButton_GotoXY);
            this.layoutControl.Controls.Add(this.memoEdit_outInfo);
            this.layoutControl.Controls.Add(this.textBox_inputLat);
            this.layoutControl.Controls.Add(this.textBox_inputLng);
            this.layoutControl.Controls.Add(this.simpleButton_cancel);
            this.layoutControl.Controls.Add(this.simpleButton_find);
            this.layoutControl.Controls.Add(this.memoEdit_inputAddres);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl.Location = new System.Drawing.Point(0, 0);
            this.layoutControl.Name = StringResources.ReadString(1);
            this.layoutControl.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(535, 63, 250, 350);
            this.layoutControl.Root = this.layoutControlGroup_root;
            this.layoutControl.Size = new System.Drawing.Size(448, 323);
            this.layoutControl.TabIndex = 0;
            this.layoutControl.Text = StringResources.ReadString(1);
            // 
            // simpleButton_save
            // 
            this.simpleButton_save.Location = new System.Drawing.Point(54, 289);
            this.simpleButton_save.Name = StringResources.ReadString(2171);
            this.simpleButton_save.Size = new System.Drawing.Size(116, 22);
            this.simpleButton_save.StyleController = this.layoutControl;
            this.simpleButton_save.TabIndex = 11;
            this.simpleButton_save.Text = StringResources.ReadString(57231);
            this.simpleButton_save.Click += new System.EventHandler(this.simpleButton_save_Click);
            // 
            // simpleButton_GotoXY
            // 
            this.simpleButton_GotoXY.Location = new System.Drawing.Point(174, 289);
            this.simpleButton_GotoXY.Name = StringResources.ReadString(57274);
            this.simpleButton_GotoXY.Size = new System.Drawing.Size(117, 22);
            this.simpleButton_GotoXY.StyleController = this.layoutControl;
            this.simpleButton_GotoXY.TabIndex = 10;
            this.simpleButton_GotoXY.Text = StringResources.ReadString(57305);
            this.simpleButton_GotoXY.Click += new System.EventHandler(this.simpleButton_GotoXY_Click);
            // 
            // memoEdit_outInfo
            // 
            this.memoEdit_outInfo.Location = new System.Drawing.Point(25, 182);
            this.memoEdit_outInfo.Name = StringResources.ReadString(11985);
            this.memoEdit_outInfo.Properties.ReadOnly = true;
            this.memoEdit_outInfo.Size = new System.Drawing.Size(398, 90);
            this.memoEdit_outInfo.StyleController = this.layoutControl;
            this.memoEdit_outInfo.TabIndex = 9;
            // 
            // textBox_inputLat
            // 
            this.textBox_inputLat.Location = new System.Drawing.Point(134, 142);
            this.textBox_inputLat.Name = StringResources.ReadString(57344);
            this.textBox_inputLat.Properties.ReadOnly = true;
            this.textBox_inputLat.Size = new System.Drawing.Size(289, 20);
            this.textBox_inputLat.StyleController = this.layoutControl;
            this.textBox_inputLat.TabIndex = 8;
            // 
            // textBox_inputLng
            // 
            this.textBox_inputLng.Location = new System.Drawing.Point(134, 118);
            this.textBox_inputLng.Name = StringResources.ReadString(57369);
            this.textBox_inputLng.Properties.ReadOnly = true;
            this.textBox_inputLng.Size = new System.Drawing.Size(289, 20);
            this.textBox_inputLng.StyleController = this.layoutControl;
            this.textBox_inputLng.TabIndex = 7;
            // 
            // simpleButton_cancel
            // 
            this.simpleButton_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.simpleButton_cancel.Location = new System.Drawing.Point(367, 289);
            this.simpleButton_cancel.Name = StringResources.ReadString(8468);
            this.simpleButton_cancel.Size = new System.Drawing.Size(69, 22);
            this.simpleButton_cancel.StyleController = this.layoutControl;
            this.simpleButton_cancel.TabIndex = 6;
            this.simpleButton_cancel.Text = StringResources.ReadString(8491);
            this.simpleButton_cancel.Click += new System.EventHandler(this.simpleButton_cancel_Click);
            // 
            // simpleButton_find
            // 
            this.simpleButton_find.Location = new System.Drawing.Point(295, 289);
            this.simpleButton_find.Name = StringResources.ReadString(21369);
            this.simpleButton_find.Size = new System.Drawing.Size(68, 22);
            this.simpleButton_find.StyleController = this.layoutControl;
            this.simpleButton_find.TabIndex = 5;
            this.simpleButton_find.Text = StringResources.ReadString(57392);
            this.simpleButton_find.Click += new System.EventHandler(this.cmd_FindAdress_Click);
            // 
            // memoEdit_inputAddres
            // 
            this.memoEdit_inputAddres.Location = new System.Drawing.Point(12, 28);
            this.memoEdit_inputAddres.Name = StringResources.ReadString(8322);
            this.memoEdit_inputAddres.Size = new System.Drawing.Size(424, 53);
            this.memoEdit_inputAddres.StyleController = this.layoutControl;
            this.memoEdit_inputAddres.TabIndex = 4;
            // 
            // layoutControlGroup_root
            // 
            this.layoutControlGroup_root.CustomizationFormText = StringResources.ReadString(803);
            this.layoutControlGroup_root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup_root.GroupBordersVisible = false;
            this.layoutControlGroup_root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem_inputAddres,
            this.layoutControlItem_find,
            this.layoutControlItem_cancel,
            this.emptySpaceItem,
            this.layoutControlGroup_result,
            this.layoutControlItem_GotoXY,
            this.layoutControlItem_save});
            this.layoutControlGroup_root.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup_root.Name = StringResources.ReadString(803);
            this.layoutControlGroup_root.Size = new System.Drawing.Size(448, 323);
            this.layoutControlGroup_root.Text = StringResources.ReadString(803);
            this.layoutControlGroup_root.TextVisible = false;
            // 
            // layoutControlItem_inputAddres
            // 
            this.layoutControlItem_inputAddres.Control = this.memoEdit_inputAddres;
            this.layoutControlItem_inputAddres.CustomizationFormText = StringResources.ReadString(57401);
            this.layoutControlItem_inputAddres.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem_inputAddres.Name = StringResources.ReadString(3625);
            this.layoutControlItem_inputAddres.Size = new System.Drawing.Size(428, 73);
            this.layoutControlItem_inputAddres.Text = StringResources.ReadString(57401);
            this.layoutControlItem_inputAddres.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem_inputAddres.TextSize = new System.Drawing.Size(105, 13);
            // 
            // layoutControlItem_find
            // 
            this.layoutControlItem_find.Control = this.simpleButton_find;
            this.layoutControlItem_find.CustomizationFormText = StringResources.ReadString(2478);
            this.layoutControlItem_find.Location = new System.Drawing.Point(283, 277);
            this.layoutControlItem_find.MaxSize = new System.Drawing.Size(72, 26);
            this.layoutControlItem_find.MinSize = new System.Drawing.Size(72, 26);
            this.layoutControlItem_find.Name = StringResources.ReadString(2478);
            this.layoutControlItem_find.Size = new System.Drawing.Size(72, 26);
            this.layoutControlItem_find.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem_find.Text = StringResources.ReadString(2478);
            this.layoutControlItem_find.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem_find.TextToControlDistance = 0;
            this.layoutControlItem_find.TextVisible = false;
            // 
            // layoutControlItem_cancel
            // 
            this.layoutControlItem_cancel.Control = this.simpleButton_cancel;
            this.layoutControlItem_cancel.CustomizationFormText = StringResources.ReadString(2515);
            this.layoutControlItem_cancel.Location = new System.Drawing.Point(355, 277);
            this.layoutControlItem_cancel.MaxSize = new System.Drawing.Size(73, 26);
            this.layoutControlItem_cancel.MinSize = new System.Drawing.Size(73, 26);
            this.layoutControlItem_cancel.Name = StringResources.ReadString(2515);
            this.layoutControlItem_cancel.Size = new System.Drawing.Size(73, 26);
            this.layoutControlItem_cancel.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem_cancel.Text = StringResources.ReadString(2515);
            this.layoutControlItem_cancel.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem_cancel.TextToControlDistance = 0;
            this.layoutControlItem_cancel.TextVisible = false;
            // 
            // emptySpaceItem
            // 
            this.emptySpaceItem.CustomizationFormText = StringResources.ReadString(3232);
            this.emptySpaceItem.Location = new System.Drawing.Point(0, 277);
            this.emptySpaceItem.Name = StringResources.ReadString(3232);
            this.emptySpaceItem.Size = new System.Drawing.Size(42, 26);
            this.emptySpaceItem.Text = StringResources.ReadString(3232);
            this.emptySpaceItem.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlGroup_result
            // 
            this.layoutControlGroup_result.CustomizationFormText = StringResources.ReadString(57438);
            this.layoutControlGroup_result.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem_inputLng,
            this.layoutControlItem_inputLat,
            this.layoutControlItem_outInfo});
            this.layoutControlGroup_result.Location = new System.Drawing.Point(0, 73);
            this.layoutControlGroup_result.Name = StringResources.ReadString(2439);
            this.layoutControlGroup_result.Size = new System.Drawing.Size(428, 204);
            this.layoutControlGroup_result.Text = StringResources.ReadString(57438);
            // 
            // layoutControlItem_inputLng
            // 
            this.layoutControlItem_inputLng.Control = this.textBox_inputLng;
            this.layoutControlItem_inputLng.CustomizationFormText = StringResources.ReadString(7184);
            this.layoutControlItem_inputLng.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem_inputLng.Name = StringResources.ReadString(2630);
            this.layoutControlItem_inputLng.Size = new System.Drawing.Size(402, 24);
            this.layoutControlItem_inputLng.Text = StringResources.ReadString(7184);
            this.layoutControlItem_inputLng.TextSize = new System.Drawing.Size(105, 13);
            // 
            // layoutControlItem_inputLat
            // 
            this.layoutControlItem_inputLat.Control = this.textBox_inputLat;
            this.layoutControlItem_inputLat.CustomizationFormText = StringResources.ReadString(7207);
            this.layoutControlItem_inputLat.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem_inputLat.Name = StringResources.ReadString(2667);
            this.layoutControlItem_inputLat.Size = new System.Drawing.Size(402, 24);
            this.layoutControlItem_inputLat.Text = StringResources.ReadString(7207);
            this.layoutControlItem_inputLat.TextSize = new System.Drawing.Size(105, 13);
            // 
            // layoutControlItem_outInfo
            // 
            this.layoutControlItem_outInfo.Control = this.memoEdit_outInfo;
            this.layoutControlItem_outInfo.CustomizationFormText = StringResources.ReadString(57461);
            this.layoutControlItem_outInfo.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItem_outInfo.Name = StringResources.ReadString(2704);
            this.layoutControlItem_outInfo.Size = new System.Drawing.Size(402, 110);
            this.layoutControlItem_outInfo.Text = StringResources.ReadString(57461);
            this.layoutControlItem_outInfo.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem_outInfo.TextSize = new System.Drawing.Size(105, 13);
            // 
            // layoutControlItem_GotoXY
            // 
            this.layoutControlItem_GotoXY.Control = this.simpleButton_GotoXY;
            this.layoutControlItem_GotoXY.CustomizationFormText = StringResources.ReadString(2741);
            this.layoutControlItem_GotoXY.Location = new System.Drawing.Point(162, 277);
            this.layoutControlItem_GotoXY.MaxSize = new System.Drawing.Size(121, 26);
            this.layoutControlItem_GotoXY.MinSize = new System.Drawing.Size(121, 26);
            this.layoutControlItem_GotoXY.Name = StringResources.ReadString(2741);
            this.layoutControlItem_GotoXY.Size = new System.Drawing.Size(121, 26);
            this.layoutControlItem_GotoXY.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem_GotoXY.Text = StringResources.ReadString(2741);
            this.layoutControlItem_GotoXY.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem_GotoXY.TextToControlDistance = 0;
            this.layoutControlItem_GotoXY.TextVisible = false;
            // 
            // layoutControlItem_save
            // 
            this.layoutControlItem_save.Control = this.simpleButton_save;
            this.layoutControlItem_save.CustomizationFormText = StringResources.ReadString(3851);
            this.layoutControlItem_save.Location = new System.Drawing.Point(42, 277);
            this.layoutControlItem_save.MaxSize = new System.Drawing.Size(120, 26);
            this.layoutControlItem_save.MinSize = new System.Drawing.Size(120, 26);
            this.layoutControlItem_save.Name = StringResources.ReadString(3851);
            this.layoutControlItem_save.Size = new System.Drawing.Size(120, 26);
            this.layoutControlItem_save.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem_save.Text = StringResources.ReadString(3851);
            this.layoutControlItem_save.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem_save.TextToControlDistance = 0;
            this.layoutControlItem_save.TextVisible = false;
            // 
            // FormFindAddress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(448, 323);
            this.Controls.Add(this.layoutControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = StringResources.ReadString(57504);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringResources.ReadString(57535);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TerminateForm);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_outInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox_inputLat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBox_inputLng.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEdit_inputAddres.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup_root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_inputAddres)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_find)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_cancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup_result)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_inputLng)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_inputLat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_outInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_GotoXY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem_save)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Entry point for showing the form. It treats the existing window title as a composite
        /// format string and fills it with the customer's Oid and full name, or 0 and an empty name
        /// when no customer is given. Because the formatted text replaces the title, a second call
        /// on the same instance would format an already-filled title.
        /// </summary>
        public void EnterDialog(Customer customer, string startAddress)
        {
            FormFindAddress_Worker = new ColorMixerDialogHelper(this, true);
            FormFindAddress_Worker.FormParent = this;
            FormFindAddress_Worker.HiddenKeyPreview(this, true);

            fCustomer = customer;

            if (!ReferenceEquals(customer, null))
            {
                // Placeholder {0} receives the Oid and {1} the full name; a title without
                // placeholders passes through unchanged.
                this.Text = string.Format(this.Text, customer.Oid, customer.FullName);
            }
            else
            {
                this.Text = string.Format(this.Text, 0, string.Empty);
            }
            memoEdit_inputAddres.Text = startAddress;
            // Owning the form by the map window keeps it above that window; Show returns at once,
            // so the handlers below run later against the same fields.
            this.Owner = LauncherProgram.MapWindow;
            this.Show();
        }

        private void cmd_FindAdress_Click(object sender, EventArgs e)
        {
            // Argument order is swapped in the format: {1} is the address and {0} is the language.
            // Newlines from the multi-line memo become spaces, so "Main St\nTown" is sent as "Main
            // St Town".
            string strURL = string.Format("http://maps.googleapis.com/maps/api/geocode/json?address={1}&language={0}&sensor=false", Singleton<GMaps>.Instance.LanguageStr, memoEdit_inputAddres.Text.Replace("\n", " "));

            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(strURL);
            // The proxy is fixed to null here, so the request always takes the DefaultWebProxy
            // branch.
            IWebProxy proxy = null;

            if(proxy != null)
            {
                request.Proxy = proxy;
                request.PreAuthenticate = true;
            }
            else
            {
                request.Proxy = WebRequest.DefaultWebProxy;
            }
            request.UserAgent = Singleton<GMaps>.Instance.UserAgent;
            request.Timeout = Singleton<GMaps>.Instance.Timeout;
            // The read/write timeout is six times the connect timeout; for example, a Timeout of
            // 5000 ms gives 30000 ms for reading the body.
            request.ReadWriteTimeout = Singleton<GMaps>.Instance.Timeout * 6;
            request.KeepAlive = false;

            string content = string.Empty;

            try
            {
                // Only WebException is caught and shown before returning; any other failure while
                // reading propagates to the caller of the click handler.
                using (HttpWebResponse responce = request.GetResponse() as HttpWebResponse)
                {
                    using (Stream responseStream = responce.GetResponseStream())
                    {
                        using (StreamReader oRead = new StreamReader(responseStream))
                        {
                            content = oRead.ReadToEnd();
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(ex.Message);
                return;
            }

            // An empty body leaves the previous coordinates and text untouched.
            if (!string.IsNullOrEmpty(content))
            {
                JsonObject oRootObject = new JsonObject();

                StringReader stringReader = new StringReader(content);

                JsonParser jsonParser = new JsonParser(stringReader, true);

                JsonObject Root = jsonParser.ParseObject();

                // Status checks run in order: missing key, OVER_QUERY_LIMIT, ZERO_RESULTS, then
                // anything other than OK. Each one only shows a message box, so fLng and fLat keep
                // their values from the last successful lookup.
                if(!Root.ContainsKey("status"))
                {
                    // нет ответа
                    DialogResult flgRez = DevExpress.XtraEditors.XtraMessageBox.Show(" Брак в ответе сервера, нет атрибута [status] ");
                }
                else if(string.Compare(Convert.ToString(Root["status"]), "OVER_QUERY_LIMIT", true) == 0)
                {
                    // OVER_QUERY_LIMIT сервер перегружен
                    DialogResult flgRez = DevExpress.XtraEditors.XtraMessageBox.Show(" Сервер перегружен, attribute [status] is [OVER_QUERY_LIMIT] ");
                }
                else if (string.Compare(Convert.ToString(Root["status"]), "ZERO_RESULTS", true) == 0)
                {
                    // ZERO_RESULTS отсутствуют данные
                    DialogResult flgRez = DevExpress.XtraEditors.XtraMessageBox.Show(" Отсутствуют данные, attribute [status] is [ZERO_RESULTS] ");
                }
                else if (string.Compare(Convert.ToString(Root["status"]), "OK", true) != 0)
                {
                    // статус отличен от OK
                    DialogResult flgRez = DevExpress.XtraEditors.XtraMessageBox.Show(" OK, attribute [status] is [OK] ");
                }
                else
                {
                    // "OK"
                    fLng = 0;
                    fLat = 0;

                    string resplaceResultAdress = string.Empty;

                    StringBuilder sbInfo = new StringBuilder();
                    StringBuilder sbInfo2 = new StringBuilder();

                    // The cast assumes an OK response always carries a "results" array; if it is
                    // missing, the indexer or cast fails here.
                    JsonArray jsonResults = (JsonArray)Root["results"];

                    // Each result overwrites the coordinate boxes and the info memo, so with three
                    // results the form ends up showing the third one's location and text. Results
                    // without geometry keep the coordinates of an earlier one.
                    foreach (IJsonType resultsItem in jsonResults)
                    {
                        JsonObject item = ((JsonObject)resultsItem);

                        if(item.ContainsKey("geometry"))
                        {
                            JsonObject geometry = (JsonObject)item["geometry"];

                            if(geometry.ContainsKey("location"))
                            {
                                JsonObject location = (JsonObject)geometry["location"];

                                if((location.ContainsKey("lng")) && (location.ContainsKey("lat")))
                                {
                                    // lng and lat must both be present, otherwise this result's
                                    // location is skipped entirely.
                                    fLng = ((JsonNumber)location["lng"]).Value;
                                    fLat = ((JsonNumber)location["lat"]).Value;
                                    textBox_inputLng.Text = string.Format("{0}", fLng);
                                    textBox_inputLat.Text = string.Format("{0}", fLat);
                                }
                            }
                        }

                        // The info text is cleared for each result, so the memo never accumulates
                        // across results.
                        sbInfo.Length = 0;

                        if(item.ContainsKey("formatted_address"))
                        {
                            JsonString formatted_address = (JsonString)item["formatted_address"];
                            sbInfo.Append(string.Format("{0}{1}", formatted_address.Value, Environment.NewLine));
                        }
                        if (item.ContainsKey("address_components"))
                        {
                            JsonArray address_components = (JsonArray)item["address_components"];

                            foreach (IJsonType h in address_components)
                            {
                                if (((JsonObject)h).ContainsKey("types"))
                                {
                                    sbInfo2.Length = 0;

                                    // Only the first entry of "types" is taken because of the
                                    // break; an empty types array adds no label.
                                    foreach (IJsonType k in (JsonArray)((JsonObject)h)["types"])
                                    {
                                        sbInfo2.Append(((JsonString)k).Value);
                                        break;
                                    }

                                    if(((JsonObject)h).ContainsKey("long_name"))
                                    {
                                        // A component with types ["locality","political"] and
                                        // long_name "Springfield" produces the line "locality:
                                        // Springfield".
                                        sbInfo2.Append(string.Format(": {0}", ((JsonString)((JsonObject)h)["long_name"]).Value));
                                    }

                                    sbInfo.Append(string.Format("{0}{1}", sbInfo2.ToString(), Environment.NewLine));
                                }
                            }
                        }
                        // The memo is written inside the loop, so the last result processed
                        // decides what stays visible.
                        memoEdit_outInfo.Text = sbInfo.ToString();
                    }
                }
            }
        }

        private void simpleButton_GotoXY_Click(object sender, EventArgs e)
        {
            // Runs only when both coordinates are non-zero, which means a Find has produced a
            // location since the form opened.
            if (!((fLng == 0) || (fLat == 0)))
            {
                Layer markerLayer = LauncherProgram.MapWindow.Gis.Layers[StringResources.ReadString(7415)];

                Size markerSize = new Size((int)markerLayer.MarkerSize.Width, (int)markerLayer.MarkerSize.Height);

                // If the layer reports a zero width or height, a 32x32 pixel marker box is used
                // for the offsets below.
                if((markerSize.Width == 0) || (markerSize.Height == 0))
                {
                    markerSize.Width = 32;
                    markerSize.Height = 32;
                }

                // очищаем все маркеры
                LauncherProgram.MapWindow.Current.Markers.Clear();

                // PointReal takes longitude (X) first here, as in the save handler.
                PointReal marker = new PointReal(fLng, fLat);

                Point point = LauncherProgram.MapWindow.MapControl.Grapher.RealToPoint(marker);
                // The marker is anchored one marker height lower on screen than the found point;
                // with a 32 px marker that is 32 px down, converted back to map coordinates.
                point.Y += markerSize.Height;
                PointReal markerPosition = LauncherProgram.MapWindow.MapControl.Grapher.PointToReal(point);

                Image markerImageSource;

                // Falls back to the first image in the dictionary when the named one is absent; an
                // empty MarkerImages would make First() throw.
                if(!LauncherProgram.MapWindow.MarkerImages.TryGetValue(StringResources.ReadString(57930), out markerImageSource))
                {
                    string markerImageName = LauncherProgram.MapWindow.MarkerImages.Keys.First();
                    markerImageSource = LauncherProgram.MapWindow.MarkerImages[markerImageName];
                }

                GMapMarkerImage sampleMarker = new GMapMarkerImage(markerPosition, markerImageSource);
                LauncherProgram.MapWindow.Current.Markers.Add(sampleMarker);

                // пределы блока маркера
                Point Pleft = LauncherProgram.MapWindow.MapControl.Grapher.RealToPoint(marker);
                // These corners span half the marker size around the found point, for example 16
                // px each way for a 32 px marker, giving the box tested against the visible area.
                Pleft.X -= markerSize.Width / 2;
                Pleft.Y -= markerSize.Height / 2;

                Point PRight = LauncherProgram.MapWindow.MapControl.Grapher.RealToPoint(marker);
                PRight.X += markerSize.Width / 2;
                PRight.Y += markerSize.Height / 2;

                PointReal MarkerLeft = LauncherProgram.MapWindow.MapControl.Grapher.PointToReal(Pleft);
                PointReal MarkerRight = LauncherProgram.MapWindow.MapControl.Grapher.PointToReal(PRight);

                // The corners come from opposite screen corners, so Normalize puts the min and max
                // coordinates in the right order before the comparison.
                RectReal MarkerRectFullSource = new RectReal(MarkerLeft.Lng, MarkerRight.Lat, MarkerRight.Lng, MarkerLeft.Lat);

                MarkerRectFullSource.Normalize();

                RectReal cvrSource = LauncherProgram.MapWindow.MapControl.CurrentViewArea;

                // центрируем карту в точку
                if ((MarkerRectFullSource.Left >= cvrSource.Xmin && MarkerRectFullSource.Right <= cvrSource.Xmax && MarkerRectFullSource.Bottom - MarkerRectFullSource.Height >= cvrSource.Ymin && MarkerRectFullSource.Top + MarkerRectFullSource.Height <= cvrSource.Ymax) == false)
                {
                    // The pan runs only when the marker box is not fully inside the current view.
                    // If an animation is still running, this click just stops it and starts no new
                    // pan.
                    if (LauncherProgram.MapWindow.MapControl.EventPlayer.IsAlive)
                    {
                        LauncherProgram.MapWindow.MapControl.EventPlayer.Kill();
                    }
                    else
                    {
                        LauncherProgram.MapWindow.MapControl.EventPlayer.ClearEvents();

                        PointReal PointGMap = LauncherProgram.MapWindow.MapControl.GraphicMaster.Grapher.Projection.FromLatLngToPixel(marker, LauncherProgram.MapWindow.MapControl.GraphicMaster.TileMap.Zoom);
                        // The pan vector is the pixel distance at the current zoom from the map's
                        // current position to the found point.
                        PointReal pan = new PointReal(PointGMap.X - LauncherProgram.MapWindow.MapControl.GraphicMaster.TileMap.CurrentPositionGPixel.X, PointGMap.Y - LauncherProgram.MapWindow.MapControl.GraphicMaster.TileMap.CurrentPositionGPixel.Y);
                        EventPan zoom = new EventPan(LauncherProgram.MapWindow.MapControl.EventPlayer, pan);
                        // The animation lasts 1000 ms, and the completion callback does nothing.
                        zoom.Duration = 1000;
                        LauncherProgram.MapWindow.MapControl.EventPlayer.AddEvent(zoom);
                        LauncherProgram.MapWindow.MapControl.EventPlayer.RunAsync(null, null, delegate(EventAnimate ea)
                        {
                        });
                    }
                }
            }
        }

        /// <summary>
        /// The cancel button also carries DialogResult.Cancel, but the form is shown modelessly, so
        /// the explicit Close is what ends it.
        /// </summary>
        private void simpleButton_cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void simpleButton_save_Click(object sender, EventArgs e)
        {
            // Requires a bound customer and a non-zero result from Find.
            if((fCustomer != null) && (fLng != 0) && (fLat != 0))
            {
                fCustomer.Latitude  = fLat;
                fCustomer.Longitude = fLng;
                fCustomer.Save();
                Session currentSession = fCustomer.Session;
                // The map object is looked up by the customer's Oid through ObjectXPO_Key. Each
                // early return after this leaves the customer saved with its new coordinates but
                // the map shape unchanged.
                CustomersLayer c = currentSession.FindObject<CustomersLayer>(CriteriaOperator.Parse("ObjectXPO_Key = ?", fCustomer.Oid));
                if(c == null)
                    return;
                Layer customersLayer = LauncherProgram.MapWindow.Gis.Layers[StringResources.ReadString(7415)];
                if (customersLayer == null)
                    return;
                // Shapes on the layer are keyed by the CustomersLayer record's Oid, not the
                // customer's.
                ShapeItem shapeItem = customersLayer.GetShapeItem(c.Oid);
                if (shapeItem == null)
                    return;
                Shape shape = shapeItem.LoadShape();
                if (shape == null)
                    return;
                // The first point of the shape is replaced with longitude as X and latitude as Y,
                // and its bounds are recomputed before the layer is updated.
                shape.Points[0] = new PointReal(fLng, fLat);
                shape.UpdateBounds();
                customersLayer.UpdateShape(c.Oid, shape);
                // A commit is attempted only when the customer's session has an open transaction;
                // otherwise nothing is committed here.
                if (fCustomer.Session.InTransaction)
                {
                    fCustomer.Session.CommitTransaction();
                }
                // The map is repainted so that the moved shape appears.
                LauncherProgram.MapWindow.MapControl.RepaintAsync();
            }
        }


        /// <summary>
        /// Окончательная обработка формы, окончательное закрытие
        /// очищаем
        /// </summary>
        private void TerminateForm(object sender, FormClosingEventArgs e)
        {
            // очищаем все маркеры
            LauncherProgram.MapWindow.Current.Markers.Clear();
            // This handler clears every marker on the current map view, including any marker
            // placed by GotoXY, and does not cancel the close.
            return;
        }
    }
}
