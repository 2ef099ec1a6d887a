using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.Linq;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MarketingBO;
using VideoTimeline;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw;
using VideoTimeline.TrackItems;
using Xunit;

namespace Marketing.Tests.App
{
    // The group-campaign jobs as MainForm opens them: new form, EnterDialog(group).
    public class Html5AndVideoTests : IDisposable
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly Assembly App = Assembly.Load("Marketing");
        readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "marketing-jobs-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly List<string> boxes = new List<string>();
        GroupCampaign group;
        int oid;
        // The forms register the media shapes over 004's core shapes and leave the timeline playing
        // sequentially with its caches: the other parts' tests need both back.
        readonly List<global::Lorbefen.BrimeNia.Core.ShapeRegistration> shapes = global::Lorbefen.BrimeNia.Core.Globals.RegisteredShapes
            .Select(r => new global::Lorbefen.BrimeNia.Core.ShapeRegistration(r.Type, r.Name)).ToList();

        public void Dispose()
        {
            global::Lorbefen.BrimeNia.Core.Globals.RegisteredShapes.Clear();
            global::Lorbefen.BrimeNia.Core.Globals.RegisteredShapes.AddRange(shapes);
            TimelineGlobals.PlayingSequentially = false;
            TimelineGlobals.CachedFrameGrabbers.Clear();
            TimelineGlobals.CachedParticleEvents.Clear();
        }

        static object F(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }
        static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, All).Invoke(o, args); }
        static void Folder(string name, string path) { App.GetType("Shared.LauncherProgram", true).GetProperty(name).SetValue(null, path); }

        // A campaign of a group in a new database; a timeline template with a picture and a text that
        // binds the campaign's name.
        string Setup()
        {
            XpoDefault.DataLayer = XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(root, "db.sqlite")), AutoCreateOption.DatabaseAndSchema);
            using (var uow = new UnitOfWork())
            {
                group = new GroupCampaign(uow) { Name = "Spring" };
                var campaign = new Campaign(uow) { Name = "BigSale", GroupCamp = group };
                uow.CommitChanges();
                oid = campaign.Oid;
            }
            MediaGlobals.RegisterMediaShapes();
            string picture = Path.Combine(root, "red.png");
            using (var red = new Bitmap(8, 8)) red.Save(picture);
            TimelineGlobals.Preferences.TemplatesPath = Directory.CreateDirectory(Path.Combine(root, "templates")).FullName;
            var source = new TracksSource { Description = "Offer" };
            new MemSourceStorage(source).New();
            source.Width = 64; source.Height = 48;
            source.Tracks[0].AddTrackItem(new ImageTrackItem(picture, TimeSpan.Zero, TimeSpan.FromSeconds(1), 1));
            var text = new MultilineTextTrackItem();
            text.TextShape.Text = "[Name]";
            source.Tracks[1].AddTrackItem(text);
            string file = Path.Combine(TimelineGlobals.Preferences.TemplatesPath, "offer1.vtl");
            source.SaveAs(file);
            return file;
        }

        // Opens the form as MainForm does. EnterDialog stops at the template file pattern, a hidden string
        // read empty that Mono's Directory.GetFiles refuses; the test then lists the template, shows the
        // form and reads and closes its message boxes.
        Form Open(string type, string template, string combo)
        {
            var form = (Form)Activator.CreateInstance(App.GetType(type, true));
            var stop = Assert.Throws<TargetInvocationException>(() => Call(form, "EnterDialog", group));
            Assert.IsType<ArgumentException>(stop.InnerException);
            dynamic templates = F(form, combo);
            templates.Properties.Items.Add(Activator.CreateInstance(App.GetType("Marketing.Video.FormCreateVideo+TemplateItem", true), template, "Offer"));
            templates.SelectedIndex = 0;
            var timer = new Timer { Interval = 200, Enabled = true };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                    if (box.GetType().Name.Contains("MessageBox")) { boxes.Add(string.Join(" ", box.GetType().GetFields(All).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box)))); box.Close(); }
            };
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void Html5CanvasPagesAreWrittenForTheGroupsCampaign()
        {
            string template = Setup();
            Folder("ImagesFolder", Path.Combine(root, "images"));
            Folder("ReportsFolder", Path.Combine(root, "reports"));
            string page = Path.Combine(root, "reports", "page");
            foreach (string sub in new[] { "img", "js", "media" }) Directory.CreateDirectory(Path.Combine(page, sub));
            File.WriteAllText(Path.Combine(page, "index.htm"), "<canvas></canvas>");
            Form form = Open("Marketing.Html5Canvas.Frm_CreateHtml5CanvasMarketing", template, "TemplateCombo");
            form.GetType().GetField("OutputRoot", All).SetValue(form, Path.Combine(root, "images"));
            form.GetType().GetField("TemplatesRoot", All).SetValue(form, Path.Combine(root, "reports"));
            dynamic folders = F(form, "TemplateFolderCombo");
            folders.Properties.Items.Add("page");
            folders.SelectedIndex = 0;
            ((dynamic)F(form, "ImagesFolderCombo")).SelectedItem = "img";
            ((dynamic)F(form, "JavascriptFolderCombo")).SelectedItem = "js";
            ((dynamic)F(form, "MediaFolderCombo")).SelectedItem = "media";
            ((dynamic)F(form, "Wizard")).SelectedPage = (dynamic)F(form, "configurationPage");
            Application.DoEvents();
            ((dynamic)F(form, "CampaignGrid")).SelectAll();
            Call(form, "GenerateHtml5Canvas", null, EventArgs.Empty);

            string folder = Path.Combine(root, "images", "html5CanvasPages", "html5canvascampaign" + oid);
            foreach (string script in new[] { "Javascripts.js", "Views.js", "RuntimeVideo.js" })
                Assert.True(File.Exists(Path.Combine(folder, "js", script)), script + "; " + string.Join(" | ", boxes));
            Assert.Contains("BigSale", File.ReadAllText(Path.Combine(folder, "js", "RuntimeVideo.js")));
            Assert.True(File.Exists(Path.Combine(folder, "index.htm")));
            using (var uow = new UnitOfWork())
                Assert.Equal(Path.Combine(folder, "index.htm"), uow.GetObjectByKey<Campaign>(oid).Html5CanvasLocalWebPage);

            // Publishing sends the pages to the FTP server of the general settings.
            var ftp = new LoopbackFtp();
            using (var uow = new UnitOfWork())
            {
                new Marketing.BO.GeneralInformation(uow) { FtpServer = "127.0.0.1:" + ftp.Port, FtpUser = "u", FtpPassword = "p", FtpBaseSubdir = "pub", FtpUrlAccess = "http://127.0.0.1/pub" };
                uow.CommitChanges();
            }
            object db = App.GetType("Shared.AppDatabase", true).GetProperty("Database", All).GetValue(null);
            db.GetType().GetProperty("DataLayer", All).SetValue(db, XpoDefault.DataLayer);
            Call(form, "StartUpload", null, EventArgs.Empty);
            var worker = (System.ComponentModel.BackgroundWorker)F(form, "UploadWorker");
            for (int i = 0; i < 300 && (worker.IsBusy || !((Control)F(form, "PublishButton")).Enabled); i++) { Application.DoEvents(); Thread.Sleep(50); }
            form.Close();
            Assert.Contains("BigSale", Encoding.UTF8.GetString(ftp.Files["/pub/html5canvascampaign" + oid + "/js/RuntimeVideo.js"]));
            Assert.True(ftp.Files.ContainsKey("/pub/html5canvascampaign" + oid + "/index.htm"), string.Join(" ", ftp.Files.Keys));
            using (var uow = new UnitOfWork())
                Assert.Equal("http://127.0.0.1/pub/html5canvascampaign" + oid + "/index.htm", uow.GetObjectByKey<Campaign>(oid).Html5CanvasRemoteWebPage);
        }

        // A loopback FTP server, one session at a time, keeping the files it receives by path.
        sealed class LoopbackFtp
        {
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            public readonly ConcurrentDictionary<string, byte[]> Files = new ConcurrentDictionary<string, byte[]>();
            public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
            public LoopbackFtp() { listener.Start(); new Thread(Serve) { IsBackground = true }.Start(); }

            void Serve()
            {
                while (true)
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        var r = new StreamReader(stream);
                        var w = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                        string cwd = "/";
                        TcpListener data = null;
                        w.WriteLine("220 ready");
                        for (string line; (line = r.ReadLine()) != null;)
                        {
                            string cmd = line.Split(' ')[0].ToUpperInvariant(), arg = line.Length > cmd.Length ? line.Substring(cmd.Length + 1) : "";
                            if (cmd == "USER") w.WriteLine("331 password");
                            else if (cmd == "PASS") w.WriteLine("230 in");
                            else if (cmd == "PWD") w.WriteLine("257 \"" + cwd + "\"");
                            else if (cmd == "CWD") { cwd = arg.StartsWith("/") ? arg : cwd.TrimEnd('/') + "/" + arg; w.WriteLine("250 ok"); }
                            else if (cmd == "SIZE" || cmd == "EPSV") w.WriteLine("550 no");
                            else if (cmd == "PASV")
                            {
                                data = new TcpListener(IPAddress.Loopback, 0);
                                data.Start();
                                int p = ((IPEndPoint)data.LocalEndpoint).Port;
                                w.WriteLine("227 Entering Passive Mode (127,0,0,1," + p / 256 + "," + p % 256 + ")");
                            }
                            else if (cmd == "STOR")
                            {
                                w.WriteLine("150 send");
                                using (TcpClient d = data.AcceptTcpClient())
                                using (var m = new MemoryStream()) { d.GetStream().CopyTo(m); Files[cwd.TrimEnd('/') + "/" + arg.TrimStart('/')] = m.ToArray(); }
                                data.Stop();
                                w.WriteLine("226 stored");
                            }
                            else if (cmd == "QUIT") { w.WriteLine("221 bye"); break; }
                            else w.WriteLine(cmd == "MKD" ? "257 made" : "200 ok");
                        }
                    }
            }
        }

        // The video job stops where MainForm creates the form: InitializeComponent unboxes the template
        // combo's button kind from the form's resources under a hidden name (read empty: no such
        // resource, so null), FormCreateVideo.cs line 1321.
        [Fact]
        public void VideoFormStopsAtItsHiddenResourceNames()
        {
            var stop = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(App.GetType("Marketing.Video.FormCreateVideo", true)));
            Assert.IsType<NullReferenceException>(stop.InnerException);
            Assert.Contains("InitializeComponent", stop.InnerException.StackTrace);
        }
    }
}
