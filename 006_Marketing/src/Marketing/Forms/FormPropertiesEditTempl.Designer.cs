using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors.Controls;

using Shared;

namespace Marketing.Forms
{
    partial class FormPropertiesEditTempl
    {
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraLayout.LayoutControl layoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup;
        private DevExpress.XtraEditors.TextEdit tbName;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemName;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemCancel;
        private DevExpress.Xpo.UnitOfWork unitOfWork;
        private DevExpress.XtraEditors.GridLookUpEdit lcbTemplate;
        private DevExpress.XtraGrid.Views.Grid.GridView gridLookUpEditView;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemTemplate;
        private DevExpress.Xpo.XPCollection xpCollectionTemplates;
        private System.Windows.Forms.BindingSource bindingSource;
        private DevExpress.XtraLayout.SimpleLabelItem labelItem;
        private DevExpress.XtraGrid.Columns.GridColumn colPkey;
        private DevExpress.XtraGrid.Columns.GridColumn colName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.lcbTemplate = new DevExpress.XtraEditors.GridLookUpEdit();
            this.gridLookUpEditView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colPkey = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.tbName = new DevExpress.XtraEditors.TextEdit();
            this.layoutControlGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem = new DevExpress.XtraLayout.EmptySpaceItem();
            this.labelItem = new DevExpress.XtraLayout.SimpleLabelItem();
            this.unitOfWork = new DevExpress.Xpo.UnitOfWork();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.xpCollectionTemplates = new DevExpress.Xpo.XPCollection();
            this.layoutItemName = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemOk = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemCancel = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemTemplate = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lcbTemplate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEditView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelItem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitOfWork)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionTemplates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemTemplate)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl
            // 
            this.layoutControl.Controls.Add(this.lcbTemplate);
            this.layoutControl.Controls.Add(this.btnCancel);
            this.layoutControl.Controls.Add(this.btnOk);
            this.layoutControl.Controls.Add(this.tbName);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl.Location = new System.Drawing.Point(0, 0);
            this.layoutControl.Name = StringResources.ReadString(1);
            this.layoutControl.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(567, 238, 250, 350);
            this.layoutControl.Root = this.layoutControlGroup;
            this.layoutControl.Size = new System.Drawing.Size(372, 112);
            this.layoutControl.TabIndex = 0;
            this.layoutControl.Text = StringResources.ReadString(1);
            // 
            // lcbTemplate
            // 
            this.lcbTemplate.EditValue = "";
            this.lcbTemplate.Location = new System.Drawing.Point(100, 29);
            this.lcbTemplate.Name = StringResources.ReadString(9597);
            this.lcbTemplate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Delete)});
            this.lcbTemplate.Properties.DataSource = this.xpCollectionTemplates;
            this.lcbTemplate.Properties.DisplayMember = StringResources.ReadString(9628);
            this.lcbTemplate.Properties.PopupFormSize = new System.Drawing.Size(400, 150);
            this.lcbTemplate.Properties.ValueMember = StringResources.ReadString(4088);
            this.lcbTemplate.Properties.View = this.gridLookUpEditView;
            this.lcbTemplate.Size = new System.Drawing.Size(260, 20);
            this.lcbTemplate.StyleController = this.layoutControl;
            this.lcbTemplate.TabIndex = 10;
            this.lcbTemplate.ToolTip = StringResources.ReadString(9641);
            this.lcbTemplate.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.ButtonEdit_Templates_ButtonClick);
            this.lcbTemplate.EditValueChanged += new System.EventHandler(this.LookUpEdit_EditValueChanged);
            // 
            // gridLookUpEditView
            // 
            this.gridLookUpEditView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colPkey,
            this.colName});
            this.gridLookUpEditView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.gridLookUpEditView.Name = StringResources.ReadString(9680);
            this.gridLookUpEditView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridLookUpEditView.OptionsView.ShowGroupPanel = false;
            // 
            // colPkey
            // 
            this.colPkey.Caption = StringResources.ReadString(9719);
            this.colPkey.FieldName = StringResources.ReadString(4088);
            this.colPkey.Name = StringResources.ReadString(7272);
            this.colPkey.Visible = true;
            this.colPkey.VisibleIndex = 0;
            this.colPkey.Width = 85;
            // 
            // colName
            // 
            this.colName.Caption = StringResources.ReadString(4106);
            this.colName.FieldName = StringResources.ReadString(4106);
            this.colName.Name = StringResources.ReadString(7295);
            this.colName.Visible = true;
            this.colName.VisibleIndex = 1;
            this.colName.Width = 298;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(278, 77);
            this.btnCancel.Name = StringResources.ReadString(2273);
            this.btnCancel.Size = new System.Drawing.Size(82, 22);
            this.btnCancel.StyleController = this.layoutControl;
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = StringResources.ReadString(5888);
            this.btnCancel.ToolTip = StringResources.ReadString(9724);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(201, 77);
            this.btnOk.Name = StringResources.ReadString(2171);
            this.btnOk.Size = new System.Drawing.Size(73, 22);
            this.btnOk.StyleController = this.layoutControl;
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = StringResources.ReadString(5949);
            this.btnOk.ToolTip = StringResources.ReadString(9773);
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(100, 53);
            this.tbName.Name = StringResources.ReadString(2300);
            this.tbName.Size = new System.Drawing.Size(260, 20);
            this.tbName.StyleController = this.layoutControl;
            this.tbName.TabIndex = 4;
            this.tbName.ToolTip = StringResources.ReadString(9820);
            // 
            // layoutControlGroup
            // 
            this.layoutControlGroup.CustomizationFormText = StringResources.ReadString(2361);
            this.layoutControlGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup.GroupBordersVisible = false;
            this.layoutControlGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemName,
            this.emptySpaceItem,
            this.layoutItemOk,
            this.layoutItemCancel,
            this.layoutItemTemplate,
            this.labelItem});
            this.layoutControlGroup.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup.Name = StringResources.ReadString(803);
            this.layoutControlGroup.Size = new System.Drawing.Size(372, 112);
            this.layoutControlGroup.Text = StringResources.ReadString(803);
            this.layoutControlGroup.TextVisible = false;
            // 
            // emptySpaceItem
            // 
            this.emptySpaceItem.CustomizationFormText = StringResources.ReadString(3232);
            this.emptySpaceItem.Location = new System.Drawing.Point(0, 65);
            this.emptySpaceItem.Name = StringResources.ReadString(3232);
            this.emptySpaceItem.Size = new System.Drawing.Size(189, 27);
            this.emptySpaceItem.Text = StringResources.ReadString(3232);
            this.emptySpaceItem.TextSize = new System.Drawing.Size(0, 0);
            // 
            // labelItem
            // 
            this.labelItem.CustomizationFormText = StringResources.ReadString(9867);
            this.labelItem.Location = new System.Drawing.Point(0, 0);
            this.labelItem.Name = StringResources.ReadString(9904);
            this.labelItem.Size = new System.Drawing.Size(352, 17);
            this.labelItem.Text = StringResources.ReadString(9867);
            this.labelItem.TextSize = new System.Drawing.Size(84, 13);
            // 
            // xpCollectionTemplates
            // 
            this.xpCollectionTemplates.DisplayableProperties = StringResources.ReadString(9937);
            this.xpCollectionTemplates.ObjectType = typeof(Marketing.BO.Templates);
            // 
            // layoutItemName
            // 
            this.layoutItemName.Control = this.tbName;
            this.layoutItemName.CustomizationFormText = StringResources.ReadString(3625);
            this.layoutItemName.Location = new System.Drawing.Point(0, 41);
            this.layoutItemName.Name = StringResources.ReadString(3625);
            this.layoutItemName.Size = new System.Drawing.Size(352, 24);
            this.layoutItemName.Text = StringResources.ReadString(9964);
            this.layoutItemName.TextSize = new System.Drawing.Size(84, 13);
            // 
            // layoutItemOk
            // 
            this.layoutItemOk.Control = this.btnOk;
            this.layoutItemOk.CustomizationFormText = StringResources.ReadString(2630);
            this.layoutItemOk.Location = new System.Drawing.Point(189, 65);
            this.layoutItemOk.MaxSize = new System.Drawing.Size(77, 26);
            this.layoutItemOk.MinSize = new System.Drawing.Size(77, 26);
            this.layoutItemOk.Name = StringResources.ReadString(2630);
            this.layoutItemOk.Size = new System.Drawing.Size(77, 27);
            this.layoutItemOk.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutItemOk.Text = StringResources.ReadString(2630);
            this.layoutItemOk.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemOk.TextToControlDistance = 0;
            this.layoutItemOk.TextVisible = false;
            // 
            // layoutItemCancel
            // 
            this.layoutItemCancel.Control = this.btnCancel;
            this.layoutItemCancel.CustomizationFormText = StringResources.ReadString(2667);
            this.layoutItemCancel.Location = new System.Drawing.Point(266, 65);
            this.layoutItemCancel.MaxSize = new System.Drawing.Size(86, 26);
            this.layoutItemCancel.MinSize = new System.Drawing.Size(86, 26);
            this.layoutItemCancel.Name = StringResources.ReadString(2667);
            this.layoutItemCancel.Size = new System.Drawing.Size(86, 27);
            this.layoutItemCancel.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutItemCancel.Text = StringResources.ReadString(2667);
            this.layoutItemCancel.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemCancel.TextToControlDistance = 0;
            this.layoutItemCancel.TextVisible = false;
            // 
            // layoutItemTemplate
            // 
            this.layoutItemTemplate.Control = this.lcbTemplate;
            this.layoutItemTemplate.CustomizationFormText = StringResources.ReadString(2515);
            this.layoutItemTemplate.Location = new System.Drawing.Point(0, 17);
            this.layoutItemTemplate.Name = StringResources.ReadString(2515);
            this.layoutItemTemplate.Size = new System.Drawing.Size(352, 24);
            this.layoutItemTemplate.Text = StringResources.ReadString(9997);
            this.layoutItemTemplate.TextSize = new System.Drawing.Size(84, 13);
            // 
            // FormPropertiesEditTempl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(372, 112);
            this.Controls.Add(this.layoutControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = StringResources.ReadString(10020);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringResources.ReadString(10067);
            this.Load += new System.EventHandler(this.FormAddParam_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lcbTemplate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEditView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.labelItem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.unitOfWork)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionTemplates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemTemplate)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
