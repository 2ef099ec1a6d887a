using System;
using System.Windows.Forms;
using Shared;

namespace Marketing.Forms
{
    public partial class FormCampaigns : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Each BeginInit here has a matching EndInit below; keep them paired.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            this.mainLayout = new DevExpress.XtraLayout.LayoutControl();
            this.browseEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.linkEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.secondaryLayout = new DevExpress.XtraLayout.LayoutControl();
            this.commentEdit = new DevExpress.XtraEditors.MemoEdit();
            this.columnCheckList = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.tagButton = new DevExpress.XtraEditors.SimpleButton();
            this.tagGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.commentItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.columnCheckItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.bottomSpaceItem = new DevExpress.XtraLayout.EmptySpaceItem();
            this.tagButtonItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.interestCheckList = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.statusComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.urlEdit = new DevExpress.XtraEditors.TextEdit();
            this.emailEdit = new DevExpress.XtraEditors.TextEdit();
            this.logoEdit = new DevExpress.XtraEditors.PictureEdit();
            this.ownerNameEdit = new DevExpress.XtraEditors.TextEdit();
            this.ownerEdit = new DevExpress.XtraEditors.ButtonEdit();
            this.sizeEdit = new DevExpress.XtraEditors.TextEdit();
            this.widthEdit = new DevExpress.XtraEditors.TextEdit();
            this.imageNavigator = new DevExpress.XtraEditors.DataNavigator();
            this.imageBindings = new System.Windows.Forms.BindingSource(this.components);
            this.notesEdit = new DevExpress.XtraEditors.MemoEdit();
            this.pictureEdit = new DevExpress.XtraEditors.PictureEdit();
            this.fileNameEdit = new DevExpress.XtraEditors.TextEdit();
            this.typeRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.codeEdit = new DevExpress.XtraEditors.TextEdit();
            this.titleEdit = new DevExpress.XtraEditors.TextEdit();
            this.addButton = new DevExpress.XtraEditors.SimpleButton();
            this.productLookUp = new DevExpress.XtraEditors.GridLookUpEdit();
            this.interestBindings = new System.Windows.Forms.BindingSource(this.components);
            this.interestList = new DevExpress.Xpo.XPCollection();
            this.session = new DevExpress.Xpo.UnitOfWork();
            this.lookUpView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.startDateEdit = new DevExpress.XtraEditors.DateEdit();
            this.descriptionEdit = new DevExpress.XtraEditors.MemoEdit();
            this.nameEdit = new DevExpress.XtraEditors.TextEdit();
            this.statusRadioGroup = new DevExpress.XtraEditors.RadioGroup();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.endDateEdit = new DevExpress.XtraEditors.DateEdit();
            this.limitComboBox = new DevExpress.XtraEditors.ComboBoxEdit();
            this.navigator = new DevExpress.XtraEditors.DataNavigator();
            this.campaignBindings = new System.Windows.Forms.BindingSource(this.components);
            this.rootGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.okButtonItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.cancelButtonItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.spacerItem = new DevExpress.XtraLayout.EmptySpaceItem();
            this.navigatorItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.tabGroup = new DevExpress.XtraLayout.TabbedControlGroup();
            this.listGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.tagGroupItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.detailsGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.nameItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.descriptionItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.titleItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.trailingSpaceItem = new DevExpress.XtraLayout.EmptySpaceItem();
            this.logoItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.startDateItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.endDateItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ownerGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.tabGroupItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.limitItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ownerNameItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.typeItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.ownerItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.codeItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.productLookUpItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.spacerItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.interestCheckItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.urlItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.emailItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.linkItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.browseItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.imageGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.fileNameItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.pictureItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.notesItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.imageGroupItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.splitterItem = new DevExpress.XtraLayout.SplitterItem();
            this.widthItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.spacerItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.sizeItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.addButtonItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.statusItem = new DevExpress.XtraLayout.LayoutControlItem();
            this.imageDialog = new System.Windows.Forms.OpenFileDialog();
            this.errorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.ownerErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.footerItem = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.mainLayout)).BeginInit();
            this.mainLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.browseEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linkEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryLayout)).BeginInit();
            this.secondaryLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commentEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnCheckList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tagGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commentItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnCheckItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomSpaceItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tagButtonItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.interestCheckList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.urlEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerNameEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.widthEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageBindings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.notesEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileNameEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.typeRadioGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.codeEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.productLookUp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.interestBindings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.interestList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.session)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startDateEdit.Properties.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nameEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusRadioGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.endDateEdit.Properties.VistaTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.endDateEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.limitComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.campaignBindings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rootGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.okButtonItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButtonItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigatorItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tagGroupItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailsGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nameItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trailingSpaceItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.startDateItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.endDateItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabGroupItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.limitItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerNameItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.typeItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.codeItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.productLookUpItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.interestCheckItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.urlItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linkItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileNameItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.notesItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageGroupItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.widthItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.addButtonItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.footerItem)).BeginInit();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.Controls.Add(this.browseEdit);
            this.mainLayout.Controls.Add(this.linkEdit);
            this.mainLayout.Controls.Add(this.secondaryLayout);
            this.mainLayout.Controls.Add(this.interestCheckList);
            this.mainLayout.Controls.Add(this.statusComboBox);
            this.mainLayout.Controls.Add(this.urlEdit);
            this.mainLayout.Controls.Add(this.emailEdit);
            this.mainLayout.Controls.Add(this.logoEdit);
            this.mainLayout.Controls.Add(this.ownerNameEdit);
            this.mainLayout.Controls.Add(this.ownerEdit);
            this.mainLayout.Controls.Add(this.sizeEdit);
            this.mainLayout.Controls.Add(this.widthEdit);
            this.mainLayout.Controls.Add(this.imageNavigator);
            this.mainLayout.Controls.Add(this.notesEdit);
            this.mainLayout.Controls.Add(this.pictureEdit);
            this.mainLayout.Controls.Add(this.fileNameEdit);
            this.mainLayout.Controls.Add(this.typeRadioGroup);
            this.mainLayout.Controls.Add(this.codeEdit);
            this.mainLayout.Controls.Add(this.titleEdit);
            this.mainLayout.Controls.Add(this.addButton);
            this.mainLayout.Controls.Add(this.productLookUp);
            this.mainLayout.Controls.Add(this.cancelButton);
            this.mainLayout.Controls.Add(this.startDateEdit);
            this.mainLayout.Controls.Add(this.descriptionEdit);
            this.mainLayout.Controls.Add(this.nameEdit);
            this.mainLayout.Controls.Add(this.statusRadioGroup);
            this.mainLayout.Controls.Add(this.okButton);
            this.mainLayout.Controls.Add(this.endDateEdit);
            this.mainLayout.Controls.Add(this.limitComboBox);
            this.mainLayout.Controls.Add(this.navigator);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = StringResources.ReadString(1);
            this.mainLayout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(605, 246, 250, 350);
            this.mainLayout.Root = this.rootGroup;
            this.mainLayout.Size = new System.Drawing.Size(728, 444);
            this.mainLayout.TabIndex = 0;
            this.mainLayout.Text = StringResources.ReadString(1);
            // 
            // browseEdit
            // 
            this.browseEdit.Location = new System.Drawing.Point(186, 270);
            this.browseEdit.Name = StringResources.ReadString(54259);
            this.browseEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.browseEdit.Size = new System.Drawing.Size(518, 20);
            this.browseEdit.StyleController = this.mainLayout;
            this.browseEdit.TabIndex = 57;
            this.browseEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.HandleDialogButtonClick);
            // 
            // linkEdit
            // 
            this.linkEdit.Location = new System.Drawing.Point(186, 246);
            this.linkEdit.Name = StringResources.ReadString(54302);
            this.linkEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, StringResources.ReadString(54341), ((short)(0)), null, true),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject2, StringResources.ReadString(54394), ((short)(1)), null, true)});
            this.linkEdit.Size = new System.Drawing.Size(518, 20);
            this.linkEdit.StyleController = this.mainLayout;
            this.linkEdit.TabIndex = 56;
            this.linkEdit.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.HandleUrlButtonClick);
            // 
            // secondaryLayout
            // 
            this.secondaryLayout.Controls.Add(this.commentEdit);
            this.secondaryLayout.Controls.Add(this.columnCheckList);
            this.secondaryLayout.Controls.Add(this.tagButton);
            this.secondaryLayout.Location = new System.Drawing.Point(24, 68);
            this.secondaryLayout.Name = StringResources.ReadString(66);
            this.secondaryLayout.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(239, 210, 250, 350);
            this.secondaryLayout.Root = this.tagGroup;
            this.secondaryLayout.Size = new System.Drawing.Size(680, 326);
            this.secondaryLayout.TabIndex = 55;
            this.secondaryLayout.Text = StringResources.ReadString(66);
            // 
            // commentEdit
            // 
            this.commentEdit.Location = new System.Drawing.Point(12, 168);
            this.commentEdit.Name = StringResources.ReadString(54465);
            this.commentEdit.Size = new System.Drawing.Size(656, 146);
            this.commentEdit.StyleController = this.secondaryLayout;
            this.commentEdit.TabIndex = 5;
            // 
            // columnCheckList
            // 
            this.columnCheckList.Location = new System.Drawing.Point(12, 12);
            this.columnCheckList.Name = StringResources.ReadString(54492);
            this.columnCheckList.Size = new System.Drawing.Size(656, 110);
            this.columnCheckList.StyleController = this.secondaryLayout;
            this.columnCheckList.TabIndex = 6;
            // 
            // tagButton
            // 
            this.tagButton.Location = new System.Drawing.Point(590, 126);
            this.tagButton.Name = StringResources.ReadString(2171);
            this.tagButton.Size = new System.Drawing.Size(78, 22);
            this.tagButton.StyleController = this.secondaryLayout;
            this.tagButton.TabIndex = 7;
            this.tagButton.Text = StringResources.ReadString(54523);
            this.tagButton.Click += new System.EventHandler(this.AppendCheckedInterestNames);
            // 
            // tagGroup
            // 
            this.tagGroup.CustomizationFormText = StringResources.ReadString(803);
            this.tagGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.tagGroup.GroupBordersVisible = false;
            this.tagGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.commentItem,
            this.columnCheckItem,
            this.bottomSpaceItem,
            this.tagButtonItem});
            this.tagGroup.Location = new System.Drawing.Point(0, 0);
            this.tagGroup.Name = StringResources.ReadString(803);
            this.tagGroup.Size = new System.Drawing.Size(680, 326);
            this.tagGroup.Text = StringResources.ReadString(803);
            this.tagGroup.TextVisible = false;
            // 
            // commentItem
            // 
            this.commentItem.Control = this.commentEdit;
            this.commentItem.CustomizationFormText = StringResources.ReadString(54530);
            this.commentItem.Location = new System.Drawing.Point(0, 140);
            this.commentItem.Name = StringResources.ReadString(812);
            this.commentItem.Size = new System.Drawing.Size(660, 166);
            this.commentItem.Text = StringResources.ReadString(54530);
            this.commentItem.TextLocation = DevExpress.Utils.Locations.Top;
            this.commentItem.TextSize = new System.Drawing.Size(120, 13);
            // 
            // columnCheckItem
            // 
            this.columnCheckItem.Control = this.columnCheckList;
            this.columnCheckItem.CustomizationFormText = StringResources.ReadString(890);
            this.columnCheckItem.Location = new System.Drawing.Point(0, 0);
            this.columnCheckItem.Name = StringResources.ReadString(890);
            this.columnCheckItem.Size = new System.Drawing.Size(660, 114);
            this.columnCheckItem.Text = StringResources.ReadString(890);
            this.columnCheckItem.TextSize = new System.Drawing.Size(0, 0);
            this.columnCheckItem.TextToControlDistance = 0;
            this.columnCheckItem.TextVisible = false;
            // 
            // bottomSpaceItem
            // 
            this.bottomSpaceItem.AllowHotTrack = false;
            this.bottomSpaceItem.CustomizationFormText = StringResources.ReadString(3263);
            this.bottomSpaceItem.Location = new System.Drawing.Point(0, 114);
            this.bottomSpaceItem.Name = StringResources.ReadString(3263);
            this.bottomSpaceItem.Size = new System.Drawing.Size(578, 26);
            this.bottomSpaceItem.Text = StringResources.ReadString(3263);
            this.bottomSpaceItem.TextSize = new System.Drawing.Size(0, 0);
            // 
            // tagButtonItem
            // 
            this.tagButtonItem.Control = this.tagButton;
            this.tagButtonItem.CustomizationFormText = StringResources.ReadString(1163);
            this.tagButtonItem.Location = new System.Drawing.Point(578, 114);
            this.tagButtonItem.Name = StringResources.ReadString(1163);
            this.tagButtonItem.Size = new System.Drawing.Size(82, 26);
            this.tagButtonItem.Text = StringResources.ReadString(1163);
            this.tagButtonItem.TextSize = new System.Drawing.Size(0, 0);
            this.tagButtonItem.TextToControlDistance = 0;
            this.tagButtonItem.TextVisible = false;
            // 
            // interestCheckList
            // 
            this.interestCheckList.Location = new System.Drawing.Point(24, 310);
            this.interestCheckList.Name = StringResources.ReadString(5260);
            this.interestCheckList.Size = new System.Drawing.Size(680, 84);
            this.interestCheckList.StyleController = this.mainLayout;
            this.interestCheckList.TabIndex = 54;
            this.interestCheckList.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.OnInterestItemChecked);
            // 
            // statusComboBox
            // 
            this.statusComboBox.Location = new System.Drawing.Point(559, 12);
            this.statusComboBox.Name = StringResources.ReadString(54575);
            this.statusComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.statusComboBox.Properties.Items.AddRange(new object[] {
            StringResources.ReadString(54598),
            StringResources.ReadString(54625)});
            this.statusComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.statusComboBox.Size = new System.Drawing.Size(157, 20);
            this.statusComboBox.StyleController = this.mainLayout;
            this.statusComboBox.TabIndex = 53;
            this.statusComboBox.SelectedIndexChanged += new System.EventHandler(this.OnFilterModeChanged);
            // 
            // urlEdit
            // 
            this.urlEdit.Location = new System.Drawing.Point(186, 222);
            this.urlEdit.Name = StringResources.ReadString(54688);
            this.urlEdit.Size = new System.Drawing.Size(518, 20);
            this.urlEdit.StyleController = this.mainLayout;
            this.urlEdit.TabIndex = 52;
            // 
            // emailEdit
            // 
            this.emailEdit.Location = new System.Drawing.Point(186, 198);
            this.emailEdit.Name = StringResources.ReadString(54715);
            this.emailEdit.Size = new System.Drawing.Size(518, 20);
            this.emailEdit.StyleController = this.mainLayout;
            this.emailEdit.TabIndex = 51;
            // 
            // logoEdit
            // 
            this.logoEdit.Location = new System.Drawing.Point(186, 186);
            this.logoEdit.Name = StringResources.ReadString(54744);
            this.logoEdit.Properties.NullText = StringResources.ReadString(5757);
            this.logoEdit.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            this.logoEdit.Size = new System.Drawing.Size(518, 208);
            this.logoEdit.StyleController = this.mainLayout;
            this.logoEdit.TabIndex = 50;
            // 
            // ownerNameEdit
            // 
            this.ownerNameEdit.Location = new System.Drawing.Point(186, 121);
            this.ownerNameEdit.Name = StringResources.ReadString(54777);
            this.ownerNameEdit.Size = new System.Drawing.Size(229, 20);
            this.ownerNameEdit.StyleController = this.mainLayout;
            this.ownerNameEdit.TabIndex = 49;
            // 
            // ownerEdit
            // 
            this.ownerEdit.Location = new System.Drawing.Point(186, 174);
            this.ownerEdit.Name = StringResources.ReadString(54796);
            this.ownerEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.ownerEdit.Size = new System.Drawing.Size(518, 20);
            this.ownerEdit.StyleController = this.mainLayout;
            this.ownerEdit.TabIndex = 48;
            // 
            // sizeEdit
            // 
            this.sizeEdit.Location = new System.Drawing.Point(186, 374);
            this.sizeEdit.Name = StringResources.ReadString(54815);
            this.sizeEdit.Size = new System.Drawing.Size(518, 20);
            this.sizeEdit.StyleController = this.mainLayout;
            this.sizeEdit.TabIndex = 46;
            this.sizeEdit.ToolTip = StringResources.ReadString(54834);
            // 
            // widthEdit
            // 
            this.widthEdit.Location = new System.Drawing.Point(186, 350);
            this.widthEdit.Name = StringResources.ReadString(54919);
            this.widthEdit.Size = new System.Drawing.Size(518, 20);
            this.widthEdit.StyleController = this.mainLayout;
            this.widthEdit.TabIndex = 45;
            this.widthEdit.ToolTip = StringResources.ReadString(54940);
            // 
            // imageNavigator
            // 
            this.imageNavigator.DataSource = this.imageBindings;
            this.imageNavigator.Location = new System.Drawing.Point(24, 68);
            this.imageNavigator.Name = StringResources.ReadString(55013);
            this.imageNavigator.Size = new System.Drawing.Size(355, 19);
            this.imageNavigator.StyleController = this.mainLayout;
            this.imageNavigator.TabIndex = 44;
            this.imageNavigator.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.End;
            this.imageNavigator.TextStringFormat = StringResources.ReadString(55042);
            this.imageNavigator.ButtonClick += new DevExpress.XtraEditors.NavigatorButtonClickEventHandler(this.OnNavigatorButtonValidate);
            // 
            // imageBindings
            // 
            this.imageBindings.CurrentChanged += new System.EventHandler(this.OnPositionChanged);
            // 
            // notesEdit
            // 
            this.notesEdit.Location = new System.Drawing.Point(186, 283);
            this.notesEdit.Name = StringResources.ReadString(8322);
            this.notesEdit.Size = new System.Drawing.Size(518, 63);
            this.notesEdit.StyleController = this.mainLayout;
            this.notesEdit.TabIndex = 43;
            // 
            // pictureEdit
            // 
            this.pictureEdit.Location = new System.Drawing.Point(186, 115);
            this.pictureEdit.Name = StringResources.ReadString(11828);
            this.pictureEdit.Properties.NullText = StringResources.ReadString(5757);
            this.pictureEdit.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            this.pictureEdit.Size = new System.Drawing.Size(518, 158);
            this.pictureEdit.StyleController = this.mainLayout;
            this.pictureEdit.TabIndex = 42;
            // 
            // fileNameEdit
            // 
            this.fileNameEdit.Location = new System.Drawing.Point(186, 91);
            this.fileNameEdit.Name = StringResources.ReadString(15359);
            this.fileNameEdit.Size = new System.Drawing.Size(518, 20);
            this.fileNameEdit.StyleController = this.mainLayout;
            this.fileNameEdit.TabIndex = 41;
            // 
            // typeRadioGroup
            // 
            this.typeRadioGroup.EditValue = false;
            this.typeRadioGroup.Location = new System.Drawing.Point(581, 121);
            this.typeRadioGroup.Name = StringResources.ReadString(55075);
            this.typeRadioGroup.Properties.Columns = 2;
            this.typeRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(true, StringResources.ReadString(55098)),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(false, StringResources.ReadString(55105))});
            this.typeRadioGroup.Size = new System.Drawing.Size(123, 25);
            this.typeRadioGroup.StyleController = this.mainLayout;
            this.typeRadioGroup.TabIndex = 27;
            this.typeRadioGroup.ToolTip = StringResources.ReadString(55110);
            // 
            // codeEdit
            // 
            this.codeEdit.Location = new System.Drawing.Point(186, 150);
            this.codeEdit.Name = StringResources.ReadString(55270);
            this.codeEdit.Properties.AutoHeight = false;
            this.codeEdit.Properties.Mask.EditMask = null;
            this.codeEdit.Properties.Mask.IgnoreMaskBlank = false;
            this.codeEdit.Properties.Mask.SaveLiteral = false;
            this.codeEdit.Properties.Mask.ShowPlaceHolders = false;
            this.codeEdit.Properties.NullValuePrompt = null;
            this.codeEdit.Size = new System.Drawing.Size(518, 20);
            this.codeEdit.StyleController = this.mainLayout;
            this.codeEdit.TabIndex = 26;
            this.codeEdit.ToolTip = StringResources.ReadString(55293);
            // 
            // titleEdit
            // 
            this.titleEdit.Enabled = false;
            this.titleEdit.Location = new System.Drawing.Point(186, 68);
            this.titleEdit.Name = StringResources.ReadString(5414);
            this.titleEdit.Properties.AutoHeight = false;
            this.titleEdit.Properties.Mask.EditMask = null;
            this.titleEdit.Properties.Mask.IgnoreMaskBlank = false;
            this.titleEdit.Properties.Mask.SaveLiteral = false;
            this.titleEdit.Properties.Mask.ShowPlaceHolders = false;
            this.titleEdit.Properties.NullValuePrompt = null;
            this.titleEdit.Size = new System.Drawing.Size(33, 20);
            this.titleEdit.StyleController = this.mainLayout;
            this.titleEdit.TabIndex = 25;
            this.titleEdit.ToolTip = StringResources.ReadString(55314);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(419, 410);
            this.addButton.Name = StringResources.ReadString(55339);
            this.addButton.Size = new System.Drawing.Size(146, 22);
            this.addButton.StyleController = this.mainLayout;
            this.addButton.TabIndex = 24;
            this.addButton.Text = StringResources.ReadString(55366);
            this.addButton.ToolTip = StringResources.ReadString(55411);
            this.addButton.Visible = false;
            this.addButton.Click += new System.EventHandler(this.SaveCampaignWithUploads);
            // 
            // productLookUp
            // 
            this.productLookUp.Location = new System.Drawing.Point(186, 97);
            this.productLookUp.Name = StringResources.ReadString(55530);
            this.productLookUp.Properties.AutoHeight = false;
            this.productLookUp.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.productLookUp.Properties.DataSource = this.interestBindings;
            this.productLookUp.Properties.DisplayMember = StringResources.ReadString(4106);
            this.productLookUp.Properties.NullText = StringResources.ReadString(55565);
            this.productLookUp.Properties.NullValuePrompt = null;
            this.productLookUp.Properties.PopupFormSize = new System.Drawing.Size(580, 160);
            this.productLookUp.Properties.ValueMember = StringResources.ReadString(6614);
            this.productLookUp.Properties.View = this.lookUpView;
            this.productLookUp.Size = new System.Drawing.Size(230, 20);
            this.productLookUp.StyleController = this.mainLayout;
            this.productLookUp.TabIndex = 2;
            this.productLookUp.ToolTip = StringResources.ReadString(55610);
            // 
            // interestBindings
            // 
            this.interestBindings.DataSource = this.interestList;
            // 
            // interestList
            // 
            this.interestList.ObjectType = typeof(MarketingBO.GroupCampaign);
            this.interestList.Session = this.session;
            // 
            // lookUpView
            // 
            this.lookUpView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.lookUpView.Name = StringResources.ReadString(6650);
            this.lookUpView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.lookUpView.OptionsView.ShowGroupPanel = false;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(569, 410);
            this.cancelButton.Name = StringResources.ReadString(5932);
            this.cancelButton.Size = new System.Drawing.Size(70, 22);
            this.cancelButton.StyleController = this.mainLayout;
            this.cancelButton.TabIndex = 12;
            this.cancelButton.Text = StringResources.ReadString(5949);
            this.cancelButton.ToolTip = StringResources.ReadString(5954);
            this.cancelButton.Click += new System.EventHandler(this.AcceptCampaignEdit);
            // 
            // startDateEdit
            // 
            this.startDateEdit.EditValue = new System.DateTime(2011, 1, 28, 12, 20, 45, 0);
            this.startDateEdit.Location = new System.Drawing.Point(527, 162);
            this.startDateEdit.Name = StringResources.ReadString(45726);
            this.startDateEdit.Properties.AutoHeight = false;
            this.startDateEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.startDateEdit.Properties.Mask.EditMask = null;
            this.startDateEdit.Properties.Mask.IgnoreMaskBlank = false;
            this.startDateEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
            this.startDateEdit.Properties.Mask.SaveLiteral = false;
            this.startDateEdit.Properties.Mask.ShowPlaceHolders = false;
            this.startDateEdit.Properties.NullValuePrompt = null;
            this.startDateEdit.Properties.VistaTimeProperties.AutoHeight = false;
            this.startDateEdit.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.startDateEdit.Properties.VistaTimeProperties.Mask.EditMask = null;
            this.startDateEdit.Properties.VistaTimeProperties.Mask.IgnoreMaskBlank = false;
            this.startDateEdit.Properties.VistaTimeProperties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
            this.startDateEdit.Properties.VistaTimeProperties.Mask.SaveLiteral = false;
            this.startDateEdit.Properties.VistaTimeProperties.Mask.ShowPlaceHolders = false;
            this.startDateEdit.Properties.VistaTimeProperties.NullValuePrompt = null;
            this.startDateEdit.Size = new System.Drawing.Size(177, 20);
            this.startDateEdit.StyleController = this.mainLayout;
            this.startDateEdit.TabIndex = 6;
            this.startDateEdit.ToolTip = StringResources.ReadString(55645);
            // 
            // descriptionEdit
            // 
            this.descriptionEdit.Location = new System.Drawing.Point(186, 116);
            this.descriptionEdit.Name = StringResources.ReadString(55684);
            this.descriptionEdit.Properties.NullValuePrompt = null;
            this.descriptionEdit.Size = new System.Drawing.Size(518, 42);
            this.descriptionEdit.StyleController = this.mainLayout;
            this.descriptionEdit.TabIndex = 4;
            this.descriptionEdit.ToolTip = StringResources.ReadString(55705);
            // 
            // nameEdit
            // 
            this.nameEdit.Location = new System.Drawing.Point(186, 92);
            this.nameEdit.Name = StringResources.ReadString(2300);
            this.nameEdit.Properties.AutoHeight = false;
            this.nameEdit.Properties.Mask.EditMask = StringResources.ReadString(6429);
            this.nameEdit.Properties.Mask.IgnoreMaskBlank = false;
            this.nameEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.nameEdit.Properties.Mask.SaveLiteral = false;
            this.nameEdit.Properties.Mask.ShowPlaceHolders = false;
            this.nameEdit.Properties.MaxLength = 100;
            this.nameEdit.Properties.NullValuePrompt = null;
            this.nameEdit.Size = new System.Drawing.Size(518, 20);
            this.nameEdit.StyleController = this.mainLayout;
            this.nameEdit.TabIndex = 3;
            this.nameEdit.ToolTip = StringResources.ReadString(55748);
            // 
            // statusRadioGroup
            // 
            this.statusRadioGroup.EditValue = true;
            this.statusRadioGroup.Location = new System.Drawing.Point(186, 68);
            this.statusRadioGroup.Name = StringResources.ReadString(52954);
            this.statusRadioGroup.Properties.Columns = 2;
            this.statusRadioGroup.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(true, StringResources.ReadString(55098)),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(false, StringResources.ReadString(55105))});
            this.statusRadioGroup.Size = new System.Drawing.Size(74, 25);
            this.statusRadioGroup.StyleController = this.mainLayout;
            this.statusRadioGroup.TabIndex = 7;
            this.statusRadioGroup.ToolTip = StringResources.ReadString(55779);
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.okButton.Location = new System.Drawing.Point(643, 410);
            this.okButton.Name = StringResources.ReadString(2273);
            this.okButton.Size = new System.Drawing.Size(73, 22);
            this.okButton.StyleController = this.mainLayout;
            this.okButton.TabIndex = 13;
            this.okButton.Text = StringResources.ReadString(5888);
            this.okButton.ToolTip = StringResources.ReadString(5901);
            // 
            // endDateEdit
            // 
            this.endDateEdit.EditValue = new System.DateTime(2011, 1, 28, 12, 20, 33, 0);
            this.endDateEdit.Location = new System.Drawing.Point(186, 162);
            this.endDateEdit.Name = StringResources.ReadString(55848);
            this.endDateEdit.Properties.AutoHeight = false;
            this.endDateEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.endDateEdit.Properties.Mask.EditMask = null;
            this.endDateEdit.Properties.Mask.IgnoreMaskBlank = false;
            this.endDateEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
            this.endDateEdit.Properties.Mask.SaveLiteral = false;
            this.endDateEdit.Properties.Mask.ShowPlaceHolders = false;
            this.endDateEdit.Properties.NullValuePrompt = null;
            this.endDateEdit.Properties.VistaTimeProperties.AutoHeight = false;
            this.endDateEdit.Properties.VistaTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.endDateEdit.Properties.VistaTimeProperties.Mask.EditMask = null;
            this.endDateEdit.Properties.VistaTimeProperties.Mask.IgnoreMaskBlank = false;
            this.endDateEdit.Properties.VistaTimeProperties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
            this.endDateEdit.Properties.VistaTimeProperties.Mask.SaveLiteral = false;
            this.endDateEdit.Properties.VistaTimeProperties.Mask.ShowPlaceHolders = false;
            this.endDateEdit.Properties.VistaTimeProperties.NullValuePrompt = null;
            this.endDateEdit.Size = new System.Drawing.Size(175, 20);
            this.endDateEdit.StyleController = this.mainLayout;
            this.endDateEdit.TabIndex = 5;
            this.endDateEdit.ToolTip = StringResources.ReadString(55863);
            // 
            // limitComboBox
            // 
            this.limitComboBox.Location = new System.Drawing.Point(582, 97);
            this.limitComboBox.Name = StringResources.ReadString(55906);
            this.limitComboBox.Properties.AutoHeight = false;
            this.limitComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.limitComboBox.Properties.NullValuePrompt = null;
            this.limitComboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.limitComboBox.Size = new System.Drawing.Size(122, 20);
            this.limitComboBox.StyleController = this.mainLayout;
            this.limitComboBox.TabIndex = 8;
            this.limitComboBox.ToolTip = StringResources.ReadString(55927);
            // 
            // navigator
            // 
            this.navigator.DataSource = this.campaignBindings;
            this.navigator.Location = new System.Drawing.Point(12, 12);
            this.navigator.Name = StringResources.ReadString(5656);
            this.navigator.ShowToolTips = true;
            this.navigator.Size = new System.Drawing.Size(381, 19);
            this.navigator.StyleController = this.mainLayout;
            this.navigator.TabIndex = 1;
            this.navigator.Text = StringResources.ReadString(5656);
            this.navigator.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.End;
            this.navigator.TextStringFormat = StringResources.ReadString(55958);
            this.navigator.ButtonClick += new DevExpress.XtraEditors.NavigatorButtonClickEventHandler(this.ValidateNavigatorClick);
            // 
            // campaignBindings
            // 
            this.campaignBindings.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnAddingNewClearInterests);
            this.campaignBindings.CurrentChanged += new System.EventHandler(this.OnCampaignChanged);
            this.campaignBindings.PositionChanged += new System.EventHandler(this.OnRefreshRequested);
            // 
            // rootGroup
            // 
            this.rootGroup.CustomizationFormText = StringResources.ReadString(2361);
            this.rootGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.rootGroup.GroupBordersVisible = false;
            this.rootGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.okButtonItem,
            this.cancelButtonItem,
            this.spacerItem,
            this.navigatorItem,
            this.tabGroup,
            this.addButtonItem,
            this.statusItem});
            this.rootGroup.Location = new System.Drawing.Point(0, 0);
            this.rootGroup.Name = StringResources.ReadString(803);
            this.rootGroup.Size = new System.Drawing.Size(728, 444);
            this.rootGroup.Text = StringResources.ReadString(803);
            this.rootGroup.TextVisible = false;
            // 
            // okButtonItem
            // 
            this.okButtonItem.Control = this.cancelButton;
            this.okButtonItem.CustomizationFormText = StringResources.ReadString(2591);
            this.okButtonItem.Location = new System.Drawing.Point(557, 398);
            this.okButtonItem.MaxSize = new System.Drawing.Size(74, 26);
            this.okButtonItem.MinSize = new System.Drawing.Size(74, 26);
            this.okButtonItem.Name = StringResources.ReadString(2591);
            this.okButtonItem.Size = new System.Drawing.Size(74, 26);
            this.okButtonItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.okButtonItem.Text = StringResources.ReadString(2591);
            this.okButtonItem.TextSize = new System.Drawing.Size(0, 0);
            this.okButtonItem.TextToControlDistance = 0;
            this.okButtonItem.TextVisible = false;
            // 
            // cancelButtonItem
            // 
            this.cancelButtonItem.Control = this.okButton;
            this.cancelButtonItem.CustomizationFormText = StringResources.ReadString(3481);
            this.cancelButtonItem.Location = new System.Drawing.Point(631, 398);
            this.cancelButtonItem.MaxSize = new System.Drawing.Size(77, 26);
            this.cancelButtonItem.MinSize = new System.Drawing.Size(77, 26);
            this.cancelButtonItem.Name = StringResources.ReadString(3481);
            this.cancelButtonItem.Size = new System.Drawing.Size(77, 26);
            this.cancelButtonItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.cancelButtonItem.Text = StringResources.ReadString(3481);
            this.cancelButtonItem.TextSize = new System.Drawing.Size(0, 0);
            this.cancelButtonItem.TextToControlDistance = 0;
            this.cancelButtonItem.TextVisible = false;
            // 
            // spacerItem
            // 
            this.spacerItem.AllowHotTrack = false;
            this.spacerItem.CustomizationFormText = StringResources.ReadString(3956);
            this.spacerItem.Location = new System.Drawing.Point(0, 398);
            this.spacerItem.Name = StringResources.ReadString(3956);
            this.spacerItem.Size = new System.Drawing.Size(407, 26);
            this.spacerItem.Text = StringResources.ReadString(3956);
            this.spacerItem.TextSize = new System.Drawing.Size(0, 0);
            // 
            // navigatorItem
            // 
            this.navigatorItem.Control = this.navigator;
            this.navigatorItem.CustomizationFormText = StringResources.ReadString(3625);
            this.navigatorItem.Location = new System.Drawing.Point(0, 0);
            this.navigatorItem.Name = StringResources.ReadString(3625);
            this.navigatorItem.Size = new System.Drawing.Size(385, 24);
            this.navigatorItem.Text = StringResources.ReadString(3625);
            this.navigatorItem.TextSize = new System.Drawing.Size(0, 0);
            this.navigatorItem.TextToControlDistance = 0;
            this.navigatorItem.TextVisible = false;
            // 
            // tabGroup
            // 
            this.tabGroup.CustomizationFormText = StringResources.ReadString(6574);
            this.tabGroup.Location = new System.Drawing.Point(0, 24);
            this.tabGroup.Name = StringResources.ReadString(2400);
            this.tabGroup.SelectedTabPage = this.listGroup;
            this.tabGroup.SelectedTabPageIndex = 3;
            this.tabGroup.Size = new System.Drawing.Size(708, 374);
            this.tabGroup.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.detailsGroup,
            this.ownerGroup,
            this.imageGroup,
            this.listGroup});
            this.tabGroup.Text = StringResources.ReadString(6574);
            // 
            // listGroup
            // 
            this.listGroup.CustomizationFormText = StringResources.ReadString(55997);
            this.listGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.tagGroupItem});
            this.listGroup.Location = new System.Drawing.Point(0, 0);
            this.listGroup.Name = StringResources.ReadString(2920);
            this.listGroup.Size = new System.Drawing.Size(684, 330);
            this.listGroup.Text = StringResources.ReadString(55997);
            // 
            // tagGroupItem
            // 
            this.tagGroupItem.Control = this.secondaryLayout;
            this.tagGroupItem.CustomizationFormText = StringResources.ReadString(1085);
            this.tagGroupItem.Location = new System.Drawing.Point(0, 0);
            this.tagGroupItem.Name = StringResources.ReadString(1085);
            this.tagGroupItem.Size = new System.Drawing.Size(684, 330);
            this.tagGroupItem.Text = StringResources.ReadString(1085);
            this.tagGroupItem.TextSize = new System.Drawing.Size(0, 0);
            this.tagGroupItem.TextToControlDistance = 0;
            this.tagGroupItem.TextVisible = false;
            // 
            // detailsGroup
            // 
            this.detailsGroup.CustomizationFormText = StringResources.ReadString(56004);
            this.detailsGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.nameItem,
            this.descriptionItem,
            this.titleItem,
            this.trailingSpaceItem,
            this.logoItem,
            this.startDateItem,
            this.endDateItem});
            this.detailsGroup.Location = new System.Drawing.Point(0, 0);
            this.detailsGroup.Name = StringResources.ReadString(2439);
            this.detailsGroup.Size = new System.Drawing.Size(684, 330);
            this.detailsGroup.Text = StringResources.ReadString(56025);
            // 
            // nameItem
            // 
            this.nameItem.Control = this.nameEdit;
            this.nameItem.CustomizationFormText = StringResources.ReadString(2515);
            this.nameItem.Location = new System.Drawing.Point(0, 24);
            this.nameItem.MaxSize = new System.Drawing.Size(0, 24);
            this.nameItem.MinSize = new System.Drawing.Size(147, 24);
            this.nameItem.Name = StringResources.ReadString(2515);
            this.nameItem.Size = new System.Drawing.Size(684, 24);
            this.nameItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.nameItem.Text = StringResources.ReadString(6877);
            this.nameItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // descriptionItem
            // 
            this.descriptionItem.Control = this.descriptionEdit;
            this.descriptionItem.CustomizationFormText = StringResources.ReadString(2630);
            this.descriptionItem.Location = new System.Drawing.Point(0, 48);
            this.descriptionItem.Name = StringResources.ReadString(2630);
            this.descriptionItem.Size = new System.Drawing.Size(684, 46);
            this.descriptionItem.Text = StringResources.ReadString(17099);
            this.descriptionItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // titleItem
            // 
            this.titleItem.Control = this.titleEdit;
            this.titleItem.CustomizationFormText = StringResources.ReadString(2959);
            this.titleItem.Location = new System.Drawing.Point(0, 0);
            this.titleItem.MaxSize = new System.Drawing.Size(0, 24);
            this.titleItem.MinSize = new System.Drawing.Size(147, 24);
            this.titleItem.Name = StringResources.ReadString(2959);
            this.titleItem.Size = new System.Drawing.Size(199, 24);
            this.titleItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.titleItem.Text = StringResources.ReadString(56044);
            this.titleItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // trailingSpaceItem
            // 
            this.trailingSpaceItem.AllowHotTrack = false;
            this.trailingSpaceItem.CustomizationFormText = StringResources.ReadString(3333);
            this.trailingSpaceItem.Location = new System.Drawing.Point(199, 0);
            this.trailingSpaceItem.Name = StringResources.ReadString(3333);
            this.trailingSpaceItem.Size = new System.Drawing.Size(485, 24);
            this.trailingSpaceItem.Text = StringResources.ReadString(3333);
            this.trailingSpaceItem.TextSize = new System.Drawing.Size(0, 0);
            // 
            // logoItem
            // 
            this.logoItem.Control = this.logoEdit;
            this.logoItem.CustomizationFormText = StringResources.ReadString(56055);
            this.logoItem.Location = new System.Drawing.Point(0, 118);
            this.logoItem.Name = StringResources.ReadString(3520);
            this.logoItem.Size = new System.Drawing.Size(684, 212);
            this.logoItem.Text = StringResources.ReadString(56055);
            this.logoItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // startDateItem
            // 
            this.startDateItem.Control = this.endDateEdit;
            this.startDateItem.CustomizationFormText = StringResources.ReadString(2667);
            this.startDateItem.Location = new System.Drawing.Point(0, 94);
            this.startDateItem.MaxSize = new System.Drawing.Size(0, 24);
            this.startDateItem.MinSize = new System.Drawing.Size(147, 24);
            this.startDateItem.Name = StringResources.ReadString(2667);
            this.startDateItem.Size = new System.Drawing.Size(341, 24);
            this.startDateItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.startDateItem.Text = StringResources.ReadString(56082);
            this.startDateItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // endDateItem
            // 
            this.endDateItem.Control = this.startDateEdit;
            this.endDateItem.CustomizationFormText = StringResources.ReadString(2704);
            this.endDateItem.Location = new System.Drawing.Point(341, 94);
            this.endDateItem.MaxSize = new System.Drawing.Size(0, 24);
            this.endDateItem.MinSize = new System.Drawing.Size(147, 24);
            this.endDateItem.Name = StringResources.ReadString(2704);
            this.endDateItem.Size = new System.Drawing.Size(343, 24);
            this.endDateItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.endDateItem.Text = StringResources.ReadString(56109);
            this.endDateItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // ownerGroup
            // 
            this.ownerGroup.CustomizationFormText = StringResources.ReadString(56132);
            this.ownerGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.tabGroupItem,
            this.limitItem,
            this.ownerNameItem,
            this.typeItem,
            this.ownerItem,
            this.codeItem,
            this.productLookUpItem,
            this.spacerItem1,
            this.interestCheckItem,
            this.urlItem,
            this.emailItem,
            this.linkItem,
            this.browseItem});
            this.ownerGroup.Location = new System.Drawing.Point(0, 0);
            this.ownerGroup.Name = StringResources.ReadString(3442);
            this.ownerGroup.Size = new System.Drawing.Size(684, 330);
            this.ownerGroup.Text = StringResources.ReadString(56153);
            // 
            // tabGroupItem
            // 
            this.tabGroupItem.Control = this.statusRadioGroup;
            this.tabGroupItem.CustomizationFormText = StringResources.ReadString(2741);
            this.tabGroupItem.Location = new System.Drawing.Point(0, 0);
            this.tabGroupItem.MaxSize = new System.Drawing.Size(0, 29);
            this.tabGroupItem.MinSize = new System.Drawing.Size(147, 29);
            this.tabGroupItem.Name = StringResources.ReadString(2741);
            this.tabGroupItem.Size = new System.Drawing.Size(240, 29);
            this.tabGroupItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.tabGroupItem.Text = StringResources.ReadString(56184);
            this.tabGroupItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // limitItem
            // 
            this.limitItem.Control = this.limitComboBox;
            this.limitItem.CustomizationFormText = StringResources.ReadString(2478);
            this.limitItem.Location = new System.Drawing.Point(396, 29);
            this.limitItem.Name = StringResources.ReadString(2478);
            this.limitItem.Size = new System.Drawing.Size(288, 24);
            this.limitItem.Text = StringResources.ReadString(56203);
            this.limitItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // ownerNameItem
            // 
            this.ownerNameItem.Control = this.ownerNameEdit;
            this.ownerNameItem.CustomizationFormText = StringResources.ReadString(56220);
            this.ownerNameItem.Location = new System.Drawing.Point(0, 53);
            this.ownerNameItem.Name = StringResources.ReadString(3888);
            this.ownerNameItem.Size = new System.Drawing.Size(395, 29);
            this.ownerNameItem.Text = StringResources.ReadString(56220);
            this.ownerNameItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // typeItem
            // 
            this.typeItem.Control = this.typeRadioGroup;
            this.typeItem.CustomizationFormText = StringResources.ReadString(3734);
            this.typeItem.Location = new System.Drawing.Point(395, 53);
            this.typeItem.Name = StringResources.ReadString(3734);
            this.typeItem.Size = new System.Drawing.Size(289, 29);
            this.typeItem.Text = StringResources.ReadString(56257);
            this.typeItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // ownerItem
            // 
            this.ownerItem.Control = this.ownerEdit;
            this.ownerItem.CustomizationFormText = StringResources.ReadString(56296);
            this.ownerItem.Location = new System.Drawing.Point(0, 106);
            this.ownerItem.Name = StringResources.ReadString(2552);
            this.ownerItem.Size = new System.Drawing.Size(684, 24);
            this.ownerItem.Text = StringResources.ReadString(56296);
            this.ownerItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // codeItem
            // 
            this.codeItem.Control = this.codeEdit;
            this.codeItem.CustomizationFormText = StringResources.ReadString(3695);
            this.codeItem.Location = new System.Drawing.Point(0, 82);
            this.codeItem.Name = StringResources.ReadString(3695);
            this.codeItem.Size = new System.Drawing.Size(684, 24);
            this.codeItem.Text = StringResources.ReadString(56333);
            this.codeItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // productLookUpItem
            // 
            this.productLookUpItem.Control = this.productLookUp;
            this.productLookUpItem.CustomizationFormText = StringResources.ReadString(3294);
            this.productLookUpItem.Location = new System.Drawing.Point(0, 29);
            this.productLookUpItem.MaxSize = new System.Drawing.Size(0, 24);
            this.productLookUpItem.MinSize = new System.Drawing.Size(147, 24);
            this.productLookUpItem.Name = StringResources.ReadString(3294);
            this.productLookUpItem.Size = new System.Drawing.Size(396, 24);
            this.productLookUpItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.productLookUpItem.Text = StringResources.ReadString(6845);
            this.productLookUpItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // spacerItem1
            // 
            this.spacerItem1.AllowHotTrack = false;
            this.spacerItem1.CustomizationFormText = StringResources.ReadString(3232);
            this.spacerItem1.Location = new System.Drawing.Point(240, 0);
            this.spacerItem1.Name = StringResources.ReadString(3232);
            this.spacerItem1.Size = new System.Drawing.Size(444, 29);
            this.spacerItem1.Text = StringResources.ReadString(3232);
            this.spacerItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // interestCheckItem
            // 
            this.interestCheckItem.Control = this.interestCheckList;
            this.interestCheckItem.CustomizationFormText = StringResources.ReadString(56358);
            this.interestCheckItem.Location = new System.Drawing.Point(0, 226);
            this.interestCheckItem.MinSize = new System.Drawing.Size(162, 36);
            this.interestCheckItem.Name = StringResources.ReadString(1007);
            this.interestCheckItem.Size = new System.Drawing.Size(684, 104);
            this.interestCheckItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.interestCheckItem.Text = StringResources.ReadString(56417);
            this.interestCheckItem.TextLocation = DevExpress.Utils.Locations.Top;
            this.interestCheckItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // urlItem
            // 
            this.urlItem.Control = this.emailEdit;
            this.urlItem.CustomizationFormText = StringResources.ReadString(56482);
            this.urlItem.Location = new System.Drawing.Point(0, 130);
            this.urlItem.Name = StringResources.ReadString(3076);
            this.urlItem.Size = new System.Drawing.Size(684, 24);
            this.urlItem.Text = StringResources.ReadString(56507);
            this.urlItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // emailItem
            // 
            this.emailItem.Control = this.urlEdit;
            this.emailItem.CustomizationFormText = StringResources.ReadString(56556);
            this.emailItem.Location = new System.Drawing.Point(0, 154);
            this.emailItem.Name = StringResources.ReadString(851);
            this.emailItem.Size = new System.Drawing.Size(684, 24);
            this.emailItem.Text = StringResources.ReadString(56579);
            this.emailItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // linkItem
            // 
            this.linkItem.Control = this.linkEdit;
            this.linkItem.CustomizationFormText = StringResources.ReadString(56626);
            this.linkItem.Location = new System.Drawing.Point(0, 178);
            this.linkItem.Name = StringResources.ReadString(1280);
            this.linkItem.Size = new System.Drawing.Size(684, 24);
            this.linkItem.Text = StringResources.ReadString(56626);
            this.linkItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // browseItem
            // 
            this.browseItem.Control = this.browseEdit;
            this.browseItem.CustomizationFormText = StringResources.ReadString(56671);
            this.browseItem.Location = new System.Drawing.Point(0, 202);
            this.browseItem.Name = StringResources.ReadString(1319);
            this.browseItem.Size = new System.Drawing.Size(684, 24);
            this.browseItem.Text = StringResources.ReadString(56671);
            this.browseItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // imageGroup
            // 
            this.imageGroup.CustomizationFormText = StringResources.ReadString(4746);
            this.imageGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.fileNameItem,
            this.pictureItem,
            this.notesItem,
            this.imageGroupItem,
            this.splitterItem,
            this.widthItem,
            this.spacerItem2,
            this.sizeItem});
            this.imageGroup.Location = new System.Drawing.Point(0, 0);
            this.imageGroup.Name = StringResources.ReadString(56718);
            this.imageGroup.Size = new System.Drawing.Size(684, 330);
            this.imageGroup.Text = StringResources.ReadString(4746);
            // 
            // fileNameItem
            // 
            this.fileNameItem.Control = this.fileNameEdit;
            this.fileNameItem.CustomizationFormText = StringResources.ReadString(3115);
            this.fileNameItem.Location = new System.Drawing.Point(0, 23);
            this.fileNameItem.Name = StringResources.ReadString(3115);
            this.fileNameItem.Size = new System.Drawing.Size(684, 24);
            this.fileNameItem.Text = StringResources.ReadString(6877);
            this.fileNameItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // pictureItem
            // 
            this.pictureItem.Control = this.pictureEdit;
            this.pictureItem.CustomizationFormText = StringResources.ReadString(3154);
            this.pictureItem.Location = new System.Drawing.Point(0, 47);
            this.pictureItem.Name = StringResources.ReadString(3154);
            this.pictureItem.Size = new System.Drawing.Size(684, 162);
            this.pictureItem.Text = StringResources.ReadString(56757);
            this.pictureItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // notesItem
            // 
            this.notesItem.Control = this.notesEdit;
            this.notesItem.CustomizationFormText = StringResources.ReadString(2998);
            this.notesItem.Location = new System.Drawing.Point(0, 215);
            this.notesItem.Name = StringResources.ReadString(2998);
            this.notesItem.Size = new System.Drawing.Size(684, 67);
            this.notesItem.Text = StringResources.ReadString(17099);
            this.notesItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // imageGroupItem
            // 
            this.imageGroupItem.Control = this.imageNavigator;
            this.imageGroupItem.CustomizationFormText = StringResources.ReadString(1046);
            this.imageGroupItem.Location = new System.Drawing.Point(0, 0);
            this.imageGroupItem.Name = StringResources.ReadString(1046);
            this.imageGroupItem.Size = new System.Drawing.Size(359, 23);
            this.imageGroupItem.Text = StringResources.ReadString(1046);
            this.imageGroupItem.TextSize = new System.Drawing.Size(0, 0);
            this.imageGroupItem.TextToControlDistance = 0;
            this.imageGroupItem.TextVisible = false;
            // 
            // splitterItem
            // 
            this.splitterItem.AllowHotTrack = true;
            this.splitterItem.CustomizationFormText = StringResources.ReadString(3559);
            this.splitterItem.Location = new System.Drawing.Point(0, 209);
            this.splitterItem.Name = StringResources.ReadString(3559);
            this.splitterItem.Size = new System.Drawing.Size(684, 6);
            // 
            // widthItem
            // 
            this.widthItem.Control = this.sizeEdit;
            this.widthItem.CustomizationFormText = StringResources.ReadString(3193);
            this.widthItem.Location = new System.Drawing.Point(0, 306);
            this.widthItem.Name = StringResources.ReadString(3193);
            this.widthItem.Size = new System.Drawing.Size(684, 24);
            this.widthItem.Text = StringResources.ReadString(56774);
            this.widthItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // spacerItem2
            // 
            this.spacerItem2.AllowHotTrack = false;
            this.spacerItem2.CustomizationFormText = StringResources.ReadString(6766);
            this.spacerItem2.Location = new System.Drawing.Point(359, 0);
            this.spacerItem2.Name = StringResources.ReadString(6766);
            this.spacerItem2.Size = new System.Drawing.Size(325, 23);
            this.spacerItem2.Text = StringResources.ReadString(6766);
            this.spacerItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // sizeItem
            // 
            this.sizeItem.Control = this.widthEdit;
            this.sizeItem.CustomizationFormText = StringResources.ReadString(3851);
            this.sizeItem.Location = new System.Drawing.Point(0, 282);
            this.sizeItem.Name = StringResources.ReadString(3851);
            this.sizeItem.Size = new System.Drawing.Size(684, 24);
            this.sizeItem.Text = StringResources.ReadString(56795);
            this.sizeItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // addButtonItem
            // 
            this.addButtonItem.Control = this.addButton;
            this.addButtonItem.CustomizationFormText = StringResources.ReadString(1241);
            this.addButtonItem.Location = new System.Drawing.Point(407, 398);
            this.addButtonItem.MaxSize = new System.Drawing.Size(150, 26);
            this.addButtonItem.MinSize = new System.Drawing.Size(150, 26);
            this.addButtonItem.Name = StringResources.ReadString(1241);
            this.addButtonItem.Size = new System.Drawing.Size(150, 26);
            this.addButtonItem.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.addButtonItem.Text = StringResources.ReadString(1241);
            this.addButtonItem.TextSize = new System.Drawing.Size(0, 0);
            this.addButtonItem.TextToControlDistance = 0;
            this.addButtonItem.TextVisible = false;
            this.addButtonItem.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            // 
            // statusItem
            // 
            this.statusItem.Control = this.statusComboBox;
            this.statusItem.CustomizationFormText = StringResources.ReadString(56818);
            this.statusItem.Location = new System.Drawing.Point(385, 0);
            this.statusItem.Name = StringResources.ReadString(929);
            this.statusItem.Size = new System.Drawing.Size(323, 24);
            this.statusItem.Text = StringResources.ReadString(56818);
            this.statusItem.TextSize = new System.Drawing.Size(158, 13);
            // 
            // imageDialog
            // 
            this.imageDialog.FileName = StringResources.ReadString(56837);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.DataSource = this.campaignBindings;
            // 
            // ownerErrorProvider
            // 
            this.ownerErrorProvider.ContainerControl = this;
            this.ownerErrorProvider.DataSource = this.imageBindings;
            // 
            // footerItem
            // 
            this.footerItem.Control = this.emailEdit;
            this.footerItem.CustomizationFormText = StringResources.ReadString(56482);
            this.footerItem.Location = new System.Drawing.Point(0, 130);
            this.footerItem.Name = StringResources.ReadString(3076);
            this.footerItem.Size = new System.Drawing.Size(684, 24);
            this.footerItem.Text = StringResources.ReadString(56507);
            this.footerItem.TextSize = new System.Drawing.Size(158, 13);
            this.footerItem.TextToControlDistance = 5;
            // 
            // FormCampaigns
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(728, 444);
            this.Controls.Add(this.mainLayout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = StringResources.ReadString(56868);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringResources.ReadString(10424);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosingValidate);
            this.Load += new System.EventHandler(this.PrepareGeneralInfoFolder);
            ((System.ComponentModel.ISupportInitialize)(this.mainLayout)).EndInit();
            this.mainLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.browseEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linkEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.secondaryLayout)).EndInit();
            this.secondaryLayout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.commentEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnCheckList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tagGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commentItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnCheckItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomSpaceItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tagButtonItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.interestCheckList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.urlEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerNameEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.widthEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageBindings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.notesEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileNameEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.typeRadioGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.codeEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.productLookUp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.interestBindings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.interestList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.session)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startDateEdit.Properties.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nameEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusRadioGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.endDateEdit.Properties.VistaTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.endDateEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.limitComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.campaignBindings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rootGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.okButtonItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cancelButtonItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navigatorItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tagGroupItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.detailsGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nameItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trailingSpaceItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.logoItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.startDateItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.endDateItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabGroupItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.limitItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerNameItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.typeItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.codeItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.productLookUpItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.interestCheckItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.urlItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emailItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linkItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.browseItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileNameItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.notesItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageGroupItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.widthItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spacerItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.addButtonItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ownerErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.footerItem)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
