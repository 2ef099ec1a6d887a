/*
 * Lets the user pick one merge field from the registry in a modal dialog. EnterDialog puts
 * Image-typed fields in one list and all other fields in the other. It then shows the form and
 * returns the MergeFieldInfo selected in the active tab, or null. While the dialog is open, the
 * selection handlers copy the chosen field's description into the memo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Shared;


namespace Marketing.Forms
{
    public class FormInsertField : XtraForm
    {
        public FormInsertField()
        {
		InitializeComponent();
		
        }
        /// <summary>
        /// Fills both lists and then blocks in ShowDialog until OK or Cancel closes the form.
        /// Calling ShowDialog on its own would show empty lists.
        /// </summary>
        public MergeFieldInfo EnterDialog()
        {
            foreach (var item in MergeFieldRegistry.MergeFields)
            {
                // The comparison is on the exact type, so a property declared as Bitmap or another
                // Image subclass goes to the text list.
                if (item.Value.PropertyInfo.PropertyType.Equals(typeof(Image)))
                {
                    int i = this.imageListBox.Items.Add(item.Value);
                }
                else{
                    int i = this.textListBox.Items.Add(item.Value);
                
                }
               
            }
            // btnOK and btnCancel carry DialogResult values, and AcceptButton and CancelButton map
            // Enter and Esc to them.
            var result=ShowDialog();
			
            // Because && binds tighter than ||, this returns null when the dialog was not
            // confirmed or when neither list has a selection.
            if (result != DialogResult.OK || imageListBox.SelectedIndex < 0 && textListBox.SelectedIndex < 0)
                return null;
			
            // InitializeComponent selects the image tab, so it stays active unless the user
            // switches tabs.
            if (this.tabbedGroup.SelectedTabPage == this.imageTabGroup)
            {
                return (imageListBox.SelectedValue as MergeFieldInfo);
            }
            else if (this.tabbedGroup.SelectedTabPage == this.textTabGroup)
            {
                return (this.textListBox.SelectedValue as MergeFieldInfo);
            }

            return null;
        }
        /// <summary>
        /// The null check skips the update when the selection is cleared, so the previous
        /// description stays in the memo.
        /// </summary>
        private void ImageList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (imageListBox.SelectedItem == null)
                    return;
            
            var h = (this.imageListBox.SelectedItem as MergeFieldInfo);
            
            this.descriptionMemo.Text = h.Description;
        }
        private void TextList_SelectedIndexChanged(object sender, EventArgs e)
        {             
            if (textListBox.SelectedItem == null)
            {
                return;
            }

            var h = (textListBox.SelectedItem as MergeFieldInfo);

            this.descriptionMemo.Text = h.Description;

        }
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
		
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.textListBox = new DevExpress.XtraEditors.ListBoxControl();
            this.descriptionMemo = new DevExpress.XtraEditors.MemoEdit();
            this.imageListBox = new DevExpress.XtraEditors.ListBoxControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.layoutRootGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutItemOK = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutItemCancel = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItemButtons = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutItemDescription = new DevExpress.XtraLayout.LayoutControlItem();
            this.tabbedGroup = new DevExpress.XtraLayout.TabbedControlGroup();
            this.imageTabGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutItemImageList = new DevExpress.XtraLayout.LayoutControlItem();
            this.textTabGroup = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutItemTextList = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItemSpare = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textListBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionMemo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageListBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutRootGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItemButtons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageTabGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemImageList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textTabGroup)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemTextList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItemSpare)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl
            // 
            this.layoutControl.Controls.Add(this.textListBox);
            this.layoutControl.Controls.Add(this.descriptionMemo);
            this.layoutControl.Controls.Add(this.imageListBox);
            this.layoutControl.Controls.Add(this.btnCancel);
            this.layoutControl.Controls.Add(this.btnOK);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl.Location = new System.Drawing.Point(0, 0);
            this.layoutControl.Name = "layoutControl1";
            this.layoutControl.Root = this.layoutRootGroup;
            this.layoutControl.Size = new System.Drawing.Size(294, 472);
            this.layoutControl.TabIndex = 0;
            this.layoutControl.Text = "layoutControl1";
            // 
            // textListBox
            // 
            this.textListBox.Location = new System.Drawing.Point(24, 44);
            this.textListBox.Name = "listBoxControl1";
            this.textListBox.Size = new System.Drawing.Size(246, 277);
            this.textListBox.StyleController = this.layoutControl;
            this.textListBox.TabIndex = 12;
            this.textListBox.SelectedIndexChanged += new System.EventHandler(this.TextList_SelectedIndexChanged);
            // 
            // descriptionMemo
            // 
            this.descriptionMemo.Location = new System.Drawing.Point(12, 353);
            this.descriptionMemo.Name = "memoEdit1";
            this.descriptionMemo.Size = new System.Drawing.Size(270, 79);
            this.descriptionMemo.StyleController = this.layoutControl;
            this.descriptionMemo.TabIndex = 11;
            // 
            // imageListBox
            // 
            this.imageListBox.Location = new System.Drawing.Point(24, 44);
            this.imageListBox.Name = "listBoxControl2";
            this.imageListBox.Size = new System.Drawing.Size(246, 277);
            this.imageListBox.StyleController = this.layoutControl;
            this.imageListBox.TabIndex = 10;
            this.imageListBox.SelectedIndexChanged += new System.EventHandler(this.ImageList_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(213, 436);
            this.btnCancel.Name = "simpleButton2";
            this.btnCancel.Size = new System.Drawing.Size(63, 24);
            this.btnCancel.StyleController = this.layoutControl;
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(147, 436);
            this.btnOK.Name = "simpleButton1";
            this.btnOK.Size = new System.Drawing.Size(62, 24);
            this.btnOK.StyleController = this.layoutControl;
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            // 
            // layoutRootGroup
            // 
            this.layoutRootGroup.CustomizationFormText = "Root";
            this.layoutRootGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutRootGroup.GroupBordersVisible = false;
            this.layoutRootGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemOK,
            this.layoutItemCancel,
            this.emptySpaceItemButtons,
            this.layoutItemDescription,
            this.tabbedGroup});
            this.layoutRootGroup.Location = new System.Drawing.Point(0, 0);
            this.layoutRootGroup.Name = "Root";
            this.layoutRootGroup.Size = new System.Drawing.Size(294, 472);
            this.layoutRootGroup.Text = "Root";
            this.layoutRootGroup.TextVisible = false;
            // 
            // layoutItemOK
            // 
            this.layoutItemOK.Control = this.btnOK;
            this.layoutItemOK.CustomizationFormText = "btnOK";
            this.layoutItemOK.Location = new System.Drawing.Point(135, 424);
            this.layoutItemOK.MaxSize = new System.Drawing.Size(66, 28);
            this.layoutItemOK.MinSize = new System.Drawing.Size(66, 28);
            this.layoutItemOK.Name = "btnOK";
            this.layoutItemOK.Size = new System.Drawing.Size(66, 28);
            this.layoutItemOK.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutItemOK.Text = "btnOK";
            this.layoutItemOK.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemOK.TextToControlDistance = 0;
            this.layoutItemOK.TextVisible = false;
            // 
            // layoutItemCancel
            // 
            this.layoutItemCancel.Control = this.btnCancel;
            this.layoutItemCancel.CustomizationFormText = "btnCancel";
            this.layoutItemCancel.Location = new System.Drawing.Point(201, 424);
            this.layoutItemCancel.MaxSize = new System.Drawing.Size(67, 28);
            this.layoutItemCancel.MinSize = new System.Drawing.Size(67, 28);
            this.layoutItemCancel.Name = "btnCancel";
            this.layoutItemCancel.Size = new System.Drawing.Size(73, 28);
            this.layoutItemCancel.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutItemCancel.Text = "btnCancel";
            this.layoutItemCancel.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemCancel.TextToControlDistance = 0;
            this.layoutItemCancel.TextVisible = false;
            // 
            // emptySpaceItemButtons
            // 
            this.emptySpaceItemButtons.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItemButtons.Location = new System.Drawing.Point(0, 424);
            this.emptySpaceItemButtons.MaxSize = new System.Drawing.Size(135, 28);
            this.emptySpaceItemButtons.MinSize = new System.Drawing.Size(135, 28);
            this.emptySpaceItemButtons.Name = "emptySpaceItem1";
            this.emptySpaceItemButtons.Size = new System.Drawing.Size(135, 28);
            this.emptySpaceItemButtons.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.emptySpaceItemButtons.Text = "emptySpaceItem1";
            this.emptySpaceItemButtons.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutItemDescription
            // 
            this.layoutItemDescription.Control = this.descriptionMemo;
            this.layoutItemDescription.CustomizationFormText = "סיכום שדה:";
            this.layoutItemDescription.Location = new System.Drawing.Point(0, 325);
            this.layoutItemDescription.Name = "layoutControlItem4";
            this.layoutItemDescription.Size = new System.Drawing.Size(274, 99);
            this.layoutItemDescription.Text = "סיכום שדה:";
            this.layoutItemDescription.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutItemDescription.TextSize = new System.Drawing.Size(53, 13);
            // 
            // tabbedGroup
            // 
            this.tabbedGroup.CustomizationFormText = "tabbedControlGroup1";
            this.tabbedGroup.Location = new System.Drawing.Point(0, 0);
            this.tabbedGroup.Name = "tabbedControlGroup1";
            this.tabbedGroup.SelectedTabPage = this.imageTabGroup;
            this.tabbedGroup.SelectedTabPageIndex = 0;
            this.tabbedGroup.Size = new System.Drawing.Size(274, 325);
            this.tabbedGroup.TabPages.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.imageTabGroup,
            this.textTabGroup});
            this.tabbedGroup.Text = "tabbedControlGroup1";
            // 
            // imageTabGroup
            // 
            this.imageTabGroup.CustomizationFormText = "רשימת תמונות";
            this.imageTabGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemImageList});
            this.imageTabGroup.Location = new System.Drawing.Point(0, 0);
            this.imageTabGroup.Name = "layoutControlGroup1";
            this.imageTabGroup.Size = new System.Drawing.Size(250, 281);
            this.imageTabGroup.Text = "רשימת תמונות";
            // 
            // layoutItemImageList
            // 
            this.layoutItemImageList.Control = this.imageListBox;
            this.layoutItemImageList.CustomizationFormText = "imageListBox";
            this.layoutItemImageList.Location = new System.Drawing.Point(0, 0);
            this.layoutItemImageList.Name = "imageListBox";
            this.layoutItemImageList.Size = new System.Drawing.Size(250, 281);
            this.layoutItemImageList.Text = "imageListBox";
            this.layoutItemImageList.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutItemImageList.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemImageList.TextToControlDistance = 0;
            this.layoutItemImageList.TextVisible = false;
            // 
            // textTabGroup
            // 
            this.textTabGroup.CustomizationFormText = "שדות טקסט";
            this.textTabGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutItemTextList});
            this.textTabGroup.Location = new System.Drawing.Point(0, 0);
            this.textTabGroup.Name = "layoutControlGroup2";
            this.textTabGroup.Size = new System.Drawing.Size(250, 281);
            this.textTabGroup.Text = "שדות טקסט";
            // 
            // layoutItemTextList
            // 
            this.layoutItemTextList.Control = this.textListBox;
            this.layoutItemTextList.CustomizationFormText = "layoutControlItemTextList";
            this.layoutItemTextList.Location = new System.Drawing.Point(0, 0);
            this.layoutItemTextList.Name = "layoutControlItemTextList";
            this.layoutItemTextList.Size = new System.Drawing.Size(250, 281);
            this.layoutItemTextList.Text = "layoutControlItemTextList";
            this.layoutItemTextList.TextSize = new System.Drawing.Size(0, 0);
            this.layoutItemTextList.TextToControlDistance = 0;
            this.layoutItemTextList.TextVisible = false;
            // 
            // emptySpaceItemSpare
            // 
            this.emptySpaceItemSpare.CustomizationFormText = "layoutControlItem4";
            this.emptySpaceItemSpare.Location = new System.Drawing.Point(134, 24);
            this.emptySpaceItemSpare.Name = "layoutControlItem4";
            this.emptySpaceItemSpare.Size = new System.Drawing.Size(134, 24);
            this.emptySpaceItemSpare.Text = "layoutControlItem4";
            this.emptySpaceItemSpare.TextSize = new System.Drawing.Size(0, 0);
            // 
            // FormInsertField
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(294, 472);
            this.Controls.Add(this.layoutControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "OBLANIXFormInsertField_2011-10-10";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "הוספת שדה מיזוג";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textListBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.descriptionMemo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageListBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutRootGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItemButtons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabbedGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageTabGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemImageList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textTabGroup)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutItemTextList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItemSpare)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl;
        private DevExpress.XtraLayout.LayoutControlGroup layoutRootGroup;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemOK;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemCancel;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItemButtons;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItemSpare;
        private DevExpress.XtraEditors.ListBoxControl imageListBox;
        private DevExpress.XtraEditors.MemoEdit descriptionMemo;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemDescription;
        private DevExpress.XtraEditors.ListBoxControl textListBox;
        private DevExpress.XtraLayout.TabbedControlGroup tabbedGroup;
        private DevExpress.XtraLayout.LayoutControlGroup imageTabGroup;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemImageList;
        private DevExpress.XtraLayout.LayoutControlGroup textTabGroup;
        private DevExpress.XtraLayout.LayoutControlItem layoutItemTextList;
        /// <summary>
        /// Never assigned in this class, so the null check in Dispose skips it.
        /// </summary>
        System.ComponentModel.IContainer components = null;
    }
}
