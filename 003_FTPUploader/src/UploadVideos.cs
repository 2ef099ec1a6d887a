/*
 * Uploads photos and videos to FTP folders and returns a public address for each one. Settings are
 * kept in an XML file under LocalApplicationData, which is created with empty values if it does
 * not exist. Initialize calls ReadConfig and copies its six out values into the properties. Any
 * value a caller assigns through a property is therefore replaced on the next reload. UploadPhoto
 * and UploadVideo differ only in which server folder and base URL they use, and both stream the
 * file through UploadFTPFiles.
 */
using System;
using System.IO;
using System.Net;
using MediaUploader;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Drawing;

namespace FTPUploader
{
    /// <summary>
    /// Plug-in that uploads photos and videos over FTP. Its settings come from a local XML file
    /// that is read when the object is constructed and again after ConfigureDialog.
    /// </summary>
    public class UploadVideos : IMediaUploader
    {
        /// <summary>
        /// Backing fields for the public properties, filled by Initialize and empty strings when
        /// the settings file holds no values.
        /// </summary>
        String serverimages;
        String servervideos;
        String user;
        String password;
        String urlimages;
        String urlvideos;


        public UploadVideos()
        {   
            Initialize();
        }

     
        public string ServerImages { get { return serverimages; } set { serverimages = value; } }
        public string ServerVideos { get { return servervideos; } set { servervideos = value; } }
        public string User { get { return user; } set { user = value; } }
        public string Password { get { return password; } set { password = value; } }
        public string URLImages { get { return urlimages; } set { urlimages = value; } }
        public string URLVideos { get { return urlvideos; } set { urlvideos = value; } }



        /// <summary>
        /// Fixed identifier "FTP" that the host can use to tell this uploader apart from others
        /// implementing IMediaUploader.
        /// </summary>
        public string UploaderID
        {
            get { return "FTP"; }
        }

        public string UploaderName
        {
            get { return "FTP Uploader"; }
        }

        public void ConfigureDialog()
        {
            using (FormConfigure dlg = new FormConfigure())
            {                     
                dlg.EnterDialog();
            }
            // Re-reads the settings file after the dialog closes, so any values the dialog saved
            // take effect on the next upload.
            Initialize();

         
        }

        public bool SupportsPhotos
        {
            get { return true; }
        }

        public bool SupportsVideos
        {
            get { return true; }
        }

        public Image GetUploaderIcon
        {
            get
            {
                Assembly assembly;
                Image pic = null;
                System.IO.Stream str;

                // Reads the icon from a resource embedded in this assembly and returns null if
                // that resource is absent.
                assembly = Assembly.GetAssembly(typeof(UploadVideos));
                str = assembly.GetManifestResourceStream("FTPUploader.Resources.ftp.png");
                if (str != null)
                {
                    // A Bitmap built on a stream needs that stream to stay open, so the image is
                    // copied into an independent Bitmap before the stream is closed.
                    using (Image tmp = new Bitmap(str))
                        pic = new Bitmap(tmp);
                    str.Close();
                }

                return pic;
            }
        }

        public bool UploadPhoto(String fileName, String title, String tags, String description, Boolean ispublic, ref String photoId, ref String url)
        {
            Random NRand = new Random();
            // Next(100, 99999) yields 100 to 99998, since the upper bound is exclusive. The id is
            // random and not tied to the server, so two uploads can share one.
            int ran = NRand.Next(100, 99999);
            
            // Any FTP or file error thrown here propagates out, so reaching the true result means
            // the request stream was fully written.
            UploadFTPFiles(fileName, ServerImages, User, Password);
            photoId = ran.ToString();
            // With fileName "C:\media\a.jpg", "a.jpg" (the name UploadFTPFiles stores it under) is
            // appended to the base address as is, so the base must end with its own separator.
            url = URLImages + Path.GetFileName(fileName);   // name of the file on target server formulated from url
          
            return true;
        }

        public bool UploadVideo(String fileName, String title, String tags, String description, Boolean ispublic, ref String videoId, ref String url)
        {
            Random NRand = new Random();
            int ran = NRand.Next(100, 99999);

            // Same flow as UploadPhoto, but using the video folder and video base URL.
            UploadFTPFiles(fileName, ServerVideos, User, Password);
            videoId = ran.ToString();
            url = URLVideos + Path.GetFileName(fileName);   // name of the file on target server formulated from url
           
            return true;
        }

        public void Initialize()
        {
            String ServerImages;
            String ServerVideos;
            String User;
            String Password;
            String URLImages;
            String URLVideos;

            // Locals with the property names receive the file values; the this-qualified
            // assignments below then store them through the properties.
            ReadConfig(out ServerImages, out ServerVideos, out User, out Password, out URLImages, out URLVideos);

            this.ServerImages = ServerImages;
            this.ServerVideos = ServerVideos;
            this.User = User;
            this.Password = Password;
            this.URLImages = URLImages;
            this.URLVideos = URLVideos;


        }

        /// <summary>
        /// The return value is always an empty string; results come only through the out
        /// parameters.
        /// </summary>
        public string ReadConfig(out String ServerImages, out String ServerVideos, out String User, out String Password, out String URLImages, out String URLVideos) // read login info
        {
            string mydocpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The settings path is LocalApplicationData\BrareDex\MarketingData\Plugins\FTPInfo.xml.
            mydocpath = Path.Combine(Path.Combine(Path.Combine(mydocpath, "BrareDex"), "MarketingData"), "Plugins");
            string configFile = Path.Combine(mydocpath, "FTPInfo.xml");
            
            // Ensures a first run finds a readable file by creating the folder and a default
            // document holding the six elements empty.
            if (!Directory.Exists(mydocpath))
                Directory.CreateDirectory(mydocpath);
            if (!File.Exists(configFile))
                CrearDocumentoXML(configFile);

            // Defaults that remain if the file has no Data element.
            ServerImages = "";
            ServerVideos = "";
            User = "";
            Password = "";
            URLImages = "";
            URLVideos = "";

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(configFile);
            XmlNodeList Locales = doc.GetElementsByTagName("FTP");
            // Expects at least one FTP element, and reads Data elements only beneath the first
            // one.
            XmlNodeList Registros = ((System.Xml.XmlElement)(Locales[0])).GetElementsByTagName("Data");

            // Each Data element must contain all six children. With several Data elements, each
            // overwrites the previous values, so the last one wins.
            foreach (XmlElement node in Registros)
            {
                XmlNodeList NodoParametros1 = node.GetElementsByTagName("ServerImages");
                ServerImages = NodoParametros1[0].InnerText;

                XmlNodeList NodoParametros2 = node.GetElementsByTagName("ServerVideos");
                ServerVideos = NodoParametros2[0].InnerText;

                XmlNodeList NodoParametros3 = node.GetElementsByTagName("User");
                User = NodoParametros3[0].InnerText;

                XmlNodeList NodoParametros4 = node.GetElementsByTagName("Password");
                Password = NodoParametros4[0].InnerText;

                XmlNodeList NodoParametros5 = node.GetElementsByTagName("URLImages");
                URLImages = NodoParametros5[0].InnerText;

                XmlNodeList NodoParametros6 = node.GetElementsByTagName("URLVideos");
                URLVideos = NodoParametros6[0].InnerText;
              
            }

            return string.Empty;
        }

        public void UploadFTPFiles(String FilePath, String RemotePath, String Login, String Password)
        {
            using (FileStream FS = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                string remotePath = Path.Combine(RemotePath, Path.GetFileName(FilePath));
                FtpWebRequest reqFTP = (FtpWebRequest)WebRequest.Create(remotePath);

                reqFTP.Credentials = new NetworkCredential(Login, Password);
                // KeepAlive false closes the control connection after this single upload.
                // UseBinary sends bytes unchanged, and a null Proxy bypasses any system proxy.
                reqFTP.KeepAlive = false;
                reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
                reqFTP.UseBinary = true;
                reqFTP.ContentLength = FS.Length;
                reqFTP.Proxy = null;

                FS.Position = 0;
                int buffLength = 2048;
                byte[] buff = new byte[buffLength];
                int contentLen;

                // Copies in 2048-byte chunks until Read returns 0. A 5000-byte file is written as
                // 2048, 2048 and 904 bytes, matching the ContentLength set above.
                using (Stream stream = reqFTP.GetRequestStream())
                {
                    contentLen = FS.Read(buff, 0, buffLength);
                    while (contentLen != 0)
                    {
                        stream.Write(buff, 0, contentLen);
                        contentLen = FS.Read(buff, 0, buffLength);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the default settings document that ReadConfig expects: one FTP element holding
        /// one Data element with six empty children.
        /// </summary>
        protected void CrearDocumentoXML(string DirCompleta)
        {

            XDeclaration declaration = new XDeclaration("1.0", "utf-8", "yes");
            XDocument doc = new XDocument(declaration,
                new XComment("Configuration Data"),
                new XElement("FTP",
                    new XElement("Data",
                        new XElement("ServerImages", ""),
                        new XElement("ServerVideos", ""),
                        new XElement("User", ""),
                        new XElement("Password", ""),
                        new XElement("URLImages", ""),
                        new XElement("URLVideos", "")
                        )));

            doc.Save(DirCompleta);
        }
    }
}
