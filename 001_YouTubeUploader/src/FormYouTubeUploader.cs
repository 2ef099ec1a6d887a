using System;
using System.IO;
using System.Windows.Forms;
using Google.GData.Client;
using Google.YouTube;

namespace YouTubeUploader
{
    /// <summary>
    /// Uploads the video listed in csvFileName (header "Title,Description,Tags,Category,Private,Path"
    /// and one row, written by UploadVideos.CreateCSV) as soon as it is shown, then closes with OK and
    /// VideoID/URL set. On failure it shows the error and stays open until the user closes it (Cancel).
    /// </summary>
    public class FormYouTubeUploader : Form
    {
        readonly Label status = new Label { Left = 10, Top = 10, Width = 380, Height = 60 };
        string user, password, developerKey, account, applicationName, fileName;

        public FormYouTubeUploader()
        {
            Text = "YouTube Uploader";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 110);
            Button close = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Left = 315, Top = 78 };
            Controls.Add(status);
            Controls.Add(close);
            CancelButton = close;
        }

        public string csvFileName { get; set; }
        public string VideoID { get; private set; }
        public string URL { get; private set; }

        public DialogResult EnterDialog(string user, string password, string developerKey, string account, string applicationName, string fileName)
        {
            this.user = user;
            this.password = password;
            this.developerKey = developerKey;
            this.account = account;
            this.applicationName = applicationName;
            this.fileName = fileName;
            return ShowDialog();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            status.Text = "Uploading " + Path.GetFileName(fileName) + "...";
            Refresh();
            try
            {
                Upload();
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                status.Text = ex.Message;
            }
        }

        void Upload()
        {
            // Title and Description hold no commas; Tags may, and the row ends with
            // Category, Private and the video's path (fileName, which may hold commas too).
            string[] f = File.ReadAllLines(csvFileName)[1].Split(',');
            int path = f.Length - fileName.Split(',').Length;

            Video video = new Video();
            video.Title = f[0];
            video.Description = f[1];
            video.Keywords = string.Join(",", f, 2, path - 4);
            video.Category = f[path - 2];
            video.YouTubeEntry.Private = f[path - 1] == "TRUE";
            video.YouTubeEntry.MediaSource = new MediaFileSource(fileName, "video/" + Path.GetExtension(fileName).TrimStart('.').ToLowerInvariant());

            YouTubeRequest request = new YouTubeRequest(new YouTubeRequestSettings(applicationName, developerKey, user, password));
            Video created = request.Upload(account, video);
            VideoID = created.VideoId;
            URL = Convert.ToString(created.WatchPage);
        }
    }
}
