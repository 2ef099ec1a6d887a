// Stand-in for the Google GData YouTube client library (Google.GData.Client, Google.YouTube):
// only what YouTubeUploader calls. YouTubeRequest.Upload posts the video as an Atom entry plus
// the media (multipart/related) to <address>/feeds/api/users/<user>/uploads, where <address> is
// the ServiceUrl element of the plug-in's YouTubeInfo.xml (default: the YouTube upload host),
// and reads the video id and watch page from the entry the server answers with.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Google.GData.Client;

namespace Google.GData.Client
{
    public class MediaFileSource
    {
        public MediaFileSource(string fileName, string contentType)
        {
            Name = fileName;
            ContentType = contentType;
        }

        public string Name { get; private set; }
        public string ContentType { get; private set; }
    }
}

namespace Google.YouTube
{
    public class YouTubeRequestSettings
    {
        public YouTubeRequestSettings(string applicationName, string developerKey, string userName, string password)
        {
            ApplicationName = applicationName;
            DeveloperKey = developerKey;
            UserName = userName;
            Password = password;
        }

        public string ApplicationName { get; private set; }
        public string DeveloperKey { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
    }

    public class YouTubeEntry
    {
        public bool Private { get; set; }
        public MediaFileSource MediaSource { get; set; }
    }

    public class Video
    {
        public Video() { YouTubeEntry = new YouTubeEntry(); }

        public string Title { get; set; }
        public string Description { get; set; }
        public string Keywords { get; set; }
        public string Category { get; set; }
        public YouTubeEntry YouTubeEntry { get; private set; }
        public string VideoId { get; private set; }
        public Uri WatchPage { get; private set; }

        internal static Video FromEntry(XDocument entry)
        {
            Video v = new Video();
            v.VideoId = entry.Descendants().First(e => e.Name.LocalName == "videoid").Value;
            XElement link = entry.Descendants().FirstOrDefault(e => e.Name.LocalName == "link" && (string)e.Attribute("rel") == "alternate");
            if (link != null) v.WatchPage = new Uri((string)link.Attribute("href"));
            return v;
        }
    }

    public class YouTubeRequest
    {
        static readonly XNamespace Atom = "http://www.w3.org/2005/Atom", Media = "http://search.yahoo.com/mrss/", Yt = "http://gdata.youtube.com/schemas/2007";
        readonly YouTubeRequestSettings settings;

        public YouTubeRequest(YouTubeRequestSettings settings)
        {
            this.settings = settings;
        }

        static string ServiceUrl()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrareDex/MarketingData/Plugins/YouTubeInfo.xml");
            string url = File.Exists(file) ? (string)XDocument.Load(file).Descendants("ServiceUrl").LastOrDefault() : null;
            return string.IsNullOrEmpty(url) ? "http://uploads.gdata.youtube.com" : url.TrimEnd('/');
        }

        public Video Upload(string userName, Video video)
        {
            XElement group = new XElement(Media + "group",
                new XElement(Media + "title", video.Title),
                new XElement(Media + "description", video.Description),
                new XElement(Media + "keywords", video.Keywords),
                new XElement(Media + "category", new XAttribute("scheme", "http://gdata.youtube.com/schemas/2007/categories.cat"), video.Category));
            if (video.YouTubeEntry.Private) group.Add(new XElement(Yt + "private"));
            string entry = new XElement(Atom + "entry", new XAttribute(XNamespace.Xmlns + "media", Media), new XAttribute(XNamespace.Xmlns + "yt", Yt), group).ToString();

            MediaFileSource media = video.YouTubeEntry.MediaSource;
            string boundary = "f93dcbA3";
            MemoryStream body = new MemoryStream();
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Type: application/atom+xml; charset=UTF-8\r\n\r\n" + entry +
                "\r\n--" + boundary + "\r\nContent-Type: " + media.ContentType + "\r\nContent-Transfer-Encoding: binary\r\n\r\n");
            body.Write(head, 0, head.Length);
            byte[] file = File.ReadAllBytes(media.Name);
            body.Write(file, 0, file.Length);
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            body.Write(tail, 0, tail.Length);

            string user = string.IsNullOrEmpty(userName) ? "default" : userName;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ServiceUrl() + "/feeds/api/users/" + Uri.EscapeDataString(user) + "/uploads");
            req.Method = "POST";
            req.ContentType = "multipart/related; boundary=\"" + boundary + "\"";
            req.ServicePoint.Expect100Continue = false;
            req.Headers["GData-Version"] = "2";
            req.Headers["X-GData-Key"] = "key=" + settings.DeveloperKey;
            req.Headers["X-GData-Client"] = settings.ApplicationName;
            req.Headers["Slug"] = Path.GetFileName(media.Name);
            req.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.UserName + ":" + settings.Password));
            req.ContentLength = body.Length;
            using (Stream s = req.GetRequestStream())
                body.WriteTo(s);
            using (WebResponse resp = req.GetResponse())
            using (Stream s = resp.GetResponseStream())
                return Video.FromEntry(XDocument.Load(s));
        }
    }
}
