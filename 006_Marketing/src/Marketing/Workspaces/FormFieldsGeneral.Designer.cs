namespace Marketing.Workspaces
{
    // The designer part of FormFieldsGeneral: just the controls and fields its code uses, each
    // editor under the name of the field the code binds to it.
    partial class FormFieldsGeneral
    {
        private System.ComponentModel.IContainer components = null;
        private Shared.ColorMixerDialogHelper formDataSource;
        private DevExpress.Xpo.UnitOfWork unitOfWork;
        private string imagePath, imagesFolder, photoId, messageText, messageCaption;
        private System.Windows.Forms.BindingSource bindingSource;
        private DevExpress.XtraEditors.CheckEdit chkLawyers, chkAddress, chkSlogan, chkName, chkDescription, chkAttention, chkContact, chkCellphone,
            chkBusiness, chkEmail, chkFacebook, chkTuenti, chkDigg, chkDelicius, chkTumblIr, chkFriendFeed, chkVirb, chkLickr,
            chkGibbon, chkPinterest, chkYoutube, chkTwitter;
        private DevExpress.XtraEditors.CheckEdit chkImage;
        private DevExpress.XtraEditors.CheckEdit chkPhoneNumber, chkStumbleupon, chkViadeo;
        private DevExpress.XtraEditors.CheckEdit chkWebPage;
        private DevExpress.XtraEditors.CheckEdit chkGooglePlus, chkAboutMe, chkIdentica, chkBadoo;
        private DevExpress.XtraEditors.CheckEdit chkInstagram;
        private DevExpress.XtraEditors.CheckEdit chkVimeo, chkLinkedIn;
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
            this.chkLawyers = new DevExpress.XtraEditors.CheckEdit(); this.chkAddress = new DevExpress.XtraEditors.CheckEdit();
            this.chkSlogan = new DevExpress.XtraEditors.CheckEdit(); this.chkName = new DevExpress.XtraEditors.CheckEdit();
            this.chkDescription = new DevExpress.XtraEditors.CheckEdit(); this.chkAttention = new DevExpress.XtraEditors.CheckEdit();
            this.chkContact = new DevExpress.XtraEditors.CheckEdit(); this.chkCellphone = new DevExpress.XtraEditors.CheckEdit();
            this.chkBusiness = new DevExpress.XtraEditors.CheckEdit(); this.chkEmail = new DevExpress.XtraEditors.CheckEdit();
            this.chkFacebook = new DevExpress.XtraEditors.CheckEdit(); this.chkTuenti = new DevExpress.XtraEditors.CheckEdit();
            this.chkDigg = new DevExpress.XtraEditors.CheckEdit(); this.chkDelicius = new DevExpress.XtraEditors.CheckEdit();
            this.chkTumblIr = new DevExpress.XtraEditors.CheckEdit(); this.chkFriendFeed = new DevExpress.XtraEditors.CheckEdit();
            this.chkVirb = new DevExpress.XtraEditors.CheckEdit(); this.chkLickr = new DevExpress.XtraEditors.CheckEdit();
            this.chkGibbon = new DevExpress.XtraEditors.CheckEdit(); this.chkPinterest = new DevExpress.XtraEditors.CheckEdit();
            this.chkYoutube = new DevExpress.XtraEditors.CheckEdit(); this.chkTwitter = new DevExpress.XtraEditors.CheckEdit();
            this.chkImage = new DevExpress.XtraEditors.CheckEdit();
            this.chkPhoneNumber = new DevExpress.XtraEditors.CheckEdit(); this.chkStumbleupon = new DevExpress.XtraEditors.CheckEdit();
            this.chkViadeo = new DevExpress.XtraEditors.CheckEdit();
            this.chkWebPage = new DevExpress.XtraEditors.CheckEdit();
            this.chkGooglePlus = new DevExpress.XtraEditors.CheckEdit(); this.chkAboutMe = new DevExpress.XtraEditors.CheckEdit();
            this.chkIdentica = new DevExpress.XtraEditors.CheckEdit(); this.chkBadoo = new DevExpress.XtraEditors.CheckEdit();
            this.chkInstagram = new DevExpress.XtraEditors.CheckEdit();
            this.chkVimeo = new DevExpress.XtraEditors.CheckEdit(); this.chkLinkedIn = new DevExpress.XtraEditors.CheckEdit();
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
            System.Windows.Forms.Control[] editors = { chkBusiness, chkImage, chkLawyers, chkName, chkAttention, chkDescription, chkSlogan, chkAddress,
                chkPhoneNumber, chkContact, chkCellphone, chkEmail, chkWebPage, chkFacebook, chkGooglePlus, chkTwitter, chkYoutube, chkInstagram, chkPinterest,
                chkGibbon, chkLickr, chkLinkedIn, chkVimeo, chkStumbleupon, chkViadeo, chkTumblIr, chkDelicius, chkDigg, chkTuenti,
                chkFriendFeed, chkIdentica, chkAboutMe, chkBadoo, chkVirb, listBoxControl1, fontSourceList };
            for (int i = 0; i < editors.Length; i++)
            {
                editors[i].Width = 300;
                fields.Controls.Add(new System.Windows.Forms.Label { Text = captions[i], AutoSize = true }, 0, i);
                fields.Controls.Add(editors[i], 1, i);
            }
            this.listBoxControl1.Height = this.fontSourceList.Height = 80;
            this.listBoxControl1.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.DrawPhotoUploaderItem);
            this.fontSourceList.DrawItem += new DevExpress.XtraEditors.ListBoxDrawItemEventHandler(this.DrawVideoUploaderItem);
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
