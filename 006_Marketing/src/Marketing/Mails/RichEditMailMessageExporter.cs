using System;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Text.RegularExpressions;
using DevExpress.XtraRichEdit;

namespace Marketing.Mails
{
    /// <summary>
    /// Turns the (merged) document of a RichEditControl into the HTML body of a mail message: the
    /// pictures the HTML export writes beside the page go into the message as linked resources,
    /// each img src pointing at its "cid:" content id.
    /// </summary>
    public class RichEditMailMessageExporter
    {
        readonly RichEditControl control;
        readonly MailMessage message;

        public RichEditMailMessageExporter(RichEditControl control, MailMessage message)
        {
            this.control = control;
            this.message = message;
        }

        /// <summary>Adds the HTML view with its pictures to the message and returns the HTML.</summary>
        public string Export()
        {
            string folder = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string page = Path.Combine(folder, "body.html");
            control.SaveDocument(page, DocumentFormat.Html);
            string html = File.ReadAllText(page);
            var pictures = new System.Collections.Generic.List<LinkedResource>();
            html = Regex.Replace(html, "(<img[^>]*\\ssrc=\")([^\"]+)(\")", m =>
            {
                string file = Path.Combine(folder, m.Groups[2].Value.Replace('/', Path.DirectorySeparatorChar));
                if (!File.Exists(file)) return m.Value;
                var picture = new LinkedResource(new MemoryStream(File.ReadAllBytes(file)), "image/png") { ContentId = Guid.NewGuid().ToString("N") };
                pictures.Add(picture);
                return m.Groups[1].Value + "cid:" + picture.ContentId + m.Groups[3].Value;
            });
            Directory.Delete(folder, true);
            var view = AlternateView.CreateAlternateViewFromString(html, null, MediaTypeNames.Text.Html);
            foreach (LinkedResource picture in pictures) view.LinkedResources.Add(picture);
            message.AlternateViews.Add(view);
            message.IsBodyHtml = true;
            return html;
        }
    }
}
