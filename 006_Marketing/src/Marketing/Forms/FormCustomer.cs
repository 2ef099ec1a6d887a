/*
 * Edits customer records stored through XPO, with every editor bound to the current customer of a
 * binding source that walks one collection of customers. ExternalMap must run before the form is
 * shown: it fills the interest checklist, reads the photo service ID from the GeneralInformation
 * record, creates the customer collection in the form's UnitOfWork and adds the data bindings.
 * EnterDialog then shows the form modally and commits or rolls back when it closes. EnterMapDialog
 * instead shows it modelessly, lets a click on a map shape choose the current customer, and
 * commits in FormClosing. The checklist and the customer's Interests collection are kept in step
 * by CurrentChanged and ItemCheck, and the IsLoading flag keeps each from triggering the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Data.Filtering;
using Marketing.BO;
using Marketing.Map;
using MarketingBO;
using SolleVik.WinForms;
using SolleVik.WinForms.Actions;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraBars;
using System.Drawing.Imaging;
using System.IO;
using MarketingBO.MapXpo;
using DevExpress.XtraEditors.Controls;
using MediaUploader;
using Shared;

namespace Marketing.Forms {
	public class FormCustomer : DevExpress.XtraEditors.XtraForm {
		private LayoutControl layoutControl1;
		private LayoutControlGroup Root;
		private TextEdit txtName;
		private GridLookUpEdit lupGroup;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
		private TextEdit txtBalance;
		private TextEdit txtCI;
		private TextEdit txtProvince;
		private TextEdit txtCountry;
		private EmptySpaceItem emptySpaceItem1;
		private TextEdit txtCiudad;
		private TextEdit txtCodePostal;
		private TextEdit txtColony;
		private TextEdit txtStreet;
		private TextEdit txtPhone;
		private TextEdit txtCellPhone;
		private TextEdit txtFax;
		private TextEdit txtAddress;
		private SimpleButton btnOK;
		private SimpleButton btnCancel;
		private LayoutControlItem layoutControlItem24;
		private LayoutControlItem layoutControlItem25;
		/// <summary>
		/// Single unit of work shared by the group lookup, the customer collection and the interest
		/// checklist, so all edits made in the form are committed or rolled back together.
		/// </summary>
		private UnitOfWork objectSpace;
		private System.Windows.Forms.BindingSource customerBindingSource;
		private XPCollection groupBindingSource;
		private System.Windows.Forms.BindingSource userInterestXpBindingSource;
		private PictureEdit picFoto;
		private DataNavigator navCustomer;
		private LayoutControlItem layoutControlItem26;
		private SimpleButton btnFind;
		private LayoutControlItem layoutControlItem29;
		private EmptySpaceItem emptySpaceItem2;
		private SimpleButton btnNew;
		private LayoutControlItem layoutControlItem30;
		private TextEdit txtCountryPhone;
		private RadioGroup rgPreferedContact;
		private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxError;
		private ButtonEdit lueZone2;
		private DevExpress.XtraGrid.Columns.GridColumn ID;
		private DevExpress.XtraGrid.Columns.GridColumn Nombre;
		private TabbedControlGroup tabbedControlGroup1;
		private LayoutControlGroup layoutControlGroup2;
		private LayoutControlItem layoutControlItem3;
		private LayoutControlItem layoutControlItem5;
		private EmptySpaceItem emptySpaceItem3;
		private LayoutControlItem layoutControlItem7;
		private LayoutControlItem layoutControlItem8;
		private LayoutControlItem layoutControlItem9;
		private LayoutControlItem layoutControlItem10;
		private LayoutControlItem layoutControlItem11;
		private LayoutControlItem layoutControlItem12;
		private LayoutControlItem layoutControlItem13;
		private LayoutControlItem layoutControlItem14;
		private LayoutControlItem layoutControlItem15;
		private EmptySpaceItem emptySpaceItem6;
		private LayoutControlItem layoutControlItem17;
		private LayoutControlItem layoutControlItem18;
		private LayoutControlItem layoutControlItem19;
		private LayoutControlItem layoutControlItem20;
		private LayoutControlItem layoutControlItem21;
		private LayoutControlItem layoutControlItem22;
		private LayoutControlItem layoutControlItem27;
		private LayoutControlGroup layoutControlGroup3;
		private CheckedListBoxControl chkLstInterests;
		private LayoutControlItem layoutControlItem23;
		private TextEdit txtPassword;
		private TextEdit txtUsername;
		private LayoutControlItem layoutControlItem33;
		private LayoutControlItem layoutControlItem34;
		private TextEdit txtContactPass;
		private LayoutControlItem layoutControlItem35;
		private ColorMixerDialogHelper FormGrid;
		/// <summary>
		/// Temporary image folder set by ExternalMap; CreateFileImage needs it to be set first.
		/// </summary>
		private string directory;
		/// <summary>
		/// Uploader ID read from GeneralInformation; btnNew_Click only calls uploaders whose
		/// UploaderID equals it.
		/// </summary>
		private string photoServiceID;
		/// <summary>
		/// True while code sets check states itself, so chkLstInterests_ItemCheck does not rebuild
		/// the customer's Interests from those changes.
		/// </summary>
		private bool IsLoading = false;
		private DevExpress.Xpo.XPCollection<MarketingBO.Customer> Customers;
		/// <summary>
		/// Set in FormClosing before the map command is popped, so OnMapDialogClosed returns
		/// instead of calling Close on a form that is already closing.
		/// </summary>
		private bool isClosing = false;
		/// <summary>
		/// Non-null only after EnterMapDialog; FormClosing and the Escape handler use it to tell
		/// map mode from modal mode.
		/// </summary>
		private ShapeClickedAction myAction;
		private int customerSelected = 0;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Initializes a new instance of form customer.
		/// </summary>
		public FormCustomer() {
			InitializeComponent();
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCustomer));
			layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
			txtContactPass = new DevExpress.XtraEditors.TextEdit();
			txtPassword = new DevExpress.XtraEditors.TextEdit();
			txtUsername = new DevExpress.XtraEditors.TextEdit();
			this.chkLstInterests = new DevExpress.XtraEditors.CheckedListBoxControl();
			this.lueZone2 = new DevExpress.XtraEditors.ButtonEdit();
			this.rgPreferedContact = new DevExpress.XtraEditors.RadioGroup();
			this.txtCountryPhone = new DevExpress.XtraEditors.TextEdit();
			this.btnNew = new DevExpress.XtraEditors.SimpleButton();
			this.btnFind = new DevExpress.XtraEditors.SimpleButton();
			this.navCustomer = new DevExpress.XtraEditors.DataNavigator();
			this.customerBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.picFoto = new DevExpress.XtraEditors.PictureEdit();
			this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.btnOK = new DevExpress.XtraEditors.SimpleButton();
			this.txtFax = new DevExpress.XtraEditors.TextEdit();
			this.txtBalance = new DevExpress.XtraEditors.TextEdit();
			this.txtCI = new DevExpress.XtraEditors.TextEdit();
			this.txtProvince = new DevExpress.XtraEditors.TextEdit();
			this.txtCountry = new DevExpress.XtraEditors.TextEdit();
			this.txtCiudad = new DevExpress.XtraEditors.TextEdit();
			this.txtCodePostal = new DevExpress.XtraEditors.TextEdit();
			this.txtColony = new DevExpress.XtraEditors.TextEdit();
			this.txtStreet = new DevExpress.XtraEditors.TextEdit();
			this.txtPhone = new DevExpress.XtraEditors.TextEdit();
			this.txtCellPhone = new DevExpress.XtraEditors.TextEdit();
			this.txtName = new DevExpress.XtraEditors.TextEdit();
			this.lupGroup = new DevExpress.XtraEditors.GridLookUpEdit();
			this.groupBindingSource = new DevExpress.Xpo.XPCollection();
			this.objectSpace = new DevExpress.Xpo.UnitOfWork();
			this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.txtAddress = new DevExpress.XtraEditors.TextEdit();
			this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
			this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.layoutControlItem24 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem25 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem26 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem29 = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.layoutControlItem30 = new DevExpress.XtraLayout.LayoutControlItem();
			this.tabbedControlGroup1 = new DevExpress.XtraLayout.TabbedControlGroup();
			this.layoutControlGroup2 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem12 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem13 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem14 = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem6 = new DevExpress.XtraLayout.EmptySpaceItem();
			this.layoutControlItem17 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem18 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem19 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem20 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem21 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem22 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem15 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem27 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem33 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem34 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlItem35 = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutControlItem23 = new DevExpress.XtraLayout.LayoutControlItem();
			this.userInterestXpBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.dxError = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
			this.ID = new DevExpress.XtraGrid.Columns.GridColumn();
			this.Nombre = new DevExpress.XtraGrid.Columns.GridColumn();
			((System.ComponentModel.ISupportInitialize)(layoutControl1)).BeginInit();
			layoutControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(txtContactPass.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(txtPassword.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(txtUsername.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkLstInterests)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lueZone2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.rgPreferedContact.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCountryPhone.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.customerBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picFoto.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtFax.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBalance.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCI.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProvince.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCountry.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCiudad.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCodePostal.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtColony.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStreet.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPhone.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCellPhone.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lupGroup.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.objectSpace)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAddress.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem25)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem30)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tabbedControlGroup1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem33)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem34)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem35)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.userInterestXpBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dxError)).BeginInit();
			this.SuspendLayout();
			// 
			// layoutControl1
			// 
			layoutControl1.Controls.Add(this.txtContactPass);
			layoutControl1.Controls.Add(this.txtPassword);
			layoutControl1.Controls.Add(this.txtUsername);
			layoutControl1.Controls.Add(this.chkLstInterests);
			layoutControl1.Controls.Add(this.lueZone2);
			layoutControl1.Controls.Add(this.rgPreferedContact);
			layoutControl1.Controls.Add(this.txtCountryPhone);
			layoutControl1.Controls.Add(this.btnNew);
			layoutControl1.Controls.Add(this.btnFind);
			layoutControl1.Controls.Add(this.navCustomer);
			layoutControl1.Controls.Add(this.picFoto);
			layoutControl1.Controls.Add(this.btnCancel);
			layoutControl1.Controls.Add(this.btnOK);
			layoutControl1.Controls.Add(this.txtFax);
			layoutControl1.Controls.Add(this.txtBalance);
			layoutControl1.Controls.Add(this.txtCI);
			layoutControl1.Controls.Add(this.txtProvince);
			layoutControl1.Controls.Add(this.txtCountry);
			layoutControl1.Controls.Add(this.txtCiudad);
			layoutControl1.Controls.Add(this.txtCodePostal);
			layoutControl1.Controls.Add(this.txtColony);
			layoutControl1.Controls.Add(this.txtStreet);
			layoutControl1.Controls.Add(this.txtPhone);
			layoutControl1.Controls.Add(this.txtCellPhone);
			layoutControl1.Controls.Add(this.txtName);
			layoutControl1.Controls.Add(this.lupGroup);
			layoutControl1.Controls.Add(this.txtAddress);
			layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			layoutControl1.Location = new System.Drawing.Point(0, 0);
			layoutControl1.Name = "layoutControl1";
			layoutControl1.Root = this.Root;
			layoutControl1.Size = new System.Drawing.Size(816, 438);
			layoutControl1.TabIndex = 0;
			layoutControl1.Text = "layoutControl1";
			// 
			// txtContactPass
			// 
			this.txtContactPass.Location = new System.Drawing.Point(673, 291);
			this.txtContactPass.Name = "txtContactPass";
			this.txtContactPass.Size = new System.Drawing.Size(119, 20);
			this.txtContactPass.StyleController = layoutControl1;
			this.txtContactPass.TabIndex = 33;
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(482, 363);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Properties.Mask.EditMask = resources.GetString("txtPassword.Properties.Mask.EditMask");
			this.txtPassword.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.txtPassword.Properties.Mask.UseMaskAsDisplayFormat = true;
			this.txtPassword.Size = new System.Drawing.Size(310, 20);
			this.txtPassword.StyleController = layoutControl1;
			this.txtPassword.TabIndex = 32;
			// 
			// txtUsername
			// 
			this.txtUsername.Location = new System.Drawing.Point(93, 363);
			this.txtUsername.Name = "txtUsername";
			this.txtUsername.Properties.Mask.EditMask = resources.GetString("txtUsername.Properties.Mask.EditMask");
			this.txtUsername.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
			this.txtUsername.Properties.Mask.UseMaskAsDisplayFormat = true;
			this.txtUsername.Size = new System.Drawing.Size(316, 20);
			this.txtUsername.StyleController = layoutControl1;
			this.txtUsername.TabIndex = 31;
			// 
			// chkLstInterests
			// 
			this.chkLstInterests.Location = new System.Drawing.Point(24, 70);
			this.chkLstInterests.Name = "chkLstInterests";
			this.chkLstInterests.Size = new System.Drawing.Size(768, 313);
			this.chkLstInterests.StyleController = layoutControl1;
			this.chkLstInterests.TabIndex = 30;
			this.chkLstInterests.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.chkLstInterests_ItemCheck);
			// 
			// lueZone2
			// 
			this.lueZone2.Location = new System.Drawing.Point(307, 214);
			this.lueZone2.Name = "lueZone2";
			this.lueZone2.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)});
			this.lueZone2.Size = new System.Drawing.Size(485, 20);
			this.lueZone2.StyleController = layoutControl1;
			this.lueZone2.TabIndex = 12;
			this.lueZone2.ToolTip = "Email donde se enviara la nota entregada al cliente";
			this.lueZone2.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.lueZone2_ButtonPressed);
			// 
			// rgPreferedContact
			// 
			this.rgPreferedContact.EditValue = "Email";
			this.rgPreferedContact.Location = new System.Drawing.Point(515, 238);
			this.rgPreferedContact.Name = "rgPreferedContact";
			this.rgPreferedContact.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem("Email", "E-Mail"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("Pager", "Teléfono Localizador")});
			this.rgPreferedContact.Size = new System.Drawing.Size(194, 25);
			this.rgPreferedContact.StyleController = layoutControl1;
			this.rgPreferedContact.TabIndex = 29;
			this.rgPreferedContact.ToolTip = "Medio de contacto de preferencia del cliente";
			// 
			// txtCountryPhone
			// 
			this.txtCountryPhone.Enabled = false;
			this.txtCountryPhone.Location = new System.Drawing.Point(307, 70);
			this.txtCountryPhone.Name = "txtCountryPhone";
			this.txtCountryPhone.Size = new System.Drawing.Size(121, 20);
			this.txtCountryPhone.StyleController = layoutControl1;
			this.txtCountryPhone.TabIndex = 28;
			this.txtCountryPhone.ToolTip = "Código postal de la ciudad del cliente";
			// 
			// btnNew
			// 
			this.btnNew.Location = new System.Drawing.Point(583, 12);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(127, 22);
			this.btnNew.StyleController = layoutControl1;
			this.btnNew.TabIndex = 27;
			this.btnNew.Text = "Nuevo cliente móvil";
			this.btnNew.ToolTip = "Click para enviar el cliente al dispositivo móvil";
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// btnFind
			// 
			this.btnFind.Location = new System.Drawing.Point(714, 12);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(90, 22);
			this.btnFind.StyleController = layoutControl1;
			this.btnFind.TabIndex = 26;
			this.btnFind.Text = "Buscar";
			this.btnFind.ToolTip = "Click para buscar un cliente";
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			// 
			// navCustomer
			// 
			this.navCustomer.DataSource = this.customerBindingSource;
			this.navCustomer.Location = new System.Drawing.Point(12, 12);
			this.navCustomer.Name = "navCustomer";
			this.navCustomer.ShowToolTips = true;
			this.navCustomer.Size = new System.Drawing.Size(379, 19);
			this.navCustomer.StyleController = layoutControl1;
			this.navCustomer.TabIndex = 25;
			this.navCustomer.TextLocation = DevExpress.XtraEditors.NavigatorButtonsTextLocation.End;
			this.navCustomer.TextStringFormat = "Customer {0} of {1}";
			this.navCustomer.ButtonClick += new DevExpress.XtraEditors.NavigatorButtonClickEventHandler(this.CustomerNavigator_ButtonClick);
			// 
			// customerBindingSource
			// 
			this.customerBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.customerBindingSource_AddingNew);
			this.customerBindingSource.CurrentChanged += new System.EventHandler(this.customerBindingSource_CurrentChanged);
			this.customerBindingSource.PositionChanged += new System.EventHandler(this.customerBindingSource_PositionChanged);
			// 
			// picFoto
			// 
			this.picFoto.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.picFoto.Location = new System.Drawing.Point(24, 70);
			this.picFoto.Name = "picFoto";
			this.picFoto.Properties.NullText = "Arrastre aqui la foto del cliente";
			this.picFoto.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
			this.picFoto.Size = new System.Drawing.Size(210, 193);
			this.picFoto.StyleController = layoutControl1;
			this.picFoto.TabIndex = 24;
			this.picFoto.ToolTip = "Fotografía del cliente";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(726, 399);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(78, 22);
			this.btnCancel.StyleController = layoutControl1;
			this.btnCancel.TabIndex = 23;
			this.btnCancel.Text = "Cancelar";
			this.btnCancel.ToolTip = "Click para cancelar";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(647, 399);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 22);
			this.btnOK.StyleController = layoutControl1;
			this.btnOK.TabIndex = 22;
			this.btnOK.Text = "Ok";
			this.btnOK.ToolTip = "Click para guardar";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// txtFax
			// 
			this.txtFax.Location = new System.Drawing.Point(93, 339);
			this.txtFax.Name = "txtFax";
			this.txtFax.Properties.MaxLength = 15;
			this.txtFax.Size = new System.Drawing.Size(316, 20);
			this.txtFax.StyleController = layoutControl1;
			this.txtFax.TabIndex = 21;
			this.txtFax.ToolTip = "Etiqueta para seleccionar el cliente activo";
			// 
			// txtBalance
			// 
			this.txtBalance.Location = new System.Drawing.Point(307, 142);
			this.txtBalance.Name = "txtBalance";
			this.txtBalance.Properties.Mask.EditMask = "(000)000-0000";
			this.txtBalance.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtBalance.Properties.MaxLength = 100;
			this.txtBalance.Size = new System.Drawing.Size(485, 20);
			this.txtBalance.StyleController = layoutControl1;
			this.txtBalance.TabIndex = 20;
			this.txtBalance.ToolTip = "Saldo del cliente";
			// 
			// txtCI
			// 
			this.txtCI.Location = new System.Drawing.Point(482, 339);
			this.txtCI.Name = "txtCI";
			this.txtCI.Properties.MaxLength = 15;
			this.txtCI.Size = new System.Drawing.Size(310, 20);
			this.txtCI.StyleController = layoutControl1;
			this.txtCI.TabIndex = 18;
			this.txtCI.ToolTip = "Nombre completo del cliente";
			// 
			// txtProvince
			// 
			this.txtProvince.Location = new System.Drawing.Point(482, 315);
			this.txtProvince.Name = "txtProvince";
			this.txtProvince.Properties.MaxLength = 15;
			this.txtProvince.Size = new System.Drawing.Size(310, 20);
			this.txtProvince.StyleController = layoutControl1;
			this.txtProvince.TabIndex = 17;
			this.txtProvince.ToolTip = "Correo electronico donde se enviara la nota entregada al cliente";
			// 
			// txtCountry
			// 
			this.txtCountry.Location = new System.Drawing.Point(93, 315);
			this.txtCountry.Name = "txtCountry";
			this.txtCountry.Properties.MaxLength = 15;
			this.txtCountry.Size = new System.Drawing.Size(316, 20);
			this.txtCountry.StyleController = layoutControl1;
			this.txtCountry.TabIndex = 16;
			this.txtCountry.ToolTip = "Telefono del cliente";
			// 
			// txtCiudad
			// 
			this.txtCiudad.Location = new System.Drawing.Point(257, 291);
			this.txtCiudad.Name = "txtCiudad";
			this.txtCiudad.Properties.Mask.EditMask = "(000)000-0000";
			this.txtCiudad.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtCiudad.Properties.MaxLength = 60;
			this.txtCiudad.Size = new System.Drawing.Size(123, 20);
			this.txtCiudad.StyleController = layoutControl1;
			this.txtCiudad.TabIndex = 15;
			this.txtCiudad.ToolTip = "Celular del cliente";
			// 
			// txtCodePostal
			// 
			this.txtCodePostal.Location = new System.Drawing.Point(453, 291);
			this.txtCodePostal.Name = "txtCodePostal";
			this.txtCodePostal.Properties.Mask.EditMask = "(000)000-0000";
			this.txtCodePostal.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Regular;
			this.txtCodePostal.Properties.MaxLength = 60;
			this.txtCodePostal.Size = new System.Drawing.Size(147, 20);
			this.txtCodePostal.StyleController = layoutControl1;
			this.txtCodePostal.TabIndex = 14;
			this.txtCodePostal.ToolTip = "Número de telefono del cliente";
			// 
			// txtColony
			// 
			this.txtColony.Location = new System.Drawing.Point(307, 238);
			this.txtColony.Name = "txtColony";
			this.txtColony.Properties.Mask.EditMask = "n";
			this.txtColony.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtColony.Properties.MaxLength = 3;
			this.txtColony.Size = new System.Drawing.Size(135, 20);
			this.txtColony.StyleController = layoutControl1;
			this.txtColony.TabIndex = 13;
			this.txtColony.ToolTip = "Número de placa del vehículo asociado";
			// 
			// txtStreet
			// 
			this.txtStreet.Location = new System.Drawing.Point(93, 291);
			this.txtStreet.Name = "txtStreet";
			this.txtStreet.Properties.Mask.EditMask = "[0-9]{4,5}";
			this.txtStreet.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtStreet.Properties.MaxLength = 9;
			this.txtStreet.Size = new System.Drawing.Size(91, 20);
			this.txtStreet.StyleController = layoutControl1;
			this.txtStreet.TabIndex = 11;
			this.txtStreet.ToolTip = "Foto identificación del cliente podría ser licencia o credencial del instituto e" + "lectoral";
			// 
			// txtPhone
			// 
			this.txtPhone.Location = new System.Drawing.Point(93, 267);
			this.txtPhone.Name = "txtPhone";
			this.txtPhone.Properties.Mask.EditMask = resources.GetString("txtPhone.Properties.Mask.EditMask");
			this.txtPhone.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtPhone.Properties.MaxLength = 100;
			this.txtPhone.Size = new System.Drawing.Size(699, 20);
			this.txtPhone.StyleController = layoutControl1;
			this.txtPhone.TabIndex = 10;
			this.txtPhone.ToolTip = "Dirección del cliente";
			// 
			// txtCellPhone
			// 
			this.txtCellPhone.Location = new System.Drawing.Point(307, 190);
			this.txtCellPhone.Name = "txtCellPhone";
			this.txtCellPhone.Properties.Mask.EditMask = "(000)000-0000";
			this.txtCellPhone.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtCellPhone.Properties.MaxLength = 30;
			this.txtCellPhone.Size = new System.Drawing.Size(485, 20);
			this.txtCellPhone.StyleController = layoutControl1;
			this.txtCellPhone.TabIndex = 9;
			this.txtCellPhone.ToolTip = "Página web del cliente";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(307, 166);
			this.txtName.Name = "txtName";
			this.txtName.Properties.Mask.EditMask = "(000)000-0000";
			this.txtName.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtName.Properties.MaxLength = 30;
			this.txtName.Size = new System.Drawing.Size(485, 20);
			this.txtName.StyleController = layoutControl1;
			this.txtName.TabIndex = 8;
			this.txtName.ToolTip = "Cuidad en que vive el cliente";
			// 
			// lupGroup
			// 
			this.lupGroup.EditValue = "";
			this.lupGroup.Location = new System.Drawing.Point(307, 94);
			this.lupGroup.Name = "lupGroup";
			this.lupGroup.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.lupGroup.Properties.DataSource = this.groupBindingSource;
			this.lupGroup.Properties.DisplayMember = "Name";
			this.lupGroup.Properties.PopupFormSize = new System.Drawing.Size(445, 150);
			this.lupGroup.Properties.ValueMember = "ID";
			this.lupGroup.Properties.View = this.gridView1;
			this.lupGroup.Size = new System.Drawing.Size(485, 20);
			this.lupGroup.StyleController = layoutControl1;
			this.lupGroup.TabIndex = 7;
			this.lupGroup.ToolTip = "Grupo asociado al cliente (Corporativo, maestro, normal...)";
			// 
			// groupBindingSource
			// 
			this.groupBindingSource.ObjectType = typeof(MarketingBO.Group);
			this.groupBindingSource.Session = this.objectSpace;
			// 
			// gridView1
			// 
			this.gridView1.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.CellFocus;
			this.gridView1.Name = "gridView1";
			this.gridView1.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridView1.OptionsView.ShowGroupPanel = false;
			// 
			// txtAddress
			// 
			this.txtAddress.Location = new System.Drawing.Point(307, 118);
			this.txtAddress.Name = "txtAddress";
			this.txtAddress.Properties.Mask.EditMask = "(000)000-0000";
			this.txtAddress.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.txtAddress.Properties.MaxLength = 10;
			this.txtAddress.Size = new System.Drawing.Size(485, 20);
			this.txtAddress.StyleController = layoutControl1;
			this.txtAddress.TabIndex = 5;
			this.txtAddress.ToolTip = "Etiqueta con número de referencia del cliente";
			// 
			// Root
			// 
			this.Root.CustomizationFormText = "Root";
			this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			this.Root.GroupBordersVisible = false;
			this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem1,
            this.layoutControlItem24,
            this.layoutControlItem25,
            this.layoutControlItem26,
            this.layoutControlItem29,
            this.emptySpaceItem2,
            this.layoutControlItem30,
            this.tabbedControlGroup1});
			this.Root.Location = new System.Drawing.Point(0, 0);
			this.Root.Name = "Root";
			this.Root.Size = new System.Drawing.Size(816, 438);
			this.Root.Text = "Root";
			this.Root.TextVisible = false;
			// 
			// emptySpaceItem1
			// 
			this.emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
			this.emptySpaceItem1.Location = new System.Drawing.Point(0, 387);
			this.emptySpaceItem1.Name = "emptySpaceItem1";
			this.emptySpaceItem1.Size = new System.Drawing.Size(635, 31);
			this.emptySpaceItem1.Text = "emptySpaceItem1";
			this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
			// 
			// layoutControlItem24
			// 
			this.layoutControlItem24.Control = this.btnOK;
			this.layoutControlItem24.CustomizationFormText = "layoutControlItem24";
			this.layoutControlItem24.Location = new System.Drawing.Point(635, 387);
			this.layoutControlItem24.MaxSize = new System.Drawing.Size(79, 26);
			this.layoutControlItem24.MinSize = new System.Drawing.Size(79, 26);
			this.layoutControlItem24.Name = "layoutControlItem24";
			this.layoutControlItem24.Size = new System.Drawing.Size(79, 31);
			this.layoutControlItem24.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutControlItem24.Text = "layoutControlItem24";
			this.layoutControlItem24.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem24.TextToControlDistance = 0;
			this.layoutControlItem24.TextVisible = false;
			// 
			// layoutControlItem25
			// 
			this.layoutControlItem25.Control = this.btnCancel;
			this.layoutControlItem25.CustomizationFormText = "layoutControlItem25";
			this.layoutControlItem25.Location = new System.Drawing.Point(714, 387);
			this.layoutControlItem25.MaxSize = new System.Drawing.Size(82, 26);
			this.layoutControlItem25.MinSize = new System.Drawing.Size(82, 26);
			this.layoutControlItem25.Name = "layoutControlItem25";
			this.layoutControlItem25.Size = new System.Drawing.Size(82, 31);
			this.layoutControlItem25.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutControlItem25.Text = "layoutControlItem25";
			this.layoutControlItem25.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem25.TextToControlDistance = 0;
			this.layoutControlItem25.TextVisible = false;
			// 
			// layoutControlItem26
			// 
			this.layoutControlItem26.Control = this.navCustomer;
			this.layoutControlItem26.CustomizationFormText = "layoutControlItem26";
			this.layoutControlItem26.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem26.Name = "layoutControlItem26";
			this.layoutControlItem26.Size = new System.Drawing.Size(383, 26);
			this.layoutControlItem26.Text = "layoutControlItem26";
			this.layoutControlItem26.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem26.TextToControlDistance = 0;
			this.layoutControlItem26.TextVisible = false;
			// 
			// layoutControlItem29
			// 
			this.layoutControlItem29.Control = this.btnFind;
			this.layoutControlItem29.CustomizationFormText = "layoutControlItem29";
			this.layoutControlItem29.Location = new System.Drawing.Point(702, 0);
			this.layoutControlItem29.MaxSize = new System.Drawing.Size(94, 26);
			this.layoutControlItem29.MinSize = new System.Drawing.Size(94, 26);
			this.layoutControlItem29.Name = "layoutControlItem29";
			this.layoutControlItem29.Size = new System.Drawing.Size(94, 26);
			this.layoutControlItem29.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutControlItem29.Text = "layoutControlItem29";
			this.layoutControlItem29.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem29.TextToControlDistance = 0;
			this.layoutControlItem29.TextVisible = false;
			// 
			// emptySpaceItem2
			// 
			this.emptySpaceItem2.CustomizationFormText = "emptySpaceItem2";
			this.emptySpaceItem2.Location = new System.Drawing.Point(383, 0);
			this.emptySpaceItem2.Name = "emptySpaceItem2";
			this.emptySpaceItem2.Size = new System.Drawing.Size(188, 26);
			this.emptySpaceItem2.Text = "emptySpaceItem2";
			this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
			// 
			// layoutControlItem30
			// 
			this.layoutControlItem30.Control = this.btnNew;
			this.layoutControlItem30.CustomizationFormText = "layoutControlItem30";
			this.layoutControlItem30.Location = new System.Drawing.Point(571, 0);
			this.layoutControlItem30.MaxSize = new System.Drawing.Size(131, 26);
			this.layoutControlItem30.MinSize = new System.Drawing.Size(131, 26);
			this.layoutControlItem30.Name = "layoutControlItem30";
			this.layoutControlItem30.Size = new System.Drawing.Size(131, 26);
			this.layoutControlItem30.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutControlItem30.Text = "layoutControlItem30";
			this.layoutControlItem30.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem30.TextToControlDistance = 0;
			this.layoutControlItem30.TextVisible = false;
			this.layoutControlItem30.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
			// 
			// tabbedControlGroup1
			// 
			this.tabbedControlGroup1.CustomizationFormText = "tabbedControlGroup1";
			this.tabbedControlGroup1.Location = new System.Drawing.Point(0, 26);
			this.tabbedControlGroup1.Name = "tabbedControlGroup1";
			this.tabbedControlGroup1.SelectedTabPage = this.layoutControlGroup2;
			this.tabbedControlGroup1.SelectedTabPageIndex = 0;
			this.tabbedControlGroup1.Size = new System.Drawing.Size(796, 361);
			this.tabbedControlGroup1.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlGroup2,
            this.layoutControlGroup3});
			this.tabbedControlGroup1.Text = "tabbedControlGroup1";
			// 
			// layoutControlGroup2
			// 
			this.layoutControlGroup2.CustomizationFormText = "layoutControlGroup2";
			this.layoutControlGroup2.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem3,
            this.layoutControlItem5,
            this.emptySpaceItem3,
            this.layoutControlItem7,
            this.layoutControlItem8,
            this.layoutControlItem9,
            this.layoutControlItem10,
            this.layoutControlItem11,
            this.layoutControlItem12,
            this.layoutControlItem13,
            this.layoutControlItem14,
            this.emptySpaceItem6,
            this.layoutControlItem17,
            this.layoutControlItem18,
            this.layoutControlItem19,
            this.layoutControlItem20,
            this.layoutControlItem21,
            this.layoutControlItem22,
            this.layoutControlItem15,
            this.layoutControlItem27,
            this.layoutControlItem33,
            this.layoutControlItem34,
            this.layoutControlItem35});
			this.layoutControlGroup2.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup2.Name = "layoutControlGroup2";
			this.layoutControlGroup2.Size = new System.Drawing.Size(772, 317);
			this.layoutControlGroup2.Text = "layoutControlGroup2";
			// 
			// layoutControlItem3
			// 
			this.layoutControlItem3.Control = this.picFoto;
			this.layoutControlItem3.CustomizationFormText = "layoutControlItem3";
			this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem3.Name = "layoutControlItem3";
			this.layoutControlItem3.Size = new System.Drawing.Size(214, 197);
			this.layoutControlItem3.Text = "layoutControlItem3";
			this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem3.TextToControlDistance = 0;
			this.layoutControlItem3.TextVisible = false;
			// 
			// layoutControlItem5
			// 
			this.layoutControlItem5.Control = this.txtCountryPhone;
			this.layoutControlItem5.CustomizationFormText = "Email:";
			this.layoutControlItem5.Location = new System.Drawing.Point(214, 0);
			this.layoutControlItem5.Name = "layoutControlItem5";
			this.layoutControlItem5.Size = new System.Drawing.Size(194, 24);
			this.layoutControlItem5.Text = "Email:";
			this.layoutControlItem5.TextSize = new System.Drawing.Size(65, 13);
			// 
			// emptySpaceItem3
			// 
			this.emptySpaceItem3.CustomizationFormText = "emptySpaceItem3";
			this.emptySpaceItem3.Location = new System.Drawing.Point(408, 0);
			this.emptySpaceItem3.Name = "emptySpaceItem3";
			this.emptySpaceItem3.Size = new System.Drawing.Size(364, 24);
			this.emptySpaceItem3.Text = "emptySpaceItem3";
			this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
			// 
			// layoutControlItem7
			// 
			this.layoutControlItem7.Control = this.lupGroup;
			this.layoutControlItem7.CustomizationFormText = "Grupo:";
			this.layoutControlItem7.Location = new System.Drawing.Point(214, 24);
			this.layoutControlItem7.Name = "layoutControlItem7";
			this.layoutControlItem7.Size = new System.Drawing.Size(558, 24);
			this.layoutControlItem7.Text = "Grupo:";
			this.layoutControlItem7.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem8
			// 
			this.layoutControlItem8.Control = this.txtAddress;
			this.layoutControlItem8.CustomizationFormText = "Dirección:";
			this.layoutControlItem8.Location = new System.Drawing.Point(214, 48);
			this.layoutControlItem8.Name = "layoutControlItem8";
			this.layoutControlItem8.Size = new System.Drawing.Size(558, 24);
			this.layoutControlItem8.Text = "Dirección:";
			this.layoutControlItem8.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem9
			// 
			this.layoutControlItem9.Control = this.txtBalance;
			this.layoutControlItem9.CustomizationFormText = "Ciudad:";
			this.layoutControlItem9.Location = new System.Drawing.Point(214, 72);
			this.layoutControlItem9.Name = "layoutControlItem9";
			this.layoutControlItem9.Size = new System.Drawing.Size(558, 24);
			this.layoutControlItem9.Text = "Ciudad:";
			this.layoutControlItem9.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem10
			// 
			this.layoutControlItem10.Control = this.txtName;
			this.layoutControlItem10.CustomizationFormText = "Teléfono:";
			this.layoutControlItem10.Location = new System.Drawing.Point(214, 96);
			this.layoutControlItem10.Name = "layoutControlItem10";
			this.layoutControlItem10.Size = new System.Drawing.Size(558, 24);
			this.layoutControlItem10.Text = "Teléfono:";
			this.layoutControlItem10.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem11
			// 
			this.layoutControlItem11.Control = this.txtCellPhone;
			this.layoutControlItem11.CustomizationFormText = "Email discrecional:";
			this.layoutControlItem11.Location = new System.Drawing.Point(214, 120);
			this.layoutControlItem11.Name = "layoutControlItem11";
			this.layoutControlItem11.Size = new System.Drawing.Size(558, 24);
			this.layoutControlItem11.Text = "Email discrecional:";
			this.layoutControlItem11.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem12
			// 
			this.layoutControlItem12.Control = this.lueZone2;
			this.layoutControlItem12.CustomizationFormText = "Código postal:";
			this.layoutControlItem12.Location = new System.Drawing.Point(214, 144);
			this.layoutControlItem12.Name = "layoutControlItem12";
			this.layoutControlItem12.Size = new System.Drawing.Size(558, 24);
			this.layoutControlItem12.Text = "Código postal:";
			this.layoutControlItem12.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem13
			// 
			this.layoutControlItem13.Control = this.txtColony;
			this.layoutControlItem13.CustomizationFormText = "Colonia:";
			this.layoutControlItem13.Location = new System.Drawing.Point(214, 168);
			this.layoutControlItem13.Name = "layoutControlItem13";
			this.layoutControlItem13.Size = new System.Drawing.Size(208, 29);
			this.layoutControlItem13.Text = "Colonia:";
			this.layoutControlItem13.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem14
			// 
			this.layoutControlItem14.Control = this.rgPreferedContact;
			this.layoutControlItem14.CustomizationFormText = "Medio preferencial de contacto:";
			this.layoutControlItem14.Location = new System.Drawing.Point(422, 168);
			this.layoutControlItem14.Name = "layoutControlItem14";
			this.layoutControlItem14.Size = new System.Drawing.Size(267, 29);
			this.layoutControlItem14.Text = "Medio preferencial de contacto:";
			this.layoutControlItem14.TextSize = new System.Drawing.Size(65, 13);
			// 
			// emptySpaceItem6
			// 
			this.emptySpaceItem6.CustomizationFormText = "emptySpaceItem6";
			this.emptySpaceItem6.Location = new System.Drawing.Point(689, 168);
			this.emptySpaceItem6.Name = "emptySpaceItem6";
			this.emptySpaceItem6.Size = new System.Drawing.Size(83, 29);
			this.emptySpaceItem6.Text = "emptySpaceItem6";
			this.emptySpaceItem6.TextSize = new System.Drawing.Size(0, 0);
			// 
			// layoutControlItem17
			// 
			this.layoutControlItem17.Control = this.txtPhone;
			this.layoutControlItem17.CustomizationFormText = "Saldo:";
			this.layoutControlItem17.Location = new System.Drawing.Point(0, 197);
			this.layoutControlItem17.Name = "layoutControlItem17";
			this.layoutControlItem17.Size = new System.Drawing.Size(772, 24);
			this.layoutControlItem17.Text = "Saldo:";
			this.layoutControlItem17.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem18
			// 
			this.layoutControlItem18.Control = this.txtStreet;
			this.layoutControlItem18.CustomizationFormText = "País:";
			this.layoutControlItem18.Location = new System.Drawing.Point(0, 221);
			this.layoutControlItem18.Name = "layoutControlItem18";
			this.layoutControlItem18.Size = new System.Drawing.Size(164, 24);
			this.layoutControlItem18.Text = "País:";
			this.layoutControlItem18.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem19
			// 
			this.layoutControlItem19.Control = this.txtCiudad;
			this.layoutControlItem19.CustomizationFormText = "Estado:";
			this.layoutControlItem19.Location = new System.Drawing.Point(164, 221);
			this.layoutControlItem19.Name = "layoutControlItem19";
			this.layoutControlItem19.Size = new System.Drawing.Size(196, 24);
			this.layoutControlItem19.Text = "Estado:";
			this.layoutControlItem19.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem20
			// 
			this.layoutControlItem20.Control = this.txtCodePostal;
			this.layoutControlItem20.CustomizationFormText = "Ciudad:";
			this.layoutControlItem20.Location = new System.Drawing.Point(360, 221);
			this.layoutControlItem20.Name = "layoutControlItem20";
			this.layoutControlItem20.Size = new System.Drawing.Size(220, 24);
			this.layoutControlItem20.Text = "Ciudad:";
			this.layoutControlItem20.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem21
			// 
			this.layoutControlItem21.Control = this.txtCountry;
			this.layoutControlItem21.CustomizationFormText = "Interno:";
			this.layoutControlItem21.Location = new System.Drawing.Point(0, 245);
			this.layoutControlItem21.Name = "layoutControlItem21";
			this.layoutControlItem21.Size = new System.Drawing.Size(389, 24);
			this.layoutControlItem21.Text = "Interno:";
			this.layoutControlItem21.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem22
			// 
			this.layoutControlItem22.Control = this.txtProvince;
			this.layoutControlItem22.CustomizationFormText = "Ruta asignada:";
			this.layoutControlItem22.Location = new System.Drawing.Point(389, 245);
			this.layoutControlItem22.Name = "layoutControlItem22";
			this.layoutControlItem22.Size = new System.Drawing.Size(383, 24);
			this.layoutControlItem22.Text = "Ruta asignada:";
			this.layoutControlItem22.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem15
			// 
			this.layoutControlItem15.Control = this.txtFax;
			this.layoutControlItem15.CustomizationFormText = "Fax:";
			this.layoutControlItem15.Location = new System.Drawing.Point(0, 269);
			this.layoutControlItem15.Name = "layoutControlItem15";
			this.layoutControlItem15.Size = new System.Drawing.Size(389, 24);
			this.layoutControlItem15.Text = "Fax:";
			this.layoutControlItem15.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem27
			// 
			this.layoutControlItem27.Control = this.txtCI;
			this.layoutControlItem27.CustomizationFormText = "Apellido paterno:";
			this.layoutControlItem27.Location = new System.Drawing.Point(389, 269);
			this.layoutControlItem27.Name = "layoutControlItem27";
			this.layoutControlItem27.Size = new System.Drawing.Size(383, 24);
			this.layoutControlItem27.Text = "Apellido paterno:";
			this.layoutControlItem27.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem33
			// 
			this.layoutControlItem33.Control = this.txtUsername;
			this.layoutControlItem33.CustomizationFormText = "Email:";
			this.layoutControlItem33.Location = new System.Drawing.Point(0, 293);
			this.layoutControlItem33.Name = "layoutControlItem33";
			this.layoutControlItem33.Size = new System.Drawing.Size(389, 24);
			this.layoutControlItem33.Text = "Email:";
			this.layoutControlItem33.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem34
			// 
			this.layoutControlItem34.Control = this.txtPassword;
			this.layoutControlItem34.CustomizationFormText = "Apellido materno:";
			this.layoutControlItem34.Location = new System.Drawing.Point(389, 293);
			this.layoutControlItem34.Name = "layoutControlItem34";
			this.layoutControlItem34.Size = new System.Drawing.Size(383, 24);
			this.layoutControlItem34.Text = "Apellido materno:";
			this.layoutControlItem34.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlItem35
			// 
			this.layoutControlItem35.Control = this.txtContactPass;
			this.layoutControlItem35.CustomizationFormText = "layoutControlItem35";
			this.layoutControlItem35.Location = new System.Drawing.Point(580, 221);
			this.layoutControlItem35.Name = "layoutControlItem35";
			this.layoutControlItem35.Size = new System.Drawing.Size(192, 24);
			this.layoutControlItem35.Text = "layoutControlItem35";
			this.layoutControlItem35.TextSize = new System.Drawing.Size(65, 13);
			// 
			// layoutControlGroup3
			// 
			this.layoutControlGroup3.CustomizationFormText = "layoutControlGroup3";
			this.layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem23});
			this.layoutControlGroup3.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroup3.Name = "layoutControlGroup3";
			this.layoutControlGroup3.Size = new System.Drawing.Size(772, 317);
			this.layoutControlGroup3.Text = "layoutControlGroup3";
			// 
			// layoutControlItem23
			// 
			this.layoutControlItem23.Control = this.chkLstInterests;
			this.layoutControlItem23.CustomizationFormText = "";
			this.layoutControlItem23.Location = new System.Drawing.Point(0, 0);
			this.layoutControlItem23.Name = "layoutControlItem23";
			this.layoutControlItem23.Size = new System.Drawing.Size(772, 317);
			this.layoutControlItem23.Text = "";
			this.layoutControlItem23.TextSize = new System.Drawing.Size(0, 0);
			this.layoutControlItem23.TextToControlDistance = 0;
			this.layoutControlItem23.TextVisible = false;
			// 
			// userInterestXpBindingSource
			// 
			this.userInterestXpBindingSource.DataSource = this.groupBindingSource;
			// 
			// dxError
			// 
			this.dxError.ContainerControl = this;
			// 
			// ID
			// 
			this.ID.Caption = "ID";
			this.ID.FieldName = "ID";
			this.ID.Name = "ID";
			this.ID.Visible = true;
			this.ID.VisibleIndex = 0;
			this.ID.Width = 50;
			// 
			// Nombre
			// 
			this.Nombre.Caption = "Name";
			this.Nombre.FieldName = "Name";
			this.Nombre.Name = "Nombre";
			this.Nombre.Visible = true;
			this.Nombre.VisibleIndex = 1;
			this.Nombre.Width = 333;
			// 
			// FormCustomer
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(816, 438);
			this.Controls.Add(layoutControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "FormCustomer";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Gestión de Clientes";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCliente_FormClosing);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormCustomer_KeyPress);
			((System.ComponentModel.ISupportInitialize)(layoutControl1)).EndInit();
			layoutControl1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(txtContactPass.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(txtPassword.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(txtUsername.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkLstInterests)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lueZone2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.rgPreferedContact.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCountryPhone.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.customerBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picFoto.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtFax.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtBalance.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCI.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtProvince.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCountry.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCiudad.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCodePostal.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtColony.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtStreet.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPhone.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtCellPhone.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lupGroup.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.objectSpace)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtAddress.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem24)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem25)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem26)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem29)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem30)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tabbedControlGroup1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem10)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem11)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem12)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem13)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem14)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem6)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem17)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem18)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem19)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem20)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem21)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem22)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem15)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem27)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem33)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem34)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem35)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlItem23)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.userInterestXpBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dxError)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Modeless map mode: runs the common setup, takes the map window as owner and starts a
		/// shape-click action on the "Ventas" layer. From then on each click picks the customer
		/// shown in the form, and ending the action closes the form.
		/// </summary>
		public void EnterMapDialog()
		{
			ExternalMap();
            customerBindingSource.Position = -1;
			// As an owned form it stays above the map window while the user clicks on the map.
			Owner = LauncherProgram.MapWindow;
			myAction = new ShapeClickedAction(components);
			myAction.AllowHighlight = true;
			myAction.CanBeSuspended = true;
			myAction.Caption = "Seleccionar cliente en el mapa";
			myAction.Commander = LauncherProgram.MapWindow.commander;
			myAction.Cursor = Cursors.Hand;
			myAction.SearchLayerName = "Ventas";
			// When the map action finishes, the form closes too; FormClosing then commits the
			// edits.
			myAction.Finalized += new EventHandler(OnMapDialogClosed);
			myAction.TrackedShapeClick += MyAction_TrackedShapeClick;
			myAction.Run();
			// In this mode nothing is saved or discarded through a dialog result, because
			// FormClosing commits. The dialog buttons, search and upload are therefore turned off.
			btnNew.Enabled = false;
			btnFind.Enabled = false;
			btnOK.Enabled = false;
			btnCancel.Enabled = false;
			// Lets the form see key presses before its editors do, so FormCustomer_KeyPress can
			// close it on Escape.
			KeyPreview = true;

			Show();
		}

		/// <summary>
		/// Looks up the clicked shape's Oid in CustomersLayer through VentasLayerXpoId, using the
		/// main window's unit of work, and then moves to that row's CustomerOid.
		/// </summary>
		private void MyAction_TrackedShapeClick(object sender, TrackedShapeClickEventArgs e)
		{
			// A click on empty map space, or a shape without a positive Oid, clears the selection
			// instead of keeping the last customer. Position -1 alone is moved back to the first
			// customer while the list has any, so the form is bound to an empty list of the type.
			if (e.Layer == null || e.Oid <= 0)
			{
				customerBindingSource.DataSource = typeof(Customer);
				return;
			}
			var cliente = LauncherProgram.MainWindow.Uow.FindObject<CustomersLayer>(CriteriaOperator.Parse("VentasLayerXpoId = ?", e.Oid));

			// A shape with no linked customer row is handled like a click on empty space.
			if (cliente == null)
			{
				customerBindingSource.DataSource = typeof(Customer);
				return;
			}
			GetCustomer(cliente.CustomerOid);
		}

		/// <summary>
		/// Posicionarse al customer 
		/// </summary>
		private void GetCustomer(int Id_Customer) {
			customerSelected = Id_Customer;
			// A click on empty space left the form on an empty list of the customer type.
			customerBindingSource.DataSource = Customers;

			// Find returns -1 when the customer is not in Customers. The position then stays where
			// it was (the first customer after an empty click), but customerSelected is still updated.
			int nuevapos = customerBindingSource.Find("ID", customerSelected);
			if (nuevapos >= 0)
				customerBindingSource.Position = nuevapos;
		}

		/// <summary>
		/// Finalized handler of the map action. The isClosing check stops Close from being entered
		/// again when FormClosing itself ends the action.
		/// </summary>
		private void OnMapDialogClosed(object sender, EventArgs e) 
		{
			if (isClosing)
				return;
			Close();
		}

		/// <summary>
		/// Setup shared by both modes. It must run exactly once per form: a second call would add a
		/// second binding to each editor's EditValue, and WinForms rejects that.
		/// </summary>
		private void ExternalMap()
		{
			FormGrid = new ColorMixerDialogHelper(this, true);

			// Each UserInterest object is itself a checklist item; CurrentChanged later matches
			// items to the customer's interests by Oid.
			XPCollection<UserInterest> userInterestXps = new XPCollection<UserInterest>(objectSpace);
			chkLstInterests.Items.Clear();
			foreach (UserInterest interes in userInterestXps)
				chkLstInterests.Items.Add(interes);

			directory = Path.Combine(LauncherProgram.ExportFolder, "TempImg");
			// Does nothing if the folder already exists.
			Directory.CreateDirectory(directory);

            GeneralInformation gg;
            // A separate unit of work on the database's data layer, so creating the settings
            // record commits on its own and does not depend on the form's transaction.
            using (UnitOfWork uok = new UnitOfWork(AppDatabase.Database.DataLayer))
            {
                // The empty criteria sets no condition, so any stored GeneralInformation record is
                // returned. If there is none, one is created and committed here.
                gg = uok.FindObject<GeneralInformation>(CriteriaOperator.Parse(""));
                if (gg == null)
                {
                   gg = new GeneralInformation(uok);
                    gg.Save();
                    if (uok.InTransaction)
                        uok.CommitChanges();
                }
                photoServiceID = gg.ServicePhoto;
             }


            Customers = new XPCollection<Customer>(objectSpace);
			// When the navigator's Remove takes a customer out of this collection, the object is
			// deleted in objectSpace and purged after the commit.
			Customers.DeleteObjectOnRemove = true;

			// The bindings are added before DataSource is set, so the first customer fills every
			// editor at once.
			txtCountryPhone.DataBindings.Add("EditValue", customerBindingSource, "ID", true);
			lupGroup.DataBindings.Add("EditValue", customerBindingSource, "Group", true);
			txtAddress.DataBindings.Add("EditValue", customerBindingSource, "Address", true);
			txtName.DataBindings.Add("EditValue", customerBindingSource, "Name", true);
			txtCellPhone.DataBindings.Add("EditValue", customerBindingSource, "CellPhone", true);
			lueZone2.DataBindings.Add("EditValue", customerBindingSource, "Zone2", true);
			txtColony.DataBindings.Add("EditValue", customerBindingSource, "Route", true);
			rgPreferedContact.DataBindings.Add("EditValue", customerBindingSource, "PreferedContact", true);
			txtPhone.DataBindings.Add("EditValue", customerBindingSource, "Credit", true);
			txtStreet.DataBindings.Add("EditValue", customerBindingSource, "ZipCode", true);
			txtCiudad.DataBindings.Add("EditValue", customerBindingSource, "City", true);
			txtCodePostal.DataBindings.Add("EditValue", customerBindingSource, "CommercialName", true);
			txtContactPass.DataBindings.Add("EditValue", customerBindingSource, "Phone", true);
			txtBalance.DataBindings.Add("EditValue", customerBindingSource, "Balance", true);
			txtCountry.DataBindings.Add("EditValue", customerBindingSource, "Interno", true);
			txtProvince.DataBindings.Add("EditValue", customerBindingSource, "FiscalName", true);
			txtCI.DataBindings.Add("EditValue", customerBindingSource, "LastName", true);
			txtFax.DataBindings.Add("EditValue", customerBindingSource, "Fax", true);
			picFoto.DataBindings.Add("EditValue", customerBindingSource, "Photo", true);
			txtUsername.DataBindings.Add("EditValue", customerBindingSource, "Email", true);
			txtPassword.DataBindings.Add("EditValue", customerBindingSource, "ContacPerson", true);

			// Setting the source makes the first customer current, and CurrentChanged then checks
			// that customer's interests.
			customerBindingSource.DataSource = Customers;

			// The provider reads the bound customers' error info. HasErrors is the check that
			// blocks navigation, search, upload, OK and closing.
			dxError.DataSource = customerBindingSource;
			dxError.ContainerControl = this;
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Ciclo de dialogo
		/// </summary>
		public void EnterDialog() {
			try {
				ExternalMap();
				// OK commits the open transaction; any other result rolls it back. Deleted
				// customers are then purged, and the collection is disposed in both cases.
				if (ShowDialog() != DialogResult.OK) {
					if (objectSpace.InTransaction) {
						objectSpace.RollbackTransaction();
					}
				} else {
					if (objectSpace.InTransaction)
						objectSpace.CommitChanges();
				}
				objectSpace.PurgeDeletedObjects();
				Customers.Dispose();
			}
			catch (Exception ex) {
				// Any failure during setup or commit is shown as the full exception text, and the
				// form does not rethrow it.
				XtraMessageBox.Show(ex.ToString());
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Runs after the layout has loaded so the bound editors exist; PositionChanged runs
			// the same check again later.
			SetVisibilityOfControls();
		}

		/// <summary>
		/// Each bound editor is enabled only while there is a current row. For example, an empty
		/// Customers list gives position -1, and every bound editor is disabled.
		/// </summary>
		private void SetVisibilityOfControls()
		{          
			foreach (Binding bind in customerBindingSource.CurrencyManager.Bindings)
				bind.Control.Enabled = customerBindingSource.CurrencyManager.Position >= 0;
		}

        private void CustomerNavigator_ButtonClick(object sender, NavigatorButtonClickEventArgs e)
        {

            // With errors on the form, every navigator action except Remove and CancelEdit is
            // blocked. Setting e.Handled stops the navigator's own action.
            if ((e.Button.ButtonType != NavigatorButtonType.Remove)
                    && (e.Button.ButtonType != NavigatorButtonType.CancelEdit)
                     && (dxError.HasErrors))
            {
                DialogResult result = XtraMessageBox.Show("No se puede realizar esta operación, tiene errores en el formulario");
                e.Handled = true;
                return;
            }
            else
            {
                if (e.Button.ButtonType == NavigatorButtonType.Remove)
                {
                    // Remove needs explicit confirmation, and the default button is Cancel.
                    // Without it, DeleteObjectOnRemove would delete the customer.
                    if (XtraMessageBox.Show("Este cliente será eliminado de la base de datos, continua?", "Eliminar cliente", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

		private void btnFind_Click(object sender, EventArgs e)
		{
			if (dxError.HasErrors)
			{
				DialogResult result = XtraMessageBox.Show("No se puede realizar esta operación, tiene errores en el formulario");
				return;
			}

			try
			{
				using (FormFindCustomer frmGrid = new FormFindCustomer())
				{
					// A negative result means no customer was chosen. An ID not found in Customers
					// also leaves the current position unchanged.
					int customerOid = frmGrid.EnterDialog();

					if (customerOid < 0)
						return;

					int position = customerBindingSource.Find("ID", customerOid);
					if (position < 0)
						return;

					customerBindingSource.Position = position;
				}
			}
			catch (Exception ex) {
				DialogResult result = XtraMessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// Sends the current customer's photo to the configured upload service. It writes the photo
		/// to a temporary PNG file, and each uploader whose ID matches photoServiceID uploads it.
		/// The returned photo ID and URL are stored on the customer, which is saved in objectSpace
		/// and committed when the form closes.
		/// </summary>
		private void btnNew_Click(object sender, EventArgs e)
		{
			if (dxError.HasErrors)
			{
				DialogResult result = XtraMessageBox.Show("No se puede realizar esta operación, tiene errores en el formulario");
				return;
			}

			DialogResult resultNew = XtraMessageBox.Show("Se nesecita desconectar el dispositivo y crear un nuevo cliente, continua?", "¿Nuevo cliente Orbita App?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (resultNew != DialogResult.OK)
			{
				return;
			}

			Customer _customer = customerBindingSource.Current as Customer;
            if (_customer == null)
                return;
			// The upload needs a photo, so a customer without one stops here with a message.
			if (_customer.Photo == null)
			{
				XtraMessageBox.Show("Agregué una foto para enviar este cliente a Orbita App");
				return;
			}

			// Next(100, 999) gives 100–998, which names the file "Photo437.png", for example. The
			// file is written to ExportFolder\TempImg, which ExternalMap creates.
			Random rnd = new Random();
			int numImg = rnd.Next(100, 999);
			bool Isuploaded = false;
			string photoId = null;
			string url = null;
			try
			{
				string resultCrearImg = CreateFileImage(_customer.Photo, "Photo" + numImg.ToString());
				// If no uploader matches photoServiceID, nothing is uploaded and the customer
				// keeps its old photo fields.
				foreach (IMediaUploader uploads in LauncherProgram.MainWindow.Uploaders)
				{
					if (uploads.UploaderID == photoServiceID)
					{
						Isuploaded = uploads.UploadPhoto(resultCrearImg, Convert.ToString(_customer.Name), "Clientes", string.Empty, true, ref photoId, ref url);
						_customer.PhotoID = photoId;
						_customer.URLPhoto = url;
						_customer.Save();
					}
				}
			}
			catch (Exception ex)
			{
				XtraMessageBox.Show(ex.Message);
			}

		}

		/// <summary>
		/// Writes the image as PNG into the temporary folder. For example, nameImg "Photo437"
		/// becomes directory\Photo437.png, and that full path is returned.
		/// </summary>
		public string CreateFileImage(Image image, string nameImg)
		{
			string PathToFile = Path.Combine(directory, Path.ChangeExtension(nameImg,"png"));
			image.Save(PathToFile, ImageFormat.Png);
			return PathToFile;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (dxError.HasErrors)
			{
				DialogResult result = XtraMessageBox.Show("No se puede realizar esta operación, tiene errores en el formulario");
				// The OK button's DialogResult would close the form. Setting None keeps it open
				// while there are errors.
				this.DialogResult = DialogResult.None;
				return;
			}
		}

		/// <summary>
		/// The glyph button checks the typed email address with a test send from the configured
		/// sender. If no sender email is set, it returns without any message. The finally block
		/// restores the cursor on every path.
		/// </summary>
		private void lueZone2_ButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			if (e.Button.Kind != DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
				return;

			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			try
			{
				using (MailBee.SmtpMail.Smtp m = new MailBee.SmtpMail.Smtp())
				{
					using (UnitOfWork uok = new UnitOfWork(AppDatabase.Database.DataLayer))
					{
						GeneralInformation info = uok.FindObject<GeneralInformation>(CriteriaOperator.Parse(""));
						if (info == null || string.IsNullOrEmpty(info.Email))
							return;

						// A server is added only when the settings name one. The port falls back
						// to 25 when SmtpPort is zero or negative, and credentials are set only
						// when both account and password are present.
						if (m.SmtpServers.Count == 0 && !string.IsNullOrEmpty(info.ServerSMTP))
						{
							MailBee.SmtpMail.SmtpServer myServer = new MailBee.SmtpMail.SmtpServer();
							myServer.Name = info.ServerSMTP;
							myServer.Port = info.SmtpPort > 0 ? info.SmtpPort : 25;

							if (!string.IsNullOrEmpty(info.SmtpAccountName) && !string.IsNullOrEmpty(info.SmtpPassword))
							{
								myServer.AccountName = info.SmtpAccountName;
								myServer.Password = info.SmtpPassword;
							}

							m.SmtpServers.Add(myServer);
						}

						m.From.Email = info.Email;
					}

					m.To.Add(lueZone2.Text);

					// The send fails if any recipient fails. OK shows a confirmation; any other
					// result shows its name.
					MailBee.SmtpMail.TestSendResult result = m.TestSend(MailBee.SmtpMail.SendFailureThreshold.AnyRecipientFailed);
					if (result == MailBee.SmtpMail.TestSendResult.OK)
						XtraMessageBox.Show("Verificación completa");
					else
						XtraMessageBox.Show(result.ToString());
				}
			}
			finally
			{
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Closing is refused while there are errors. In map mode the map action is ended, then
		/// changes are committed, deleted customers purged and the collection disposed. In modal
		/// mode EnterDialog does this instead.
		/// </summary>
		private void FormCliente_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (dxError.HasErrors)
			{
				DialogResult result = XtraMessageBox.Show("No se puede realizar esta operación, tiene errores en el formulario");
				e.Cancel = true;
				return;
			}

			if (myAction != null)
			{
				isClosing = true;
				LauncherProgram.MapWindow.commander.Pop();
                if (objectSpace.InTransaction)
                    objectSpace.CommitChanges();
                PurgeResult result = objectSpace.PurgeDeletedObjects();
				Customers.Dispose();
			}
		}

		private void customerBindingSource_PositionChanged(object sender, EventArgs e)
		{
			SetVisibilityOfControls();
		}

		/// <summary>
		/// Clears every check and then checks each item whose UserInterest Oid matches an entry in
		/// the customer's Interests. For example, interests with Oids 3 and 7 leave exactly those
		/// two items checked. IsLoading keeps ItemCheck from rewriting Interests while this runs.
		/// </summary>
		private void customerBindingSource_CurrentChanged(object sender, EventArgs e)
		{
			IsLoading = true;
			for (int i = 0; i < chkLstInterests.Items.Count; i++)
			{
				chkLstInterests.SetItemChecked(i, false);
			}
			IsLoading = false;

			Customer _customer = customerBindingSource.Current as Customer;
			if (_customer == null)
			{
                // With no current customer there is nothing to edit, so the list is disabled.
                chkLstInterests.Enabled = false;
				return;
			}
			IsLoading = true;

			foreach (UserInterestDet _det in _customer.Interests)
			{
				if (_det.Interest == null)
					continue;
                for (int i = 0; i < chkLstInterests.Items.Count; i++)
                {
                    if (_det.Interest.Oid == ((UserInterest)((DevExpress.XtraEditors.Controls.ListBoxItem)chkLstInterests.Items[i]).Value).Oid)
                    {
                        chkLstInterests.SetItemChecked(i, true);
                        break;
                    }
                }
            }
            IsLoading = false;
		}

		/// <summary>
		/// A customer being added starts with every interest unchecked.
		/// </summary>
		private void customerBindingSource_AddingNew(object sender, AddingNewEventArgs e)
		{
			IsLoading = true;
			for (int i = 0; i < chkLstInterests.Items.Count; i++)
			{
				chkLstInterests.SetItemChecked(i, false);
			}
			IsLoading = false;
		}

		/// <summary>
		/// Rebuilds Interests completely instead of applying only the item that changed. All
		/// existing details are removed, and one new detail is added per checked item. A copy of
		/// the list is made first so that removal does not change the collection being enumerated.
		/// </summary>
		private void chkLstInterests_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
		{
			if (IsLoading || customerBindingSource.Current == null)
				return;

			Customer _customer = customerBindingSource.Current as Customer;
			List<UserInterestDet> _dets = new List<UserInterestDet>();
			foreach (UserInterestDet _det in _customer.Interests)
				_dets.Add(_det);
			foreach (UserInterestDet _det in _dets)
				_customer.Interests.Remove(_det);

			for (int i = 0; i < chkLstInterests.CheckedItems.Count; i++)
			{
				UserInterest userInterest = chkLstInterests.CheckedItems[i] as UserInterest;
				// Loads the interest in the customer's own session, so the new detail does not
				// point to an object from another session.
				UserInterest userInterestU = _customer.Session.GetObjectByKey<UserInterest>(userInterest.Oid);
				UserInterestDet _det = new UserInterestDet(_customer.Session);
				_det.Interest = userInterestU;
				_customer.Interests.Add(_det);
			}
		}

		private void FormCustomer_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Escape closes the form only in map mode. In modal mode the CancelButton already
			// handles Escape.
			if (myAction != null && e.KeyChar == Convert.ToChar(Keys.Escape))
				Close();
		}
	}
}
