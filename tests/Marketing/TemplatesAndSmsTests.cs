using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraBars;
using Marketing.BO;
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
    }
}
