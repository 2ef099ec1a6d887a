using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Xunit;

namespace Marketing.Tests.App
{
    // The jobs of MainForm's ribbon, from the program's start: the item is clicked, the form it opens
    // is handled, then the database is checked.
    public class JobsTests
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly Type Launcher = Assembly.Load("Marketing").GetType("Shared.LauncherProgram", true);
        readonly string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "marketing-jobs-" + Guid.NewGuid().ToString("N"))).FullName;

        // Starts Main in a new data folder, clicks the ribbon item (in a menu when given), hands the
        // form it shows to onForm, and closes the program when the job is done.
        void Run(string caption, Action<Form> onForm, string menu = null)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            // The program's plug-ins, beside it as in 006's output.
            string bin = Path.GetDirectoryName(Launcher.Assembly.Location), plugins = Path.Combine(bin, "Plugins");
            Directory.CreateDirectory(plugins);
            // A copy already loaded by an earlier test is deleted, not written over: the loaded image stays mapped.
            foreach (string dll in Directory.GetFiles(Path.Combine(bin, "..", "..", "..", "006_Marketing", "bin", "Release", "Plugins")))
            {
                File.Delete(Path.Combine(plugins, Path.GetFileName(dll)));
                File.Copy(dll, Path.Combine(plugins, Path.GetFileName(dll)));
            }
            bool clicked = false;
            var handled = new System.Collections.Generic.List<Form>();
            Exception error = null;
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var main = Launcher.GetProperty("MainWindow", All).GetValue(null) as Form;
                if (main == null || !main.Visible) return;
                if (!clicked)
                {
                    clicked = true;
                    var ribbon = (DevExpress.XtraBars.Ribbon.RibbonControl)main.GetType().GetProperty("Ribbon").GetValue(main);
                    var items = menu == null ? ribbon.Items.ToList() : ((BarSubItem)ribbon.Items.First(i => i.Caption == menu)).ItemLinks.Select(l => l.Item).ToList();
                    BarItem item = items.First(i => i.Caption == caption);
                    main.BeginInvoke((Action)(() =>
                    {
                        try { typeof(BarItem).GetMethod("OnClick", All).Invoke(item, new object[] { null }); }
                        catch (TargetInvocationException ex) { error = ex.InnerException; }
                        main.Close();
                    }));
                    return;
                }
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != main && f.Visible && !handled.Contains(f));
                if (form == null) return;
                handled.Add(form);
                onForm(form);
            };
            Application.Idle += idle;
            try { Launcher.GetMethod("Main", All).Invoke(null, null); }
            finally { Application.Idle -= idle; }
            if (error != null) throw new Exception("job failed", error);
            Assert.True(onForm == null || handled.Count > 0);
        }

        // The application database in the data folder (made when missing, so a test can fill it before Run).
        DevExpress.Xpo.UnitOfWork Db()
        {
            string dir = Directory.CreateDirectory(Path.Combine(home, "Marketing", "Data", "marketing")).FullName;
            return new DevExpress.Xpo.UnitOfWork(DevExpress.Xpo.XpoDefault.GetDataLayer(DevExpress.Xpo.DB.SQLiteConnectionProvider.GetConnectionString(Path.Combine(dir, "marketing.sqlite")), DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema));
        }

        // Runs act on the form after its current message, then closes it with result even when act fails.
        static void Later(Form form, DialogResult result, Action act)
        {
            form.BeginInvoke((Action)(() => { try { act(); } finally { form.DialogResult = result; } }));
        }

        static object F(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }

        // Registration refuses a code that no one issued: the form says so and the program stays unlicensed.
        [Fact]
        public void RegistrationRefusesACodeAndStaysUnlicensed()
        {
            string said = null;
            Form dialog = null;
            Run("Product registration", form =>
            {
                if (dialog == null)
                {
                    dialog = form;
                    ((Control)F(form, "mmoActiveCode")).Text = "1234-5678-9012";
                    form.BeginInvoke((Action)(() => ((DevExpress.XtraEditors.SimpleButton)F(form, "btnOK")).PerformClick()));
                    return;
                }
                said = string.Join(" ", form.GetType().GetFields(All).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form)));
                form.Close();
                dialog.BeginInvoke((Action)dialog.Close);
            });
            Assert.Contains("授权码无效", said);
            Assert.False((bool)Launcher.GetProperty("IsEnabled", All).GetValue(null));
        }

        // The skins menu that Main fills lists the default skin; its item sets the look.
        [Fact]
        public void SkinsMenuSetsTheLook()
        {
            string skin = DevExpress.Skins.SkinManager.Default.Skins[0].SkinName;
            Run(skin, null, "Skins");
            Assert.Equal(skin, DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName);
        }

        // OK keeps the single settings row and the plug-ins chosen as photo and video services.
        [Fact]
        public void GeneralSettingsKeepsTheSingleRow()
        {
            string photo = null, video = null;
            Run("General settings", form =>
            {
                var photos = (ListBox)F(form, "listBoxControl1");
                var videos = (ListBox)F(form, "fontSourceList");
                photos.SelectedIndex = photos.Items.Count - 1;
                videos.SelectedIndex = videos.Items.Count - 1;
                Assert.True(photos.Items.Count > 0 && videos.Items.Count > 0);
                photo = photos.SelectedItem.ToString();
                video = videos.SelectedItem.ToString();
                form.DialogResult = DialogResult.OK;
            });
            using (var uow = Db())
            {
                var rows = new DevExpress.Xpo.XPCollection<Marketing.BO.GeneralInformation>(uow).ToList();
                Assert.Equal(1, rows.Count);
                // The check boxes bound to its text fields leave them as they were.
                Assert.Null(rows[0].Name);
                Assert.Equal(25, rows[0].SmtpPort);
                // The chosen plug-ins are kept under their short names (e.g. "Flickr" for FlickrUploader...).
                Assert.False(string.IsNullOrEmpty(rows[0].ServicePhoto) || string.IsNullOrEmpty(rows[0].ServiceVideo));
                Assert.StartsWith(rows[0].ServicePhoto, photo);
                Assert.StartsWith(rows[0].ServiceVideo, video);
            }
        }
    
        // Two customers added in a row through the navigator's "+", each with its own interests, are in the database after OK.
        [Fact]
        public void CustomersAddsACustomer()
        {
            using (var uow = Db())
            {
                new global::MarketingBO.UserInterest(uow) { Name = "Cars" };
                new global::MarketingBO.UserInterest(uow) { Name = "Golf" };
                uow.CommitChanges();
            }
            Run("Customers", form =>
            {
                var nav = (DevExpress.XtraEditors.DataNavigator)F(form, "navCustomer");
                var name = (Control)F(form, "txtName");
                string[] names = { "Ana", "Bea" };
                for (int i = 0; i < 2; i++)
                {
                    nav.Buttons.DoClick(nav.Buttons.Append);
                    name.Text = names[i];
                    name.DataBindings[0].WriteValue();
                    ((DevExpress.XtraEditors.CheckedListBoxControl)F(form, "chkLstInterests")).SetItemChecked(i, true);
                }
                ((BindingSource)F(form, "customerBindingSource")).EndEdit();
                form.DialogResult = DialogResult.OK;
            });
            using (var uow = Db())
                Assert.Equal(new[] { "Ana Cars", "Bea Golf" }, new DevExpress.Xpo.XPCollection<global::MarketingBO.Customer>(uow)
                    .Select(c => c.Name + " " + string.Join(",", c.Interests.Select(d => d.Interest.Name))).OrderBy(s => s));
        }
    
        // Find picks Bea, whose name, group and interests are edited; Ana (in a group, with an interest) is deleted through the navigator.
        [Fact]
        public void CustomersEditsFindsAndDeletes()
        {
            using (var uow = Db())
            {
                var vip = new global::MarketingBO.Group(uow) { Name = "VIP", Description = "d" };
                var cars = new global::MarketingBO.UserInterest(uow) { Name = "Cars" };
                new global::MarketingBO.UserInterest(uow) { Name = "Golf" };
                new global::MarketingBO.Customer(uow) { Name = "Ana", Group = vip }.Interests.Add(new global::MarketingBO.UserInterestDet(uow) { Interest = cars });
                new global::MarketingBO.Customer(uow) { Name = "Bea" };
                uow.CommitChanges();
            }
            Run("Customers", form =>
            {
                if (form is Marketing.Forms.FormCustomer)
                    Later(form, DialogResult.OK, () =>
                    {
                        ((Button)F(form, "btnFind")).PerformClick();
                        var name = (Control)F(form, "txtName");
                        Assert.Equal("Bea", name.Text);
                        name.Text = "Beatriz";
                        name.DataBindings[0].WriteValue();
                        var group = (Control)F(form, "lupGroup");
                        ((ComboBox)group.Controls[0]).SelectedIndex = 0;
                        group.DataBindings[0].WriteValue();
                        var contact = (DevExpress.XtraEditors.RadioGroup)F(form, "rgPreferedContact");
                        contact.EditValue = "Pager";
                        contact.DataBindings[0].WriteValue();
                        ((DevExpress.XtraEditors.CheckedListBoxControl)F(form, "chkLstInterests")).SetItemChecked(1, true);
                        var nav = (DevExpress.XtraEditors.DataNavigator)F(form, "navCustomer");
                        nav.Buttons.DoClick(nav.Buttons.First);
                        nav.Buttons.DoClick(nav.Buttons.Remove);
                    });
                else if (form is Marketing.Map.FormFindCustomer)
                {
                    var grid = (DataGridView)((Control)F(form, "gridControl")).Controls[0];
                    grid.CurrentCell = grid.Rows[1].Cells[0];
                    ((Button)F(form, "buttonShow")).PerformClick();
                }
                else form.DialogResult = DialogResult.OK; // "delete this customer?"
            });
            using (var uow = Db())
            {
                var c = new DevExpress.Xpo.XPCollection<global::MarketingBO.Customer>(uow).Single();
                Assert.Equal("Beatriz", c.Name);
                Assert.Equal("VIP", c.Group.Name);
                Assert.Equal("Pager", c.PreferedContact);
                Assert.Equal("Golf", c.Interests.Single().Interest.Name);
            }
        }

        // The settings row names the photo service (FTP, whose settings file points at a loopback server) and the mail server.
        void Settings(string ftpUrl, int smtpPort)
        {
            string plugins = Directory.CreateDirectory(Path.Combine(home, "BrareDex", "MarketingData", "Plugins")).FullName;
            File.WriteAllText(Path.Combine(plugins, "FTPInfo.xml"), "<FTP><Data><ServerImages>" + ftpUrl + "img/</ServerImages><ServerVideos/><User>ann</User>" +
                "<Password>pw</Password><URLImages>http://pics.example/</URLImages><URLVideos/></Data></FTP>");
            using (var uow = Db())
            {
                new Marketing.BO.GeneralInformation(uow) { ServicePhoto = "FTP", Email = "shop@example.com", ServerSMTP = "127.0.0.1", SmtpPort = smtpPort };
                new global::MarketingBO.Customer(uow) { Name = "Ana", Zone2 = "ana@example.com" };
                uow.CommitChanges();
            }
        }

        // The customer's photo goes through the photo service's plug-in; its id and url are kept with the customer.
        [Fact]
        public void CustomersUploadsThePhoto()
        {
            using (var ftp = new Marketing.Tests.Uploaders.LoopbackFtp(false))
            {
                Settings(ftp.Url, 25);
                Run("Customers", form =>
                {
                    if (!(form is Marketing.Forms.FormCustomer)) { form.DialogResult = DialogResult.OK; return; } // "new customer?"
                    var photo = (Control)F(form, "picFoto");
                    ((DevExpress.XtraEditors.PictureEdit)photo).EditValue = new System.Drawing.Bitmap(4, 3);
                    photo.DataBindings[0].WriteValue();
                    // Its layout item is hidden (Visibility Never), so the button is pressed as a click would.
                    Later(form, DialogResult.OK, () => typeof(Control).GetMethod("OnClick", All).Invoke(F(form, "btnNew"), new object[] { EventArgs.Empty }));
                });
                using (var uow = Db())
                {
                    var c = new DevExpress.Xpo.XPCollection<global::MarketingBO.Customer>(uow).Single();
                    string file = Path.Combine(home, "Marketing", "Export", "TempImg", c.URLPhoto.Substring("http://pics.example/".Length));
                    Assert.Equal(File.ReadAllBytes(file), ftp.Stored["/img/" + Path.GetFileName(file)]);
                    Assert.InRange(int.Parse(c.PhotoID), 100, 99998);
                }
            }
        }

        // The e-mail check offers the shop's address and the customer's to the configured SMTP server.
        [Fact]
        public void CustomersChecksTheEmailAddress()
        {
            var smtp = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            smtp.Start();
            var said = new System.Collections.Generic.List<string>();
            new System.Threading.Thread(() =>
            {
                try
                {
                    using (var c = smtp.AcceptTcpClient())
                    {
                        var r = new StreamReader(c.GetStream());
                        var w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                        w.WriteLine("220 ready");
                        for (string line; (line = r.ReadLine()) != null; ) { said.Add(line); w.WriteLine(line == "QUIT" ? "221 bye" : "250 ok"); }
                    }
                }
                catch (System.Net.Sockets.SocketException) { } // stopped before anyone called
            }) { IsBackground = true }.Start();
            Settings("ftp://127.0.0.1/", ((System.Net.IPEndPoint)smtp.LocalEndpoint).Port);
            string box = null;
            Run("Customers", form =>
            {
                if (form is Marketing.Forms.FormCustomer)
                    // The e-mail editor's glyph button.
                    Later(form, DialogResult.Cancel, () => ((Button)((Control)F(form, "lueZone2")).Controls.OfType<FlowLayoutPanel>().Single().Controls[0]).PerformClick());
                else { box = string.Join(" ", form.GetType().GetFields(All).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form))); form.Close(); }
            });
            smtp.Stop();
            Assert.Contains("Verificación completa", box);
            Assert.Equal(new[] { "MAIL FROM:<shop@example.com>", "RCPT TO:<ana@example.com>", "QUIT" }, said.Skip(1));
        }
    }
}
