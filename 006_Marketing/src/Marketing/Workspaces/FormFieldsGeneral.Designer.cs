namespace Marketing.Workspaces
{
    // The designer part of FormFieldsGeneral: just the controls and fields its code uses, each
    // editor under the name of the field the code binds to it.
    partial class FormFieldsGeneral
    {
        private System.ComponentModel.IContainer components = null;
        private Shared.ColorMixerDialogHelper formDataSource;
        private DevExpress.Xpo.UnitOfWork unitOfWork3;
        private string textValue1, textValue2, textValue3, textValue4, textValue5;
        private System.Windows.Forms.BindingSource bindingSource;
        private DevExpress.XtraEditors.CheckEdit textEdit1, textEdit2, textEdit3, textEdit4, textEdit5, textEdit6, textEdit7, textEdit8,
            textEdit9, textEdit10, textEdit11, textEdit12, textEdit13, textEdit14, textEdit15, textEdit16, textEdit17, textEdit18,
            textEdit19, textEdit20, textEdit21, textEdit22;
        private DevExpress.XtraEditors.CheckEdit pictureEdit;
        private DevExpress.XtraEditors.CheckEdit memoEdit1, memoEdit2, memoEdit3;
        private DevExpress.XtraEditors.CheckEdit spinEdit;
        private DevExpress.XtraEditors.CheckEdit checkEdit1, checkEdit2, checkEdit3, checkEdit4;
        private DevExpress.XtraEditors.CheckEdit comboBoxEdit;
        private DevExpress.XtraEditors.CheckEdit radioGroup1, radioGroup2;
        private DevExpress.XtraEditors.ListBoxControl listBoxControl1, fontSourceList;

        public FormFieldsGeneral()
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.textEdit1 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit2 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit3 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit4 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit5 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit6 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit7 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit8 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit9 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit10 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit11 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit12 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit13 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit14 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit15 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit16 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit17 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit18 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit19 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit20 = new DevExpress.XtraEditors.CheckEdit();
            this.textEdit21 = new DevExpress.XtraEditors.CheckEdit(); this.textEdit22 = new DevExpress.XtraEditors.CheckEdit();
            this.pictureEdit = new DevExpress.XtraEditors.CheckEdit();
            this.memoEdit1 = new DevExpress.XtraEditors.CheckEdit(); this.memoEdit2 = new DevExpress.XtraEditors.CheckEdit();
            this.memoEdit3 = new DevExpress.XtraEditors.CheckEdit();
            this.spinEdit = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit1 = new DevExpress.XtraEditors.CheckEdit(); this.checkEdit2 = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit3 = new DevExpress.XtraEditors.CheckEdit(); this.checkEdit4 = new DevExpress.XtraEditors.CheckEdit();
            this.comboBoxEdit = new DevExpress.XtraEditors.CheckEdit();
            this.radioGroup1 = new DevExpress.XtraEditors.CheckEdit(); this.radioGroup2 = new DevExpress.XtraEditors.CheckEdit();
            this.listBoxControl1 = new DevExpress.XtraEditors.ListBoxControl();
            this.fontSourceList = new DevExpress.XtraEditors.ListBoxControl();
            var fields = new System.Windows.Forms.TableLayoutPanel { Dock = System.Windows.Forms.DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            var buttons = new System.Windows.Forms.FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Bottom, Height = 36, FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft };
            var btnOk = new DevExpress.XtraEditors.SimpleButton { Text = "OK", DialogResult = System.Windows.Forms.DialogResult.OK };
            var btnCancel = new DevExpress.XtraEditors.SimpleButton { Text = "Cancel", DialogResult = System.Windows.Forms.DialogResult.Cancel };
            var btnUploadLogo = new DevExpress.XtraEditors.SimpleButton { Text = "Upload logo", Width = 100 };
            var linkServices = new System.Windows.Forms.LinkLabel { Text = "Services", AutoSize = true };
            this.SuspendLayout();
            // Every editor with the name of the field its code binds, then the two service lists.
            string[] captions = { "Business", "Image", "Lawyers", "Name", "Attention", "Description", "Slogan", "Address", "PhoneNumber",
                "Contact", "Cellphone", "Email", "WebPage", "Facebook", "GooglePlus", "Twitter", "Youtube", "Instagram", "Pinterest",
                "Gibbon", "Lickr", "LinkedIn", "Vimeo", "Stumbleupon", "Viadeo", "TumblIr", "Delicius", "Digg", "Tuenti", "FriendFeed",
                "Identica", "AboutMe", "Badoo", "Virb", "Photo service", "Video service" };
            System.Windows.Forms.Control[] editors = { textEdit9, pictureEdit, textEdit1, textEdit4, textEdit6, textEdit5, textEdit3, textEdit2,
                memoEdit1, textEdit7, textEdit8, textEdit10, spinEdit, textEdit11, checkEdit1, textEdit22, textEdit21, comboBoxEdit, textEdit20,
                textEdit19, textEdit18, radioGroup2, radioGroup1, memoEdit2, memoEdit3, textEdit15, textEdit14, textEdit13, textEdit12,
                textEdit16, checkEdit3, checkEdit2, checkEdit4, textEdit17, listBoxControl1, fontSourceList };
            for (int i = 0; i < editors.Length; i++)
            {
                editors[i].Width = 300;
                fields.Controls.Add(new System.Windows.Forms.Label { Text = captions[i], AutoSize = true }, 0, i);
                fields.Controls.Add(editors[i], 1, i);
            }
            this.listBoxControl1.Height = this.fontSourceList.Height = 80;
            this.listBoxControl1.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.DrawUploaderItem);
            this.fontSourceList.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.DrawUploaderItem2);
            btnUploadLogo.Click += new System.EventHandler(this.UploadPhotoToService);
            linkServices.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleLinkClicked);
            buttons.Controls.AddRange(new System.Windows.Forms.Control[] { btnCancel, btnOk, btnUploadLogo, linkServices });
            this.Controls.Add(fields);
            this.Controls.Add(buttons);
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 600);
            this.Text = "General settings";
            this.Load += new System.EventHandler(this.InitializePhotoFolder);
            this.ResumeLayout(false);
        }
    }
}
