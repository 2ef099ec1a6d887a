/*
 * Persistent settings record, stored through DevExpress XPO, that holds a business's contact
 * details, a slogan and photo, mail server settings, SMS account options and FTP upload settings.
 * Each property except the three delayed ones keeps its value in a private field. Its setter
 * writes through SetPropertyValue, so XPO tracks the change and saves it when the owning session
 * commits. Photo, UrlSMS and OtherConnection are delayed: they are read from storage only on first
 * access. New instances get SMTP defaults in AfterConstruction, which XPO runs for objects created
 * in code, not for ones loaded from the database.
 */
using System.Drawing;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace Marketing.BO
{
    public class GeneralInformation : XPObject
    {
        #region PropStorage

        /// <summary>
        /// Backing fields for the non-delayed properties. Each setter passes its property name as a
        /// string to SetPropertyValue, so that string must stay in step with the property name or
        /// the change is reported under the wrong member.
        /// </summary>
        private string name;

        private string address;

        private string city;

        private string state;

        private double phoneContact;

        private string nameContact;

        private string urlPhoto;

        private string urlVideo;

        private string photoId;

        private string slogan;

        private string serverFtpImg;

        private string email;

        private string serverSmtp;

        private string smtpAccountName;

        private int smtpPort;

        private bool smtpEnableSsl;

        private string smtpPassword;

        private string formatDate;

        private int width;

        private int height;

        private string serviceVideo;

        private string servicePhoto;

        private string cuentaSms;

        private string passSms;

        private string remitenteSms;

        private bool reporteSms;

        private bool descuentoSms;

        private string ftpServer;

        private string ftpUser;

        private string ftpPassword;

        private string ftpUrlAccess;

        private string ftpBaseSubdir;

        private bool ftpUsePassive;

        private bool ftpUseBinary;

        private bool ftpEnableSsl;

        private string ftpWebProxy;

        #endregion

        /// <summary>
        /// Unique Key - Name
        /// </summary>
        [DevExpress.Xpo.Indexed(Unique = true), DevExpress.Xpo.Size(30)]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // SetPropertyValue stores into the field by reference and raises change
                // notification only when the value actually differs. The unique index means
                // committing a second record with an existing Name is rejected by the database,
                // and the column holds at most 30 characters.
                base.SetPropertyValue<string>("Name", ref this.name, value);
            }
        }

        /// <summary>
        /// Size attributes set the length of each string column in the generated schema, here 50
        /// characters for the address.
        /// </summary>
        [DevExpress.Xpo.Size(50)]
        public string Address
        {
            get
            {
                return this.address;
            }
            set
            {
                base.SetPropertyValue<string>("Address", ref this.address, value);
            }
        }

        [DevExpress.Xpo.Size(60)]
        public string City
        {
            get
            {
                return this.city;
            }
            set
            {
                base.SetPropertyValue<string>("City", ref this.city, value);
            }
        }

        [DevExpress.Xpo.Size(60)]
        public string State
        {
            get
            {
                return this.state;
            }
            set
            {
                base.SetPropertyValue<string>("State", ref this.state, value);
            }
        }

        /// <summary>
        /// The phone number is held as a double, so only its numeric value is kept: an entry such
        /// as 0055 1234 comes back as 551234, without the leading zeros or the space.
        /// </summary>
        public double PhoneContact
        {
            get
            {
                return this.phoneContact;
            }
            set
            {
                base.SetPropertyValue<double>("PhoneContact", ref this.phoneContact, value);
            }
        }

        [DevExpress.Xpo.Size(50)]
        public string NameContact
        {
            get
            {
                return this.nameContact;
            }
            set
            {
                base.SetPropertyValue<string>("NameContact", ref this.nameContact, value);
            }
        }

        /// <summary>
        /// Delayed loading keeps the image out of the normal row fetch until the getter is first
        /// called. ImageValueConverter turns the Image into a storable value on save and back on
        /// load. XPO holds the delayed value itself, so there is no backing field.
        /// </summary>
        [DevExpress.Xpo.Delayed(), DevExpress.Xpo.ValueConverter(typeof(ImageValueConverter))]
        public System.Drawing.Image Photo
        {
            get
            {
                return base.GetDelayedPropertyValue<System.Drawing.Image>("Photo");
            }
            set
            {
                base.SetDelayedPropertyValue<System.Drawing.Image>("Photo", value);
            }
        }

        /// <summary>
        /// Size(-1) makes the column unlimited in length, used for both URL properties so long
        /// addresses are not cut to a fixed width.
        /// </summary>
        [DevExpress.Xpo.Size(-1)]
        public string URLPhoto
        {
            get
            {
                return this.urlPhoto;
            }
            set
            {
                base.SetPropertyValue<string>("URLPhoto", ref this.urlPhoto, value);
            }
        }
        
        [DevExpress.Xpo.Size(-1)]
        public string URLVideo
        {
            get
            {
                return this.urlVideo;
            }
            set
            {
                base.SetPropertyValue<string>("URLVideo", ref this.urlVideo, value);
            }
        }

        [DevExpress.Xpo.Size(25)]
        public string PhotoID
        {
            get
            {
                return this.photoId;
            }
            set
            {
                base.SetPropertyValue<string>("PhotoID", ref this.photoId, value);
            }
        }

        /// <summary>
        /// The slogan may take up to 200 characters, longer than the contact columns above but
        /// shorter than the 255-character server settings.
        /// </summary>
        [DevExpress.Xpo.Size(200)]
        public string Slogan
        {
            get
            {
                return this.slogan;
            }
            set
            {
                base.SetPropertyValue<string>("Slogan", ref this.slogan, value);
            }
        }

        /// <summary>
        ///Server img
        /// </summary>
        [DevExpress.Xpo.Size(255)]
        public string ServerFTP_Img
        {
            get
            {
                return this.serverFtpImg;
            }
            set
            {
                base.SetPropertyValue<string>("ServerFTP_Img", ref this.serverFtpImg, value);
            }
        }

        [DevExpress.Xpo.Size(255)]
        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                base.SetPropertyValue<string>("Email", ref this.email, value);
            }
        }

        [DevExpress.Xpo.Size(255)]
        public string ServerSMTP
        {
            get
            {
                return this.serverSmtp;
            }
            set
            {
                base.SetPropertyValue<string>("ServerSMTP", ref this.serverSmtp, value);
            }
        }

        [DevExpress.Xpo.Size(255)]
        public string SmtpAccountName
        {
            get
            {
                return this.smtpAccountName;
            }
            set
            {
                base.SetPropertyValue<string>("SmtpAccountName", ref this.smtpAccountName, value);
            }
        }

        /// <summary>
        /// The port starts at 25 on new records through AfterConstruction. Records loaded from the
        /// database keep whatever value they were saved with.
        /// </summary>
        public int SmtpPort
        {
            get
            {
                return this.smtpPort;
            }
            set
            {
                base.SetPropertyValue<int>("SmtpPort", ref this.smtpPort, value);
            }
        }


        public bool SmtpEnableSSL
        {
            get
            {
                return this.smtpEnableSsl;
            }
            set
            {
                base.SetPropertyValue<bool>("SmtpEnableSSL", ref this.smtpEnableSsl, value);
            }
        }

        [DevExpress.Xpo.Size(255)]
        public string SmtpPassword
        {
            get
            {
                return this.smtpPassword;
            }
            set
            {
                base.SetPropertyValue<string>("SmtpPassword", ref this.smtpPassword, value);
            }
        }

        /// <summary>
        /// Ten characters fits a pattern such as dd/MM/yyyy exactly. A longer pattern like
        /// dd/MM/yyyy HH:mm, at 16 characters, does not fit the column.
        /// </summary>
        [DevExpress.Xpo.Size(10)]
        public string FormatDate
        {
            get
            {
                return this.formatDate;
            }
            set
            {
                base.SetPropertyValue<string>("FormatDate", ref this.formatDate, value);
            }
        }

        /// <summary>
        /// Width and Height get no default and start at 0 on new records, since AfterConstruction
        /// sets only the SMTP fields.
        /// </summary>
        public int Width
        {
            get
            {
                return this.width;
            }
            set
            {
                base.SetPropertyValue<int>("Width", ref this.width, value);
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
            set
            {
                base.SetPropertyValue<int>("Height", ref this.height, value);
            }
        }

        [DevExpress.Xpo.Size(30)]
        public string ServiceVideo
        {
            get
            {
                return this.serviceVideo;
            }
            set
            {
                base.SetPropertyValue<string>("ServiceVideo", ref this.serviceVideo, value);
            }
        }

        [DevExpress.Xpo.Size(30)]
        public string ServicePhoto
        {
            get
            {
                return this.servicePhoto;
            }
            set
            {
                base.SetPropertyValue<string>("ServicePhoto", ref this.servicePhoto, value);
            }
        }
        
        /// <summary>
        /// Sms
        /// </summary>
        [DevExpress.Xpo.Size(70)]
        public string CuentaSMS
        {
            get
            {
                return this.cuentaSms;
            }
            set
            {
                base.SetPropertyValue<string>("CuentaSMS", ref this.cuentaSms, value);
            }
        }

        [DevExpress.Xpo.Size(255)]
        public string PassSMS
        {
            get
            {
                return this.passSms;
            }
            set
            {
                base.SetPropertyValue<string>("PassSMS", ref this.passSms, value);
            }
        }

        [DevExpress.Xpo.Size(30)]
        public string RemitenteSMS
        {
            get
            {
                return this.remitenteSms;
            }
            set
            {
                base.SetPropertyValue<string>("RemitenteSMS", ref this.remitenteSms, value);
            }
        }

        /// <summary>
        /// ReporteSMS and DescuentoSMS are plain flags. They are false on new records unless a
        /// caller sets them.
        /// </summary>
        public bool ReporteSMS
        {
            get
            {
                return this.reporteSms;
            }
            set
            {
                base.SetPropertyValue<bool>("ReporteSMS", ref this.reporteSms, value);
            }
        }
        
        public bool DescuentoSMS
        {
            get
            {
                return this.descuentoSms;
            }
            set
            {
                base.SetPropertyValue<bool>("DescuentoSMS", ref this.descuentoSms, value);
            }
        }

        /// <summary>
        /// Delayed like Photo, so this unlimited-length text and OtherConnection below are fetched
        /// only when first read, not with the rest of the record.
        /// </summary>
        [DevExpress.Xpo.Size(-1), DevExpress.Xpo.Delayed()]
        public string UrlSMS
        {
            get
            {
                return base.GetDelayedPropertyValue<string>("UrlSMS");
            }
            set
            {
                base.SetDelayedPropertyValue<string>("UrlSMS", value);
            }
        }

        [DevExpress.Xpo.Delayed(), DevExpress.Xpo.Size(-1)]
        public string OtherConnection
        {
            get
            {
                return base.GetDelayedPropertyValue<string>("OtherConnection");
            }
            set
            {
                base.SetDelayedPropertyValue<string>("OtherConnection", value);
            }
        }

        /// <summary>
        /// ftp
        /// </summary>
        [DevExpress.Xpo.Size(255)]
        public string FtpServer
        {
            get
            {
                return this.ftpServer;
            }
            set
            {
                base.SetPropertyValue<string>("FtpServer", ref this.ftpServer, value);
            }
        }
        
        [DevExpress.Xpo.Size(100)]
        public string FtpUser
        {
            get
            {
                return this.ftpUser;
            }
            set
            {
                base.SetPropertyValue<string>("FtpUser", ref this.ftpUser, value);
            }
        }

        [DevExpress.Xpo.Size(100)]
        public string FtpPassword
        {
            get
            {
                return this.ftpPassword;
            }
            set
            {
                base.SetPropertyValue<string>("FtpPassword", ref this.ftpPassword, value);
            }
        }
        
        [DevExpress.Xpo.Size(255)]
        public string FtpUrlAccess
        {
            get
            {
                return this.ftpUrlAccess;
            }
            set
            {
                base.SetPropertyValue<string>("FtpUrlAccess", ref this.ftpUrlAccess, value);
            }
        }

        [DevExpress.Xpo.Size(255)]
        public string FtpBaseSubdir
        {
            get
            {
                return this.ftpBaseSubdir;
            }
            set
            {
                base.SetPropertyValue<string>("FtpBaseSubdir", ref this.ftpBaseSubdir, value);
            }
        }

        /// <summary>
        /// The FTP flags are false on new records because AfterConstruction leaves them alone, so a
        /// caller that wants passive mode, binary transfer or SSL must set them.
        /// </summary>
        public bool FtpUsePassive
        {
            get
            {
                return this.ftpUsePassive;
            }
            set
            {
                base.SetPropertyValue<bool>("FtpUsePassive", ref this.ftpUsePassive, value);
            }
        }
        
        public bool FtpUseBinary
        {
            get
            {
                return this.ftpUseBinary;
            }
            set
            {
                base.SetPropertyValue<bool>("FtpUseBinary", ref this.ftpUseBinary, value);
            }
        }

        /// <summary>
        /// Encriptar
        /// </summary>
        public bool FtpEnableSsl
        {
            get
            {
                return this.ftpEnableSsl;
            }
            set
            {
                base.SetPropertyValue<bool>("FtpEnableSsl", ref this.ftpEnableSsl, value);
            }
        }

        [DevExpress.Xpo.Size(255)]
        public string FtpWebProxy
        {
            get
            {
                return this.ftpWebProxy;
            }
            set
            {
                base.SetPropertyValue<string>("FtpWebProxy", ref this.ftpWebProxy, value);
            }
        }

        public GeneralInformation()
            : base()
        {
            // This constructor is used when an object is loaded from a persistent storage.
            // Do not place any code here.
        }


        /// <summary>
        /// XPO calls this once for objects created in code, after the session constructor, and
        /// base.AfterConstruction must run first. The defaults go straight into the fields and
        /// bypass SetPropertyValue, so no change notification is raised for them.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            
            // Writing the field rather than the SmtpPort property means the default of 25 is not
            // reported as a user change. SSL is then set off explicitly, even though false is
            // already the field's default.
            this.smtpPort = 25;
            this.smtpEnableSsl = false;
        }      

        /// <summary>
        /// Constructor for creating a record inside a given XPO session, which then owns it and
        /// saves it on commit. XPO then runs AfterConstruction, which applies the SMTP defaults.
        /// </summary>
        public GeneralInformation(Session session)
            : base(session)
        {
        }
    }
}
