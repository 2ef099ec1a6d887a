// Stand-in for the FlickrNet client library: only what FlickrUploader calls. UploadPicture posts
// the file and its details (signed with the shared secret) to <address>/services/upload/ and
// PhotosGetInfo asks <address>/services/rest/ for flickr.photos.getInfo, where <address> is the
// ServiceUrl element of the plug-in's FlickrInfo.xml (default: the Flickr hosts). A reply with
// stat="fail" throws FlickrApiException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace FlickrNet
{
    public class FlickrApiException : Exception
    {
        public FlickrApiException(int code, string message) : base(message) { Code = code; }
        public int Code { get; private set; }
    }

    public class PhotoInfo
    {
        internal XElement Photo;

        public string LargeUrl
        {
            get
            {
                return string.Format("https://farm{0}.staticflickr.com/{1}/{2}_{3}_b.jpg",
                    (string)Photo.Attribute("farm"), (string)Photo.Attribute("server"), (string)Photo.Attribute("id"), (string)Photo.Attribute("secret"));
            }
        }
    }

    public class Flickr
    {
        readonly string apiKey, sharedSecret, authToken;

        public Flickr(string apiKey, string sharedSecret, string authToken)
        {
            this.apiKey = apiKey;
            this.sharedSecret = sharedSecret;
            this.authToken = authToken;
        }

        static string Address(string host)
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrareDex/MarketingData/Plugins/FlickrInfo.xml");
            string url = File.Exists(file) ? (string)XDocument.Load(file).Descendants("ServiceUrl").LastOrDefault() : null;
            return string.IsNullOrEmpty(url) ? "https://" + host + ".flickr.com" : url.TrimEnd('/');
        }

        // Adds api_key, auth_token and api_sig (MD5 of the secret followed by every name and value, sorted by name).
        SortedDictionary<string, string> Signed(SortedDictionary<string, string> p)
        {
            p["api_key"] = apiKey;
            p["auth_token"] = authToken;
            StringBuilder sig = new StringBuilder(sharedSecret);
            foreach (KeyValuePair<string, string> kv in p)
                sig.Append(kv.Key).Append(kv.Value);
            using (MD5 md5 = MD5.Create())
                p["api_sig"] = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(sig.ToString())).Select(b => b.ToString("x2")));
            return p;
        }

        static XElement Reply(WebRequest req)
        {
            using (WebResponse resp = req.GetResponse())
            using (Stream s = resp.GetResponseStream())
            {
                XElement rsp = XElement.Load(s);
                if ((string)rsp.Attribute("stat") != "ok")
                {
                    XElement err = rsp.Element("err");
                    throw new FlickrApiException(err == null ? 0 : (int)err.Attribute("code"), err == null ? "Flickr request failed" : (string)err.Attribute("msg"));
                }
                return rsp;
            }
        }

        public string UploadPicture(string filename, string title, string description, string tags, bool isPublic, bool isFamily, bool isFriend)
        {
            SortedDictionary<string, string> p = Signed(new SortedDictionary<string, string> {
                { "title", title }, { "description", description }, { "tags", tags },
                { "is_public", isPublic ? "1" : "0" }, { "is_family", isFamily ? "1" : "0" }, { "is_friend", isFriend ? "1" : "0" } });

            string boundary = "FLICKR_MIME_" + DateTime.Now.Ticks;
            StringBuilder head = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in p)
                head.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + kv.Key + "\"\r\n\r\n" + kv.Value + "\r\n");
            head.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"photo\"; filename=\"" + Path.GetFileName(filename) + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            MemoryStream body = new MemoryStream();
            foreach (byte[] part in new[] { Encoding.UTF8.GetBytes(head.ToString()), File.ReadAllBytes(filename), Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n") })
                body.Write(part, 0, part.Length);

            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(Address("up") + "/services/upload/");
            req.Method = "POST";
            req.ContentType = "multipart/form-data; boundary=" + boundary;
            req.ServicePoint.Expect100Continue = false;
            req.ContentLength = body.Length;
            using (Stream s = req.GetRequestStream())
                body.WriteTo(s);
            return (string)Reply(req).Element("photoid");
        }

        public PhotoInfo PhotosGetInfo(string photoId)
        {
            SortedDictionary<string, string> p = Signed(new SortedDictionary<string, string> { { "method", "flickr.photos.getInfo" }, { "photo_id", photoId } });
            string query = string.Join("&", p.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value ?? "")));
            return new PhotoInfo { Photo = Reply(WebRequest.Create(Address("api") + "/services/rest/?" + query)).Element("photo") };
        }
    }
}
