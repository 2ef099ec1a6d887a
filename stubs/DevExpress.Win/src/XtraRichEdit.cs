// Stand-in for DevExpress WinForms (DevExpress.XtraRichEdit, its API.Native document model, mail merge and
// the .UI ribbon items): RichEditControl wraps a RichTextBox. A field is kept in the text as "{CODE}";
// mail merge fills MERGEFIELD fields from the first row of Options.MailMerge.DataSource, and the HTML
// export writes INCLUDEPICTURE images from the registered IUriStreamProvider services beside the page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Services;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Undefined, PlainText, Rtf, Html, OpenXml, Doc }

    public class MailMergeOptions
    {
        public object DataSource { get; set; }
        public bool ViewMergedData { get; set; }
    }
    public class RichEditControlOptions { public MailMergeOptions MailMerge { get; } = new MailMergeOptions(); }

    public class RichEditControl : Control
    {
        internal readonly RichTextBox Box = new RichTextBox { Dock = DockStyle.Fill, HideSelection = false };
        readonly UriStreamService uriService = new UriStreamService();
        public RichEditControl() { Controls.Add(Box); Document = new Document(this); }
        public Document Document { get; private set; }
        public RichEditControlOptions Options { get; } = new RichEditControlOptions();
        public object MenuManager { get; set; }
        public bool ReadOnly { get { return Box.ReadOnly; } set { Box.ReadOnly = value; } }
        public override string Text { get { return Box.Text; } set { Box.Text = value; } }
        public new object GetService(Type t) { return t == typeof(IUriStreamService) ? uriService : base.GetService(t); }

        public void CreateNewDocument() { Box.Clear(); }
        /// <summary>
        /// Any file name not ending in .txt is read as RTF in this stub, unlike DevExpress, which
        /// picks the format (such as DOCX, DOC or HTML) from the file extension.
        /// </summary>
        public void LoadDocument(string fileName) { using (var s = File.OpenRead(fileName)) LoadDocument(s, fileName.EndsWith(".txt", StringComparison.OrdinalIgnoreCase) ? DocumentFormat.PlainText : DocumentFormat.Rtf); }
        /// <summary>
        /// Every format but PlainText goes to the RichTextBox as RTF here, so an OpenXml, Doc or
        /// Html stream is not parsed as those formats the way DevExpress parses it.
        /// </summary>
        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            var text = new StreamReader(stream, Encoding.Default).ReadToEnd();
            if (format == DocumentFormat.PlainText) Box.Text = text; else Box.Rtf = text;
        }
        public void SaveDocument(string fileName, DocumentFormat format)
        {
            if (format == DocumentFormat.Html) { File.WriteAllText(fileName, ExportHtml(Path.GetDirectoryName(Path.GetFullPath(fileName)), Path.GetFileNameWithoutExtension(fileName) + "_files")); return; }
            using (var s = File.Create(fileName)) SaveDocument(s, format);
        }
        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            var w = new StreamWriter(stream, Encoding.Default);
            // OpenXml and Doc are written as RTF text in this stub, unlike DevExpress, which
            // writes real DOCX and DOC files.
            w.Write(format == DocumentFormat.PlainText ? MergedText() : format == DocumentFormat.Html ? ExportHtml(null, null) : Box.Rtf);
            w.Flush();
        }
        /// <summary>The document as HTML (merged when ViewMergedData is on); pictures are left out.</summary>
        public string HtmlText { get { return ExportHtml(null, null); } }

        object MergeValue(string name)
        {
            var src = Options.MailMerge.DataSource;
            var table = src as DataTable;
            if (table != null) return table.Rows.Count > 0 && table.Columns.Contains(name) ? table.Rows[0][name] : null;
            var list = src as IList;
            if (list == null || list.Count == 0) return null;
            var p = TypeDescriptor.GetProperties(list[0])[name];
            return p == null ? null : p.GetValue(list[0]);
        }

        static readonly Regex FieldPattern = new Regex(@"\{([^{}]*)\}");
        /// <summary>Evaluates the fields, innermost first: MERGEFIELD gives the data value, others keep their code for the caller.</summary>
        string Evaluate(string text, Func<string, string, string> other)
        {
            if (!Options.MailMerge.ViewMergedData) return text;
            string prev;
            do
            {
                prev = text;
                text = FieldPattern.Replace(text, m =>
                {
                    var code = m.Groups[1].Value.Trim();
                    var parts = code.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    var kind = parts.Length > 0 ? parts[0].ToUpperInvariant() : "";
                    var arg = parts.Length > 1 ? Regex.Match(parts[1], "^\"([^\"]*)\"|^(\\S+)").Value.Trim('"') : "";
                    // INCLUDETEXT gives the data value or else its own argument in this stub,
                    // whereas DevExpress inserts the text of the file the field names.
                    if (kind == "MERGEFIELD" || kind == "INCLUDETEXT") return Convert.ToString(MergeValue(arg) ?? (kind == "INCLUDETEXT" ? arg : ""));
                    // Only MERGEFIELD, INCLUDETEXT and, in the HTML export, INCLUDEPICTURE are
                    // evaluated here; for example, a PAGE or NUMPAGES field gives an empty string
                    // when merged, unlike DevExpress, which shows the page number or page count.
                    return other(kind, arg) ?? m.Value;
                });
            } while (text != prev);
            return text;
        }
        string MergedText() { return Evaluate(Box.Text, (k, a) => ""); }

        string ExportHtml(string folder, string filesDir)
        {
            int n = 0;
            var pictures = new Dictionary<string, string>();
            var text = Evaluate(Box.Text, (kind, uri) =>
            {
                if (kind != "INCLUDEPICTURE" || folder == null) return "";
                var stream = uriService.GetStream(uri) ?? (File.Exists(uri) ? File.OpenRead(uri) : null);
                if (stream == null) return "";
                Directory.CreateDirectory(Path.Combine(folder, filesDir));
                var rel = filesDir + "/image" + n++ + ".png";
                using (stream) using (var img = Image.FromStream(stream)) img.Save(Path.Combine(folder, rel), ImageFormat.Png);
                var key = "\u0001" + pictures.Count + "\u0001";
                pictures[key] = "<img src=\"" + rel + "\" />";
                return key;
            });
            var html = new StringBuilder("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /></head><body>\n");
            foreach (var line in text.Split('\n'))
            {
                var enc = WebUtility.HtmlEncode(line.TrimEnd('\r'));
                foreach (var p in pictures) enc = enc.Replace(p.Key, p.Value);
                html.Append("<p>").Append(enc).Append("</p>\n");
            }
            return html.Append("</body></html>").ToString();
        }

        // commands of the ribbon items
        internal void ToggleStyle(FontStyle style)
        {
            var f = Box.SelectionFont ?? Font;
            Box.SelectionFont = new Font(f, f.Style ^ style);
        }
        internal void ChangeSize(float delta) { var f = Box.SelectionFont ?? Font; Box.SelectionFont = new Font(f.FontFamily, Math.Max(1, f.Size + delta), f.Style); }
        internal void Undo() { Box.Undo(); }
        internal void Redo() { Box.Redo(); }
        internal void Cut() { Box.Cut(); }
        internal void Copy() { Box.Copy(); }
        internal void Paste() { Box.Paste(); }
        internal void Align(HorizontalAlignment a) { Box.SelectionAlignment = a; }
        internal void Bullets() { Box.SelectionBullet = !Box.SelectionBullet; }
        internal void Indent(int d) { Box.SelectionIndent = Math.Max(0, Box.SelectionIndent + d); }
        internal void Zoom(float f) { Box.ZoomFactor = Math.Max(0.25f, Math.Min(5f, Box.ZoomFactor * f)); }
        internal void ClearFormatting() { Box.SelectionFont = Font; Box.SelectionColor = ForeColor; }
        internal void Color(bool back)
        {
            using (var d = new ColorDialog()) if (d.ShowDialog(FindForm()) == DialogResult.OK) { if (back) Box.SelectionBackColor = d.Color; else Box.SelectionColor = d.Color; }
        }
        internal void ChooseFont() { using (var d = new FontDialog { Font = Box.SelectionFont ?? Font }) if (d.ShowDialog(FindForm()) == DialogResult.OK) Box.SelectionFont = d.Font; }
        internal void Open()
        {
            using (var d = new OpenFileDialog { Filter = "Rich Text (*.rtf)|*.rtf|Text (*.txt)|*.txt" }) if (d.ShowDialog(FindForm()) == DialogResult.OK) LoadDocument(d.FileName);
        }
        internal void InsertPicture()
        {
            using (var d = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif" })
                if (d.ShowDialog(FindForm()) == DialogResult.OK) Document.Fields.Add(Document.CaretPosition, "INCLUDEPICTURE \"" + d.FileName + "\"");
        }
        internal void Find()
        {
            // Find and Replace ask for their text through Visual Basic input boxes in this stub
            // rather than the find-and-replace dialog that DevExpress shows.
            var what = Microsoft.VisualBasic.Interaction.InputBox("Find", "Find", Box.SelectedText);
            int i = what == "" ? -1 : Box.Find(what, Box.SelectionStart + Box.SelectionLength, RichTextBoxFinds.None);
            if (i < 0 && what != "") i = Box.Find(what, 0, RichTextBoxFinds.None);
        }
        internal void Replace()
        {
            var what = Microsoft.VisualBasic.Interaction.InputBox("Find", "Replace", Box.SelectedText);
            if (what == "") return;
            var with = Microsoft.VisualBasic.Interaction.InputBox("Replace with", "Replace", "");
            for (int i = Box.Find(what, 0, RichTextBoxFinds.None); i >= 0; i = Box.Find(what, i + with.Length, RichTextBoxFinds.None)) Box.SelectedText = with;
        }
        /// <summary>
        /// Only a print dialog is shown, and nothing is printed, whatever the dialog returns;
        /// DevExpress prints the document.
        /// </summary>
        internal void Print() { using (var d = new PrintDialog { UseEXDialog = true }) d.ShowDialog(FindForm()); }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    public class DocumentPosition
    {
        readonly int pos;
        internal DocumentPosition(int pos) { this.pos = pos; }
        public int ToInt() { return pos; }
        public override string ToString() { return pos.ToString(); }
    }

    public class DocumentRange
    {
        internal DocumentRange(int start, int length) { Start = new DocumentPosition(start); Length = length; }
        public DocumentPosition Start { get; private set; }
        public int Length { get; private set; }
    }

    public class Field
    {
        internal Field(DocumentRange range) { Range = range; }
        public DocumentRange Range { get; private set; }
    }

    /// <summary>Fields of the document: "{" and "}" around the field code.</summary>
    public class FieldCollection
    {
        readonly RichEditControl owner;
        internal FieldCollection(RichEditControl owner) { this.owner = owner; }
        /// <summary>Inserts a field with the given code at a position.</summary>
        public Field Add(DocumentPosition pos, string code)
        {
            var b = owner.Box;
            b.Select(pos.ToInt(), 0);
            b.SelectedText = "{" + code + "}";
            return new Field(new DocumentRange(pos.ToInt(), code.Length + 2));
        }
        /// <summary>Makes the text of a range the code of a new field.</summary>
        public Field Add(DocumentRange range)
        {
            var b = owner.Box;
            int s = Math.Max(0, Math.Min(range.Start.ToInt(), b.TextLength)), len = Math.Max(0, Math.Min(range.Length, b.TextLength - s));
            b.Select(s + len, 0); b.SelectedText = "}";
            b.Select(s, 0); b.SelectedText = "{";
            return new Field(new DocumentRange(s, len + 2));
        }
    }

    public class Document
    {
        readonly RichEditControl owner;
        internal Document(RichEditControl owner) { this.owner = owner; Fields = new FieldCollection(owner); }
        public FieldCollection Fields { get; private set; }
        public DocumentPosition CaretPosition { get { return new DocumentPosition(owner.Box.SelectionStart); } }
        public DocumentRange CreateRange(int start, int length) { return new DocumentRange(start, length); }
        public DocumentRange InsertText(DocumentPosition pos, string text)
        {
            owner.Box.Select(pos.ToInt(), 0);
            owner.Box.SelectedText = text;
            return new DocumentRange(pos.ToInt(), text.Length);
        }
    }
}

namespace DevExpress.XtraRichEdit.Services
{
    public interface IUriStreamProvider { Stream GetStream(string uri); }
    public interface IUriStreamService
    {
        void RegisterProvider(IUriStreamProvider provider);
    }
    class UriStreamService : IUriStreamService
    {
        readonly List<IUriStreamProvider> providers = new List<IUriStreamProvider>();
        public void RegisterProvider(IUriStreamProvider p) { providers.Insert(0, p); }
        internal Stream GetStream(string uri) { foreach (var p in providers) { var s = p.GetStream(uri); if (s != null) return s; } return null; }
    }
}

namespace DevExpress.XtraRichEdit.Commands
{
    public enum CommandSourceType { Unknown, Menu, Keyboard, Mouse }

    public abstract class RichEditCommand
    {
        protected RichEditCommand(RichEditControl control) { Control = control; }
        public RichEditControl Control { get; private set; }
        public CommandSourceType CommandSourceType { get; set; }
        public abstract void Execute();
    }

    /// <summary>Inserts a MERGEFIELD field for a data column at the caret.</summary>
    public class InsertMergeFieldCommand : RichEditCommand
    {
        readonly string fieldName;
        public InsertMergeFieldCommand(RichEditControl control, string fieldName) : base(control) { this.fieldName = fieldName; }
        public override void Execute() { Control.Document.Fields.Add(Control.Document.CaretPosition, "MERGEFIELD \"" + fieldName + "\""); }
    }
}

namespace DevExpress.XtraRichEdit.Menu { class NamespaceHolder { } }

namespace DevExpress.XtraRichEdit.Design
{
    public class RepositoryItemRichEditFontSizeEdit : XtraEditors.Repository.RepositoryItemComboBox { public RichEditControl Control { get; set; } }
    public class RepositoryItemRichEditStyleEdit : XtraEditors.Repository.RepositoryItemComboBox { public RichEditControl Control { get; set; } }
}

namespace DevExpress.XtraRichEdit.UI
{
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Ribbon;

    /// <summary>Links the ribbon items to the rich edit control they act on.</summary>
    public class RichEditBarController : Component, ISupportInitialize
    {
        RichEditControl control;
        public List<BarItem> BarItems { get; } = new List<BarItem>();
        public RichEditControl RichEditControl { get { return control; } set { control = value; } }
        public void BeginInit() { }
        public void EndInit() { foreach (var i in BarItems.OfType<RichEditCommandItem>()) i.Control = control; }
    }

    /// <summary>A ribbon button running one action on its rich edit control; items without an action stay disabled.</summary>
    public class RichEditCommandItem : BarButtonItem
    {
        readonly Action<RichEditControl> action;
        public RichEditCommandItem() { Enabled = false; }
        protected RichEditCommandItem(Action<RichEditControl> action) { this.action = action; }
        internal RichEditControl Control { get; set; }
        protected internal override void OnClick(BarItemLink link) { if (Control != null && action != null) action(Control); base.OnClick(link); }
    }

    public class UndoItem : RichEditCommandItem { public UndoItem() : base(c => c.Undo()) { } }
    public class RedoItem : RichEditCommandItem { public RedoItem() : base(c => c.Redo()) { } }
    public class CutItem : RichEditCommandItem { public CutItem() : base(c => c.Cut()) { } }
    public class CopyItem : RichEditCommandItem { public CopyItem() : base(c => c.Copy()) { } }
    public class PasteItem : RichEditCommandItem { public PasteItem() : base(c => c.Paste()) { } }
    public class FileOpenItem : RichEditCommandItem { public FileOpenItem() : base(c => c.Open()) { } }
    public class PrintItem : RichEditCommandItem { public PrintItem() : base(c => c.Print()) { } }
    /// <summary>
    /// Quick print and print preview also only open the print dialog here, whereas in DevExpress
    /// quick print prints without a dialog and print preview shows a preview.
    /// </summary>
    public class QuickPrintItem : RichEditCommandItem { public QuickPrintItem() : base(c => c.Print()) { } }
    public class PrintPreviewItem : RichEditCommandItem { public PrintPreviewItem() : base(c => c.Print()) { } }
    public class ToggleFontBoldItem : RichEditCommandItem { public ToggleFontBoldItem() : base(c => c.ToggleStyle(FontStyle.Bold)) { } }
    public class ToggleFontItalicItem : RichEditCommandItem { public ToggleFontItalicItem() : base(c => c.ToggleStyle(FontStyle.Italic)) { } }
    public class ToggleFontUnderlineItem : RichEditCommandItem { public ToggleFontUnderlineItem() : base(c => c.ToggleStyle(FontStyle.Underline)) { } }
    /// <summary>
    /// Toggles single underline in this stub, not the double underline that DevExpress applies.
    /// </summary>
    public class ToggleFontDoubleUnderlineItem : RichEditCommandItem { public ToggleFontDoubleUnderlineItem() : base(c => c.ToggleStyle(FontStyle.Underline)) { } }
    public class ToggleFontStrikeoutItem : RichEditCommandItem { public ToggleFontStrikeoutItem() : base(c => c.ToggleStyle(FontStyle.Strikeout)) { } }
    /// <summary>
    /// Toggles single strikeout in this stub, not the double strikeout that DevExpress applies.
    /// </summary>
    public class ToggleFontDoubleStrikeoutItem : RichEditCommandItem { public ToggleFontDoubleStrikeoutItem() : base(c => c.ToggleStyle(FontStyle.Strikeout)) { } }
    public class ToggleFontSuperscriptItem : RichEditCommandItem { public ToggleFontSuperscriptItem() : base(c => c.Box.SelectionCharOffset = c.Box.SelectionCharOffset > 0 ? 0 : 4) { } }
    public class ToggleFontSubscriptItem : RichEditCommandItem { public ToggleFontSubscriptItem() : base(c => c.Box.SelectionCharOffset = c.Box.SelectionCharOffset < 0 ? 0 : -4) { } }
    public class FontSizeIncreaseItem : RichEditCommandItem { public FontSizeIncreaseItem() : base(c => c.ChangeSize(1)) { } }
    public class FontSizeDecreaseItem : RichEditCommandItem { public FontSizeDecreaseItem() : base(c => c.ChangeSize(-1)) { } }
    public class ChangeFontColorItem : RichEditCommandItem { public ChangeFontColorItem() : base(c => c.Color(false)) { } }
    public class ChangeFontBackColorItem : RichEditCommandItem { public ChangeFontBackColorItem() : base(c => c.Color(true)) { } }
    public class ShowFontFormItem : RichEditCommandItem { public ShowFontFormItem() : base(c => c.ChooseFont()) { } }
    public class ClearFormattingItem : RichEditCommandItem { public ClearFormattingItem() : base(c => c.ClearFormatting()) { } }
    public class ToggleParagraphAlignmentLeftItem : RichEditCommandItem { public ToggleParagraphAlignmentLeftItem() : base(c => c.Align(HorizontalAlignment.Left)) { } }
    public class ToggleParagraphAlignmentCenterItem : RichEditCommandItem { public ToggleParagraphAlignmentCenterItem() : base(c => c.Align(HorizontalAlignment.Center)) { } }
    public class ToggleParagraphAlignmentRightItem : RichEditCommandItem { public ToggleParagraphAlignmentRightItem() : base(c => c.Align(HorizontalAlignment.Right)) { } }
    /// <summary>
    /// Aligns left in this stub; DevExpress justifies the paragraph.
    /// </summary>
    public class ToggleParagraphAlignmentJustifyItem : RichEditCommandItem { public ToggleParagraphAlignmentJustifyItem() : base(c => c.Align(HorizontalAlignment.Left)) { } }
    public class ToggleBulletedListItem : RichEditCommandItem { public ToggleBulletedListItem() : base(c => c.Bullets()) { } }
    /// <summary>
    /// Numbered and multilevel lists both toggle plain bullets in this stub, unlike DevExpress,
    /// which applies numbering.
    /// </summary>
    public class ToggleNumberingListItem : RichEditCommandItem { public ToggleNumberingListItem() : base(c => c.Bullets()) { } }
    public class ToggleMultiLevelListItem : RichEditCommandItem { public ToggleMultiLevelListItem() : base(c => c.Bullets()) { } }
    public class IncreaseIndentItem : RichEditCommandItem { public IncreaseIndentItem() : base(c => c.Indent(20)) { } }
    public class DecreaseIndentItem : RichEditCommandItem { public DecreaseIndentItem() : base(c => c.Indent(-20)) { } }
    public class ZoomInItem : RichEditCommandItem { public ZoomInItem() : base(c => c.Zoom(1.25f)) { } }
    public class ZoomOutItem : RichEditCommandItem { public ZoomOutItem() : base(c => c.Zoom(0.8f)) { } }
    public class FindItem : RichEditCommandItem { public FindItem() : base(c => c.Find()) { } }
    public class ReplaceItem : RichEditCommandItem { public ReplaceItem() : base(c => c.Replace()) { } }
    public class InsertPictureItem : RichEditCommandItem { public InsertPictureItem() : base(c => c.InsertPicture()) { } }
    public class InsertPageBreakItem : RichEditCommandItem { public InsertPageBreakItem() : base(c => c.Document.InsertText(c.Document.CaretPosition, "\f")) { } }
    public class InsertPageNumberItem : RichEditCommandItem { public InsertPageNumberItem() : base(c => c.Document.Fields.Add(c.Document.CaretPosition, "PAGE")) { } }
    public class InsertPageCountItem : RichEditCommandItem { public InsertPageCountItem() : base(c => c.Document.Fields.Add(c.Document.CaretPosition, "NUMPAGES")) { } }
    public class ToggleViewMergedDataItem : RichEditCommandItem { public ToggleViewMergedDataItem() : base(c => c.Options.MailMerge.ViewMergedData = !c.Options.MailMerge.ViewMergedData) { } }
    public class ShowAllFieldCodesItem : RichEditCommandItem { public ShowAllFieldCodesItem() : base(c => c.Options.MailMerge.ViewMergedData = false) { } }
    public class ShowAllFieldResultsItem : RichEditCommandItem { public ShowAllFieldResultsItem() : base(c => c.Options.MailMerge.ViewMergedData = true) { } }
    public class ChangeFontNameItem : BarEditItem { }
    public class ChangeFontSizeItem : BarEditItem { }
    public class ChangeStyleItem : BarEditItem { }
    public class ChangeParagraphLineSpacingItem : BarSubItem { }
    public class ChangeSectionPageMarginsItem : BarSubItem { }
    public class ChangeSectionPageOrientationItem : BarSubItem { }
    /// <summary>
    /// From here on, the command items have no action, so they stay disabled and do nothing when
    /// clicked, while the matching DevExpress items run their paragraph, page, header, table and
    /// view commands.
    /// </summary>
    public class AddSpacingAfterParagraphItem : RichEditCommandItem { }
    public class AddSpacingBeforeParagraphItem : RichEditCommandItem { }
    public class RemoveSpacingAfterParagraphItem : RichEditCommandItem { }
    public class RemoveSpacingBeforeParagraphItem : RichEditCommandItem { }
    public class SetSingleParagraphSpacingItem : RichEditCommandItem { }
    public class SetSesquialteralParagraphSpacingItem : RichEditCommandItem { }
    public class SetDoubleParagraphSpacingItem : RichEditCommandItem { }
    public class ShowLineSpacingFormItem : RichEditCommandItem { }
    public class ShowParagraphFormItem : RichEditCommandItem { }
    public class SetNormalSectionPageMarginsItem : RichEditCommandItem { }
    public class SetNarrowSectionPageMarginsItem : RichEditCommandItem { }
    public class SetModerateSectionPageMarginsItem : RichEditCommandItem { }
    public class SetWideSectionPageMarginsItem : RichEditCommandItem { }
    public class SetPortraitPageOrientationItem : RichEditCommandItem { }
    public class SetLandscapePageOrientationItem : RichEditCommandItem { }
    public class EditPageHeaderItem : RichEditCommandItem { }
    public class EditPageFooterItem : RichEditCommandItem { }
    public class ClosePageHeaderFooterItem : RichEditCommandItem { }
    public class GoToPageHeaderItem : RichEditCommandItem { }
    public class GoToPageFooterItem : RichEditCommandItem { }
    public class GoToNextHeaderFooterItem : RichEditCommandItem { }
    public class GoToPreviousHeaderFooterItem : RichEditCommandItem { }
    public class ToggleLinkToPreviousItem : RichEditCommandItem { }
    public class ToggleDifferentFirstPageItem : RichEditCommandItem { }
    public class ToggleDifferentOddAndEvenPagesItem : RichEditCommandItem { }
    public class InsertBookmarkItem : RichEditCommandItem { }
    public class InsertHyperlinkItem : RichEditCommandItem { }
    public class InsertSymbolItem : RichEditCommandItem { }
    public class InsertTableItem : RichEditCommandItem { }
    public class InsertTableRowAboveItem : RichEditCommandItem { }
    public class InsertTableRowBelowItem : RichEditCommandItem { }
    public class ToggleShowWhitespaceItem : RichEditCommandItem { }
    public class SwitchToSimpleViewItem : RichEditCommandItem { }
    public class SwitchToDraftViewItem : RichEditCommandItem { }
    public class SwitchToPrintLayoutViewItem : RichEditCommandItem { }

    public class RichEditControlRibbonPageGroup : RibbonPageGroup { public RichEditControl RichEditControl { get; set; } }
    public class CommonRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class ClipboardRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class FontRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class ParagraphRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class StylesRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class EditingRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class PagesRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class TablesRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class IllustrationsRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class LinksRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class HeaderFooterRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class SymbolsRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class PageSetupRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class TableRowsAndColumnsRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class ViewRibbonPageGroup : RichEditControlRibbonPageGroup { }
    public class DocumentViewsRibbonPageGroup : ViewRibbonPageGroup { }
    public class ZoomRibbonPageGroup : ViewRibbonPageGroup { }
    public class MailingGroupBase : RichEditControlRibbonPageGroup { }
    public class MailMergeRibbonPageGroup : MailingGroupBase { }

    public class FileRibbonPage : RibbonPage { }
    public class HomeRibbonPage : RibbonPage { }
    public class InsertRibbonPage : RibbonPage { }
    public class PageLayoutRibbonPage : RibbonPage { }
    public class ViewRibbonPage : RibbonPage { }
    public class MailingsRibbonPage : RibbonPage { }
}
