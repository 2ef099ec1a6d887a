/*
 * Uploads photos and videos to Flickr through the FlickrNet library as an IMediaUploader plugin.
 * Initialize, run by the constructor and again after the configuration dialog closes, calls
 * ReadConfig to load the API key, shared secret and auth token from an XML file under the local
 * application data folder. If that folder or file is missing, ReadConfig first creates it, writing
 * a template with empty values. Both upload methods build a FlickrNet client from the three loaded
 * values, upload the file, then ask Flickr for the new item's info to return its id and large-size
 * URL.
 */
namespace FlickrUploader
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Linq;
    using MediaUploader;

    public class UploadVideosPhotos : IMediaUploader
    {
        private string user;
        private string password;
        private string developerKey;
        /// <summary>
        /// apiKey, shared_secret and auth_token are set only by Initialize or by the property
        /// setters, and both upload methods pass all three to the FlickrNet client they create.
        /// </summary>
        private string apiKey;
        private string shared_secret;
        private string auth_token;
        /// <summary>
        /// The upload methods report ids through their ref parameters, not through these fields.
        /// </summary>
        private string photo_id;
        private string video_id;
        public UploadVideosPhotos()
        {
            // Loading the credentials here means constructing the uploader reads the XML file,
            // creating its folder and a blank template first if either is absent.
            this.Initialize();
        }

        public string User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }

        public string DeveloperKey
        {
            get
            {
                return developerKey;
            }
            set
            {
                developerKey = value;
            }
        }

    public string APIKey
    {
        get
        {
            return apiKey;
        }
        set
        {
            apiKey = value;
        }
    }

        public string SharedSecret
        {
            get
            {
                return shared_secret;
            }
            set
            {
                shared_secret = value;
            }
        }

        public string AuthToken
        {
            get
            {
                return auth_token;
            }
            set
            {
                auth_token = value;
            }
        }

        public string photoId
        {
            get
            {
                return photo_id;
            }
            set
            {
                photo_id = value;
            }
        }

        public string videoId
        {
            get
            {
                return video_id;
            }
            set
            {
                video_id = value;
            }
        }

        public string UploaderID
        {
            get
            {
                return "Flickr";
            }
        }

        public string UploaderName
        {
            get
            {
                return "Flickr Video and Photos";
            }
        }

        /// <summary>
        /// After the dialog is disposed, Initialize re-reads the XML file, so the credential fields
        /// match whatever the file holds once the dialog has closed.
        /// </summary>
        public void ConfigureDialog()
        {
            using (FormConfigure dialog = new FormConfigure())
            {
                dialog.EnterDialog();
            }
            this.Initialize();
        }

        public bool SupportsPhotos
        {
            get
            {
                return true;
            }
        }

        // Whether the uploader supports uploading videos
        public bool SupportsVideos
        {
               get
            {
                return true;
            }
        }

        // Image for uploader, max 16x16
        public System.Drawing.Image GetUploaderIcon
        {
            get
            {
                Assembly thisExe;
                thisExe = System.Reflection.Assembly.GetAssembly(typeof(UploadVideosPhotos));
                // The icon is an embedded resource. If the stream is null, the property returns
                // null instead of throwing.
                System.IO.Stream file = thisExe.GetManifestResourceStream("FlickrUploader.Resources.flickr.png");
                System.Drawing.Image bmp = null;
                if (file != null)
                {
                   // A GDI+ Bitmap built from a stream needs that stream kept open, so the image
                   // is copied into a second Bitmap. The copy does not depend on the stream, which
                   // lets the stream be closed and the temporary image disposed.
                   using (System.Drawing.Image tmp = new System.Drawing.Bitmap(file))
                       bmp  = new System.Drawing.Bitmap(tmp);
                  file.Close();
                }
              
               return bmp;
            }
        }


       /// <summary>
       /// The method returns true on every path that finishes. An upload or lookup failure reaches
       /// the caller as an exception from FlickrNet, not as false.
       /// </summary>
       public bool UploadPhoto(string fileName, string title, string tags, string description, bool ispublic, ref string photoId, ref string url)
        {
           FlickrNet.Flickr flickr = new FlickrNet.Flickr(APIKey, SharedSecret, AuthToken);
        
            photoId = flickr.UploadPicture(fileName, title, description,tags,ispublic, false, false);

             // UploadPicture gives back only the id, so a second request fetches the photo info,
             // and url takes its LargeUrl.
             FlickrNet.PhotoInfo photoInfo = flickr.PhotosGetInfo(photoId); 
                   url = photoInfo.LargeUrl;            
        
            return true;
        }

        /// <summary>
        /// Videos go through the same UploadPicture and PhotosGetInfo calls as photos. The only
        /// difference is that the id is written to videoId.
        /// </summary>
        public bool UploadVideo(string fileName, string title, string tags, string description, bool ispublic, ref string videoId, ref string url)
        {
            FlickrNet.Flickr flickr = new FlickrNet.Flickr(APIKey, SharedSecret, AuthToken);

            videoId = flickr.UploadPicture(fileName, title, description, tags, ispublic, false, false);

            FlickrNet.PhotoInfo photoInfo = flickr.PhotosGetInfo(videoId);
            url = photoInfo.LargeUrl;

            return true;
        }


        public void Initialize(){
             string apiKey;
            string sharedsecret;
            string authtoken;
            ReadConfig(out apiKey, out sharedsecret, out authtoken);
            this.APIKey = apiKey;
            this.SharedSecret = sharedsecret;
            this.AuthToken = authtoken;
        }

         #region Handle File Configuration
        /// <summary>
        /// The file is FlickrInfo.xml inside a Plugins subfolder three levels below
        /// LocalApplicationData. The return value is always an empty string, so results come back
        /// only through the out parameters.
        /// </summary>
        public string ReadConfig(out string APIKey, out string SharedSecret, out string AuthToken)
        {

            
          
            string dirCompleta = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            dirCompleta = Path.Combine(Path.Combine(Path.Combine(dirCompleta, "BrareDex"), "MarketingData"), "Plugins");
            string xdocname = Path.Combine(dirCompleta, "FlickrInfo.xml");
            var ficheroexiste = true;
            var directorioexiste = Directory.Exists(dirCompleta);
            if (!directorioexiste)
                Directory.CreateDirectory(dirCompleta);

            ficheroexiste = File.Exists(xdocname);
            if (!ficheroexiste)
                CrearDocumentoXML(xdocname);

            // The outputs start empty, so if the file has no Data element, all three stay empty
            // strings.
            APIKey = "";
            SharedSecret = "";
            AuthToken = "";
            XmlDocument xmlDoc = new XmlDocument();
            // With no XmlResolver set, Load does not fetch any external DTDs or entities that the
            // file refers to.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xdocname);
            XmlNodeList  Lista = xmlDoc.GetElementsByTagName("Flickr");
            // A file with no Flickr element makes Lista[0] null, and this call then throws. A Data
            // element missing ApiKey, SharedSecret or AuthToken throws the same way.
            var lista_elementos_flickr = ((XmlElement)Lista[0]).GetElementsByTagName("Data");
                                    // If there are several Data elements, each one overwrites the
                                    // outputs, so the last one wins.
                                    foreach (XmlElement E in lista_elementos_flickr)
                                    {
                                        XmlNodeList APIKey_list = E.GetElementsByTagName("ApiKey");
                                        APIKey = APIKey_list[0].InnerText;
                                        XmlNodeList SharedSecretList = E.GetElementsByTagName("SharedSecret");
                                        SharedSecret = SharedSecretList[0].InnerText;
                                        XmlNodeList AuthToken_list = E.GetElementsByTagName("AuthToken");
                                        AuthToken = AuthToken_list[0].InnerText;
                                     

                                    }
            return string.Empty;
        }


        /// <summary>
        /// The parameter is the full file path, not a directory. The template also writes User,
        /// Password and UserId elements, but ReadConfig reads only ApiKey, SharedSecret and
        /// AuthToken.
        /// </summary>
        protected  void CrearDocumentoXML(string DirCompleta)
        {


            XDeclaration declaration = new XDeclaration("1.0", "utf-8", "yes");
            XDocument xdoc = new XDocument(declaration, new XComment("Configuration Data"),

                       new XElement("Flickr",
                              new XElement("Data",
                                       new XElement("User", ""),
                                       new XElement("Password", ""),
                                       new XElement("UserId", ""),
                                       new XElement("ApiKey", ""),
                                       new XElement("SharedSecret", ""),
                                       new XElement("AuthToken", ""))));

            xdoc.Save(DirCompleta);
        }
#endregion
   

    }
}
