/*
 * Drives the Marketing program's templates and mail jobs end to end through its own windows. Run
 * starts the launcher's Main with XDG_DATA_HOME pointed at a per-test folder and hooks
 * Application.Idle. The Idle handler first clicks the ribbon item for the job, then hands each
 * newly shown dialog to the test's answer callback. Message boxes and exceptions caught by the
 * window loop are collected in boxes. Each test seeds or later reads the SQLite database under
 * that folder, and the mail tests also start a loopback SMTP listener from StartSmtp that records
 * recipients and message text. Controls are reached by field name through reflection, which is
 * what F and Click wrap.
 */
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
        /// <summary>
        /// Includes private and static members, so F can reach the designer's private control
        /// fields and Click can reach BarItem's non-public OnClick.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// The launcher type is looked up in the assembly that holds MainForm; passing true makes a
        /// missing type throw when this class is first used, instead of yielding null.
        /// </summary>
        static readonly Type Launcher = typeof(Marketing.MainForm).Assembly.GetType("Shared.LauncherProgram", true);
        /// <summary>
        /// A fresh folder per test instance; xUnit builds a new instance for each test, so every
        /// test gets its own data folder and database.
        /// </summary>
        readonly string home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "marketing-tmpl-" + Guid.NewGuid().ToString("N"))).FullName;
        /// <summary>
        /// Text of every message box shown and every exception the window loop reported, across all
        /// Run calls of one test; the tests assert it stays empty.
        /// </summary>
        readonly List<string> boxes = new List<string>();

        /// <summary>
        /// Reads an instance or static field by name from the object's runtime type; a misspelled
        /// name makes GetField return null and the call throw.
        /// </summary>
        static object F(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }
        /// <summary>
        /// Invokes the item's OnClick with a null argument so its click handlers run as if the user
        /// clicked it; they run synchronously, including any modal dialogs they open.
        /// </summary>
        static void Click(object item) { typeof(BarItem).GetMethod("OnClick", All).Invoke(item, new object[] { null }); }

        // Runs Main, clicks the job's item and hands each newly shown dialog to answer; message boxes
        // are read and answered OK, and an exception the window loop catches is kept with them.
        void Run(string caption, Action<Form> answer)
        {
            // Set before Main runs; the tests read and seed the marketing database under this same
            // folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            // Idle fires many times while a dialog is open, so each dialog is remembered and
            // answered only once.
            var seen = new HashSet<Form>();
            bool clicked = false;
            // Idle is raised whenever a message loop runs empty, including the nested loops of
            // modal dialogs, which is how the dialogs opened by the click get answered.
            EventHandler idle = (s, e) =>
            {
                var main = Launcher.GetProperty("MainWindow", All).GetValue(null) as Form;
                // Nothing is done until the main window exists and is shown.
                if (main == null || !main.Visible) return;
                if (!clicked)
                {
                    clicked = true;
                    // First throws unless the ribbon holds an item with exactly this caption.
                    BarItem item = ((DevExpress.XtraBars.Ribbon.RibbonControl)main.GetType().GetProperty("Ribbon").GetValue(main)).Items.First(i => i.Caption == caption);
                    // Posted instead of called here so the click and its modal dialogs run from
                    // the window's own loop, not inside this handler; the finally closes the main
                    // window once the click's work returns or throws.
                    main.BeginInvoke((Action)(() => { try { Click(item); } finally { main.Close(); } }));
                    return;
                }
                // The last visible form other than the main window in Application.OpenForms is
                // taken as the one on top.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != main && f.Visible);
                // A form already in seen has been answered and is left alone.
                if (top == null || !seen.Add(top)) return;
                // Message boxes are recognised by their type name; their string fields are joined
                // into one entry of boxes, and setting DialogResult closes them.
                if (top.GetType().Name.Contains("MessageBox")) { boxes.Add(string.Join(" ", top.GetType().GetFields(All).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(top)))); top.DialogResult = DialogResult.OK; }
                else answer(top);
            };
            // Exceptions the window loop catches go to boxes too, so they fail the test's empty
            // check instead of being lost.
            System.Threading.ThreadExceptionEventHandler thrown = (s, e) => boxes.Add(e.Exception.ToString());
            Application.Idle += idle;
            Application.ThreadException += thrown;
            // Blocks until Main returns; the handlers are removed in the finally so a later Run in
            // the same test does not fire two sets of them.
            try { Launcher.GetMethod("Main", All).Invoke(null, null); }
            finally { Application.Idle -= idle; Application.ThreadException -= thrown; }
        }

        // A new template is named, its text gets the customer's Name merge field picked in
        // FormInsertField, and the editor's save writes the document to the Templates row; two more
        // are made the same way once one exists (the dialog opens on an empty lookup). Picking an
        // existing one, and its lookup's delete button (confirmed), stop at the hidden key name (ValueMember).
        [Fact]
        public void TemplatesSavesTheEditedDocumentWithItsMergeField()
        {
            // Property types of every field listed on the image tab, gathered across all three
            // runs.
            var images = new List<Type>();
            // One Run per name, so the first run starts with no templates and the next two with
            // one or two.
            foreach (string name in new[] { "Offer", "Promo", "News" })
                Run("Templates", form =>
                {
                    // The properties dialog takes the name; OK closes it so the editor can open.
                    if (form is Marketing.Forms.FormPropertiesEditTempl) { ((dynamic)F(form, "tbName")).EditValue = name; form.DialogResult = DialogResult.OK; }
                    else if (form is Marketing.Forms.RibbonFormEditTempl)
                    {
                        // The caret goes to offset 5 of the inner text box, just after the five
                        // characters of "Dear ", so the merge field follows that text.
                        var rich = (DevExpress.XtraRichEdit.RichEditControl)F(form, "richEditControl");
                        rich.Text = "Dear ";
                        ((RichTextBox)F(rich, "Box")).Select(5, 0);
                        // Posted so the editor is showing before the two bar items are clicked in
                        // this order; the editor is closed afterwards so the run can end.
                        form.BeginInvoke((Action)(() => { Click(F(form, "barButtonItem92")); Click(F(form, "barButtonItem86")); form.Close(); }));
                    }
                    else if (form is Marketing.Forms.FormInsertField)
                    {
                        // The image tab lists the picture fields; Name is picked on the text tab.
                        images.AddRange(((ListBox)F(form, "imageListBox")).Items.Cast<Marketing.MergeFieldInfo>().Select(f => f.PropertyInfo.PropertyType));
                        ((DevExpress.XtraLayout.TabbedControlGroup)F(form, "tabbedGroup")).SelectedTabPage = (DevExpress.XtraLayout.LayoutControlGroup)F(form, "textTabGroup");
                        var list = (ListBox)F(form, "textListBox");
                        // FindIndex gives -1 if no field is named Name, which leaves nothing
                        // selected.
                        list.SelectedIndex = list.Items.Cast<Marketing.MergeFieldInfo>().ToList().FindIndex(f => f.Name == "Name");
                        // OK returns to the editor with the chosen field.
                        form.DialogResult = DialogResult.OK;
                    }
                });
            // No message box and no exception in any of the three runs.
            Assert.Empty(boxes);
            // Assert.All passes on an empty list, so NotEmpty first makes sure the image tab
            // listed at least one field.
            Assert.NotEmpty(images);
            Assert.All(images, t => Assert.Equal(typeof(System.Drawing.Image), t));
            // Each step below is expected to throw InvalidCastException; it is caught and kept so
            // its stack trace can show which handler threw.
            Exception picked = null, deleted = null;
            Run("Templates", form => form.BeginInvoke((Action)(() =>
            {
                var lookup = (DevExpress.XtraEditors.GridLookUpEdit)F(form, "lcbTemplate");
                // Picks the first stored template as an object.
                try { lookup.EditValue = ((XPCollection<Templates>)lookup.Properties.DataSource).First(); } catch (InvalidCastException ex) { picked = ex; }
                // The delete button is the only Button inside the only FlowLayoutPanel among the
                // lookup's children; Single throws otherwise. The finally closes the form whether
                // or not the click threw.
                try { lookup.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single().PerformClick(); } catch (InvalidCastException ex) { deleted = ex; }
                finally { form.Close(); }
            })));
            // If nothing was thrown the variable is null and Contains fails, so a missing
            // exception also fails the test.
            Assert.Contains("LookUpEdit_EditValueChanged", picked?.StackTrace);
            Assert.Contains("ButtonEdit_Templates_ButtonClick", deleted?.StackTrace);
            string db = Path.Combine(home, "Marketing", "Data", "marketing", "marketing.sqlite");
            // AutoCreateOption.None opens the file the program wrote without creating it or its
            // schema, so a missing database or table fails here.
            using (var uow = new UnitOfWork(XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(db), AutoCreateOption.None)))
            {
                // Read back in the order the three runs created them.
                Assert.Equal(new[] { "Offer", "Promo", "News" }, new XPCollection<Templates>(uow).Select(t => t.Name));
                Templates saved = new XPCollection<Templates>(uow).First();
                Assert.Equal("Offer", saved.Name);
                // The saved document bytes are decoded with the system default encoding to find
                // the field code.
                Assert.Contains("MERGEFIELD \"Name\"", System.Text.Encoding.Default.GetString(saved.Template));
                Assert.Contains("Dear", saved.CodeHtml);
            }
        }

        // Send mails: campaign and template chosen, the customers filtered by group, campaign interest
        // and the map's selection; each gets the merged message from the SMTP server the settings
        // name, the template's picture uploaded once through the FTP plug-in that ServicePhoto names.
        [Fact]
        public void SendMailsSendsTheMergedMessageToTheFilteredCustomers()
        {
            var mails = new List<string>();
            // Only the message texts are kept here; the recipient list is not checked.
            var smtp = StartSmtp(new List<string>(), mails);
            string dir = Path.Combine(home, "Marketing", "Data", "marketing"), bin = Path.GetDirectoryName(Launcher.Assembly.Location);
            Directory.CreateDirectory(dir);
            // Plugins folder next to the launcher's assembly, where the FTPUploader plug-in is
            // put.
            Directory.CreateDirectory(Path.Combine(bin, "Plugins"));
            // File.Copy without overwrite throws if the target exists, so any earlier copy is
            // deleted first.
            File.Delete(Path.Combine(bin, "Plugins", "FTPUploader.dll"));
            // Copied from the Release build folder of the 006_Marketing project, found relative to
            // the launcher's folder.
            File.Copy(Path.Combine(bin, "..", "..", "..", "006_Marketing", "bin", "Release", "Plugins", "FTPUploader.dll"), Path.Combine(bin, "Plugins", "FTPUploader.dll"));
            using (var ftp = new Marketing.Tests.Uploaders.LoopbackFtp(false))
            using (var web = new Marketing.Tests.Uploaders.LoopbackHttp(h => ""))
            {
                Directory.CreateDirectory(Path.Combine(home, "BrareDex", "MarketingData", "Plugins"));
                // Images are uploaded under img/ on the loopback FTP server and linked under /img/
                // on the loopback HTTP server, with user u and password p.
                File.WriteAllText(Path.Combine(home, "BrareDex", "MarketingData", "Plugins", "FTPInfo.xml"), "<FTP><Data><ServerImages>" + ftp.Url + "img/</ServerImages><ServerVideos/><User>u</User><Password>p</Password><URLImages>" + web.Url + "/img/</URLImages><URLVideos/></Data></FTP>");
                string picture = Path.Combine(home, "logo.png");
                new System.Drawing.Bitmap(4, 4).Save(picture);
                // Creates the database and schema before the program starts, so the job finds its
                // settings, campaign, template and customers.
                using (var uow = new UnitOfWork(XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(dir, "marketing.sqlite")), AutoCreateOption.DatabaseAndSchema)))
                {
                    // The SMTP settings aim at the port the operating system gave the loopback
                    // listener.
                    new GeneralInformation(uow) { Name = "Shop", Email = "shop@test.example", ServicePhoto = "FTP", ServerSMTP = "127.0.0.1", SmtpPort = ((IPEndPoint)smtp.LocalEndpoint).Port };
                    var golf = new UserInterest(uow) { Name = "Golf" };
                    new CampaignInterestDet(uow) { Campaign = new Campaign(uow) { Name = "Sale" }, Interest = golf };
                    // The braces are escaped with backslashes, so the MERGEFIELD and
                    // INCLUDEPICTURE codes sit in the RTF text as literal braces; the picture path
                    // is the bitmap saved above.
                    new Templates(uow) { Name = "Offer", Template = System.Text.Encoding.Default.GetBytes(@"{\rtf1 Dear \{MERGEFIELD ""Name""\}!\{INCLUDEPICTURE """ + picture + @"""\}}") };
                    new Group(uow) { Name = "Gold" };
                    // VIP is the second group created, the one picked below by Last.
                    var vip = new Group(uow) { Name = "VIP" };
                    // Ben lacks the interest, Carl the group, Dora is not on the map's list (Oids 1, 2, 3, 5).
                    foreach (string c in new[] { "Ana+", "Ben", "Carl+", "Dora+", "Eva+" })
                    {
                        // The merge table is keyed by the customer's URLPhoto, so it must be set.
                        var customer = new Customer(uow) { Name = c.TrimEnd('+'), Email = c.TrimEnd('+').ToLower() + "@test.example", URLPhoto = c, Group = c == "Carl+" ? null : vip };
                        // A trailing plus marks the customers given the Golf interest; the
                        // plus-marked customer without a group shows that interest alone does not
                        // qualify.
                        if (c.EndsWith("+")) new UserInterestDet(uow) { Customer = customer, Interest = golf };
                    }
                    uow.CommitChanges();
                }
                // Values read inside the wizard are kept here and asserted only after Run returns.
                string interests = null;
                object unpicked = null, picked = null, deleted = null, interestOnly = null;
                Exception error = null;
                Run("Send mails", form =>
                {
                    // The form closes when the send worker completes; posting the Close lets the
                    // completion handlers finish first.
                    var wizard = (DevExpress.XtraWizard.WizardControl)F(form, "wizardControl1");
                    ((System.ComponentModel.BackgroundWorker)F(form, "bwSendMail")).RunWorkerCompleted += (s, e) => form.BeginInvoke((Action)form.Close);
                    // Posted so the wizard is showing before its controls are set; any exception
                    // closes the form and is asserted null after Run, so a failure cannot leave
                    // the wizard open.
                    form.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            ((ListBox)F(form, "lbDiffusionList")).SelectedIndex = 0;
                            ((ListBox)F(form, "lbInterest")).SelectedIndex = 0;
                            ((Marketing.MainForm)Launcher.GetProperty("MainWindow", All).GetValue(null)).MapFilteredCustomerOids.AddRange(new[] { 1, 2, 3, 5 });
                            wizard.SelectedPageIndex = 2;
                            // The interest text is read after moving to page 2, once the list
                            // choices above are made.
                            interests = ((Control)F(form, "txtInterest")).Text;
                            var groups = (DevExpress.XtraEditors.GridLookUpEdit)F(form, "lueCampaign");
                            var customers = (XPCollection)F(form, "cmpC3dmCampaignBindingDet");
                            // Filter snapshots follow: before any group, after picking VIP, and
                            // after the lookup's delete button.
                            unpicked = customers.Filter;
                            groups.EditValue = ((XPCollection)groups.Properties.DataSource).Cast<Group>().Last();
                            picked = customers.Filter;
                            groups.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single().PerformClick();
                            deleted = customers.Filter;
                            // VIP is picked again so the send below filters by it.
                            groups.EditValue = ((XPCollection)groups.Properties.DataSource).Cast<Group>().Last();
                            // The box whose caption names the campaign's interest is ticked first, alone.
                            new[] { "chkMailsProcessed", "chkFilterInterest" }.Select(n => (DevExpress.XtraEditors.CheckEdit)F(form, n)).Single(c => c.Properties.Caption.Contains("interés")).Checked = true;
                            // Names of the customers left after the group and the single interest
                            // box.
                            interestOnly = string.Join(",", customers.Cast<Customer>().Select(c => c.Name));
                            ((DevExpress.XtraEditors.CheckEdit)F(form, "chkMailsProcessed")).Checked = true;
                            ((DevExpress.XtraEditors.CheckEdit)F(form, "chkFilterInterest")).Checked = true;
                            // Pages 3 and 4 are stepped through in order before the send button is
                            // pressed.
                            wizard.SelectedPageIndex = 3;
                            wizard.SelectedPageIndex = 4;
                            ((DevExpress.XtraEditors.SimpleButton)F(form, "btnReporteListaDistribucion")).PerformClick();
                        }
                        catch (Exception ex) { error = ex; form.Close(); }
                    }));
                });
                // Stopping the listener makes its blocked AcceptTcpClient throw SocketException,
                // which ends the listener thread.
                smtp.Stop();
                Assert.Null(error);
                Assert.Empty(boxes);
                // Only one interest exists, so index 0 of the interest list yields Golf.
                Assert.Equal("Golf", interests);
                // No group filter until the group is picked; its Delete button removes it.
                Assert.Null(unpicked);
                Assert.NotNull(picked);
                Assert.Null(deleted);
                // The interest box keeps the group's customers with the campaign's interest, whether or not on the map's list.
                Assert.Equal("Ana,Dora,Eva", interestOnly);
                // The picture is expected under the HTTP server's /img/ with the name image0.png.
                string img = "<img src=\"" + web.Url + "/img/image0.png\">";
                // Each mail gives its To: line plus its body: the text after the first blank line
                // is base64 of UTF-16 text, the decoder skips the leading newlines, and every tag
                // but img is stripped. Of five customers, one lacks Golf, one has no group and one
                // is off the map list, leaving two messages, sorted so the sending order does not
                // matter.
                Assert.Equal(new[] { "To: ana@test.example Dear Ana!" + img, "To: eva@test.example Dear Eva!" + img }, mails.Select(m => m.Split('\n').First(l => l.StartsWith("To:")) + " " +
                    System.Text.RegularExpressions.Regex.Replace(System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(m.Substring(m.IndexOf("\n\n")))), "<(?!img)[^>]*>", "")).OrderBy(m => m));
                // Uploaded once (for the preview); each message found it still on the web server.
                Assert.Single(ftp.Stored);
                Assert.Equal(2, web.Requests.Count);
            }
        }

        // A loopback SMTP server that records each recipient and each message it is given.
        static TcpListener StartSmtp(List<string> recipients, List<string> mails)
        {
            // Port 0 lets the operating system pick a free port; callers read it from
            // LocalEndpoint.
            var smtp = new TcpListener(IPAddress.Loopback, 0);
            smtp.Start();
            // A background thread, so it never keeps the test process alive; connections are
            // served one at a time.
            new System.Threading.Thread(() =>
            {
                try
                {
                    // Loops until Stop makes AcceptTcpClient throw.
                    while (true)
                        using (var c = smtp.AcceptTcpClient())
                        {
                            var r = new StreamReader(c.GetStream());
                            // SMTP replies end in CRLF and must reach the client at once, hence
                            // AutoFlush.
                            var w = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                            w.WriteLine("220 test");
                            // Reads commands until QUIT or the client closes the stream; commands
                            // not handled below, such as EHLO or MAIL FROM, just get 250.
                            for (string l; (l = r.ReadLine()) != null && !l.StartsWith("QUIT");)
                            {
                                // "RCPT TO:" is eight characters; the rest is stripped of angle
                                // brackets and spaces, leaving the bare address.
                                if (l.StartsWith("RCPT TO:")) lock (recipients) recipients.Add(l.Substring(8).Trim('<', '>', ' '));
                                if (l.StartsWith("DATA"))
                                {
                                    w.WriteLine("354 go");
                                    var m = new System.Text.StringBuilder();
                                    // Collects lines up to the lone dot that ends DATA, each
                                    // followed by a newline, so the blank line between headers and
                                    // body becomes two newlines in a row.
                                    for (string d; (d = r.ReadLine()) != ".";) m.Append(d).Append('\n');
                                    // The lists are locked since the test thread reads them.
                                    lock (mails) mails.Add(m.ToString());
                                }
                                // After a DATA body this 250 accepts the message.
                                w.WriteLine("250 ok");
                            }
                        }
                }
                catch (SocketException) { } // stopped
            }) { IsBackground = true }.Start();
            return smtp;
        }

        // A customer whose address has no "@" is skipped; the customers after her still get the
        // message.
        [Fact]
        public void SendMailsSkipsAMalformedAddress()
        {
            var to = new List<string>();
            // Only recipients are checked here.
            var smtp = StartSmtp(to, new List<string>());
            string dir = Directory.CreateDirectory(Path.Combine(home, "Marketing", "Data", "marketing")).FullName;
            using (var uow = new UnitOfWork(XpoDefault.GetDataLayer(SQLiteConnectionProvider.GetConnectionString(Path.Combine(dir, "marketing.sqlite")), AutoCreateOption.DatabaseAndSchema)))
            {
                // No ServicePhoto is set and the template below has no picture, so nothing is
                // uploaded.
                new GeneralInformation(uow) { Name = "Shop", Email = "shop@test.example", ServerSMTP = "127.0.0.1", SmtpPort = ((IPEndPoint)smtp.LocalEndpoint).Port };
                new Campaign(uow) { Name = "Sale" };
                new Templates(uow) { Name = "Offer", Template = System.Text.Encoding.Default.GetBytes(@"{\rtf1 Dear \{MERGEFIELD ""Name""\}!}") };
                // The middle address has no @; each name is the first three characters of its
                // address.
                foreach (string c in new[] { "ana@test.example", "ben.test.example", "eva@test.example" })
                    new Customer(uow) { Name = c.Substring(0, 3), Email = c, URLPhoto = c };
                uow.CommitChanges();
            }
            Run("Send mails", form =>
            {
                var wizard = (DevExpress.XtraWizard.WizardControl)F(form, "wizardControl1");
                ((System.ComponentModel.BackgroundWorker)F(form, "bwSendMail")).RunWorkerCompleted += (s, e) => form.BeginInvoke((Action)form.Close);
                form.BeginInvoke((Action)(() =>
                {
                    ((ListBox)F(form, "lbDiffusionList")).SelectedIndex = 0;
                    ((ListBox)F(form, "lbInterest")).SelectedIndex = 0;
                    // Jumps straight to page 4 without picking a group, interest box or map list,
                    // so every customer is a candidate.
                    wizard.SelectedPageIndex = 4;
                    ((DevExpress.XtraEditors.SimpleButton)F(form, "btnReporteListaDistribucion")).PerformClick();
                }));
            });
            smtp.Stop();
            Assert.Empty(boxes);
            // Recipients in the order their RCPT TO commands arrived.
            Assert.Equal(new[] { "ana@test.example", "eva@test.example" }, to);
        }
    }
}
