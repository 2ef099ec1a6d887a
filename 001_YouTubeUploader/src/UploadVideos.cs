/*
 * Plugs a YouTube video uploader into a host that works through IMediaUploader. Credentials (user,
 * password, developer key, account, application name) are read from an XML file in a plugins
 * folder under the user's local application data. That file is created with empty values when
 * absent, and both the constructor and ConfigureDialog reload the credentials through Initialize.
 * UploadVideo removes old CSV files from the same folder, writes a one-row CSV describing the
 * video, and opens FormYouTubeUploader with that CSV path, the credentials and the file name. When
 * that dialog returns OK, it copies back the form's video id and URL. Photo uploads are refused.
 */
using System;
using System.Windows.Forms;
using Google.YouTube;
using Google.GData.Client;
using MediaUploader;
using System.Xml;
using System.IO;

using YouTubeUploader;

namespace YouTubeUploader
{
    public class UploadVideos : IMediaUploader
    {

        /// <summary>
        /// Construction touches the file system: Initialize goes through ReadConfig, which may
        /// create the plugins folder and a blank XML file before reading it.
        /// </summary>
        public UploadVideos()
        {
            Initialize();
        }

        private string _user;
        public string User
        {
            get { return _user; }
            set { _user = value; }
        }

        private string _password;
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        private string _developer_key;
        public string DeveloperKey
        {
            get { return _developer_key; }
            set { _developer_key = value; }
        }

              

        private string _account;
        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }

        private string _application_name;
        public string ApplicationName
        {
            get { return _application_name; }
            set { _application_name = value; }
        }

        /// <summary>
        /// MaxQueue, automaticRetries, ChunkSize and the two coordinates below are plain stored
        /// values; Initialize does not load them from the XML file.
        /// </summary>
        private int _maxqueue;
        public int MaxQueue
        {
            get { return _maxqueue; }
            set { _maxqueue = value; }
        }
       
        private int _retries;
        public int automaticRetries
        {
            get { return _retries; }
            set { _retries = value; }
        }
        
        private int _chunksize;
        public int ChunkSize
        {
            get { return _chunksize; }
            set { _chunksize = value; }
        }

        private double _lat;
        public double Latitutde
        {
            get { return _lat; }
            set { _lat = value; }
        }
        
        private double _lng;       
        public double Longitude
        {
            get { return _lng; }
            set { _lng = value; }
        }

        #region IMediaUploader, MemberDE

        public string UploaderID
        {
            get
            {
                return "Youtube";
            }
        }

        public string UploaderName
        {
            get
            {
                return "Youtube Video Uploader";
            }
        }

        /// <summary>
        /// The form is disposed before Initialize runs, and Initialize then re-reads the XML file
        /// so the credential properties match whatever is on disk once the dialog has closed.
        /// </summary>
        public void ConfigureDialog()
        {            
            using (FormConfigure frm = new FormConfigure())
            {
                frm.EnterDialog();
            }
            Initialize();
        }

        public bool SupportsPhotos
        {
            get { return false; }
        }

        public bool SupportsVideos
        {
            get { return true; }
        }

        public System.Drawing.Image GetUploaderIcon
        {
            get
            {
                System.Reflection.Assembly thisExe;
                thisExe = System.Reflection.Assembly.GetAssembly(typeof(UploadVideos));
                // Returns null when the embedded resource is not found, so callers must allow for
                // a missing icon.
                System.IO.Stream file = thisExe.GetManifestResourceStream("YouTubeUploader.Resources.youtube.png");

                System.Drawing.Image result = null;

                if (file != null)
                {
                    // GDI+ bitmaps built from a stream need that stream for their whole lifetime,
                    // so the image is copied into a second Bitmap, which lets both the temporary
                    // bitmap and the resource stream be closed.
                    using (System.Drawing.Image tmp = new System.Drawing.Bitmap(file))
                        result = new System.Drawing.Bitmap(tmp);
                    file.Close();
                }

                return result;

            }
        }

        /// <summary>
        /// Photos are not supported (see SupportsPhotos), so the out values are cleared and false
        /// is returned without doing anything else.
        /// </summary>
        public bool UploadPhoto(string fileName, string title, string tags, string description, bool ispublic, ref string photoId, ref string url)
        {
            photoId = "";
            url = "";
            return false;
        }

        /// <summary>
        /// videoId and url stay empty unless the upload dialog ends with DialogResult.OK; only then
        /// are they filled from the form.
        /// </summary>
        public bool UploadVideo(string fileName, string title, string tags, string description, bool ispublic, ref string videoId, ref string url)
        {
            videoId = "";
            url = "";

            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Same folder that ReadConfig uses, so the CSV sits next to the configuration XML.
            folderPath = Path.Combine(Path.Combine(Path.Combine(folderPath, "BrareDex"), "MarketingData"), "Plugins");

            string DirCompleta = Path.Combine(folderPath, "ficheroUpload.csv");

            // Borra cualquier resto de listas anteriores
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            // Every .csv in the folder is deleted, including ficheroUpload.csv itself, so the
            // File.Exists check that follows finds no file and a fresh CSV is written for this
            // call.
            if (Directory.Exists(folderPath))
            {
                string[] listaDeFicheros = Directory.GetFiles(folderPath, "*.csv");
                for (int i = 0; i < listaDeFicheros.Length; i++)
                {
                    string f = listaDeFicheros[i];
                    File.Delete(f);
                }
            }
            // Termina el borrado de ficheros

            if (!File.Exists(@DirCompleta))
            {
                // Commas and newlines become spaces so each value stays one field on one row, e.g.
                // "Hi, there" becomes "Hi  there"; tags are passed through unchanged.
                string Title = title.Replace(",", " ").Replace(Environment.NewLine, " ");
                string Description = description.Replace(",", " ").Replace(Environment.NewLine, " ");
                string Tags = tags;
                string Category = "Entertainment";
                string Private ;
                // The CSV flag is the inverse of ispublic: ispublic true writes "FALSE", false
                // writes "TRUE".
                if (ispublic == true)
                {
                    Private = "FALSE";
                }
                else
                {
                    Private = "TRUE";
                }
                string PathFileUpload = fileName;
                CreateCSV(@DirCompleta, Title, Description, Tags, Category, Private, PathFileUpload);

            }

            FormYouTubeUploader frm = new FormYouTubeUploader();
                      

            try
            {
                frm.csvFileName = @DirCompleta;
                // The form receives the CSV path through csvFileName before EnterDialog, along
                // with the credentials loaded by Initialize and the original video path.
                if (frm.EnterDialog(this.User, this.Password, this.DeveloperKey,this.Account,this.ApplicationName,fileName) != DialogResult.OK)
                {
                    return false;
                }

                videoId = frm.VideoID;
                url = frm.URL;
                
                return true;
                
            }

            finally
            {
                // Runs on every exit path, including the early false return and any exception from
                // the dialog.
                if (frm != null) frm.Dispose();
            }
        }       

    
    public void Initialize()
        {       
            string user, password, developer_key, account, application_name;
            ReadConfig(out user, out password, out developer_key, out account, out application_name);

            User = user;
            Password = password;
            DeveloperKey = developer_key;
            Account = account;
            ApplicationName = application_name;           
                        
        }

    /// <summary>
    /// All five out values start as empty strings, so a freshly created template yields empty
    /// credentials. The string return value is always empty.
    /// </summary>
    public string ReadConfig(out string user, out string password, out string developer_key, out string account, out string application_name)
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            folderPath = Path.Combine(Path.Combine(Path.Combine(folderPath, "BrareDex"), "MarketingData"), "Plugins");

            string DirFileXML = Path.Combine(folderPath, "YouTubeInfo.xml");
            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            // A missing file is replaced by the CrearDocumentoXML template, so the Load below
            // always has the YouTube/Data structure it expects.
            if (!File.Exists(@DirFileXML))
                CrearDocumentoXML(@DirFileXML);

            user = "";
            password = "";
            developer_key = "";
            account = "";
            application_name = "";

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the file are not fetched
            // while loading.
            doc.XmlResolver = null;
            doc.Load(@DirFileXML);

            XmlNodeList YouTube1 = doc.GetElementsByTagName("YouTube");

            // Only the first YouTube element is searched; if the file has none, the cast yields
            // null and the call throws.
            XmlNodeList Datos = ((System.Xml.XmlElement)(YouTube1[0])).GetElementsByTagName("Data");


            // Each Data element must contain all five child elements, otherwise indexing [0] gives
            // null and reading InnerText throws. With several Data elements, the values from the
            // last one remain.
            foreach (XmlElement datos in Datos)
            {
                XmlNodeList UserName = datos.GetElementsByTagName("UserName");
                user = UserName[0].InnerText;

                XmlNodeList Password = datos.GetElementsByTagName("Password");
                password = Password[0].InnerText;

                XmlNodeList DeveloperKey = datos.GetElementsByTagName("DeveloperKey");
                developer_key = DeveloperKey[0].InnerText;

                XmlNodeList Account = datos.GetElementsByTagName("Account");
                account = Account[0].InnerText;

                XmlNodeList ApplicationName = datos.GetElementsByTagName("ApplicationName");
                application_name = ApplicationName[0].InnerText;

            }

            return "";
            
        }

        /// <summary>
        /// Writes the template that ReadConfig expects: a YouTube root holding one Data element
        /// whose five children are empty.
        /// </summary>
        protected void CrearDocumentoXML(string DirCompleta)
    {
      System.Xml.Linq.XDocument doc = new System.Xml.Linq.XDocument(
          new System.Xml.Linq.XDeclaration("1.0", "utf-8", "yes"),
          new System.Xml.Linq.XComment("Configuration Data"),
              new System.Xml.Linq.XElement("YouTube",
                  new System.Xml.Linq.XElement("Data",
                    new System.Xml.Linq.XElement("UserName", ""),
                    new System.Xml.Linq.XElement("Password", ""),
                    new System.Xml.Linq.XElement("DeveloperKey", ""),
                    new System.Xml.Linq.XElement("Account", ""),
                    new System.Xml.Linq.XElement("ApplicationName", "")
                  )
              )
          );
      doc.Save(DirCompleta);
    }

        /// <summary>
        /// Writes a header line and one data line. Values are joined with commas as given, so any
        /// comma left inside a value adds an extra column.
        /// </summary>
        public void CreateCSV(string DirFileCSV, string Title, string Description, string Tags, string Category, string Private, string PathFileUpload)
        {
            string field = "Title,Description,Tags,Category,Private,Path ";
            string value = Title + "," + Description + "," + Tags + "," + Category + "," + Private + "," + PathFileUpload; //e.g.: (TESTTITLE1 , DESCRIPTION1, cat, dog, TRUE, Video1.avi)
            StreamWriter sw; 
            // The trailing space in the header's last name, "Path ", is written as is; WriteLine
            // adds a final line break after the value row.
            string text = field + "\n" + value; //field and value(s) combined with line break in middle
            sw = new StreamWriter(DirFileCSV); 
            sw.WriteLine(text); //write to csv
            sw.Close();
        }
    
    #endregion
    }
}
