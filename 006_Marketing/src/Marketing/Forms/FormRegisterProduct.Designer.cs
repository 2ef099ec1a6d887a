namespace Marketing.Forms
{
    partial class FormRegisterProduct
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormRegisterProduct));
            this.layoutControl = new DevExpress.XtraLayout.LayoutControl();
            this.mmoMachineCode = new DevExpress.XtraEditors.MemoEdit();
            this.btnPayInfo = new DevExpress.XtraEditors.SimpleButton();
            this.picQR = new DevExpress.XtraEditors.PictureEdit();
            this.mmoWayInfo = new DevExpress.XtraEditors.MemoEdit();
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnWay2 = new DevExpress.XtraEditors.SimpleButton();
            this.mmoActiveCode = new DevExpress.XtraEditors.MemoEdit();
            this.mmoWay1Title = new DevExpress.XtraEditors.MemoEdit();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).BeginInit();
            this.layoutControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mmoMachineCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQR.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mmoWayInfo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mmoActiveCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mmoWay1Title.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl
            // 
            this.layoutControl.Controls.Add(this.mmoMachineCode);
            this.layoutControl.Controls.Add(this.btnPayInfo);
            this.layoutControl.Controls.Add(this.picQR);
            this.layoutControl.Controls.Add(this.mmoWayInfo);
            this.layoutControl.Controls.Add(this.btnOK);
            this.layoutControl.Controls.Add(this.btnWay2);
            this.layoutControl.Controls.Add(this.mmoActiveCode);
            this.layoutControl.Controls.Add(this.mmoWay1Title);
            this.layoutControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl.Location = new System.Drawing.Point(0, 0);
            this.layoutControl.Name = "layoutControl1";
            this.layoutControl.Root = this.layoutControlGroup1;
            this.layoutControl.Size = new System.Drawing.Size(533, 389);
            this.layoutControl.TabIndex = 0;
            this.layoutControl.Text = "layoutControl1";
            // 
            // memoEdit3
            // 
            this.mmoMachineCode.Location = new System.Drawing.Point(12, 192);
            this.mmoMachineCode.Name = "memoEdit3";
            this.mmoMachineCode.Properties.ReadOnly = true;
            this.mmoMachineCode.Size = new System.Drawing.Size(509, 36);
            this.mmoMachineCode.StyleController = this.layoutControl;
            this.mmoMachineCode.TabIndex = 9;
            // 
            // simpleButton1
            // 
            this.btnPayInfo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnPayInfo.Location = new System.Drawing.Point(446, 355);
            this.btnPayInfo.Name = "simpleButton1";
            this.btnPayInfo.Size = new System.Drawing.Size(75, 22);
            this.btnPayInfo.StyleController = this.layoutControl;
            this.btnPayInfo.TabIndex = 8;
            this.btnPayInfo.Text = "取消";
            // 
            // pictureEdit1
            // 
            this.picQR.EditValue = ((object)(resources.GetObject("pictureEdit1.EditValue")));
            this.picQR.Location = new System.Drawing.Point(12, 355);
            this.picQR.Name = "pictureEdit1";
            this.picQR.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            this.picQR.Size = new System.Drawing.Size(36, 22);
            this.picQR.StyleController = this.layoutControl;
            this.picQR.TabIndex = 7;
            // 
            // memoEdit1
            // 
            this.mmoWayInfo.Location = new System.Drawing.Point(12, 28);
            this.mmoWayInfo.Name = "memoEdit1";
            this.mmoWayInfo.Properties.ReadOnly = true;
            this.mmoWayInfo.Size = new System.Drawing.Size(509, 59);
            this.mmoWayInfo.StyleController = this.layoutControl;
            this.mmoWayInfo.TabIndex = 6;
            // 
            // simpleButton2
            // 
            this.btnOK.Location = new System.Drawing.Point(351, 355);
            this.btnOK.Name = "simpleButton2";
            this.btnOK.Size = new System.Drawing.Size(91, 22);
            this.btnOK.StyleController = this.layoutControl;
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "登记";
            this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // btnWay2
            // 
            this.btnWay2.Location = new System.Drawing.Point(180, 355);
            this.btnWay2.Name = "btnWay2";
            this.btnWay2.Size = new System.Drawing.Size(167, 22);
            this.btnWay2.StyleController = this.layoutControl;
            this.btnWay2.TabIndex = 4;
            this.btnWay2.Text = "开通服务请与我们联系";
            this.btnWay2.Click += new System.EventHandler(this.BtnWay2_Click);
            // 
            // memoEdit2
            // 
            this.mmoActiveCode.Location = new System.Drawing.Point(12, 248);
            this.mmoActiveCode.Name = "memoEdit2";
            this.mmoActiveCode.Size = new System.Drawing.Size(509, 103);
            this.mmoActiveCode.StyleController = this.layoutControl;
            this.mmoActiveCode.TabIndex = 1;
            // 
            // memoEdit4
            // 
            this.mmoWay1Title.Location = new System.Drawing.Point(12, 107);
            this.mmoWay1Title.Name = "memoEdit4";
            this.mmoWay1Title.Properties.ReadOnly = true;
            this.mmoWay1Title.Size = new System.Drawing.Size(509, 65);
            this.mmoWay1Title.StyleController = this.layoutControl;
            this.mmoWay1Title.TabIndex = 2;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.CustomizationFormText = "layoutControlGroup1";
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem9,
            this.layoutControlItem8,
            this.emptySpaceItem1,
            this.layoutControlItem5,
            this.layoutControlItem1,
            this.layoutControlItem3,
            this.layoutControlItem7,
            this.layoutControlItem4,
            this.layoutControlItem2});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(533, 389);
            this.layoutControlGroup1.Text = "layoutControlGroup1";
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem9
            // 
            this.layoutControlItem9.Control = this.btnWay2;
            this.layoutControlItem9.CustomizationFormText = "layoutControlItem8";
            this.layoutControlItem9.Location = new System.Drawing.Point(168, 343);
            this.layoutControlItem9.MaxSize = new System.Drawing.Size(171, 26);
            this.layoutControlItem9.MinSize = new System.Drawing.Size(171, 26);
            this.layoutControlItem9.Name = "layoutControlItem8";
            this.layoutControlItem9.Size = new System.Drawing.Size(171, 26);
            this.layoutControlItem9.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem9.Text = "layoutControlItem8";
            this.layoutControlItem9.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem9.TextToControlDistance = 0;
            this.layoutControlItem9.TextVisible = false;
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.btnOK;
            this.layoutControlItem8.CustomizationFormText = "layoutControlItem7";
            this.layoutControlItem8.Location = new System.Drawing.Point(339, 343);
            this.layoutControlItem8.MaxSize = new System.Drawing.Size(95, 26);
            this.layoutControlItem8.MinSize = new System.Drawing.Size(95, 26);
            this.layoutControlItem8.Name = "layoutControlItem7";
            this.layoutControlItem8.Size = new System.Drawing.Size(95, 26);
            this.layoutControlItem8.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem8.Text = "layoutControlItem7";
            this.layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem8.TextToControlDistance = 0;
            this.layoutControlItem8.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.CustomizationFormText = "emptySpaceItem1";
            this.emptySpaceItem1.Location = new System.Drawing.Point(40, 343);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(128, 26);
            this.emptySpaceItem1.Text = "emptySpaceItem1";
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.btnPayInfo;
            this.layoutControlItem5.CustomizationFormText = "layoutControlItem5";
            this.layoutControlItem5.Location = new System.Drawing.Point(434, 343);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(79, 26);
            this.layoutControlItem5.Text = "layoutControlItem5";
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextToControlDistance = 0;
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.mmoWay1Title;
            this.layoutControlItem1.CustomizationFormText = "第二种方式：向经销商支付软 件授权金额";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 79);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(513, 85);
            this.layoutControlItem1.Text = "第二种方式：向经销商支付软 件授权金额";
            this.layoutControlItem1.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem1.TextSize = new System.Drawing.Size(485, 13);
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.mmoActiveCode;
            this.layoutControlItem3.CustomizationFormText = "软件激活码";
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 220);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(513, 123);
            this.layoutControlItem3.Text = "软件激活码";
            this.layoutControlItem3.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem3.TextSize = new System.Drawing.Size(485, 13);
            // 
            // layoutControlItem7
            // 
            this.layoutControlItem7.Control = this.picQR;
            this.layoutControlItem7.CustomizationFormText = "layoutControlItem7";
            this.layoutControlItem7.Location = new System.Drawing.Point(0, 343);
            this.layoutControlItem7.Name = "layoutControlItem7";
            this.layoutControlItem7.Size = new System.Drawing.Size(40, 26);
            this.layoutControlItem7.Text = "layoutControlItem7";
            this.layoutControlItem7.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem7.TextToControlDistance = 0;
            this.layoutControlItem7.TextVisible = false;
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.mmoMachineCode;
            this.layoutControlItem4.CustomizationFormText = "硬件特性码";
            this.layoutControlItem4.Location = new System.Drawing.Point(0, 164);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new System.Drawing.Size(513, 56);
            this.layoutControlItem4.Text = "硬件特性码";
            this.layoutControlItem4.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem4.TextSize = new System.Drawing.Size(485, 13);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.mmoWayInfo;
            this.layoutControlItem2.CustomizationFormText = "layoutControlItem2";
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(513, 79);
            this.layoutControlItem2.Text = "第一种方式：请将以下硬件特 性码发送给我们的客服，\r\n来获取软件激活码，激活软件。";
            this.layoutControlItem2.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItem2.TextSize = new System.Drawing.Size(485, 13);
            // 
            // FormRegisterProduct
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnPayInfo;
            this.ClientSize = new System.Drawing.Size(533, 389);
            this.Controls.Add(this.layoutControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FormRegisterProduct";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "软件产品授权管理";
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl)).EndInit();
            this.layoutControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mmoMachineCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picQR.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mmoWayInfo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mmoActiveCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mmoWay1Title.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl;
        private DevExpress.XtraEditors.MemoEdit mmoMachineCode;
        private DevExpress.XtraEditors.SimpleButton btnPayInfo;
        private DevExpress.XtraEditors.PictureEdit picQR;
        private DevExpress.XtraEditors.MemoEdit mmoWayInfo;
        private DevExpress.XtraEditors.SimpleButton btnOK;
        private DevExpress.XtraEditors.SimpleButton btnWay2;
        private DevExpress.XtraEditors.MemoEdit mmoActiveCode;
        private DevExpress.XtraEditors.MemoEdit mmoWay1Title;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
    }
}
