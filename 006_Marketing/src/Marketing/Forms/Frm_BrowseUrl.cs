/*
 * Shows a URL in a modal tool window. EnterDialog writes the URL into the top label, hands it to
 * the browsers bar and then blocks in ShowDialog until the window closes. The close button is also
 * the form's CancelButton, so pressing Escape closes the window with DialogResult.Cancel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
namespace Marketing.Forms
{
	public class Frm_BrowseUrl : DevExpress.XtraEditors.XtraForm
	{
		private Shared.ColorMixerDialogHelper dialogHelper;
		private DevExpress.XtraLayout.LayoutControl layoutControl;
		private DevExpress.XtraLayout.LayoutControlGroup layoutRoot;
		private DevExpress.XtraEditors.SimpleButton btnClose;
		private Marketing.Html5Canvas.UcBrowsersBar ucBrowsersBar;
		private DevExpress.XtraLayout.LayoutControlItem layoutItemBrowsers;
		private DevExpress.XtraLayout.LayoutControlItem layoutItemClose;
		private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem;
		private DevExpress.XtraLayout.SimpleLabelItem lblUrl;
		private IContainer components = null;
		public Frm_BrowseUrl()
		{
			this.InitializeComponent();
		}
		public void EnterDialog(string url)
		{
			// A new helper is created on every call and is bound to this form before it is shown.
			this.dialogHelper = new Shared.ColorMixerDialogHelper(this, true);
			this.lblUrl.Text = url;
			// The bar gets the URL before ShowDialog, so it is already filled in when the window
			// first appears.
			this.ucBrowsersBar.EnterControl(url);
			// The dialog result is ignored.
			base.ShowDialog();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
			this.btnClose = new DevExpress.XtraEditors.SimpleButton();
			this.ucBrowsersBar = new Marketing.Html5Canvas.UcBrowsersBar();
			this.layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
			this.layoutItemBrowsers = new DevExpress.XtraLayout.LayoutControlItem();
			this.layoutItemClose = new DevExpress.XtraLayout.LayoutControlItem();
			this.emptySpaceItem = new DevExpress.XtraLayout.EmptySpaceItem();
			this.lblUrl = new DevExpress.XtraLayout.SimpleLabelItem();
			((System.ComponentModel.ISupportInitialize)this.layoutControl).BeginInit();
			this.layoutControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.layoutRoot).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.layoutItemBrowsers).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.layoutItemClose).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.emptySpaceItem).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.lblUrl).BeginInit();
			base.SuspendLayout();
			this.layoutControl.Controls.Add(this.btnClose);
			this.layoutControl.Controls.Add(this.ucBrowsersBar);
			this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutControl.Location = new System.Drawing.Point(0, 0);
			this.layoutControl.Name = Shared.StringResources.ReadString(1);
			this.layoutControl.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle?(new System.Drawing.Rectangle(1423, 304, 250, 350));
			this.layoutControl.Root = this.layoutRoot;
			this.layoutControl.Size = new System.Drawing.Size(512, 149);
			this.layoutControl.TabIndex = 0;
			this.layoutControl.Text = Shared.StringResources.ReadString(1);
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(422, 115);
			this.btnClose.Name = Shared.StringResources.ReadString(8468);
			this.btnClose.Size = new System.Drawing.Size(78, 22);
			this.btnClose.StyleController = this.layoutControl;
			this.btnClose.TabIndex = 5;
			this.btnClose.Text = Shared.StringResources.ReadString(8491);
			this.ucBrowsersBar.Location = new System.Drawing.Point(12, 45);
			this.ucBrowsersBar.Name = Shared.StringResources.ReadString(52725);
			this.ucBrowsersBar.Size = new System.Drawing.Size(488, 66);
			this.ucBrowsersBar.TabIndex = 4;
			this.layoutRoot.CustomizationFormText = Shared.StringResources.ReadString(803);
			this.layoutRoot.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
			this.layoutRoot.GroupBordersVisible = false;
			this.layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[]
			{
				this.layoutItemBrowsers,
				this.layoutItemClose,
				this.emptySpaceItem,
				this.lblUrl
			});
			this.layoutRoot.Location = new System.Drawing.Point(0, 0);
			this.layoutRoot.Name = Shared.StringResources.ReadString(803);
			this.layoutRoot.Size = new System.Drawing.Size(512, 149);
			this.layoutRoot.Text = Shared.StringResources.ReadString(803);
			this.layoutRoot.TextVisible = false;
			this.layoutItemBrowsers.Control = this.ucBrowsersBar;
			this.layoutItemBrowsers.CustomizationFormText = Shared.StringResources.ReadString(52754);
			this.layoutItemBrowsers.Location = new System.Drawing.Point(0, 17);
			this.layoutItemBrowsers.Name = Shared.StringResources.ReadString(3625);
			this.layoutItemBrowsers.Size = new System.Drawing.Size(492, 86);
			this.layoutItemBrowsers.Text = Shared.StringResources.ReadString(52754);
			this.layoutItemBrowsers.TextLocation = DevExpress.Utils.Locations.Top;
			this.layoutItemBrowsers.TextSize = new System.Drawing.Size(241, 13);
			this.layoutItemClose.Control = this.btnClose;
			this.layoutItemClose.CustomizationFormText = Shared.StringResources.ReadString(2478);
			this.layoutItemClose.Location = new System.Drawing.Point(410, 103);
			this.layoutItemClose.MaxSize = new System.Drawing.Size(82, 26);
			this.layoutItemClose.MinSize = new System.Drawing.Size(82, 26);
			this.layoutItemClose.Name = Shared.StringResources.ReadString(2478);
			this.layoutItemClose.Size = new System.Drawing.Size(82, 26);
			this.layoutItemClose.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
			this.layoutItemClose.Text = Shared.StringResources.ReadString(2478);
			this.layoutItemClose.TextSize = new System.Drawing.Size(0, 0);
			this.layoutItemClose.TextToControlDistance = 0;
			this.layoutItemClose.TextVisible = false;
			this.emptySpaceItem.CustomizationFormText = Shared.StringResources.ReadString(3232);
			this.emptySpaceItem.Location = new System.Drawing.Point(0, 103);
			this.emptySpaceItem.Name = Shared.StringResources.ReadString(3232);
			this.emptySpaceItem.Size = new System.Drawing.Size(410, 26);
			this.emptySpaceItem.Text = Shared.StringResources.ReadString(3232);
			this.emptySpaceItem.TextSize = new System.Drawing.Size(0, 0);
			this.lblUrl.CustomizationFormText = Shared.StringResources.ReadString(52857);
			this.lblUrl.Location = new System.Drawing.Point(0, 0);
			this.lblUrl.Name = Shared.StringResources.ReadString(52864);
			this.lblUrl.Size = new System.Drawing.Size(492, 17);
			this.lblUrl.Text = Shared.StringResources.ReadString(52857);
			this.lblUrl.TextSize = new System.Drawing.Size(241, 13);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.CancelButton = this.btnClose;
			base.ClientSize = new System.Drawing.Size(512, 149);
			base.Controls.Add(this.layoutControl);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			base.Name = Shared.StringResources.ReadString(52881);
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Shared.StringResources.ReadString(52908);
			((System.ComponentModel.ISupportInitialize)this.layoutControl).EndInit();
			this.layoutControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.layoutRoot).EndInit();
			((System.ComponentModel.ISupportInitialize)this.layoutItemBrowsers).EndInit();
			((System.ComponentModel.ISupportInitialize)this.layoutItemClose).EndInit();
			((System.ComponentModel.ISupportInitialize)this.emptySpaceItem).EndInit();
			((System.ComponentModel.ISupportInitialize)this.lblUrl).EndInit();
			base.ResumeLayout(false);
		}
	}
}
