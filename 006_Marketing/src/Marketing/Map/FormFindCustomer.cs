/*
 * A read-only customer search window. EnterDialog binds the grid, via the BindingSource, to a
 * server-mode XPO collection of MarketingBO.Customer with edit, add and remove turned off, then
 * opens the form modally or modelessly. The Show button either confirms a modal pick or, when
 * modeless, moves the map's current position to the focused customer. Closing commits any open
 * transaction of the UnitOfWork.
 */
namespace Marketing.Map
{
	public class FormFindCustomer : DevExpress.XtraEditors.XtraForm
	{

		#region Fields

		private DevExpress.XtraLayout.LayoutControl layoutControl;
		private DevExpress.XtraEditors.SimpleButton buttonShow;
		private DevExpress.XtraEditors.SimpleButton buttonClose;
		private DevExpress.XtraGrid.GridControl gridControl;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewCustomers;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumn2;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumn3;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumn4;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumn5;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumn6;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
		private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupRoot;
		private DevExpress.XtraLayout.LayoutControlItem layoutItemGrid;
		private DevExpress.XtraLayout.LayoutControlItem layoutItemClose;
		private DevExpress.XtraLayout.LayoutControlItem layoutItemShow;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem;
		private System.Windows.Forms.BindingSource bindingSource;
		private DevExpress.Xpo.UnitOfWork unitOfWork;
		private SolleVik.WinForms.MapAction mapAction;
		private Shared.ColorMixerDialogHelper DialogShowed;
		private DevExpress.Xpo.XPServerCollectionSource serverCollectionSource;
		private System.ComponentModel.IContainer components = null;

		#endregion Fields

		#region Constructors

		public FormFindCustomer()
		{

			InitializeComponent();

		}

		#endregion Constructors

		#region Designer

		protected override void Dispose(bool disposing)
		{

			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);

		}

		private void InitializeComponent()
		{

			this.components = new System.ComponentModel.Container();
			this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
			this.buttonShow = new DevExpress.XtraEditors.SimpleButton();
			this.buttonClose = new DevExpress.XtraEditors.SimpleButton();
			this.gridControl = new DevExpress.XtraGrid.GridControl();
			this.gridViewCustomers = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColumn1 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn2 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn3 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn4 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn5 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumn6 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.layoutControlGroupRoot = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutItemGrid = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutItemClose = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutItemShow = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem = new DevExpress.XtraLayout.EmptySpaceItem();
			this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.unitOfWork = new DevExpress.Xpo.UnitOfWork();
			this.mapAction = new SolleVik.WinForms.MapAction(this.components);
			((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
			this.layoutControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewCustomers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupRoot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutItemGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutItemClose)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutItemShow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.unitOfWork)).BeginInit();
			this.SuspendLayout();

			// layoutControl
			this.layoutControl.Controls.Add(this.buttonShow);
			this.layoutControl.Controls.Add(this.buttonClose);
			this.layoutControl.Controls.Add(this.gridControl);
			this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutControl.Location = new System.Drawing.Point(0, 0);
			this.layoutControl.Name = Shared.StringResources.ReadString(1);
			this.layoutControl.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(409, 134, 250, 350);
			this.layoutControl.Root = this.layoutControlGroupRoot;
			this.layoutControl.Size = new System.Drawing.Size(612, 313);
			this.layoutControl.TabIndex = 1;
			this.layoutControl.Text = Shared.StringResources.ReadString(1);

			// buttonShow
			this.buttonShow.Location = new System.Drawing.Point(440, 279);
			this.buttonShow.Name = Shared.StringResources.ReadString(21437);
			this.buttonShow.Size = new System.Drawing.Size(78, 22);
			this.buttonShow.StyleController = this.layoutControl;
			this.buttonShow.TabIndex = 6;
			this.buttonShow.Text = Shared.StringResources.ReadString(21458);
			this.buttonShow.Click += new System.EventHandler(this.buttonShow_Click);

			// buttonClose
			this.buttonClose.Location = new System.Drawing.Point(522, 279);
			this.buttonClose.Name = Shared.StringResources.ReadString(8468);
			this.buttonClose.Size = new System.Drawing.Size(78, 22);
			this.buttonClose.StyleController = this.layoutControl;
			this.buttonClose.TabIndex = 5;
			this.buttonClose.Text = Shared.StringResources.ReadString(8491);
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);

			// gridControl
			this.gridControl.DataSource = this.bindingSource;
			this.gridControl.EmbeddedNavigator.Buttons.Append.Visible = false;
			this.gridControl.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
			this.gridControl.EmbeddedNavigator.Buttons.Edit.Visible = false;
			this.gridControl.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
			this.gridControl.EmbeddedNavigator.Buttons.Remove.Visible = false;
			this.gridControl.Location = new System.Drawing.Point(12, 12);
			this.gridControl.MainView = this.gridViewCustomers;
			this.gridControl.Name = Shared.StringResources.ReadString(21481);
			this.gridControl.Size = new System.Drawing.Size(588, 263);
			this.gridControl.TabIndex = 4;
			this.gridControl.UseEmbeddedNavigator = true;
			this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
				this.gridViewCustomers,
				this.gridView2});

			// gridViewCustomers
			this.gridViewCustomers.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
				this.gridColumn1,
				this.gridColumn2,
				this.gridColumn3,
				this.gridColumn4,
				this.gridColumn5,
				this.gridColumn6});
			this.gridViewCustomers.GridControl = this.gridControl;
			this.gridViewCustomers.Name = Shared.StringResources.ReadString(21506);
			this.gridViewCustomers.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
			this.gridViewCustomers.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
			this.gridViewCustomers.OptionsBehavior.AutoPopulateColumns = false;
			this.gridViewCustomers.OptionsBehavior.Editable = false;
			this.gridViewCustomers.OptionsBehavior.ReadOnly = true;
			this.gridViewCustomers.OptionsCustomization.AllowColumnMoving = false;
			this.gridViewCustomers.OptionsCustomization.AllowGroup = false;
			this.gridViewCustomers.OptionsCustomization.AllowQuickHideColumns = false;
			this.gridViewCustomers.OptionsCustomization.AllowSort = false;
			this.gridViewCustomers.OptionsDetail.EnableMasterViewMode = false;
			this.gridViewCustomers.OptionsFind.AlwaysVisible = true;
			this.gridViewCustomers.OptionsFind.FindFilterColumns = Shared.StringResources.ReadString(21525);
			this.gridViewCustomers.OptionsView.ColumnAutoWidth = false;
			this.gridViewCustomers.OptionsView.ShowAutoFilterRow = true;
			this.gridViewCustomers.OptionsView.ShowDetailButtons = false;
			this.gridViewCustomers.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
			this.gridViewCustomers.OptionsView.ShowGroupPanel = false;
			this.gridViewCustomers.OptionsView.ShowIndicator = false;

			// gridColumn1
			this.gridColumn1.Caption = Shared.StringResources.ReadString(4088);
			this.gridColumn1.FieldName = Shared.StringResources.ReadString(4088);
			this.gridColumn1.Name = Shared.StringResources.ReadString(7272);
			this.gridColumn1.Visible = true;
			this.gridColumn1.VisibleIndex = 0;
			this.gridColumn1.Width = 34;

			// gridColumn2
			this.gridColumn2.Caption = Shared.StringResources.ReadString(21708);
			this.gridColumn2.FieldName = Shared.StringResources.ReadString(7496);
			this.gridColumn2.Name = Shared.StringResources.ReadString(7295);
			this.gridColumn2.Visible = true;
			this.gridColumn2.VisibleIndex = 1;
			this.gridColumn2.Width = 52;

			// gridColumn3
			this.gridColumn3.Caption = Shared.StringResources.ReadString(21723);
			this.gridColumn3.FieldName = Shared.StringResources.ReadString(21742);
			this.gridColumn3.Name = Shared.StringResources.ReadString(21759);
			this.gridColumn3.Visible = true;
			this.gridColumn3.VisibleIndex = 2;
			this.gridColumn3.Width = 165;

			// gridColumn4
			this.gridColumn4.Caption = Shared.StringResources.ReadString(4115);
			this.gridColumn4.FieldName = Shared.StringResources.ReadString(4115);
			this.gridColumn4.Name = Shared.StringResources.ReadString(21782);
			this.gridColumn4.Visible = true;
			this.gridColumn4.VisibleIndex = 3;
			this.gridColumn4.Width = 171;

			// gridColumn5
			this.gridColumn5.Caption = Shared.StringResources.ReadString(7645);
			this.gridColumn5.FieldName = Shared.StringResources.ReadString(7645);
			this.gridColumn5.Name = Shared.StringResources.ReadString(21805);
			this.gridColumn5.Visible = true;
			this.gridColumn5.VisibleIndex = 4;

			// gridColumn6
			this.gridColumn6.Caption = Shared.StringResources.ReadString(7662);
			this.gridColumn6.FieldName = Shared.StringResources.ReadString(7662);
			this.gridColumn6.Name = Shared.StringResources.ReadString(21828);
			this.gridColumn6.Visible = true;
			this.gridColumn6.VisibleIndex = 5;

			// gridView2
			this.gridView2.GridControl = this.gridControl;
			this.gridView2.Name = Shared.StringResources.ReadString(21851);

			// layoutControlGroupRoot
			this.layoutControlGroupRoot.CustomizationFormText = Shared.StringResources.ReadString(803);
			this.layoutControlGroupRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			this.layoutControlGroupRoot.GroupBordersVisible = false;
			this.layoutControlGroupRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
				this.layoutItemGrid,
				this.layoutItemClose,
				this.layoutItemShow,
				this.emptySpaceItem});
			this.layoutControlGroupRoot.Location = new System.Drawing.Point(0, 0);
			this.layoutControlGroupRoot.Name = Shared.StringResources.ReadString(803);
			this.layoutControlGroupRoot.Size = new System.Drawing.Size(612, 313);
			this.layoutControlGroupRoot.Text = Shared.StringResources.ReadString(803);
			this.layoutControlGroupRoot.TextVisible = false;

			// layoutItemGrid
			this.layoutItemGrid.Control = this.gridControl;
			this.layoutItemGrid.CustomizationFormText = Shared.StringResources.ReadString(6574);
			this.layoutItemGrid.Location = new System.Drawing.Point(0, 0);
			this.layoutItemGrid.Name = Shared.StringResources.ReadString(3625);
			this.layoutItemGrid.Size = new System.Drawing.Size(592, 267);
			this.layoutItemGrid.Text = Shared.StringResources.ReadString(6574);
			this.layoutItemGrid.TextSize = new System.Drawing.Size(0, 0);
			this.layoutItemGrid.TextToControlDistance = 0;
			this.layoutItemGrid.TextVisible = false;

			// layoutItemClose
			this.layoutItemClose.Control = this.buttonClose;
			this.layoutItemClose.CustomizationFormText = Shared.StringResources.ReadString(2478);
			this.layoutItemClose.Location = new System.Drawing.Point(510, 267);
			this.layoutItemClose.MaxSize = new System.Drawing.Size(82, 26);
			this.layoutItemClose.MinSize = new System.Drawing.Size(82, 26);
			this.layoutItemClose.Name = Shared.StringResources.ReadString(2478);
			this.layoutItemClose.Size = new System.Drawing.Size(82, 26);
			this.layoutItemClose.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutItemClose.Text = Shared.StringResources.ReadString(2478);
			this.layoutItemClose.TextSize = new System.Drawing.Size(0, 0);
			this.layoutItemClose.TextToControlDistance = 0;
			this.layoutItemClose.TextVisible = false;

			// layoutItemShow
			this.layoutItemShow.Control = this.buttonShow;
			this.layoutItemShow.CustomizationFormText = Shared.StringResources.ReadString(2515);
			this.layoutItemShow.Location = new System.Drawing.Point(428, 267);
			this.layoutItemShow.MaxSize = new System.Drawing.Size(82, 26);
			this.layoutItemShow.MinSize = new System.Drawing.Size(82, 26);
			this.layoutItemShow.Name = Shared.StringResources.ReadString(2515);
			this.layoutItemShow.Size = new System.Drawing.Size(82, 26);
			this.layoutItemShow.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutItemShow.Text = Shared.StringResources.ReadString(2515);
			this.layoutItemShow.TextSize = new System.Drawing.Size(0, 0);
			this.layoutItemShow.TextToControlDistance = 0;
			this.layoutItemShow.TextVisible = false;

			// emptySpaceItem
			this.emptySpaceItem.CustomizationFormText = Shared.StringResources.ReadString(3232);
			this.emptySpaceItem.Location = new System.Drawing.Point(0, 267);
			this.emptySpaceItem.Name = Shared.StringResources.ReadString(3232);
			this.emptySpaceItem.Size = new System.Drawing.Size(428, 26);
			this.emptySpaceItem.Text = Shared.StringResources.ReadString(3232);
			this.emptySpaceItem.TextSize = new System.Drawing.Size(0, 0);

			// mapAction
			this.mapAction.ActionID = "";
			this.mapAction.CanBeSuspended = true;
			this.mapAction.Caption = "";
			this.mapAction.ChainedTo = null;
			this.mapAction.Commander = null;
			this.mapAction.Cursor = System.Windows.Forms.Cursors.Default;
			this.mapAction.DefaultKeyboardInput = "";
			this.mapAction.InfoForPrevious = null;

			// FormFindCustomer
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(612, 313);
			this.Controls.Add(this.layoutControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = Shared.StringResources.ReadString(63982);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Shared.StringResources.ReadString(25613);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormFindCustomer_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
			this.layoutControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewCustomers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupRoot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutItemGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutItemClose)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.layoutItemShow)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.unitOfWork)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion Designer

		#region Methods

		/// <summary>
		/// Call this instead of a bare Show or ShowDialog, because the grid has no data source
		/// until this method binds one.
		/// </summary>
		public int EnterDialog(	)
		{

			DialogShowed = new Shared.ColorMixerDialogHelper(this, true);

			this.DialogShowed.Parent = this;

			this.DialogShowed.ActivateDialogParent(

				this, true);


			// Server mode reads rows through unitOfWork on demand, so the find panel and
			// auto-filter row query the data store rather than a loaded list.
			serverCollectionSource = new DevExpress.Xpo.XPServerCollectionSource(unitOfWork,

				typeof(

					MarketingBO.Customer));


			serverCollectionSource.AllowEdit = false;
			serverCollectionSource.AllowNew = false;
			serverCollectionSource.AllowRemove = false;

			this.bindingSource.DataSource = serverCollectionSource;


			this.Owner = Shared.LauncherProgram.MapWindow;

			// Without the map window (FormCustomer's search) it is a modal picker returning the
			// chosen customer's Oid, or -1; with the map it is modeless and returns at once.
			if (Owner == null)
				return ShowDialog() == System.Windows.Forms.DialogResult.OK ? ((MarketingBO.Customer)gridViewCustomers.GetFocusedRow()).Oid : -1;
			Show();
			return -1;

		}


		#endregion Methods

		#region Handlers

		private void buttonClose_Click(System.Object sender,

			System.EventArgs e)
		{

			Close();

		}

		private void buttonShow_Click(System.Object sender,

			System.EventArgs e)
		{

			var customer = gridViewCustomers.GetFocusedRow() as MarketingBO.Customer;

			if (customer == null)
				return;
			// Setting OK closes the modal dialog, and EnterDialog then reads the row that is still
			// focused, so the map steps below are skipped.
			if (Modal) { DialogResult = System.Windows.Forms.DialogResult.OK; return; }

			// A value of exactly 0.0 in either coordinate counts as having no location. For
			// example, latitude 0.0 with longitude 30.5 is rejected.
			if (customer .Latitude == 0.0 || customer.Longitude == 0.0)
			{

				DevExpress.XtraEditors.XtraMessageBox.Show("Ни одна точка не принадежит данному контрагенту!");

				return;
			}

			// Each lookup below returns silently on null, in this order: the layer record by
			// customer Oid, the SELMGR layer, the shape item keyed by the record's Oid, and its
			// loaded shape.
			var customersLayer = unitOfWork.FindObject<MarketingBO.MapXpo.CustomersLayer> (

				DevExpress.Data.Filtering.CriteriaOperator.Parse("[Customer.Oid] == ?",customer.Oid) );

			if (customersLayer == null)
				return;

			var layer = Shared.LauncherProgram.MapWindow.Gis.Layers[LayerNames.SELMGR];

			if (layer == null)
				return;

			var shapeItem = layer.GetShapeItem(customersLayer.Oid);

			if (shapeItem == null)
				return;

			var shape =shapeItem.LoadShape() ;

			if (shape == null)
				return;

			// The shape only gates the move. The position comes from the customer's own
			// coordinates, projected to pixels at the current zoom, which is left unchanged.
			Shared.LauncherProgram.MapWindow.MapControl.GraphicMaster.TileMap.CurrentPositionGPixel =
				Shared.LauncherProgram.MapWindow.MapControl.GraphicMaster.Grapher.Projection.FromLatLngToPixel (

				  customer.Latitude,customer.Longitude,Shared.LauncherProgram.MapWindow.MapControl.GraphicMaster.TileMap.Zoom 
										);


		}

		private void FormFindCustomer_FormClosing(System.Object sender,

			System.Windows.Forms.FormClosingEventArgs e)
		{

			if (this.unitOfWork.InTransaction) this.unitOfWork.CommitChanges ();

			// Owner is set only in EnterDialog. It is null in modal-picker mode, and then the map
			// window is not notified.
			if (Owner != null) Shared.LauncherProgram.MapWindow.AfterAnyDialogClosed();
		}


		#endregion Handlers
	}
}
