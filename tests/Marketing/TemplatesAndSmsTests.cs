using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraBars;
using Marketing.BO;
using MarketingBO;
using Xunit;

namespace Marketing.Tests.App
{
    // The templates job from the program's start: Main runs, the ribbon item is clicked and each dialog
    // it opens is answered in turn; the database is checked afterwards.
    public class TemplatesAndSmsTests
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        static readonly Type Launcher = typeof(Marketing.MainForm).Assembly.GetType("Shared.LauncherProgram", true);
        readonly string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "marketing-tmpl-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly List<string> boxes = new List<string>();

        static object F(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }
        static void Click(object item) { typeof(BarItem).GetMethod("OnClick", All).Invoke(item, new object[] { null }); }

        // Runs Main, clicks the job's item and hands each newly shown dialog to answer; message boxes
        // are read and closed.
        void Run(string caption, Action<Form> answer)
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            var seen = new HashSet<Form>();
            bool clicked = false;
            EventHandler idle = (s, e) =>
            {
                var main = Launcher.GetProperty("MainWindow", All).GetValue(null) as Form;
                if (main == null || !main.Visible) return;
                if (!clicked)
                {
                    clicked = true;
                    BarItem item = ((DevExpress.XtraBars.Ribbon.RibbonControl)main.GetType().GetProperty("Ribbon").GetValue(main)).Items.First(i => i.Caption == caption);
                    main.BeginInvoke((Action)(() => { Click(item); main.Close(); }));
                    return;
                }
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != main && f.Visible);
                if (top == null || !seen.Add(top)) return;
                if (top.GetType().Name.Contains("MessageBox")) { boxes.Add(string.Join(" ", top.GetType().GetFields(All).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(top)))); top.Close(); }
                else answer(top);
            };
            Application.Idle += idle;
            try { Launcher.GetMethod("Main", All).Invoke(null, null); }
            finally { Application.Idle -= idle; }
        }

        // A new template is named, its text gets the customer's Name merge field picked in
        // FormInsertField, and the editor's save writes the document to the Templates row.
        [Fact]
        public void TemplatesSavesTheEditedDocumentWithItsMergeField()
        {
            Run("Templates", form =>
            {
                if (form is Marketing.Forms.FormPropertiesEditTempl) { ((dynamic)F(form, "tbName")).EditValue = "Offer"; form.DialogResult = DialogResult.OK; }
                else if (form is Marketing.Forms.RibbonFormEditTempl)
                {
                    var rich = (DevExpress.XtraRichEdit.RichEditControl)F(form, "richEditControl");
                    rich.Text = "Dear ";
                    ((RichTextBox)F(rich, "Box")).Select(5, 0);
                    form.BeginInvoke((Action)(() => { Click(F(form, "barButtonItem92")); Click(F(form, "barButtonItem86")); form.Close(); }));
                }
                else if (form is Marketing.Forms.FormInsertField)
                {
                    var list = (ListBox)F(form, "imageListBox");
                    list.SelectedIndex = list.Items.Cast<Marketing.MergeFieldInfo>().ToList().FindIndex(f => f.Name == "Name");
                    form.DialogResult = DialogResult.OK;
                }
            });
            Assert.Empty(boxes);
            string db = Path.Combine(home, "Marketing", "Data", "marketing", "marketing.sqlite");
            using (var uow = new UnitOfWork(XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(db), AutoCreateOption.None)))
            {
                Templates saved = new XPCollection<Templates>(uow).Single();
                Assert.Equal("Offer", saved.Name);
                Assert.Contains("MERGEFIELD \"Name\"", System.Text.Encoding.Default.GetString(saved.Template));
                Assert.Contains("Dear", saved.CodeHtml);
            }
        }

        // Send mails: the campaign and template are chosen, the customers of one group listed, and
        // each gets its merged message from the SMTP server the settings name (a loopback one here).
        [Fact]
        public void SendMailsMergesAndSendsToTheGroupsCustomers()
        {
            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            var mails = new List<string>();
            new System.Threading.Thread(() =>
            {
                try
                {
                    while (true)
                        using (var c = smtp.AcceptTcpClient())
                        {
                            var r = new StreamReader(c.GetStream());
                            var w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                            w.WriteLine("220 test");
                            for (string l; (l = r.ReadLine()) != null && !l.StartsWith("QUIT");)
                                if (l.StartsWith("DATA"))
                                {
                                    w.WriteLine("354 go");
                                    var m = new System.Text.StringBuilder();
                                    for (string d; (d = r.ReadLine()) != "."; ) m.AppendLine(d);
                                    lock (mails) mails.Add(m.ToString());
                                    w.WriteLine("250 ok");
                                }
                                else w.WriteLine("250 ok");
                            w.WriteLine("221 bye");
                        }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
            string dir = Path.Combine(home, "Marketing", "Data", "marketing");
            Directory.CreateDirectory(dir);
            using (var uow = new UnitOfWork(XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(dir, "marketing.sqlite")), AutoCreateOption.DatabaseAndSchema)))
            {
                new GeneralInformation(uow) { Name = "Shop", Email = "shop@test.example", ServerSMTP = "127.0.0.1", SmtpPort = ((IPEndPoint)smtp.LocalEndpoint).Port };
                new Campaign(uow) { Name = "Sale" };
                new Templates(uow) { Name = "Offer", Template = System.Text.Encoding.Default.GetBytes(@"{\rtf1 Dear \{MERGEFIELD ""Name""\}!}") };
                var group = new Group(uow) { Name = "VIP" };
                new Customer(uow) { Name = "Ana", Email = "ana@test.example", URLPhoto = "ana.png", Group = group };
                new Customer(uow) { Name = "Ben", Email = "ben@test.example", URLPhoto = "ben.png", Group = group };
                new Customer(uow) { Name = "Carl", Email = "carl@test.example", URLPhoto = "carl.png" };
                uow.CommitChanges();
            }
            Run("Send mails", form =>
            {
                File.AppendAllText("/tmp/mails.log", form.GetType() + " " + form.Text + "\n");
                if (!(form is Marketing.Forms.FormSendMailsWizard)) { File.AppendAllText("/tmp/mails.log", string.Join(" ", form.GetType().GetFields(All).Select(f => f.Name + "=" + f.GetValue(form))) + "\n"); return; }
                var wizard = (DevExpress.XtraWizard.WizardControl)F(form, "wizardControl1");
                var worker = (System.ComponentModel.BackgroundWorker)F(form, "bwSendMail");
                worker.RunWorkerCompleted += (s, e) => { File.AppendAllText("/tmp/mails.log", "STATUS: " + ((Control)F(form, "meStatus")).Text + e.Error); form.BeginInvoke((Action)form.Close); };
                form.BeginInvoke((Action)(() =>
                { try {
                    File.AppendAllText("/tmp/mails.log", "start\n");
                    ((ListBox)F(form, "lbDiffusionList")).SelectedIndex = 0;
                    ((ListBox)F(form, "lbInterest")).SelectedIndex = 0;
                    wizard.SelectedPageIndex = 2;
                    var groups = (XPCollection)((DevExpress.XtraEditors.GridLookUpEdit)F(form, "lueCampaign")).Properties.DataSource;
                    ((DevExpress.XtraEditors.GridLookUpEdit)F(form, "lueCampaign")).EditValue = groups.Cast<Group>().Single();
                    wizard.SelectedPageIndex = 3;
                    wizard.SelectedPageIndex = 4;
                    ((DevExpress.XtraEditors.SimpleButton)F(form, "btnReporteListaDistribucion")).PerformClick();
                    File.AppendAllText("/tmp/mails.log", "clicked\n");
                } catch (Exception ex) { File.AppendAllText("/tmp/mails.log", ex + "\n"); form.Close(); } }));
            });
            smtp.Stop();
            Console.WriteLine(string.Join("\n", boxes));
            Console.WriteLine(string.Join("\n=====\n", mails));
            // Only the group's two customers, each with the template merged with their own name.
            Assert.Equal(new[] { "To: ana@test.example Dear Ana!", "To: ben@test.example Dear Ben!" }, mails.Select(m => m.Split('\n').First(l => l.StartsWith("To:")).Trim() + " " +
                System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(m.Substring(m.IndexOf("\n\n")))), "<[^>]*>", "")).OrderBy(m => m));
        }
    }
}
