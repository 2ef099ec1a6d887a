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
using System.Net;
using System.Threading;
using MarketingBO;
using VideoTimeline;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw;
using VideoTimeline.TrackItems;
using Xunit;

namespace Marketing.Tests.App
{
    // The group-campaign jobs from MainForm's group menus: the item creates the form and calls EnterDialog(group).
    public class Html5AndVideoTests : IDisposable
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly Assembly App = Assembly.Load("Marketing");
        readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "marketing-jobs-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly List<string> boxes = new List<string>();
        readonly Marketing.Tests.Uploaders.LoopbackFtp ftp = new Marketing.Tests.Uploaders.LoopbackFtp(false);
        GroupCampaign group;
        int oid;
        // The forms register the media shapes over 004's core shapes and leave the timeline playing
        // sequentially with its caches: the other parts' tests need both back.
        readonly List<global::Lorbefen.BrimeNia.Core.ShapeRegistration> shapes = global::Lorbefen.BrimeNia.Core.Globals.RegisteredShapes
            .Select(r => new global::Lorbefen.BrimeNia.Core.ShapeRegistration(r.Type, r.Name)).ToList();

        public void Dispose()
        {
            ftp.Dispose();
            global::Lorbefen.BrimeNia.Core.Globals.RegisteredShapes.Clear();
            global::Lorbefen.BrimeNia.Core.Globals.RegisteredShapes.AddRange(shapes);
            TimelineGlobals.PlayingSequentially = false;
            TimelineGlobals.CachedFrameGrabbers.Clear();
            TimelineGlobals.CachedParticleEvents.Clear();
        }

        static readonly Type Launcher = App.GetType("Shared.LauncherProgram", true);
        static object F(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }
        static void Click(object o, string name) { typeof(Control).GetMethod("OnClick", All).Invoke(F(o, name), new object[] { EventArgs.Empty }); }
        static string Folder(string name) { return (string)Launcher.GetProperty(name).GetValue(null); }

        // Starts the program on a database holding a group with one campaign and the FTP settings,
        // clicks the group's item in MainForm's menu and returns what the click threw; then runs
        // next with MainForm open and closes it.
        Exception Run(string menu, Action next = null)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
            string db = Directory.CreateDirectory(Path.Combine(root, "Marketing", "Data", "marketing")).FullName;
            using (var uow = new UnitOfWork(XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(db, "marketing.sqlite")), AutoCreateOption.DatabaseAndSchema)))
            {
                new Campaign(uow) { Name = "BigSale", GroupCamp = new GroupCampaign(uow) { Name = "Spring" } };
                new Marketing.BO.GeneralInformation(uow) { FtpServer = "127.0.0.1:" + ftp.Port, FtpUser = "u", FtpPassword = "p", FtpBaseSubdir = "pub", FtpUrlAccess = "http://127.0.0.1/pub" };
                uow.CommitChanges();
                oid = new XPCollection<Campaign>(uow).Single().Oid;
            }
            Exception stop = null, error = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var main = Launcher.GetProperty("MainWindow", All).GetValue(null) as Form;
                if (main == null || !main.Visible) return;
                Application.Idle -= idle;
                main.BeginInvoke((Action)(() =>
                {
                    var ribbon = (DevExpress.XtraBars.Ribbon.RibbonControl)main.GetType().GetProperty("Ribbon").GetValue(main);
                    var item = ((DevExpress.XtraBars.BarSubItem)ribbon.Items.First(i => i.Caption == menu)).ItemLinks.Select(l => l.Item).Single(i => i.Caption == "Spring");
                    group = (GroupCampaign)item.Tag;
                    try { typeof(DevExpress.XtraBars.BarItem).GetMethod("OnClick", All).Invoke(item, new object[] { null }); }
                    catch (TargetInvocationException ex) { stop = ex.InnerException; }
                    try { if (next != null) next(); }
                    catch (Exception ex) { error = ex; }
                    main.Close();
                }));
            };
            Application.Idle += idle;
            try { Launcher.GetMethod("Main", All).Invoke(null, null); }
            finally { Application.Idle -= idle; }
            if (error != null) throw new Exception("job failed", error);
            return stop;
        }

        // A timeline template with a picture and a text that binds the campaign's name.
        string Template()
        {
            MediaGlobals.RegisterMediaShapes();
            string picture = Path.Combine(root, "red.png");
            using (var red = new Bitmap(8, 8)) red.Save(picture);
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

        // The group's item reaches EnterDialog, which stops at Frm_CreateHtml5CanvasMarketing.EnterDialog.cs:45:
        // Directory.GetFiles with the template file pattern, a hidden string read empty, which Mono
        // refuses (ArgumentException), so the dialog never shows. Past the
        // stop the test does what lines 58-88 would: lists the template (58-65), sets OutputRoot (68)
        // and TemplatesRoot (73: ReportsFolder, its hidden subfolder read empty), lists the template
        // folder (78-85) and shows the form (88, modeless here). The group filter (line 40) is hidden
        // too: read empty it filters nothing, so every campaign is listed. The program runs
        // unlicensed (FeatureFlags None): the check at .3.cs:34 blocks only the flags Bit7 alone.
        [Fact]
        public void Html5CanvasPagesAreWrittenAndPublishedForTheGroupsCampaign()
        {
            string template = Template();
            string page = Path.Combine(root, "Marketing", "Reports", "page");
            foreach (string sub in new[] { "img", "js", "media" }) Directory.CreateDirectory(Path.Combine(page, sub));
            File.WriteAllText(Path.Combine(page, "index.htm"), "<canvas></canvas>");
            string folder = null, remoteAfterAbort = "unset";
            Exception stop = Run("HTML5 canvas pages", () =>
            {
                var form = (Form)Activator.CreateInstance(App.GetType("Marketing.Html5Canvas.Frm_CreateHtml5CanvasMarketing", true));
                Assert.IsType<ArgumentException>(Assert.Throws<TargetInvocationException>(() => form.GetType().GetMethod("EnterDialog").Invoke(form, new object[] { group })).InnerException);
                ((dynamic)F(form, "TemplateCombo")).Properties.Items.Add(Activator.CreateInstance(App.GetType("Marketing.Video.FormCreateVideo+TemplateItem", true), template, "Offer"));
                ((dynamic)F(form, "TemplateCombo")).SelectedIndex = 0;
                form.GetType().GetField("OutputRoot", All).SetValue(form, Folder("ImagesFolder"));
                form.GetType().GetField("TemplatesRoot", All).SetValue(form, Folder("ReportsFolder"));
                ((dynamic)F(form, "TemplateFolderCombo")).Properties.Items.Add("page");
                var timer = new Timer { Interval = 200, Enabled = true };
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                        if (box.GetType().Name.Contains("MessageBox")) { boxes.Add(string.Join(" ", box.GetType().GetFields(All).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box)))); box.Close(); }
                };
                form.Show();
                // The user picks the template folder (its subfolders and start page are listed), the
                // subfolders, the group's campaigns, and clicks Generate.
                ((dynamic)F(form, "TemplateFolderCombo")).SelectedIndex = 0;
                ((dynamic)F(form, "ImagesFolderCombo")).SelectedItem = "img";
                ((dynamic)F(form, "JavascriptFolderCombo")).SelectedItem = "js";
                ((dynamic)F(form, "MediaFolderCombo")).SelectedItem = "media";
                ((dynamic)F(form, "Wizard")).SelectedPage = (dynamic)F(form, "configurationPage");
                Application.DoEvents();
                ((dynamic)F(form, "CampaignGrid")).SelectAll();
                Click(form, "browseButton");
                folder = Path.Combine(Folder("ImagesFolder"), "html5CanvasPages", "html5canvascampaign" + oid);
                Assert.True(File.Exists(Path.Combine(folder, "js", "RuntimeVideo.js")), string.Join(" | ", boxes));

                // Preview: the bar looks for the browser under hidden registry key and browser names
                // (UcBrowsersBar.Designer.cs:159-226), finds none and says so in an empty message.
                int said = boxes.Count;
                typeof(DevExpress.XtraBars.BarItem).GetMethod("OnClick", All).Invoke(F(F(form, "PreviewBar"), "bFirefox"), new object[] { null });
                Assert.Equal(said + 1, boxes.Count);

                // Publishing aborted while the server holds the first connection sends nothing and
                // sets no remote page; then publishing sends the pages to the settings' FTP server.
                var worker = (System.ComponentModel.BackgroundWorker)F(form, "UploadWorker");
                Action wait = () => { for (int i = 0; i < 300 && (worker.IsBusy || !((Control)F(form, "PublishButton")).Enabled); i++) { Application.DoEvents(); Thread.Sleep(50); } };
                ftp.Gate.Reset();
                Click(form, "PublishButton");
                for (int i = 0; i < 100 && ftp.Accepted == 0; i++) Thread.Sleep(50);
                Click(form, "AbortButton");
                ftp.Gate.Set();
                wait();
                remoteAfterAbort = ((List<Campaign>)F(form, "campaigns")).Single().Html5CanvasRemoteWebPage;
                Assert.Empty(ftp.Stored);
                Click(form, "PublishButton");
                wait();
                timer.Dispose();
                form.Close();
            });
            Assert.IsType<ArgumentException>(stop);
            Assert.Equal(0, Convert.ToInt32(Launcher.GetProperty("FeatureFlags").GetValue(null)));
            Assert.Null(remoteAfterAbort);
            foreach (string script in new[] { "Javascripts.js", "Views.js", "RuntimeVideo.js" })
                Assert.True(File.Exists(Path.Combine(folder, "js", script)), script);
            Assert.Contains("BigSale", File.ReadAllText(Path.Combine(folder, "js", "RuntimeVideo.js")));
            Assert.Contains("BigSale", Encoding.UTF8.GetString(ftp.Stored["/pub/html5canvascampaign" + oid + "/js/RuntimeVideo.js"]));
            Assert.True(ftp.Stored.ContainsKey("/pub/html5canvascampaign" + oid + "/index.htm"), string.Join(" ", ftp.Stored.Keys));
            using (var uow = new UnitOfWork(XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(root, "Marketing", "Data", "marketing", "marketing.sqlite")), AutoCreateOption.None)))
            {
                Campaign campaign = uow.GetObjectByKey<Campaign>(oid);
                Assert.Equal(Path.Combine(folder, "index.htm"), campaign.Html5CanvasLocalWebPage);
                Assert.Equal("http://127.0.0.1/pub/html5canvascampaign" + oid + "/index.htm", campaign.Html5CanvasRemoteWebPage);
            }
        }

        // The video job stops where the group's item creates the form: InitializeComponent unboxes the
        // template combo's button kind from the form's resources under a hidden name (read empty: no
        // such resource, so null), FormCreateVideo.cs:1321.
        [Fact]
        public void VideoStopsAtItsHiddenResourceNames()
        {
            Exception stop = Run("Campaign video");
            Assert.IsType<NullReferenceException>(stop);
            Assert.Contains("FormCreateVideo.InitializeComponent", stop.StackTrace);
        }
    }
}
