/*
 * Runs a wizard that texts a campaign's SMS to a filtered set of customers. The user picks a
 * campaign on one page, narrows the customer grid on the next page (selected group, the campaign's
 * interest groups, customers filtered on the map), then starts sending on the last page. The click
 * handler gathers every row the grid shows into a SendInfo and hands it to a BackgroundWorker. The
 * worker fills the message placeholders for each customer and calls the SMS web service, logging
 * to the memo and stepping the progress bar through Invoke and ReportProgress. Stop requests
 * cancellation, and the completion handler unlocks the controls again.
 */
namespace Marketing.Forms
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Mail;
    using System.Text;
    using System.Windows.Forms;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using Marketing.Map;
    using MarketingBO;
    using Shared;

    #endregion

    /// <summary>
    ///   Wizard that sends the SMS of a campaign to the selected customers.
    /// </summary>
    public class FormSendSMSWizard : XtraForm
    {
        /// <summary>
        /// Carries the recipients from the UI thread to the worker as two parallel lists:
        /// ListaCelulares[i] is the number to text and UsersIds[i] is the Oid of the same customer,
        /// so both must be filled together and stay the same length.
        /// </summary>
        public class SendInfo
        {
            public SendInfo()
            {
                ListaCelulares = new List<String>();
                UsersIds = new List<int>();
            }
            
            public List<String> ListaCelulares { get; set; }
            public List<int> UsersIds { get; set; }
        }

        #region Disposing

        /// <summary>
        /// Disposes the designer component container along with the form when disposing is true;
        /// the base class then releases the controls themselves.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Public Methods

        public FormSendSMSWizard()
        {
            InitializeComponent();
        }

        #endregion

        #region Controls

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.SimpleButton simpleButtonSend;
        /// <summary>
        /// Session shared by the campaign list, the group lookup and the customer grid, so objects
        /// fetched with GetObjectByKey on it belong to the same session as the rows the grid
        /// displays.
        /// </summary>
        private DevExpress.Xpo.UnitOfWork uowWizard;
        private DevExpress.XtraEditors.GridLookUpEdit lookUpEditGroups;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView4;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
        private DevExpress.Xpo.XPCollection xpoCampaigns;
        private DevExpress.Xpo.XPCollection xpCollectionCampaigns;
        private DevExpress.Xpo.XPCollection xpCollectionGroups;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
        private DevExpress.Xpo.XPCollection xpcCustomers;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn9;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
        private DevExpress.XtraEditors.ProgressBarControl progressBarControl1;
        private DevExpress.XtraEditors.MemoEdit memoLog;
        private DevExpress.XtraEditors.SimpleButton simpleButtonStop;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private DevExpress.XtraWizard.WizardControl wizardControl1;
        private DevExpress.XtraWizard.WelcomeWizardPage welcomeWizardPage1;
        private DevExpress.XtraWizard.WizardPage wizardPage2;
        private DevExpress.XtraWizard.CompletionWizardPage completionWizardPage1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControl layoutControl3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
        private DevExpress.XtraWizard.WizardPage wizardPage3;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraWizard.WizardPage wizardPage5;
        private DevExpress.XtraLayout.LayoutControl layoutControl5;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem13;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem17;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem19;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem20;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraEditors.ListBoxControl listBoxControl2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraEditors.CheckEdit checkEdit1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraEditors.TextEdit textEditGroupDescriptor;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraEditors.CheckEdit checkEditCampaign;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem22;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn7;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn10;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
        private DevExpress.XtraEditors.SimpleButton simpleButtonMap;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem27;
        /// <summary>
        /// Replaced twice: once by the Load handler and again by the worker thread, which reads the
        /// general configuration through it.
        /// </summary>
        private DevExpress.Xpo.UnitOfWork uow;
        /// <summary>
        /// Sender name sent to the SMS service; the worker sets it from the configuration and
        /// strips spaces and hyphens before use.
        /// </summary>
        private string remitente;
        /// <summary>
        /// True only while the Plus button clears the group lookup, so the EditValueChanged handler
        /// skips its own LoadGroup call during that reset.
        /// </summary>
        private bool clearingGroup;
        private System.ComponentModel.IContainer components = null;
        private string messageText = string.Empty;
        /// <summary>
        /// Built as the launcher export folder combined with a resource subfolder, followed by a
        /// trailing directory separator.
        /// </summary>
        private string exportPath = string.Concat(Path.Combine(LauncherProgram.ExportFolder, StringResources.ReadString(4746)), Path.DirectorySeparatorChar);
        /// <summary>
        /// Number of customers in the current run. The worker sets it and the progress handler
        /// reads it to size the bar; the completion handler resets it to 0.
        /// </summary>
        private int usersactionsCount = 0;

        #endregion

        #region Form1 Windows Form Designer generated code

        /// <summary>
        /// Designer layout: five wizard pages in the order welcome, campaign, contacts, send,
        /// completion, so the contacts page has index 2 and the send page index 3. Both check boxes
        /// and the group lookup end up calling LoadGroup. The worker is set to report progress and
        /// to accept cancellation.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.wizardControl1 = new DevExpress.XtraWizard.WizardControl();
            this.welcomeWizardPage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.wizardPage2 = new DevExpress.XtraWizard.WizardPage();
            this.layoutControl3 = new DevExpress.XtraLayout.LayoutControl();
            this.listBoxControl2 = new DevExpress.XtraEditors.ListBoxControl();
            this.xpoCampaigns = new DevExpress.Xpo.XPCollection();
            this.uowWizard = new DevExpress.Xpo.UnitOfWork();
            this.layoutControlGroup5 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.completionWizardPage1 = new DevExpress.XtraWizard.CompletionWizardPage();
            this.wizardPage3 = new DevExpress.XtraWizard.WizardPage();
            this.layoutControl2 = new DevExpress.XtraLayout.LayoutControl();
            this.simpleButtonMap = new DevExpress.XtraEditors.SimpleButton();
            this.checkEditCampaign = new DevExpress.XtraEditors.CheckEdit();
            this.textEditGroupDescriptor = new DevExpress.XtraEditors.TextEdit();
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            this.lookUpEditGroups = new DevExpress.XtraEditors.GridLookUpEdit();
            this.xpCollectionGroups = new DevExpress.Xpo.XPCollection();
            this.gridView4 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn7 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn10 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.xpcCustomers = new DevExpress.Xpo.XPCollection();
            this.gridView3 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn8 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn9 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.layoutControlGroup4 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem22 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem27 = new DevExpress.XtraLayout.LayoutControlItem();
            this.wizardPage5 = new DevExpress.XtraWizard.WizardPage();
            this.layoutControl5 = new DevExpress.XtraLayout.LayoutControl();
            this.memoLog = new DevExpress.XtraEditors.MemoEdit();
            this.progressBarControl1 = new DevExpress.XtraEditors.ProgressBarControl();
            this.simpleButtonSend = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonStop = new DevExpress.XtraEditors.SimpleButton();
            this.layoutControlGroup7 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem19 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem20 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.xpCollectionCampaigns = new DevExpress.Xpo.XPCollection();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.wizardControl1.SuspendLayout();
            this.wizardPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).BeginInit();
            this.layoutControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listBoxControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpoCampaigns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uowWizard)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            this.wizardPage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).BeginInit();
            this.layoutControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCampaign.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditGroupDescriptor.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditGroups.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionGroups)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpcCustomers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).BeginInit();
            this.wizardPage5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl5)).BeginInit();
            this.layoutControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoLog.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionCampaigns)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.Controls.Add(this.wizardControl1);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 0);
            this.layoutControl1.Name = StringResources.ReadString(1);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(861, 635);
            this.layoutControl1.TabIndex = 0;
            this.layoutControl1.Text = StringResources.ReadString(1);
            // 
            // wizardControl1
            // 
            this.wizardControl1.Controls.Add(this.welcomeWizardPage1);
            this.wizardControl1.Controls.Add(this.wizardPage2);
            this.wizardControl1.Controls.Add(this.completionWizardPage1);
            this.wizardControl1.Controls.Add(this.wizardPage3);
            this.wizardControl1.Controls.Add(this.wizardPage5);
            this.wizardControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardControl1.Location = new System.Drawing.Point(12, 12);
            this.wizardControl1.Name = StringResources.ReadString(50010);
            this.wizardControl1.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.welcomeWizardPage1,
            this.wizardPage2,
            this.wizardPage3,
            this.wizardPage5,
            this.completionWizardPage1});
            this.wizardControl1.Size = new System.Drawing.Size(837, 611);
            this.wizardControl1.Text = StringResources.ReadString(66057);
            this.wizardControl1.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.wizardControl1_SelectedPageChanged);
            // 
            // welcomeWizardPage1
            // 
            this.welcomeWizardPage1.IntroductionText = "Bienvenido";
            this.welcomeWizardPage1.Name = StringResources.ReadString(50039);
            this.welcomeWizardPage1.Size = new System.Drawing.Size(620, 478);
            this.welcomeWizardPage1.Text = StringResources.ReadString(66366);
            // 
            // wizardPage2
            // 
            this.wizardPage2.Controls.Add(this.layoutControl3);
            this.wizardPage2.DescriptionText = "Seleccione la campaña para el envío de los SMS";
            this.wizardPage2.Name = StringResources.ReadString(50076);
            this.wizardPage2.Size = new System.Drawing.Size(805, 466);
            this.wizardPage2.Text = StringResources.ReadString(66665);
            // 
            // layoutControl3
            // 
            this.layoutControl3.Controls.Add(this.listBoxControl2);
            this.layoutControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl3.Location = new System.Drawing.Point(0, 0);
            this.layoutControl3.Name = StringResources.ReadString(66);
            this.layoutControl3.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(270, 12, 250, 350);
            this.layoutControl3.Root = this.layoutControlGroup5;
            this.layoutControl3.Size = new System.Drawing.Size(805, 466);
            this.layoutControl3.TabIndex = 0;
            this.layoutControl3.Text = StringResources.ReadString(66);
            // 
            // listBoxControl2
            // 
            this.listBoxControl2.DataSource = this.xpoCampaigns;
            this.listBoxControl2.DisplayMember = StringResources.ReadString(4106);
            this.listBoxControl2.Location = new System.Drawing.Point(12, 28);
            this.listBoxControl2.Name = StringResources.ReadString(60277);
            this.listBoxControl2.Size = new System.Drawing.Size(781, 426);
            this.listBoxControl2.StyleController = this.layoutControl3;
            this.listBoxControl2.TabIndex = 9;
            this.listBoxControl2.ValueMember = StringResources.ReadString(4088);
            // 
            // xpoCampaigns
            // 
            this.xpoCampaigns.DisplayableProperties = StringResources.ReadString(9937);
            this.xpoCampaigns.ObjectType = typeof(MarketingBO.Campaign);
            this.xpoCampaigns.Session = this.uowWizard;
            // 
            // layoutControlGroup5
            // 
            this.layoutControlGroup5.CustomizationFormText = "layoutControlGroup5";
            this.layoutControlGroup5.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup5.GroupBordersVisible = false;
            this.layoutControlGroup5.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1});
            this.layoutControlGroup5.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup5.Name = StringResources.ReadString(2439);
            this.layoutControlGroup5.Size = new System.Drawing.Size(805, 466);
            this.layoutControlGroup5.Text = StringResources.ReadString(2439);
            this.layoutControlGroup5.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.listBoxControl2;
            this.layoutControlItem1.CustomizationFormText = "layoutControlItem1";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = StringResources.ReadString(3294);
            this.layoutControlItem1.Size = new System.Drawing.Size(785, 446);
            this.layoutControlItem1.Text = StringResources.ReadString(60300);
            this.layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(315, 13);
            // 
            // completionWizardPage1
            // 
            this.completionWizardPage1.FinishText = "Favor de dar finalizar para guardar los cambios";
            this.completionWizardPage1.Name = StringResources.ReadString(50099);
            this.completionWizardPage1.Size = new System.Drawing.Size(620, 478);
            this.completionWizardPage1.Text = StringResources.ReadString(66837);
            // 
            // wizardPage3
            // 
            this.wizardPage3.Controls.Add(this.layoutControl2);
            this.wizardPage3.DescriptionText = "Agregue aquí los contactos a los que enviará los SMS";
            this.wizardPage3.Name = StringResources.ReadString(50142);
            this.wizardPage3.Size = new System.Drawing.Size(805, 466);
            this.wizardPage3.Text = StringResources.ReadString(60935);
            // 
            // layoutControl2
            // 
            this.layoutControl2.Controls.Add(this.simpleButtonMap);
            this.layoutControl2.Controls.Add(this.checkEditCampaign);
            this.layoutControl2.Controls.Add(this.textEditGroupDescriptor);
            this.layoutControl2.Controls.Add(this.checkEdit1);
            this.layoutControl2.Controls.Add(this.lookUpEditGroups);
            this.layoutControl2.Controls.Add(this.gridControl1);
            this.layoutControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl2.Location = new System.Drawing.Point(0, 0);
            this.layoutControl2.Name = StringResources.ReadString(45837);
            this.layoutControl2.Root = this.layoutControlGroup4;
            this.layoutControl2.Size = new System.Drawing.Size(805, 466);
            this.layoutControl2.TabIndex = 0;
            this.layoutControl2.Text = StringResources.ReadString(45837);
            // 
            // simpleButtonMap
            // 
            this.simpleButtonMap.Location = new System.Drawing.Point(12, 60);
            this.simpleButtonMap.Name = StringResources.ReadString(1997);
            this.simpleButtonMap.Size = new System.Drawing.Size(78, 22);
            this.simpleButtonMap.StyleController = this.layoutControl2;
            this.simpleButtonMap.TabIndex = 10;
            this.simpleButtonMap.Text = "Ir al mapa...";
            this.simpleButtonMap.Click += new System.EventHandler(this.SimpleButtonMap_Click);
            // 
            // checkEditCampaign
            // 
            this.checkEditCampaign.Location = new System.Drawing.Point(94, 60);
            this.checkEditCampaign.Name = StringResources.ReadString(60966);
            this.checkEditCampaign.Properties.Caption = "Usar filtros avanzados del mapa";
            this.checkEditCampaign.Size = new System.Drawing.Size(699, 19);
            this.checkEditCampaign.StyleController = this.layoutControl2;
            this.checkEditCampaign.TabIndex = 9;
            this.checkEditCampaign.CheckedChanged += new System.EventHandler(this.LookupEdit1_EditValueChanged);
            // 
            // textEditGroupDescriptor
            // 
            this.textEditGroupDescriptor.Location = new System.Drawing.Point(309, 36);
            this.textEditGroupDescriptor.Name = StringResources.ReadString(61038);
            this.textEditGroupDescriptor.Properties.ReadOnly = true;
            this.textEditGroupDescriptor.Size = new System.Drawing.Size(484, 20);
            this.textEditGroupDescriptor.StyleController = this.layoutControl2;
            this.textEditGroupDescriptor.TabIndex = 8;
            // 
            // checkEdit1
            // 
            this.checkEdit1.Location = new System.Drawing.Point(12, 36);
            this.checkEdit1.Name = StringResources.ReadString(61065);
            this.checkEdit1.Properties.Caption = "Usar grupo interesados de la campaña";
            this.checkEdit1.Size = new System.Drawing.Size(293, 19);
            this.checkEdit1.StyleController = this.layoutControl2;
            this.checkEdit1.TabIndex = 7;
            this.checkEdit1.CheckedChanged += new System.EventHandler(this.LookupEdit1_EditValueChanged);
            // 
            // lookUpEditGroups
            // 
            this.lookUpEditGroups.EditValue = "";
            this.lookUpEditGroups.Location = new System.Drawing.Point(143, 12);
            this.lookUpEditGroups.Name = StringResources.ReadString(61191);
            this.lookUpEditGroups.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus)});
            this.lookUpEditGroups.Properties.DataSource = this.xpCollectionGroups;
            this.lookUpEditGroups.Properties.DisplayMember = StringResources.ReadString(4106);
            this.lookUpEditGroups.Properties.NullText = StringResources.ReadString(61210);
            this.lookUpEditGroups.Properties.PopupFormSize = new System.Drawing.Size(560, 145);
            this.lookUpEditGroups.Properties.ValueMember = StringResources.ReadString(6614);
            this.lookUpEditGroups.Properties.View = this.gridView4;
            this.lookUpEditGroups.Size = new System.Drawing.Size(650, 20);
            this.lookUpEditGroups.StyleController = this.layoutControl2;
            this.lookUpEditGroups.TabIndex = 5;
            this.lookUpEditGroups.ToolTip = "Selección de Grupos que tienen como objetivo una Campaña";
            this.lookUpEditGroups.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.LookUpEdit1_ButtonClick);
            this.lookUpEditGroups.EditValueChanged += new System.EventHandler(this.lookUpEditGroups_EditValueChanged);
            // 
            // xpCollectionGroups
            // 
            this.xpCollectionGroups.DisplayableProperties = StringResources.ReadString(9937);
            this.xpCollectionGroups.ObjectType = typeof(MarketingBO.Group);
            this.xpCollectionGroups.Session = this.uowWizard;
            // 
            // gridView4
            // 
            this.gridView4.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn7,
            this.gridColumn10,
            this.gridColumn4});
            this.gridView4.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.CellFocus;
            this.gridView4.Name = StringResources.ReadString(6650);
            this.gridView4.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView4.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView4.OptionsBehavior.AutoPopulateColumns = false;
            this.gridView4.OptionsBehavior.Editable = false;
            this.gridView4.OptionsBehavior.ReadOnly = true;
            this.gridView4.OptionsCustomization.AllowColumnMoving = false;
            this.gridView4.OptionsCustomization.AllowFilter = false;
            this.gridView4.OptionsCustomization.AllowGroup = false;
            this.gridView4.OptionsCustomization.AllowSort = false;
            this.gridView4.OptionsDetail.EnableMasterViewMode = false;
            this.gridView4.OptionsFind.AllowFindPanel = false;
            this.gridView4.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView4.OptionsView.ShowGroupPanel = false;
            this.gridView4.OptionsView.ShowIndicator = false;
            // 
            // gridColumn7
            // 
            this.gridColumn7.Caption = StringResources.ReadString(4088);
            this.gridColumn7.FieldName = StringResources.ReadString(4088);
            this.gridColumn7.Name = StringResources.ReadString(21782);
            this.gridColumn7.Visible = true;
            this.gridColumn7.VisibleIndex = 0;
            this.gridColumn7.Width = 40;
            // 
            // gridColumn10
            // 
            this.gridColumn10.Caption = StringResources.ReadString(4106);
            this.gridColumn10.FieldName = StringResources.ReadString(4106);
            this.gridColumn10.Name = StringResources.ReadString(21805);
            this.gridColumn10.Visible = true;
            this.gridColumn10.VisibleIndex = 1;
            this.gridColumn10.Width = 170;
            // 
            // gridColumn4
            // 
            this.gridColumn4.Caption = StringResources.ReadString(17076);
            this.gridColumn4.FieldName = StringResources.ReadString(17076);
            this.gridColumn4.Name = StringResources.ReadString(21828);
            this.gridColumn4.Visible = true;
            this.gridColumn4.VisibleIndex = 2;
            this.gridColumn4.Width = 350;
            // 
            // gridControl1
            // 
            this.gridControl1.DataSource = this.xpcCustomers;
            this.gridControl1.Location = new System.Drawing.Point(12, 102);
            this.gridControl1.MainView = this.gridView3;
            this.gridControl1.Name = StringResources.ReadString(21481);
            this.gridControl1.Size = new System.Drawing.Size(781, 352);
            this.gridControl1.TabIndex = 6;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView3});
            // 
            // xpcCustomers
            // 
            this.xpcCustomers.DisplayableProperties = StringResources.ReadString(67120);
            this.xpcCustomers.ObjectType = typeof(MarketingBO.Customer);
            this.xpcCustomers.Session = this.uowWizard;
            // 
            // gridView3
            // 
            this.gridView3.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn6,
            this.gridColumn8,
            this.gridColumn9,
            this.gridColumn3});
            this.gridView3.GridControl = this.gridControl1;
            this.gridView3.Name = StringResources.ReadString(21506);
            this.gridView3.OptionsBehavior.Editable = false;
            this.gridView3.OptionsCustomization.AllowGroup = false;
            this.gridView3.OptionsDetail.EnableMasterViewMode = false;
            this.gridView3.OptionsDetail.ShowDetailTabs = false;
            this.gridView3.OptionsView.ShowAutoFilterRow = true;
            this.gridView3.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
            this.gridView3.OptionsView.ShowGroupPanel = false;
            this.gridView3.OptionsView.ShowIndicator = false;
            // 
            // gridColumn6
            // 
            this.gridColumn6.FieldName = StringResources.ReadString(4088);
            this.gridColumn6.Name = StringResources.ReadString(61411);
            this.gridColumn6.Visible = true;
            this.gridColumn6.VisibleIndex = 0;
            this.gridColumn6.Width = 51;
            // 
            // gridColumn8
            // 
            this.gridColumn8.FieldName = StringResources.ReadString(4106);
            this.gridColumn8.Name = StringResources.ReadString(61424);
            this.gridColumn8.Visible = true;
            this.gridColumn8.VisibleIndex = 1;
            this.gridColumn8.Width = 196;
            // 
            // gridColumn9
            // 
            this.gridColumn9.Caption = StringResources.ReadString(61439);
            this.gridColumn9.FieldName = StringResources.ReadString(7509);
            this.gridColumn9.Name = StringResources.ReadString(61458);
            this.gridColumn9.Visible = true;
            this.gridColumn9.VisibleIndex = 2;
            this.gridColumn9.Width = 226;
            // 
            // gridColumn3
            // 
            this.gridColumn3.Caption = StringResources.ReadString(67199);
            this.gridColumn3.FieldName = StringResources.ReadString(7636);
            this.gridColumn3.Name = StringResources.ReadString(61481);
            this.gridColumn3.Visible = true;
            this.gridColumn3.VisibleIndex = 3;
            this.gridColumn3.Width = 239;
            // 
            // layoutControlGroup4
            // 
            this.layoutControlGroup4.CustomizationFormText = StringResources.ReadString(3442);
            this.layoutControlGroup4.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup4.GroupBordersVisible = false;
            this.layoutControlGroup4.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem3,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem6,
            this.layoutControlItem22,
            this.layoutControlItem27});
            this.layoutControlGroup4.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup4.Name = StringResources.ReadString(3442);
            this.layoutControlGroup4.Size = new System.Drawing.Size(805, 466);
            this.layoutControlGroup4.Text = StringResources.ReadString(3442);
            this.layoutControlGroup4.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.lookUpEditGroups;
            this.layoutControlItem3.CustomizationFormText = StringResources.ReadString(61498);
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem3.Name = StringResources.ReadString(2478);
            this.layoutControlItem3.Size = new System.Drawing.Size(785, 24);
            this.layoutControlItem3.Text = StringResources.ReadString(61498);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(127, 13);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.gridControl1;
            this.layoutControlItem4.CustomizationFormText = "layoutControlItem4";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 74);
            this.layoutControlItem4.Name = StringResources.ReadString(2515);
            this.layoutControlItem4.Size = new System.Drawing.Size(785, 372);
            this.layoutControlItem4.Text = "Lista de contactos para el envio";
            this.layoutControlItem4.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(127, 13);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.checkEdit1;
            this.layoutControlItem5.CustomizationFormText = "layoutControlItem5";
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 24);
            this.layoutControlItem5.Name = StringResources.ReadString(2630);
            this.layoutControlItem5.Size = new System.Drawing.Size(297, 24);
            this.layoutControlItem5.Text = "layoutControlItem5";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextToControlDistance = 0;
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.textEditGroupDescriptor;
            this.layoutControlItem6.CustomizationFormText = "layoutControlItem6";
            this.layoutControlItem6.Location = new System.Drawing.Point(297, 24);
            this.layoutControlItem6.Name = StringResources.ReadString(2667);
            this.layoutControlItem6.Size = new System.Drawing.Size(488, 24);
            this.layoutControlItem6.Text = "layoutControlItem6";
            this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6.TextToControlDistance = 0;
            this.layoutControlItem6.TextVisible = false;
            // 
            // layoutControlItem22
            // 
            this.layoutControlItem22.Control = this.checkEditCampaign;
            this.layoutControlItem22.CustomizationFormText = StringResources.ReadString(3193);
            this.layoutControlItem22.Location = new System.Drawing.Point(82, 48);
            this.layoutControlItem22.Name = StringResources.ReadString(3193);
            this.layoutControlItem22.Size = new System.Drawing.Size(703, 26);
            this.layoutControlItem22.Text = StringResources.ReadString(3193);
            this.layoutControlItem22.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem22.TextToControlDistance = 0;
            this.layoutControlItem22.TextVisible = false;
            // 
            // layoutControlItem27
            // 
            this.layoutControlItem27.Control = this.simpleButtonMap;
            this.layoutControlItem27.CustomizationFormText = StringResources.ReadString(2741);
            this.layoutControlItem27.Location = new System.Drawing.Point(0, 48);
            this.layoutControlItem27.Name = StringResources.ReadString(2741);
            this.layoutControlItem27.Size = new System.Drawing.Size(82, 26);
            this.layoutControlItem27.Text = StringResources.ReadString(2741);
            this.layoutControlItem27.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem27.TextToControlDistance = 0;
            this.layoutControlItem27.TextVisible = false;
            // 
            // wizardPage5
            // 
            this.wizardPage5.Controls.Add(this.layoutControl5);
            this.wizardPage5.DescriptionText = "Envie los SMS";
            this.wizardPage5.Name = StringResources.ReadString(62268);
            this.wizardPage5.Size = new System.Drawing.Size(805, 466);
            this.wizardPage5.Text = StringResources.ReadString(67403);
            // 
            // layoutControl5
            // 
            this.layoutControl5.Controls.Add(this.memoLog);
            this.layoutControl5.Controls.Add(this.progressBarControl1);
            this.layoutControl5.Controls.Add(this.simpleButtonSend);
            this.layoutControl5.Controls.Add(this.simpleButtonStop);
            this.layoutControl5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl5.Location = new System.Drawing.Point(0, 0);
            this.layoutControl5.Name = StringResources.ReadString(62338);
            this.layoutControl5.Root = this.layoutControlGroup7;
            this.layoutControl5.Size = new System.Drawing.Size(805, 466);
            this.layoutControl5.TabIndex = 0;
            this.layoutControl5.Text = StringResources.ReadString(62338);
            // 
            // memoLog
            // 
            this.memoLog.Location = new System.Drawing.Point(12, 28);
            this.memoLog.Name = StringResources.ReadString(62463);
            this.memoLog.Size = new System.Drawing.Size(730, 377);
            this.memoLog.StyleController = this.layoutControl5;
            this.memoLog.TabIndex = 11;
            // 
            // progressBarControl1
            // 
            this.progressBarControl1.Location = new System.Drawing.Point(166, 409);
            this.progressBarControl1.Name = StringResources.ReadString(49971);
            this.progressBarControl1.Size = new System.Drawing.Size(627, 18);
            this.progressBarControl1.StyleController = this.layoutControl5;
            this.progressBarControl1.TabIndex = 9;
            // 
            // simpleButtonSend
            // 
            this.simpleButtonSend.Location = new System.Drawing.Point(647, 431);
            this.simpleButtonSend.Name = StringResources.ReadString(2171);
            this.simpleButtonSend.Size = new System.Drawing.Size(69, 22);
            this.simpleButtonSend.StyleController = this.layoutControl5;
            this.simpleButtonSend.TabIndex = 4;
            this.simpleButtonSend.Text = StringResources.ReadString(67484);
            this.simpleButtonSend.ToolTip = StringResources.ReadString(67501);
            this.simpleButtonSend.Click += new System.EventHandler(this.simpleButtonStart_Click);
            // 
            // simpleButtonStop
            // 
            this.simpleButtonStop.Location = new System.Drawing.Point(720, 431);
            this.simpleButtonStop.Name = StringResources.ReadString(2273);
            this.simpleButtonStop.Size = new System.Drawing.Size(73, 22);
            this.simpleButtonStop.StyleController = this.layoutControl5;
            this.simpleButtonStop.TabIndex = 12;
            this.simpleButtonStop.Text = StringResources.ReadString(62600);
            this.simpleButtonStop.ToolTip = StringResources.ReadString(62609);
            this.simpleButtonStop.Click += new System.EventHandler(this.simpleButtonStop_Click);
            // 
            // layoutControlGroup7
            // 
            this.layoutControlGroup7.CustomizationFormText = StringResources.ReadString(3037);
            this.layoutControlGroup7.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup7.GroupBordersVisible = false;
            this.layoutControlGroup7.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem13,
            this.layoutControlItem17,
            this.layoutControlItem19,
            this.layoutControlItem20,
            this.emptySpaceItem2});
            this.layoutControlGroup7.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup7.Name = StringResources.ReadString(3037);
            this.layoutControlGroup7.Size = new System.Drawing.Size(805, 466);
            this.layoutControlGroup7.Text = StringResources.ReadString(3037);
            this.layoutControlGroup7.TextVisible = false;
            // 
            // layoutControlItem13
            // 
            this.layoutControlItem13.Control = this.memoLog;
            this.layoutControlItem13.CustomizationFormText = StringResources.ReadString(62662);
            this.layoutControlItem13.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem13.MaxSize = new System.Drawing.Size(734, 397);
            this.layoutControlItem13.MinSize = new System.Drawing.Size(734, 397);
            this.layoutControlItem13.Name = StringResources.ReadString(3851);
            this.layoutControlItem13.Size = new System.Drawing.Size(785, 397);
            this.layoutControlItem13.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem13.Text = StringResources.ReadString(67566);
            this.layoutControlItem13.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem13.TextSize = new System.Drawing.Size(150, 13);
            // 
            // layoutControlItem17
            // 
            this.layoutControlItem17.Control = this.progressBarControl1;
            this.layoutControlItem17.CustomizationFormText = StringResources.ReadString(58377);
            this.layoutControlItem17.Location = new System.Drawing.Point(0, 397);
            this.layoutControlItem17.Name = StringResources.ReadString(2704);
            this.layoutControlItem17.Size = new System.Drawing.Size(785, 22);
            this.layoutControlItem17.Text = StringResources.ReadString(67629);
            this.layoutControlItem17.TextSize = new System.Drawing.Size(150, 13);
            // 
            // layoutControlItem19
            // 
            this.layoutControlItem19.Control = this.simpleButtonSend;
            this.layoutControlItem19.CustomizationFormText = "layoutControlItem19";
            this.layoutControlItem19.Location = new System.Drawing.Point(635, 419);
            this.layoutControlItem19.MaxSize = new System.Drawing.Size(73, 26);
            this.layoutControlItem19.MinSize = new System.Drawing.Size(73, 26);
            this.layoutControlItem19.Name = StringResources.ReadString(3625);
            this.layoutControlItem19.Size = new System.Drawing.Size(73, 27);
            this.layoutControlItem19.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem19.Text = "layoutControlItem19";
            this.layoutControlItem19.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem19.TextToControlDistance = 0;
            this.layoutControlItem19.TextVisible = false;
            // 
            // layoutControlItem20
            // 
            this.layoutControlItem20.Control = this.simpleButtonStop;
            this.layoutControlItem20.CustomizationFormText = "layoutControlItem20";
            this.layoutControlItem20.Location = new System.Drawing.Point(708, 419);
            this.layoutControlItem20.MaxSize = new System.Drawing.Size(77, 26);
            this.layoutControlItem20.MinSize = new System.Drawing.Size(77, 26);
            this.layoutControlItem20.Name = StringResources.ReadString(3888);
            this.layoutControlItem20.Size = new System.Drawing.Size(77, 27);
            this.layoutControlItem20.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem20.Text = "layoutControlItem20";
            this.layoutControlItem20.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem20.TextToControlDistance = 0;
            this.layoutControlItem20.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.CustomizationFormText = "emptySpaceItem2";
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 419);
            this.emptySpaceItem2.Name = StringResources.ReadString(3232);
            this.emptySpaceItem2.Size = new System.Drawing.Size(635, 27);
            this.emptySpaceItem2.Text = "emptySpaceItem2";
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = StringResources.ReadString(2361);
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem9});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = StringResources.ReadString(2361);
            this.layoutControlGroup1.Size = new System.Drawing.Size(861, 635);
            this.layoutControlGroup1.Text = StringResources.ReadString(2361);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.wizardControl1;
            this.layoutControlItem9.CustomizationFormText = "layoutControlItem9";
            this.layoutControlItem9.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem9.Name = StringResources.ReadString(2552);
            this.layoutControlItem9.Size = new System.Drawing.Size(841, 615);
            this.layoutControlItem9.Text = "layoutControlItem9";
            this.layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem9.TextToControlDistance = 0;
            this.layoutControlItem9.TextVisible = false;
            // 
            // xpCollectionCampaigns
            // 
            this.xpCollectionCampaigns.DisplayableProperties = StringResources.ReadString(60248);
            this.xpCollectionCampaigns.ObjectType = typeof(Marketing.BO.Templates);
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BackgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BackgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BackgroundWorker1_RunWorkerCompleted);
            // 
            // gridColumn1
            // 
            this.gridColumn1.Caption = StringResources.ReadString(4088);
            this.gridColumn1.FieldName = StringResources.ReadString(4088);
            this.gridColumn1.Name = StringResources.ReadString(7272);
            this.gridColumn1.Visible = true;
            this.gridColumn1.VisibleIndex = 0;
            // 
            // gridColumn2
            // 
            this.gridColumn2.Caption = StringResources.ReadString(4106);
            this.gridColumn2.FieldName = StringResources.ReadString(4106);
            this.gridColumn2.Name = StringResources.ReadString(7295);
            this.gridColumn2.Visible = true;
            this.gridColumn2.VisibleIndex = 1;
            // 
            // gridColumn5
            // 
            this.gridColumn5.Caption = StringResources.ReadString(17076);
            this.gridColumn5.FieldName = StringResources.ReadString(17076);
            this.gridColumn5.Name = StringResources.ReadString(21759);
            this.gridColumn5.Visible = true;
            this.gridColumn5.VisibleIndex = 2;
            // 
            // FormSendSMSWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(861, 635);
            this.Controls.Add(this.layoutControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = StringResources.ReadString(67676);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringResources.ReadString(67711);
            this.Load += new System.EventHandler(this.FormSendSMSWizard_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl1)).EndInit();
            this.wizardControl1.ResumeLayout(false);
            this.wizardPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl3)).EndInit();
            this.layoutControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.listBoxControl2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpoCampaigns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uowWizard)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            this.wizardPage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl2)).EndInit();
            this.layoutControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditCampaign.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditGroupDescriptor.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditGroups.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionGroups)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpcCustomers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).EndInit();
            this.wizardPage5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl5)).EndInit();
            this.layoutControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoLog.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionCampaigns)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Opens a session on the application's data layer for the template collection and turns on
        /// the grid's auto filter row, so the user can narrow the recipient list further by typing.
        /// </summary>
        private void FormSendSMSWizard_Load(object sender, EventArgs e)
        {
            gridView3.OptionsView.ShowAutoFilterRow = true;
            uow = new UnitOfWork(AppDatabase.Database.DataLayer);
            xpCollectionCampaigns.Session = uow;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Sends one SMS with a synchronous GET: credentials, sender, phone and text go in the
        /// query string, the URL comes from a resource, and the service's response body is returned
        /// unparsed. A network failure surfaces as a WebException to the caller.
        /// </summary>
        public string Enviar(string user, string pwd, string remitente, string telefono, string mensaje, bool descuento)
        {
            WebClient web = new WebClient();

            web.Headers.Add(StringResources.ReadString(69145), StringResources.ReadString(69166));
            web.QueryString.Add(StringResources.ReadString(69308), user);
            web.QueryString.Add(StringResources.ReadString(69321), pwd);
            web.QueryString.Add(StringResources.ReadString(69334), remitente);
            web.QueryString.Add(StringResources.ReadString(69353), telefono);
            web.QueryString.Add(StringResources.ReadString(69380), mensaje);
            // Two fixed query parameters; the last one holds one of two resource values depending
            // on descuento.
            web.QueryString.Add(StringResources.ReadString(69395), StringResources.ReadString(69406));
            web.QueryString.Add(StringResources.ReadString(69409), StringResources.ReadString(69422));
            web.QueryString.Add(StringResources.ReadString(69425), descuento ? StringResources.ReadString(69422) : StringResources.ReadString(69406));

            string sURL = StringResources.ReadString(69444);

            // OpenRead issues the request and blocks until the response stream is available.
            Stream objStream = web.OpenRead(sURL);
            StreamReader objReader = new StreamReader(objStream);

            string respuesta = objReader.ReadToEnd();

            objStream.Close();
            objReader.Close();

            return respuesta;
        }
        /// <summary>
        /// Runs on every page change and acts only when the contacts page or the send page is
        /// entered, checking that a campaign has been chosen first.
        /// </summary>
        private void wizardControl1_SelectedPageChanged(object sender, DevExpress.XtraWizard.WizardPageChangedEventArgs e)
        {

            var pageIndex = Convert.ToInt32(((DevExpress.XtraWizard.WizardControl)sender).SelectedPageIndex);
            // Index 2 is the contacts page. Map filtering is offered only when the main window
            // already holds map-filtered customer Oids.
            if (pageIndex == 2)
            {
                checkEditCampaign.Enabled = LauncherProgram.MainWindow.MapFilteredCustomerOids.Count > 0;

                if (listBoxControl2.SelectedValue == null)
                {
                    DialogResult dlg = XtraMessageBox.Show(StringResources.ReadString(59149));
                    return;
                }

                // SelectedValue is the campaign Oid, because the list box's ValueMember is bound
                // to the key column.
                var oidCampaign = Convert.ToInt32(listBoxControl2.SelectedValue);
                var campaign = uowWizard.GetObjectByKey<Campaign>(oidCampaign);

                if (campaign == null)
                    return;

                var temp = new StringBuilder();
                foreach (var interest in campaign.Interests)
                {
                    if (interest.Interest == null)
                        continue;

                    // Joins the names of the campaign's interest groups with commas, leaving out
                    // entries whose Interest is null; interests A and B give "A,B".
                    temp.Append(interest.Interest.Name + (interest == campaign.Interests.Last() ? "" : ","));
                }

                textEditGroupDescriptor.Text = temp.ToString();
            }
            else if (pageIndex ==3)
            {


                // Index 3 is the send page; entering it without a selected campaign shows two
                // messages and returns, but the page change itself still happens.
                var xpo = new XPCollection<MarketingBO.Customer>(uowWizard);
                xpo.TopReturnedObjects = 1;

                if (listBoxControl2.SelectedValue == null)
                {
                    DialogResult dr = XtraMessageBox.Show(StringResources.ReadString(69519));
                    XtraMessageBox.Show(StringResources.ReadString(69679));
                    return;

                }

            }
        }
        /// <summary>
        /// Rebuilds the customer filter whenever the user picks a group, unless the Plus button is
        /// resetting the value.
        /// </summary>
        private void lookUpEditGroups_EditValueChanged(object sender, EventArgs e)
        {
            if (clearingGroup)
                return;

            LoadGroup();
        }

        /// <summary>
        /// Only the Plus button is handled; the Combo button keeps opening the dropdown as usual.
        /// </summary>
        private void LookUpEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (e.Button.Kind != ButtonPredefines.Plus)
                return;

            // Sets the flag around the reset so EditValueChanged doesn't run LoadGroup, then calls
            // LoadGroup once so the grid drops the group condition.
            clearingGroup = true;
            lookUpEditGroups.EditValue = null;
            clearingGroup = false;
            LoadGroup();
        }

        /// <summary>
        /// Shared by both check boxes: ticking or unticking either rebuilds the customer filter
        /// from scratch.
        /// </summary>
        private void LookupEdit1_EditValueChanged(object sender, EventArgs e)
        {
            LoadGroup();
        }
        /// <summary>
        /// Builds xpcCustomers.Filter from up to three optional conditions joined with And: the
        /// chosen group, the campaign's interest groups, and the map-filtered Oids. Conditions left
        /// null are skipped, so with none active the grid's filter is cleared. Does nothing if no
        /// campaign with the selected Oid exists.
        /// </summary>
        void LoadGroup()
        {
            // Convert.ToInt32 turns a null SelectedValue into 0, so with nothing selected the
            // lookup just finds no campaign and the method returns.
            var oidCampaign = Convert.ToInt32(listBoxControl2.SelectedValue);
            var campaign = uowWizard.GetObjectByKey<Campaign>(oidCampaign);
            if (campaign == null)
                return;

            CriteriaOperator filters = null;

            //if campaign has a single goal group as a objective , then apply the filters        
            BinaryOperator criteriaGroup = null;
            // The group condition applies only when the lookup's EditValue is a Group object; any
            // other value type adds no group condition.
            if (this.lookUpEditGroups.EditValue != null &&
                this.lookUpEditGroups.EditValue is Group)
            {
                criteriaGroup = new BinaryOperator("Group.Oid",
                                                                 ((Group)lookUpEditGroups.EditValue).Oid);
            }

            //interest are OR´d , if they
            //are not empty , that means all 
            //of them
            CriteriaOperator interests = null;
            // With interest groups Oid 3 and 7, this produces "Groups.Group.Oid In (3,7)", which
            // keeps customers that belong to at least one of them.
            if (this.checkEdit1.Checked)
            {
                var oidsInterest = new List<string>();
                foreach (var interest in campaign.Interests)
                {
                    if (interest.Interest == null)
                        continue;

                    oidsInterest.Add(interest.Interest.Oid.ToString());
                }

                // An empty list would give "In ()", so the interest condition is built only when
                // at least one interest group exists.
                if (oidsInterest.Count > 0)
                {
                    interests = CriteriaOperator.Parse(String.Format("Groups.Group.Oid In ({0}) ",
                                       String.Join(",", oidsInterest.ToArray())));
                }
            }

            InOperator customersFromMapFilters = null;
            // Applies only when the box is ticked and the main window's map-filtered Oid list is
            // not empty, limiting the grid to exactly those customer Oids.
            if (this.checkEditCampaign.Checked &&
                LauncherProgram.MainWindow.MapFilteredCustomerOids.Count > 0)
            {
                customersFromMapFilters = new InOperator("Oid", LauncherProgram.MainWindow.MapFilteredCustomerOids);
            }

            // Each block either starts the filter or And's onto it; group and interests together
            // give (group) And (interests).
            if (!ReferenceEquals(criteriaGroup, null))
            {
                if (ReferenceEquals(filters, null))
                    filters = criteriaGroup;

                else
                    filters = CriteriaOperator.And(filters, criteriaGroup);
            }

            if (!ReferenceEquals(interests, null))
            {
                if (ReferenceEquals(filters, null))
                    filters = interests;

                else
                    filters = CriteriaOperator.And(filters, interests);
            }

            if (!ReferenceEquals(customersFromMapFilters, null))
            {
                if (ReferenceEquals(filters, null))
                    filters = customersFromMapFilters;

                else
                    filters = CriteriaOperator.And(filters, customersFromMapFilters);
            }

            // Assigning the filter reloads the collection, and the grid bound to it shows only
            // matching customers, which are the rows the send button will pick up.
            xpcCustomers.Filter = filters;
        }
        /// <summary>
        /// Start SMS send process
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButtonStart_Click(object sender, EventArgs e)
        {

            // Resets the bar. Maximum starts from usersactionsCount, normally 0 here; the worker
            // later sets the real count and reports -1 so the progress handler can resize the bar.
            progressBarControl1.EditValue = 0;
            progressBarControl1.Properties.Step = 1;
            progressBarControl1.Properties.PercentView = true;
            progressBarControl1.Properties.Maximum = usersactionsCount;
            progressBarControl1.Properties.Minimum = 0;
            layoutControlItem17.Text = StringResources.ReadString(58377);

            //create an array of the users selected
            this.gridView3.BeginUpdate();
            // Selecting everything lets GetSelectedRows return every row currently shown,
            // including the effect of the auto filter row, and not only the rows the user clicked.
            this.gridView3.OptionsSelection.MultiSelect = true;
            this.gridView3.SelectAll();
            SendInfo information = new SendInfo();

            foreach (var selectionRow in this.gridView3.GetSelectedRows())
            {

                var row = this.gridView3.GetRow(selectionRow) as Customer;
                // The literal "52" is placed in front of each customer's Cell value, and the Oid
                // is added at the same index.
                information.ListaCelulares.Add("52" + row.Cell);
                information.UsersIds.Add(row.Oid);
            }
            this.gridView3.ClearSelection();
            this.gridView3.EndUpdate();

            // Locks campaign and group selection and wizard navigation while the worker runs; the
            // completion handler undoes every change made here.
            this.lookUpEditGroups.Enabled = false;
            this.listBoxControl2.Enabled = false;
            this.simpleButtonSend.Enabled = false;
            this.simpleButtonStop.Enabled = true;

            this.wizardPage5.AllowBack = false;
            this.wizardPage5.AllowCancel = false;
            this.wizardPage5.AllowNext = false;

            // Passes the collected recipients to the worker as its argument; disabling the send
            // button keeps a second run from starting while this one is busy.
            this.backgroundWorker1.RunWorkerAsync(information);

        }
        /// <summary>
        /// Appends the resource success line to the log; the worker calls it through Invoke so it
        /// runs on the UI thread.
        /// </summary>
        void AddloginvokerSuccess()
        {
            this.memoLog.EditValue = this.memoLog.EditValue + StringResources.ReadString(69798) + System.Environment.NewLine;
        }
        /// <summary>
        /// Worker thread: loads the general configuration, then for each recipient fills the
        /// campaign text and sends it with a GET to the configured SMS URL. UI updates go through
        /// Invoke, progress steps through ReportProgress, and the Stop button takes effect when the
        /// next send is about to start.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {


            //get local variables from thread arguments
            var sendInfo = e.Argument as SendInfo;

            //init new unit of work
            uow = new UnitOfWork(AppDatabase.Database.DataLayer);
            // Uses the fresh session to read the single configuration record that holds the SMS
            // account, sender, URL and the flags.
            var globalConfiguration = uow.FindObject<Marketing.BO.GeneralInformation>(CriteriaOperator.Parse(StringResources.ReadString(4033)));
            // Without configuration the worker returns silently; RunWorkerCompleted still fires
            // and unlocks the form.
            if (globalConfiguration == null)
            {
                return;
            }


            // Resolved from the list box selection on the UI's session; the same campaign object
            // is used for every recipient.
            var campaign = uowWizard.GetObjectByKey<MarketingBO.Campaign>(listBoxControl2.SelectedValue);

            var user = globalConfiguration.CuentaSMS;
            var pass = globalConfiguration.PassSMS;

            // Read outside the try, but the cleanup below is inside it, so a null sender ends the
            // run through the outer catch.
            remitente = globalConfiguration.RemitenteSMS;

            // Any exception other than the inner WebException lands here and ends the whole run,
            // not just the current customer. Since this is the worker thread, the message is shown
            // via BeginInvoke.
            try
            {
                //quitar caracteres especialess
                remitente = remitente.Replace(" ", "");
                // "Mi Tienda-1" becomes "MiTienda1".
                remitente = remitente.Replace("-", "");

                // Sets the real recipient count before the -1 report below, so the UI can resize
                // the progress bar to it.
                usersactionsCount = sendInfo.UsersIds.Count;


                this.backgroundWorker1.ReportProgress(-1);
                for (int i = 0; i < sendInfo.UsersIds.Count; i++)
                {
                    //check if we have a valid user id
                    var customer = this.uowWizard.GetObjectByKey<MarketingBO.Customer>(sendInfo.UsersIds[i]);
                    // Customers that no longer exist in the session are skipped without logging or
                    // stepping the progress bar.
                    if (customer == null)
                        continue;



                    // With an empty campaign text nothing is sent; the log gets the campaign-name
                    // message once for every recipient, and the bar isn't stepped.
                    if (string.IsNullOrEmpty(campaign.MessageSMS))
                    {
                        Invoke(new MethodInvoker(() =>
                        {
                            this.memoLog.EditValue = this.memoLog.EditValue +
                            string.Format(StringResources.ReadString(89307), campaign.Name) + System.Environment.NewLine;
                        }));
                    }
                    else
                    {


                        string smsText = campaign.MessageSMS;

                        //pausar si usuario detiene la descarga con el boton cancelar
                        //se envia cancelar desde el cliente
                        if (this.backgroundWorker1.CancellationPending)
                        {
                            break;
                        }

                        // Each placeholder below is a resource token replaced only when it appears
                        // in the text. The first group comes from the general configuration, then
                        // recipient fields, then campaign fields; numbers and dates go through
                        // ToString, with dates using a resource format.
                        var recipient = this.uowWizard.GetObjectByKey<MarketingBO.Customer>(sendInfo.UsersIds[i]);
                        //REMPLANZOS
                        if (smsText != string.Empty)
                        {
                            if (smsText.Contains(StringResources.ReadString(67822)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(67822), globalConfiguration.Name);
                            }
                            if (smsText.Contains(StringResources.ReadString(67851)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(67851), globalConfiguration.Address);
                            }
                            if (smsText.Contains(StringResources.ReadString(67886)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(67886), globalConfiguration.City);
                            }
                            if (smsText.Contains(StringResources.ReadString(67915)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(67915), globalConfiguration.State);
                            }
                            if (smsText.Contains(StringResources.ReadString(67946)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(67946), globalConfiguration.PhoneContact.ToString());
                            }
                            if (smsText.Contains(StringResources.ReadString(67991)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(67991), globalConfiguration.NameContact);
                            }
                            if (smsText.Contains(StringResources.ReadString(68034)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68034), globalConfiguration.Slogan);
                            }
                            if (smsText.Contains(StringResources.ReadString(68067)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68067), globalConfiguration.Email);
                            }

                            // The tokens from here to the campaign section are filled from this
                            // recipient's fields.
                            if (smsText.Contains(StringResources.ReadString(68098)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68098), recipient.UserId);
                            }


                            if (smsText.Contains(StringResources.ReadString(68125)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68125), recipient.GroupName);
                            }


                            if (smsText.Contains(StringResources.ReadString(68168)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68168), recipient.GroupDescription);
                            }
                            if (smsText.Contains(StringResources.ReadString(68225)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68225), recipient.Name);
                            }

                            if (smsText.Contains(StringResources.ReadString(68256)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68256), recipient.LastName);
                            }


                            if (smsText.Contains(StringResources.ReadString(68295)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68295), recipient.FullName);
                            }


                            if (smsText.Contains(StringResources.ReadString(68334)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68334), recipient.PostalCode.ToString());
                            }

                            if (smsText.Contains(StringResources.ReadString(68377)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68377), recipient.Email);
                            }

                            if (smsText.Contains(StringResources.ReadString(68410)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68410), recipient.Address);
                            }

                            if (smsText.Contains(StringResources.ReadString(68447)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68447), recipient.City);
                            }

                            if (smsText.Contains(StringResources.ReadString(68478)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68478), recipient.State);
                            }

                            if (smsText.Contains(StringResources.ReadString(68511)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68511), recipient.Age.ToString());
                            }

                            if (smsText.Contains(StringResources.ReadString(68540)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68540), recipient.Phone1);
                            }

                            if (smsText.Contains(StringResources.ReadString(68575)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68575), recipient.Phone2);
                            }

                            if (smsText.Contains(StringResources.ReadString(68610)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68610), recipient.Fax);
                            }


                            if (smsText.Contains(StringResources.ReadString(68639)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68639), recipient.Cell);
                            }

                            if (smsText.Contains(StringResources.ReadString(68680)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68680), recipient.Profession);
                            }

                            if (smsText.Contains(StringResources.ReadString(68713)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68713), recipient.Gender);
                            }

                            if (smsText.Contains(StringResources.ReadString(68748)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68748), recipient.RegistrationDate.ToString(StringResources.ReadString(50821)));
                            }

                            // Campaign tokens: name, description, start and end dates, limit,
                            // video URL and remote web page.
                            if (smsText.Contains(StringResources.ReadString(68803)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68803), campaign.Name);
                            }

                            if (smsText.Contains(StringResources.ReadString(68834)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68834), campaign.Description);
                            }

                            if (smsText.Contains(StringResources.ReadString(68879)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68879), campaign.DateStart.ToString(StringResources.ReadString(50821)));
                            }

                            if (smsText.Contains(StringResources.ReadString(68920)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68920), campaign.DateEnd.ToString(StringResources.ReadString(50821)));
                            }


                            if (smsText.Contains(StringResources.ReadString(68957)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68957), campaign.CampaignLimit.ToString());
                            }

                            if (smsText.Contains(StringResources.ReadString(68990)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(68990), campaign.URLVideo);
                            }

                            if (smsText.Contains(StringResources.ReadString(69031)))
                            {
                                smsText = smsText.Replace(StringResources.ReadString(69031), campaign.Html5CanvasRemoteWebPage);
                            }

                            //tags para campaña
                            if (smsText.Contains(StringResources.ReadString(69082)))
                            {
                                // This token expands to a resource format filled with the
                                // campaign's web page, the recipient's name and last name; without
                                // a web page the token is removed.
                                if (!string.IsNullOrEmpty(campaign.Html5CanvasRemoteWebPage))
                                {
                                    smsText = smsText.Replace(StringResources.ReadString(69082), string.Format(StringResources.ReadString(58466), campaign.Html5CanvasRemoteWebPage, recipient.Name, recipient.LastName));
                                }
                                else
                                {
                                    smsText = smsText.Replace(StringResources.ReadString(69082), "");
                                }
                            }


                        }

                        if (string.IsNullOrEmpty(sendInfo.ListaCelulares[i]))
                            continue;

                        try
                        {
                            Invoke(new MethodInvoker(delegate()
                            {
                                this.memoLog.EditValue = this.memoLog.EditValue +
                                    string.Format(StringResources.ReadString(89384), customer.Phone2) + System.Environment.NewLine;
                            }));

                            //Enviar
                            WebClient web = new WebClient();

                            // Same request as Enviar, but the URL and the report and discount
                            // flags come from the configuration record.
                            web.Headers.Add(StringResources.ReadString(69145), StringResources.ReadString(69166));
                            web.QueryString.Add(StringResources.ReadString(69308), user);
                            web.QueryString.Add(StringResources.ReadString(69321), pass);
                            web.QueryString.Add(StringResources.ReadString(69334), remitente);
                            web.QueryString.Add(StringResources.ReadString(69353), sendInfo.ListaCelulares[i]);
                            web.QueryString.Add(StringResources.ReadString(69380), smsText);
                            web.QueryString.Add(StringResources.ReadString(69395), StringResources.ReadString(69406));
                            // The report and discount parameters each carry one of two resource
                            // values depending on the configuration flags ReporteSMS and
                            // DescuentoSMS.
                            web.QueryString.Add(StringResources.ReadString(69409), globalConfiguration.ReporteSMS ? StringResources.ReadString(69422) : StringResources.ReadString(69406));
                            web.QueryString.Add(StringResources.ReadString(69425), globalConfiguration.DescuentoSMS ? StringResources.ReadString(69422) : StringResources.ReadString(69406));

                            string sURL = globalConfiguration.UrlSMS;

                            // Blocking call on the worker thread; its response body is read and
                            // discarded.
                            Stream objStream = web.OpenRead(sURL);
                            StreamReader objReader = new StreamReader(objStream);

                            string respuesta = objReader.ReadToEnd();

                            objStream.Close();
                            objReader.Close();

                            // Invoke blocks until the UI thread has appended the success line, so
                            // log lines stay in send order.
                            Invoke(new MethodInvoker(AddloginvokerSuccess));

                            // 0 means "one more sent": with 4 recipients and 3 successful sends
                            // the bar stops at 3 of 4, or 75%.
                            this.backgroundWorker1.ReportProgress(0);


                        }
                        catch (WebException MyException)
                        {
                            // A network failure for one recipient shows its message without
                            // waiting on the UI thread and moves on to the next recipient; the bar
                            // isn't stepped for it.
                            MethodInvoker action = () =>
                            {
                                DialogResult dr = XtraMessageBox.Show(MyException.Message);
                            };

                            BeginInvoke(action);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // We take action for all other Exceptions
                MethodInvoker action = () =>
                {
                    // Shown through BeginInvoke because this code runs on the worker thread; after
                    // it the worker ends and the completion handler unlocks the form.
                    DialogResult dr = XtraMessageBox.Show(ex.Message);
                };

                BeginInvoke(action);
            }
        }
        /// <summary>
        /// Only requests cancellation; the worker sees CancellationPending before its next send and
        /// leaves the loop.
        /// </summary>
        private void simpleButtonStop_Click(object sender, EventArgs e)
        {
            this.backgroundWorker1.CancelAsync();
        }

        /// <summary>
        /// Runs on the UI thread after the worker ends for any reason: normal finish, Stop, missing
        /// configuration or an exception. It marks the log, resets the counter and bar, and
        /// reverses every lock set by the send button.
        /// </summary>
        private void BackgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            layoutControlItem17.Text = "Avance (finalizado)";

            memoLog.EditValue = memoLog.EditValue + "------------------------" + System.Environment.NewLine;

            usersactionsCount = 0;
            progressBarControl1.Reset();

            this.lookUpEditGroups.Enabled = true;
            this.listBoxControl2.Enabled = true;
            this.simpleButtonSend.Enabled = true;
            this.simpleButtonStop.Enabled = false;

            this.wizardPage5.AllowBack = true;
            this.wizardPage5.AllowCancel = true;
            this.wizardPage5.AllowNext = true;
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call from the worker.
        /// </summary>
        private void BackgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

            switch (e.ProgressPercentage)
            {
                //-1 means new , so we just update only if its needed
                // 0 means progress
                case -1:
                        // Resizes the bar only when the worker's count differs from the current
                        // Maximum, for example from 0 to 4 on a new run.
                        if (progressBarControl1.Properties.Maximum != usersactionsCount)
                        {
                            progressBarControl1.Properties.Maximum = usersactionsCount;
                        }
                    break;
                case 0:
                    // Step is 1, so each successful send moves the bar by one unit.
                    progressBarControl1.PerformStep();
                    progressBarControl1.Update();
                    break;
            }
        }

        #region Map Button
        /// <summary>
        ///  Show a dialog form to select users 
        ///  from the geographical map 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButtonMap_Click(object sender, EventArgs e)
        {

            //set cursor
            Cursor.Current = Cursors.WaitCursor;
            //show form
            using (var map = new MapMainForm())
            {

                // Shows the map form; the customer Oids filtered there are read later from the
                // main window by LoadGroup.
                map.EnterDialog();
                // Enables the map-filter box after the map closes whether or not any Oids were
                // filtered; entering the contacts page enables it only when some exist.
                this.checkEditCampaign.Enabled = true;

            }

        }
        #endregion

        #endregion

    }
}
