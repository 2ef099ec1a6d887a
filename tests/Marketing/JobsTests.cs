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
        string home;

        // Starts Main in a new data folder, clicks the ribbon item (in a menu when given), hands the
        // form it shows to onForm, and closes the program when the job is done.
        void Run(string caption, Action<Form> onForm, string menu = null)
        {
            home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "marketing-jobs-" + Guid.NewGuid().ToString("N"))).FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            // The program's plug-ins, beside it as in 006's output.
            string bin = Path.GetDirectoryName(Launcher.Assembly.Location), plugins = Path.Combine(bin, "Plugins");
            Directory.CreateDirectory(plugins);
            foreach (string dll in Directory.GetFiles(Path.Combine(bin, "..", "..", "..", "006_Marketing", "bin", "Release", "Plugins")))
                File.Copy(dll, Path.Combine(plugins, Path.GetFileName(dll)), true);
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
            string db = Path.Combine(home, "Marketing", "Data", "marketing", "marketing.sqlite");
            using (var uow = new DevExpress.Xpo.UnitOfWork(DevExpress.Xpo.XpoDefault.GetDataLayer(DevExpress.Xpo.DB.SQLiteConnectionProvider.GetConnectionString(db), DevExpress.Xpo.DB.AutoCreateOption.None)))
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
    
        // A customer added on the form as MainForm opens it is in the database after OK.
        [Fact]
        public void CustomersAddsACustomer()
        {
            Run("Customers", form =>
            {
                ((BindingSource)F(form, "customerBindingSource")).AddNew();
                var name = (Control)F(form, "txtName");
                name.Text = "Ana";
                name.DataBindings[0].WriteValue();
                ((BindingSource)F(form, "customerBindingSource")).EndEdit();
                form.DialogResult = DialogResult.OK;
            });
            using (var uow = new DevExpress.Xpo.UnitOfWork(DevExpress.Xpo.XpoDefault.GetDataLayer(DevExpress.Xpo.DB.SQLiteConnectionProvider.GetConnectionString(Path.Combine(home, "Marketing", "Data", "marketing", "marketing.sqlite")), DevExpress.Xpo.DB.AutoCreateOption.None)))
                Assert.Equal("Ana", new DevExpress.Xpo.XPCollection<global::MarketingBO.Customer>(uow).Single().Name);
        }
    }
}
