using Shared;

namespace Marketing.Html5Canvas
{
    partial class Frm_CreateHtml5CanvasMarketing
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainLayout = new DevExpress.XtraLayout.LayoutControl();
            this.Wizard = new DevExpress.XtraWizard.WizardControl();
            this.welcomePage = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.configurationPage = new DevExpress.XtraWizard.WizardPage();
            this.secondaryLayout = new DevExpress.XtraLayout.LayoutControl();
            this.TemplateCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.campaignGrid = new DevExpress.XtraGrid.GridControl();
            this.campaignBinding = new System.Windows.Forms.BindingSource(this.components);
            this.CampaignGrid = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.nameColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.startDateColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.endDateColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.statusColumn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.secondaryLayoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.gridItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.mediaTypeItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.completionPage = new DevExpress.XtraWizard.CompletionWizardPage();
            this.UploadPage = new DevExpress.XtraWizard.WizardPage();
            this.optionsLayout = new DevExpress.XtraLayout.LayoutControl();
            this.ObfuscateAnimatorCheck = new DevExpress.XtraEditors.CheckEdit();
            this.PreviewBar = new UcBrowsersBar();
            this.StartPageCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.PreserveAspectCheck = new DevExpress.XtraEditors.CheckEdit();
            this.CopySoundsCheck = new DevExpress.XtraEditors.CheckEdit();
            this.CopyImagesCheck = new DevExpress.XtraEditors.CheckEdit();
            this.ObfuscateEngineCheck = new DevExpress.XtraEditors.CheckEdit();
            this.TemplateFolderCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.MediaFolderCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.JavascriptFolderCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.ImagesFolderCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.browseButton = new DevExpress.XtraEditors.SimpleButton();
            this.optionsLayoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.resolutionItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.frameRateItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.formatItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.qualityItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.optionsItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.spacerItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.spacerItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.watermarkItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.loopItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.autoPlayItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.muteItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.outputFolderItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.browsersBarItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.transparentItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ResultPage = new DevExpress.XtraWizard.WizardPage();
            this.descriptionLayout = new DevExpress.XtraLayout.LayoutControl();
            this.renderProgress = new DevExpress.XtraEditors.MarqueeProgressBarControl();
            this.AbortButton = new DevExpress.XtraEditors.SimpleButton();
            this.BrowsersBar = new UcBrowsersBar();
            this.PublishButton = new DevExpress.XtraEditors.SimpleButton();
            this.LogMemo = new DevExpress.XtraEditors.MemoEdit();
            this.descriptionLayoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.descriptionItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.saveItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.spacerItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.secondaryBrowsersBarItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.renderButtonItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ProgressLayoutItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.mainLayoutGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.wizardControlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.unitOfWork = new DevExpress.Xpo.UnitOfWork();
            this.UploadWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.mainLayout)).BeginInit();
            this.mainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Wizard)).BeginInit();
            this.Wizard.SuspendLayout();
            this.configurationPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryLayout)).BeginInit();
            this.secondaryLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TemplateCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.campaignGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.campaignBinding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CampaignGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryLayoutGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mediaTypeItem)).BeginInit();
            this.UploadPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.optionsLayout)).BeginInit();
            this.optionsLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ObfuscateAnimatorCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartPageCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreserveAspectCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopySoundsCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopyImagesCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ObfuscateEngineCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TemplateFolderCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MediaFolderCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.JavascriptFolderCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImagesFolderCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionsLayoutGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resolutionItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameRateItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.formatItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.qualityItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionsItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.watermarkItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.loopItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoPlayItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.muteItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputFolderItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.browsersBarItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.transparentItem)).BeginInit();
            this.ResultPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionLayout)).BeginInit();
            this.descriptionLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.renderProgress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogMemo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionLayoutGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryBrowsersBarItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.renderButtonItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressLayoutItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainLayoutGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitOfWork)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.Controls.Add(this.Wizard);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = StringResources.ReadString(1);
            this.mainLayout.Root = this.mainLayoutGroup;
            this.mainLayout.Size = new System.Drawing.Size(766, 537);
            this.mainLayout.TabIndex = 0;
            this.mainLayout.Text = StringResources.ReadString(1);
            // 
            // Wizard
            // 
            this.Wizard.Controls.Add(this.welcomePage);
            this.Wizard.Controls.Add(this.configurationPage);
            this.Wizard.Controls.Add(this.completionPage);
            this.Wizard.Controls.Add(this.UploadPage);
            this.Wizard.Controls.Add(this.ResultPage);
            this.Wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Wizard.Location = new System.Drawing.Point(12, 12);
            this.Wizard.Name = StringResources.ReadString(50010);
            this.Wizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.welcomePage,
            this.configurationPage,
            this.UploadPage,
            this.ResultPage,
            this.completionPage});
            this.Wizard.Size = new System.Drawing.Size(742, 513);
            this.Wizard.SelectedPageChanged += new DevExpress.XtraWizard.WizardPageChangedEventHandler(this.ShowUploadLog);
            // 
            // welcomePage
            // 
            this.welcomePage.IntroductionText = StringResources.ReadString(74973);
            this.welcomePage.Name = StringResources.ReadString(50039);
            this.welcomePage.Size = new System.Drawing.Size(525, 380);
            this.welcomePage.Text = StringResources.ReadString(75223);
            // 
            // configurationPage
            // 
            this.configurationPage.Controls.Add(this.secondaryLayout);
            this.configurationPage.DescriptionText = StringResources.ReadString(75278);
            this.configurationPage.Name = StringResources.ReadString(50076);
            this.configurationPage.Size = new System.Drawing.Size(710, 368);
            this.configurationPage.Text = StringResources.ReadString(75488);
            // 
            // secondaryLayout
            // 
            this.secondaryLayout.Controls.Add(this.TemplateCombo);
            this.secondaryLayout.Controls.Add(this.campaignGrid);
            this.secondaryLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.secondaryLayout.Location = new System.Drawing.Point(0, 0);
            this.secondaryLayout.Name = StringResources.ReadString(66);
            this.secondaryLayout.Root = this.secondaryLayoutGroup;
            this.secondaryLayout.Size = new System.Drawing.Size(710, 368);
            this.secondaryLayout.TabIndex = 0;
            this.secondaryLayout.Text = StringResources.ReadString(66);
            // 
            // TemplateCombo
            // 
            this.TemplateCombo.Location = new System.Drawing.Point(220, 336);
            this.TemplateCombo.Name = StringResources.ReadString(75555);
            this.TemplateCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.TemplateCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.TemplateCombo.Size = new System.Drawing.Size(478, 20);
            this.TemplateCombo.StyleController = this.secondaryLayout;
            this.TemplateCombo.TabIndex = 21;
            // 
            // campaignGrid
            // 
            this.campaignGrid.DataSource = this.campaignBinding;
            this.campaignGrid.Location = new System.Drawing.Point(12, 28);
            this.campaignGrid.MainView = this.CampaignGrid;
            this.campaignGrid.Name = StringResources.ReadString(21481);
            this.campaignGrid.Size = new System.Drawing.Size(686, 304);
            this.campaignGrid.TabIndex = 22;
            this.campaignGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.CampaignGrid});
            // 
            // CampaignGrid
            // 
            this.CampaignGrid.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.nameColumn,
            this.startDateColumn,
            this.endDateColumn,
            this.statusColumn});
            this.CampaignGrid.GridControl = this.campaignGrid;
            this.CampaignGrid.Name = StringResources.ReadString(21506);
            this.CampaignGrid.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.CampaignGrid.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.CampaignGrid.OptionsBehavior.Editable = false;
            this.CampaignGrid.OptionsBehavior.ReadOnly = true;
            this.CampaignGrid.OptionsCustomization.AllowColumnMoving = false;
            this.CampaignGrid.OptionsCustomization.AllowGroup = false;
            this.CampaignGrid.OptionsDetail.EnableMasterViewMode = false;
            this.CampaignGrid.OptionsFind.AlwaysVisible = true;
            this.CampaignGrid.OptionsSelection.MultiSelect = true;
            this.CampaignGrid.OptionsView.ShowAutoFilterRow = true;
            this.CampaignGrid.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
            this.CampaignGrid.OptionsView.ShowGroupPanel = false;
            // 
            // nameColumn
            // 
            this.nameColumn.Caption = StringResources.ReadString(4106);
            this.nameColumn.FieldName = StringResources.ReadString(4106);
            this.nameColumn.Name = StringResources.ReadString(7272);
            this.nameColumn.Visible = true;
            this.nameColumn.VisibleIndex = 0;
            // 
            // startDateColumn
            // 
            this.startDateColumn.Caption = StringResources.ReadString(17076);
            this.startDateColumn.FieldName = StringResources.ReadString(17076);
            this.startDateColumn.Name = StringResources.ReadString(7295);
            this.startDateColumn.Visible = true;
            this.startDateColumn.VisibleIndex = 1;
            // 
            // endDateColumn
            // 
            this.endDateColumn.Caption = StringResources.ReadString(75618);
            this.endDateColumn.FieldName = StringResources.ReadString(45707);
            this.endDateColumn.Name = StringResources.ReadString(21759);
            this.endDateColumn.Visible = true;
            this.endDateColumn.VisibleIndex = 2;
            // 
            // statusColumn
            // 
            this.statusColumn.Caption = StringResources.ReadString(75639);
            this.statusColumn.FieldName = StringResources.ReadString(45726);
            this.statusColumn.Name = StringResources.ReadString(21782);
            this.statusColumn.Visible = true;
            this.statusColumn.VisibleIndex = 3;
            // 
            // secondaryLayoutGroup
            // 
            this.secondaryLayoutGroup.CustomizationFormText = StringResources.ReadString(2439);
            this.secondaryLayoutGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.secondaryLayoutGroup.GroupBordersVisible = false;
            this.secondaryLayoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.gridItem,
            this.mediaTypeItem});
            this.secondaryLayoutGroup.Location = new System.Drawing.Point(0, 0);
            this.secondaryLayoutGroup.Name = StringResources.ReadString(2439);
            this.secondaryLayoutGroup.Size = new System.Drawing.Size(710, 368);
            this.secondaryLayoutGroup.Text = StringResources.ReadString(2439);
            this.secondaryLayoutGroup.TextVisible = false;
            // 
            // gridItem
            // 
            this.gridItem.Control = this.campaignGrid;
            this.gridItem.CustomizationFormText = StringResources.ReadString(75656);
            this.gridItem.Location = new System.Drawing.Point(0, 0);
            this.gridItem.Name = StringResources.ReadString(2478);
            this.gridItem.Size = new System.Drawing.Size(690, 324);
            this.gridItem.Text = StringResources.ReadString(75656);
            this.gridItem.TextLocation = DevExpress.Utils.Locations.Top;
            this.gridItem.TextSize = new System.Drawing.Size(204, 13);
            // 
            // mediaTypeItem
            // 
            this.mediaTypeItem.Control = this.TemplateCombo;
            this.mediaTypeItem.CustomizationFormText = StringResources.ReadString(75693);
            this.mediaTypeItem.Location = new System.Drawing.Point(0, 324);
            this.mediaTypeItem.Name = StringResources.ReadString(2515);
            this.mediaTypeItem.Size = new System.Drawing.Size(690, 24);
            this.mediaTypeItem.Text = StringResources.ReadString(75693);
            this.mediaTypeItem.TextSize = new System.Drawing.Size(204, 13);
            // 
            // completionPage
            // 
            this.completionPage.FinishText = StringResources.ReadString(75772);
            this.completionPage.Name = StringResources.ReadString(50099);
            this.completionPage.Size = new System.Drawing.Size(525, 380);
            this.completionPage.Text = StringResources.ReadString(75895);
            // 
            // UploadPage
            // 
            this.UploadPage.Controls.Add(this.optionsLayout);
            this.UploadPage.DescriptionText = StringResources.ReadString(75970);
            this.UploadPage.Name = StringResources.ReadString(50142);
            this.UploadPage.Size = new System.Drawing.Size(710, 368);
            this.UploadPage.Text = StringResources.ReadString(75223);
            // 
            // optionsLayout
            // 
            this.optionsLayout.Controls.Add(this.ObfuscateAnimatorCheck);
            this.optionsLayout.Controls.Add(this.PreviewBar);
            this.optionsLayout.Controls.Add(this.StartPageCombo);
            this.optionsLayout.Controls.Add(this.PreserveAspectCheck);
            this.optionsLayout.Controls.Add(this.CopySoundsCheck);
            this.optionsLayout.Controls.Add(this.CopyImagesCheck);
            this.optionsLayout.Controls.Add(this.ObfuscateEngineCheck);
            this.optionsLayout.Controls.Add(this.TemplateFolderCombo);
            this.optionsLayout.Controls.Add(this.MediaFolderCombo);
            this.optionsLayout.Controls.Add(this.JavascriptFolderCombo);
            this.optionsLayout.Controls.Add(this.ImagesFolderCombo);
            this.optionsLayout.Controls.Add(this.browseButton);
            this.optionsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.optionsLayout.Location = new System.Drawing.Point(0, 0);
            this.optionsLayout.Name = StringResources.ReadString(45837);
            this.optionsLayout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(1338, 103, 250, 350);
            this.optionsLayout.Root = this.optionsLayoutGroup;
            this.optionsLayout.Size = new System.Drawing.Size(710, 368);
            this.optionsLayout.TabIndex = 23;
            this.optionsLayout.Text = StringResources.ReadString(45837);
            // 
            // ObfuscateAnimatorCheck
            // 
            this.ObfuscateAnimatorCheck.Enabled = false;
            this.ObfuscateAnimatorCheck.Location = new System.Drawing.Point(12, 155);
            this.ObfuscateAnimatorCheck.Name = StringResources.ReadString(76200);
            this.ObfuscateAnimatorCheck.Properties.Caption = StringResources.ReadString(76253);
            this.ObfuscateAnimatorCheck.Size = new System.Drawing.Size(686, 19);
            this.ObfuscateAnimatorCheck.StyleController = this.optionsLayout;
            this.ObfuscateAnimatorCheck.TabIndex = 31;
            // 
            // PreviewBar
            // 
            this.PreviewBar.Enabled = false;
            this.PreviewBar.Location = new System.Drawing.Point(12, 289);
            this.PreviewBar.Name = StringResources.ReadString(52725);
            this.PreviewBar.Size = new System.Drawing.Size(686, 67);
            this.PreviewBar.TabIndex = 30;
            // 
            // StartPageCombo
            // 
            this.StartPageCombo.Location = new System.Drawing.Point(255, 108);
            this.StartPageCombo.Name = StringResources.ReadString(76340);
            this.StartPageCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.StartPageCombo.Size = new System.Drawing.Size(443, 20);
            this.StartPageCombo.StyleController = this.optionsLayout;
            this.StartPageCombo.TabIndex = 29;
            // 
            // PreserveAspectCheck
            // 
            this.PreserveAspectCheck.Enabled = false;
            this.PreserveAspectCheck.Location = new System.Drawing.Point(12, 224);
            this.PreserveAspectCheck.Name = StringResources.ReadString(76365);
            this.PreserveAspectCheck.Properties.Caption = StringResources.ReadString(76400);
            this.PreserveAspectCheck.Size = new System.Drawing.Size(686, 19);
            this.PreserveAspectCheck.StyleController = this.optionsLayout;
            this.PreserveAspectCheck.TabIndex = 28;
            // 
            // CopySoundsCheck
            // 
            this.CopySoundsCheck.EditValue = true;
            this.CopySoundsCheck.Location = new System.Drawing.Point(12, 201);
            this.CopySoundsCheck.Name = StringResources.ReadString(76443);
            this.CopySoundsCheck.Properties.Caption = StringResources.ReadString(76482);
            this.CopySoundsCheck.Size = new System.Drawing.Size(686, 19);
            this.CopySoundsCheck.StyleController = this.optionsLayout;
            this.CopySoundsCheck.TabIndex = 27;
            // 
            // CopyImagesCheck
            // 
            this.CopyImagesCheck.EditValue = true;
            this.CopyImagesCheck.Location = new System.Drawing.Point(12, 178);
            this.CopyImagesCheck.Name = StringResources.ReadString(76575);
            this.CopyImagesCheck.Properties.Caption = StringResources.ReadString(76614);
            this.CopyImagesCheck.Size = new System.Drawing.Size(686, 19);
            this.CopyImagesCheck.StyleController = this.optionsLayout;
            this.CopyImagesCheck.TabIndex = 26;
            // 
            // ObfuscateEngineCheck
            // 
            this.ObfuscateEngineCheck.Enabled = false;
            this.ObfuscateEngineCheck.Location = new System.Drawing.Point(12, 132);
            this.ObfuscateEngineCheck.Name = StringResources.ReadString(76707);
            this.ObfuscateEngineCheck.Properties.Caption = StringResources.ReadString(76756);
            this.ObfuscateEngineCheck.Size = new System.Drawing.Size(686, 19);
            this.ObfuscateEngineCheck.StyleController = this.optionsLayout;
            this.ObfuscateEngineCheck.TabIndex = 25;
            // 
            // TemplateFolderCombo
            // 
            this.TemplateFolderCombo.Location = new System.Drawing.Point(255, 12);
            this.TemplateFolderCombo.Name = StringResources.ReadString(76839);
            this.TemplateFolderCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.TemplateFolderCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.TemplateFolderCombo.Size = new System.Drawing.Size(443, 20);
            this.TemplateFolderCombo.StyleController = this.optionsLayout;
            this.TemplateFolderCombo.TabIndex = 24;
            this.TemplateFolderCombo.SelectedIndexChanged += new System.EventHandler(this.LoadTemplateFolders);
            // 
            // MediaFolderCombo
            // 
            this.MediaFolderCombo.EditValue = StringResources.ReadString(76886);
            this.MediaFolderCombo.Location = new System.Drawing.Point(255, 84);
            this.MediaFolderCombo.Name = StringResources.ReadString(76899);
            this.MediaFolderCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.MediaFolderCombo.Size = new System.Drawing.Size(443, 20);
            this.MediaFolderCombo.StyleController = this.optionsLayout;
            this.MediaFolderCombo.TabIndex = 23;
            // 
            // JavascriptFolderCombo
            // 
            this.JavascriptFolderCombo.EditValue = StringResources.ReadString(76950);
            this.JavascriptFolderCombo.Location = new System.Drawing.Point(255, 60);
            this.JavascriptFolderCombo.Name = StringResources.ReadString(76955);
            this.JavascriptFolderCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.JavascriptFolderCombo.Size = new System.Drawing.Size(443, 20);
            this.JavascriptFolderCombo.StyleController = this.optionsLayout;
            this.JavascriptFolderCombo.TabIndex = 22;
            // 
            // ImagesFolderCombo
            // 
            this.ImagesFolderCombo.EditValue = StringResources.ReadString(77006);
            this.ImagesFolderCombo.Location = new System.Drawing.Point(255, 36);
            this.ImagesFolderCombo.Name = StringResources.ReadString(77019);
            this.ImagesFolderCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ImagesFolderCombo.Size = new System.Drawing.Size(443, 20);
            this.ImagesFolderCombo.StyleController = this.optionsLayout;
            this.ImagesFolderCombo.TabIndex = 21;
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(280, 247);
            this.browseButton.Name = StringResources.ReadString(49946);
            this.browseButton.Size = new System.Drawing.Size(228, 22);
            this.browseButton.StyleController = this.optionsLayout;
            this.browseButton.TabIndex = 20;
            this.browseButton.Text = StringResources.ReadString(77062);
            this.browseButton.Click += new System.EventHandler(this.GenerateHtml5Canvas);
            // 
            // optionsLayoutGroup
            // 
            this.optionsLayoutGroup.CustomizationFormText = StringResources.ReadString(3442);
            this.optionsLayoutGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.optionsLayoutGroup.GroupBordersVisible = false;
            this.optionsLayoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.resolutionItem,
            this.frameRateItem,
            this.formatItem,
            this.qualityItem,
            this.optionsItem,
            this.spacerItem1,
            this.spacerItem2,
            this.watermarkItem,
            this.loopItem,
            this.autoPlayItem,
            this.muteItem,
            this.outputFolderItem,
            this.browsersBarItem,
            this.transparentItem});
            this.optionsLayoutGroup.Location = new System.Drawing.Point(0, 0);
            this.optionsLayoutGroup.Name = StringResources.ReadString(803);
            this.optionsLayoutGroup.Size = new System.Drawing.Size(710, 368);
            this.optionsLayoutGroup.Text = StringResources.ReadString(803);
            this.optionsLayoutGroup.TextVisible = false;
            // 
            // resolutionItem
            // 
            this.resolutionItem.Control = this.browseButton;
            this.resolutionItem.CustomizationFormText = StringResources.ReadString(2704);
            this.resolutionItem.Location = new System.Drawing.Point(268, 235);
            this.resolutionItem.Name = StringResources.ReadString(2704);
            this.resolutionItem.Size = new System.Drawing.Size(232, 26);
            this.resolutionItem.Text = StringResources.ReadString(2704);
            this.resolutionItem.TextSize = new System.Drawing.Size(0, 0);
            this.resolutionItem.TextToControlDistance = 0;
            this.resolutionItem.TextVisible = false;
            // 
            // frameRateItem
            // 
            this.frameRateItem.Control = this.ImagesFolderCombo;
            this.frameRateItem.CustomizationFormText = StringResources.ReadString(77119);
            this.frameRateItem.Location = new System.Drawing.Point(0, 24);
            this.frameRateItem.Name = StringResources.ReadString(2741);
            this.frameRateItem.Size = new System.Drawing.Size(690, 24);
            this.frameRateItem.Text = StringResources.ReadString(77119);
            this.frameRateItem.TextSize = new System.Drawing.Size(239, 13);
            // 
            // formatItem
            // 
            this.formatItem.Control = this.JavascriptFolderCombo;
            this.formatItem.CustomizationFormText = StringResources.ReadString(77170);
            this.formatItem.Location = new System.Drawing.Point(0, 48);
            this.formatItem.Name = StringResources.ReadString(3851);
            this.formatItem.Size = new System.Drawing.Size(690, 24);
            this.formatItem.Text = StringResources.ReadString(77170);
            this.formatItem.TextSize = new System.Drawing.Size(239, 13);
            // 
            // qualityItem
            // 
            this.qualityItem.Control = this.MediaFolderCombo;
            this.qualityItem.CustomizationFormText = StringResources.ReadString(77239);
            this.qualityItem.Location = new System.Drawing.Point(0, 72);
            this.qualityItem.Name = StringResources.ReadString(3888);
            this.qualityItem.Size = new System.Drawing.Size(690, 24);
            this.qualityItem.Text = StringResources.ReadString(77239);
            this.qualityItem.TextSize = new System.Drawing.Size(239, 13);
            // 
            // optionsItem
            // 
            this.optionsItem.Control = this.TemplateFolderCombo;
            this.optionsItem.CustomizationFormText = StringResources.ReadString(77300);
            this.optionsItem.Location = new System.Drawing.Point(0, 0);
            this.optionsItem.Name = StringResources.ReadString(2630);
            this.optionsItem.Size = new System.Drawing.Size(690, 24);
            this.optionsItem.Text = StringResources.ReadString(77300);
            this.optionsItem.TextSize = new System.Drawing.Size(239, 13);
            // 
            // spacerItem1
            // 
            this.spacerItem1.CustomizationFormText = StringResources.ReadString(3232);
            this.spacerItem1.Location = new System.Drawing.Point(0, 235);
            this.spacerItem1.Name = StringResources.ReadString(3232);
            this.spacerItem1.Size = new System.Drawing.Size(268, 26);
            this.spacerItem1.Text = StringResources.ReadString(3232);
            this.spacerItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // spacerItem2
            // 
            this.spacerItem2.CustomizationFormText = StringResources.ReadString(3956);
            this.spacerItem2.Location = new System.Drawing.Point(500, 235);
            this.spacerItem2.Name = StringResources.ReadString(3956);
            this.spacerItem2.Size = new System.Drawing.Size(190, 26);
            this.spacerItem2.Text = StringResources.ReadString(3956);
            this.spacerItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // watermarkItem
            // 
            this.watermarkItem.Control = this.ObfuscateEngineCheck;
            this.watermarkItem.CustomizationFormText = StringResources.ReadString(2552);
            this.watermarkItem.Location = new System.Drawing.Point(0, 120);
            this.watermarkItem.Name = StringResources.ReadString(2552);
            this.watermarkItem.Size = new System.Drawing.Size(690, 23);
            this.watermarkItem.Text = StringResources.ReadString(2552);
            this.watermarkItem.TextSize = new System.Drawing.Size(0, 0);
            this.watermarkItem.TextToControlDistance = 0;
            this.watermarkItem.TextVisible = false;
            // 
            // loopItem
            // 
            this.loopItem.Control = this.CopyImagesCheck;
            this.loopItem.CustomizationFormText = StringResources.ReadString(2591);
            this.loopItem.Location = new System.Drawing.Point(0, 166);
            this.loopItem.Name = StringResources.ReadString(2591);
            this.loopItem.Size = new System.Drawing.Size(690, 23);
            this.loopItem.Text = StringResources.ReadString(2591);
            this.loopItem.TextSize = new System.Drawing.Size(0, 0);
            this.loopItem.TextToControlDistance = 0;
            this.loopItem.TextVisible = false;
            // 
            // autoPlayItem
            // 
            this.autoPlayItem.Control = this.CopySoundsCheck;
            this.autoPlayItem.CustomizationFormText = StringResources.ReadString(3481);
            this.autoPlayItem.Location = new System.Drawing.Point(0, 189);
            this.autoPlayItem.Name = StringResources.ReadString(3481);
            this.autoPlayItem.Size = new System.Drawing.Size(690, 23);
            this.autoPlayItem.Text = StringResources.ReadString(3481);
            this.autoPlayItem.TextSize = new System.Drawing.Size(0, 0);
            this.autoPlayItem.TextToControlDistance = 0;
            this.autoPlayItem.TextVisible = false;
            // 
            // muteItem
            // 
            this.muteItem.Control = this.PreserveAspectCheck;
            this.muteItem.CustomizationFormText = StringResources.ReadString(3294);
            this.muteItem.Location = new System.Drawing.Point(0, 212);
            this.muteItem.Name = StringResources.ReadString(3294);
            this.muteItem.Size = new System.Drawing.Size(690, 23);
            this.muteItem.Text = StringResources.ReadString(3294);
            this.muteItem.TextSize = new System.Drawing.Size(0, 0);
            this.muteItem.TextToControlDistance = 0;
            this.muteItem.TextVisible = false;
            // 
            // outputFolderItem
            // 
            this.outputFolderItem.Control = this.StartPageCombo;
            this.outputFolderItem.CustomizationFormText = StringResources.ReadString(77363);
            this.outputFolderItem.Location = new System.Drawing.Point(0, 96);
            this.outputFolderItem.Name = StringResources.ReadString(3115);
            this.outputFolderItem.Size = new System.Drawing.Size(690, 24);
            this.outputFolderItem.Text = StringResources.ReadString(77363);
            this.outputFolderItem.TextSize = new System.Drawing.Size(239, 13);
            // 
            // browsersBarItem
            // 
            this.browsersBarItem.Control = this.PreviewBar;
            this.browsersBarItem.CustomizationFormText = StringResources.ReadString(77388);
            this.browsersBarItem.Location = new System.Drawing.Point(0, 261);
            this.browsersBarItem.Name = StringResources.ReadString(2667);
            this.browsersBarItem.Size = new System.Drawing.Size(690, 87);
            this.browsersBarItem.Text = StringResources.ReadString(77485);
            this.browsersBarItem.TextLocation = DevExpress.Utils.Locations.Top;
            this.browsersBarItem.TextSize = new System.Drawing.Size(239, 13);
            // 
            // transparentItem
            // 
            this.transparentItem.Control = this.ObfuscateAnimatorCheck;
            this.transparentItem.CustomizationFormText = StringResources.ReadString(3154);
            this.transparentItem.Location = new System.Drawing.Point(0, 143);
            this.transparentItem.Name = StringResources.ReadString(3154);
            this.transparentItem.Size = new System.Drawing.Size(690, 23);
            this.transparentItem.Text = StringResources.ReadString(3154);
            this.transparentItem.TextSize = new System.Drawing.Size(0, 0);
            this.transparentItem.TextToControlDistance = 0;
            this.transparentItem.TextVisible = false;
            // 
            // ResultPage
            // 
            this.ResultPage.Controls.Add(this.descriptionLayout);
            this.ResultPage.DescriptionText = StringResources.ReadString(77586);
            this.ResultPage.Name = StringResources.ReadString(61690);
            this.ResultPage.Size = new System.Drawing.Size(710, 368);
            this.ResultPage.Text = StringResources.ReadString(77716);
            // 
            // descriptionLayout
            // 
            this.descriptionLayout.Controls.Add(this.renderProgress);
            this.descriptionLayout.Controls.Add(this.AbortButton);
            this.descriptionLayout.Controls.Add(this.BrowsersBar);
            this.descriptionLayout.Controls.Add(this.PublishButton);
            this.descriptionLayout.Controls.Add(this.LogMemo);
            this.descriptionLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.descriptionLayout.Location = new System.Drawing.Point(0, 0);
            this.descriptionLayout.Name = StringResources.ReadString(61746);
            this.descriptionLayout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(221, 223, 250, 350);
            this.descriptionLayout.Root = this.descriptionLayoutGroup;
            this.descriptionLayout.Size = new System.Drawing.Size(710, 368);
            this.descriptionLayout.TabIndex = 0;
            this.descriptionLayout.Text = StringResources.ReadString(61746);
            // 
            // renderProgress
            // 
            this.renderProgress.EditValue = 0;
            this.renderProgress.Location = new System.Drawing.Point(305, 240);
            this.renderProgress.Name = StringResources.ReadString(77743);
            this.renderProgress.Size = new System.Drawing.Size(393, 18);
            this.renderProgress.StyleController = this.descriptionLayout;
            this.renderProgress.TabIndex = 8;
            // 
            // AbortButton
            // 
            this.AbortButton.Enabled = false;
            this.AbortButton.Location = new System.Drawing.Point(160, 240);
            this.AbortButton.Name = StringResources.ReadString(77796);
            this.AbortButton.Size = new System.Drawing.Size(93, 22);
            this.AbortButton.StyleController = this.descriptionLayout;
            this.AbortButton.TabIndex = 7;
            this.AbortButton.Text = StringResources.ReadString(77829);
            this.AbortButton.Click += new System.EventHandler(this.AbortUpload);
            // 
            // BrowsersBar
            // 
            this.BrowsersBar.Enabled = false;
            this.BrowsersBar.Location = new System.Drawing.Point(12, 282);
            this.BrowsersBar.Name = StringResources.ReadString(77852);
            this.BrowsersBar.Size = new System.Drawing.Size(686, 74);
            this.BrowsersBar.TabIndex = 6;
            // 
            // PublishButton
            // 
            this.PublishButton.Location = new System.Drawing.Point(12, 240);
            this.PublishButton.Name = StringResources.ReadString(77881);
            this.PublishButton.Size = new System.Drawing.Size(144, 22);
            this.PublishButton.StyleController = this.descriptionLayout;
            this.PublishButton.TabIndex = 5;
            this.PublishButton.Text = StringResources.ReadString(77912);
            this.PublishButton.Click += new System.EventHandler(this.StartUpload);
            // 
            // LogMemo
            // 
            this.LogMemo.Location = new System.Drawing.Point(12, 28);
            this.LogMemo.Name = StringResources.ReadString(8322);
            this.LogMemo.Properties.ReadOnly = true;
            this.LogMemo.Properties.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.LogMemo.Size = new System.Drawing.Size(686, 208);
            this.LogMemo.StyleController = this.descriptionLayout;
            this.LogMemo.TabIndex = 4;
            // 
            // descriptionLayoutGroup
            // 
            this.descriptionLayoutGroup.CustomizationFormText = StringResources.ReadString(2920);
            this.descriptionLayoutGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.descriptionLayoutGroup.GroupBordersVisible = false;
            this.descriptionLayoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.descriptionItem,
            this.saveItem,
            this.spacerItem3,
            this.secondaryBrowsersBarItem,
            this.renderButtonItem,
            this.ProgressLayoutItem});
            this.descriptionLayoutGroup.Location = new System.Drawing.Point(0, 0);
            this.descriptionLayoutGroup.Name = StringResources.ReadString(803);
            this.descriptionLayoutGroup.Size = new System.Drawing.Size(710, 368);
            this.descriptionLayoutGroup.Text = StringResources.ReadString(803);
            this.descriptionLayoutGroup.TextVisible = false;
            // 
            // descriptionItem
            // 
            this.descriptionItem.Control = this.LogMemo;
            this.descriptionItem.CustomizationFormText = StringResources.ReadString(77951);
            this.descriptionItem.Location = new System.Drawing.Point(0, 0);
            this.descriptionItem.Name = StringResources.ReadString(3520);
            this.descriptionItem.Size = new System.Drawing.Size(690, 228);
            this.descriptionItem.Text = StringResources.ReadString(77951);
            this.descriptionItem.TextLocation = DevExpress.Utils.Locations.Top;
            this.descriptionItem.TextSize = new System.Drawing.Size(252, 13);
            // 
            // saveItem
            // 
            this.saveItem.Control = this.PublishButton;
            this.saveItem.CustomizationFormText = StringResources.ReadString(3193);
            this.saveItem.Location = new System.Drawing.Point(0, 228);
            this.saveItem.MaxSize = new System.Drawing.Size(148, 26);
            this.saveItem.MinSize = new System.Drawing.Size(148, 26);
            this.saveItem.Name = StringResources.ReadString(3193);
            this.saveItem.Size = new System.Drawing.Size(148, 26);
            this.saveItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.saveItem.Text = StringResources.ReadString(3193);
            this.saveItem.TextSize = new System.Drawing.Size(0, 0);
            this.saveItem.TextToControlDistance = 0;
            this.saveItem.TextVisible = false;
            // 
            // spacerItem3
            // 
            this.spacerItem3.CustomizationFormText = StringResources.ReadString(3333);
            this.spacerItem3.Location = new System.Drawing.Point(245, 228);
            this.spacerItem3.Name = StringResources.ReadString(3333);
            this.spacerItem3.Size = new System.Drawing.Size(48, 26);
            this.spacerItem3.Text = StringResources.ReadString(3333);
            this.spacerItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // secondaryBrowsersBarItem
            // 
            this.secondaryBrowsersBarItem.Control = this.BrowsersBar;
            this.secondaryBrowsersBarItem.CustomizationFormText = StringResources.ReadString(77976);
            this.secondaryBrowsersBarItem.Location = new System.Drawing.Point(0, 254);
            this.secondaryBrowsersBarItem.Name = StringResources.ReadString(78079);
            this.secondaryBrowsersBarItem.Size = new System.Drawing.Size(690, 94);
            this.secondaryBrowsersBarItem.Text = StringResources.ReadString(77976);
            this.secondaryBrowsersBarItem.TextLocation = DevExpress.Utils.Locations.Top;
            this.secondaryBrowsersBarItem.TextSize = new System.Drawing.Size(252, 13);
            // 
            // renderButtonItem
            // 
            this.renderButtonItem.Control = this.AbortButton;
            this.renderButtonItem.CustomizationFormText = StringResources.ReadString(851);
            this.renderButtonItem.Location = new System.Drawing.Point(148, 228);
            this.renderButtonItem.MaxSize = new System.Drawing.Size(97, 26);
            this.renderButtonItem.MinSize = new System.Drawing.Size(97, 26);
            this.renderButtonItem.Name = StringResources.ReadString(851);
            this.renderButtonItem.Size = new System.Drawing.Size(97, 26);
            this.renderButtonItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.renderButtonItem.Text = StringResources.ReadString(851);
            this.renderButtonItem.TextSize = new System.Drawing.Size(0, 0);
            this.renderButtonItem.TextToControlDistance = 0;
            this.renderButtonItem.TextVisible = false;
            // 
            // ProgressLayoutItem
            // 
            this.ProgressLayoutItem.Control = this.renderProgress;
            this.ProgressLayoutItem.CustomizationFormText = StringResources.ReadString(78102);
            this.ProgressLayoutItem.Location = new System.Drawing.Point(293, 228);
            this.ProgressLayoutItem.Name = StringResources.ReadString(78102);
            this.ProgressLayoutItem.Size = new System.Drawing.Size(397, 26);
            this.ProgressLayoutItem.Text = StringResources.ReadString(78102);
            this.ProgressLayoutItem.TextSize = new System.Drawing.Size(0, 0);
            this.ProgressLayoutItem.TextToControlDistance = 0;
            this.ProgressLayoutItem.TextVisible = false;
            this.ProgressLayoutItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            // 
            // mainLayoutGroup
            // 
            this.mainLayoutGroup.CustomizationFormText = StringResources.ReadString(2361);
            this.mainLayoutGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.mainLayoutGroup.GroupBordersVisible = false;
            this.mainLayoutGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.wizardControlItem});
            this.mainLayoutGroup.Location = new System.Drawing.Point(0, 0);
            this.mainLayoutGroup.Name = StringResources.ReadString(2361);
            this.mainLayoutGroup.Size = new System.Drawing.Size(766, 537);
            this.mainLayoutGroup.Text = StringResources.ReadString(2361);
            this.mainLayoutGroup.TextVisible = false;
            // 
            // wizardControlItem
            // 
            this.wizardControlItem.Control = this.Wizard;
            this.wizardControlItem.CustomizationFormText = StringResources.ReadString(6574);
            this.wizardControlItem.Location = new System.Drawing.Point(0, 0);
            this.wizardControlItem.Name = StringResources.ReadString(3625);
            this.wizardControlItem.Size = new System.Drawing.Size(746, 517);
            this.wizardControlItem.Text = StringResources.ReadString(6574);
            this.wizardControlItem.TextSize = new System.Drawing.Size(0, 0);
            this.wizardControlItem.TextToControlDistance = 0;
            this.wizardControlItem.TextVisible = false;
            // 
            // UploadWorker
            // 
            this.UploadWorker.WorkerReportsProgress = true;
            this.UploadWorker.WorkerSupportsCancellation = true;
            this.UploadWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.UploadWorker_DoWork);
            this.UploadWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.UploadWorker_ProgressChanged);
            this.UploadWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.UploadWorker_RunWorkerCompleted);
            // 
            // Frm_CreateHtml5CanvasMarketing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(766, 537);
            this.Controls.Add(this.mainLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = StringResources.ReadString(78125);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringResources.ReadString(78186);
            ((System.ComponentModel.ISupportInitialize)(this.mainLayout)).EndInit();
            this.mainLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Wizard)).EndInit();
            this.Wizard.ResumeLayout(false);
            this.configurationPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.secondaryLayout)).EndInit();
            this.secondaryLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TemplateCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.campaignGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.campaignBinding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CampaignGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryLayoutGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mediaTypeItem)).EndInit();
            this.UploadPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.optionsLayout)).EndInit();
            this.optionsLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ObfuscateAnimatorCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartPageCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreserveAspectCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopySoundsCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CopyImagesCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ObfuscateEngineCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TemplateFolderCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MediaFolderCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.JavascriptFolderCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImagesFolderCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionsLayoutGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resolutionItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.frameRateItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.formatItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.qualityItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.optionsItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.watermarkItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.loopItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoPlayItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.muteItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outputFolderItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.browsersBarItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.transparentItem)).EndInit();
            this.ResultPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.descriptionLayout)).EndInit();
            this.descriptionLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.renderProgress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LogMemo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionLayoutGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryBrowsersBarItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.renderButtonItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ProgressLayoutItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainLayoutGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitOfWork)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
