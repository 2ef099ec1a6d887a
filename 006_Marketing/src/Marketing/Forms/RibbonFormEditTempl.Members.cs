/*
 * Edits a stored Templates row as rich text. EnterDialog fetches or creates the row through
 * unitOfWork1, loads its RTF bytes into richEditControl, gives the mail merge one column per
 * registered merge field, and then blocks in ShowDialog. The row it keeps in the template field is
 * what the save handler later fills with RTF and HTML and commits, so saving depends on
 * EnterDialog having run first. Opening a file replaces only the editor's content: the row changes
 * only when saved. The constructor adds the canvas item after InitializeComponent has run.
 */
using System.Data;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraRichEdit;
using Marketing.BO;
using Shared;

namespace Marketing.Forms
{
    // Members of RibbonFormEditTempl that its other files call: the designer's fields, the
    // constructor, EnterDialog and the three item handlers.
    public partial class RibbonFormEditTempl
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The constructor registers the canvas item in this ribbon's Items before linking it into
        /// the mail-merge group.
        /// </summary>
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraRichEdit.UI.QuickPrintItem barButtonItem5;
        private DevExpress.XtraRichEdit.UI.PrintItem barButtonItem6;
        private DevExpress.XtraRichEdit.UI.PrintPreviewItem barButtonItem7;
        private DevExpress.XtraRichEdit.UI.UndoItem barButtonItem1;
        private DevExpress.XtraRichEdit.UI.RedoItem barButtonItem2;
        private DevExpress.XtraRichEdit.UI.CutItem barButtonItem3;
        private DevExpress.XtraRichEdit.UI.CopyItem barButtonItem4;
        private DevExpress.XtraRichEdit.UI.PasteItem barButtonItem10;
        private DevExpress.XtraRichEdit.UI.ChangeFontNameItem barEditItem3;
        private DevExpress.XtraEditors.Repository.RepositoryItemFontEdit repositoryItemFontEdit1;
        private DevExpress.XtraRichEdit.UI.ChangeFontSizeItem barEditItem4;
        private DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit repositoryItemRichEditFontSizeEdit1;
        /// <summary>
        /// The editor that EnterDialog loads from the row, the open handler loads from a file, and
        /// the save handler serializes back to the row.
        /// </summary>
        private DevExpress.XtraRichEdit.RichEditControl richEditControl;
        private DevExpress.XtraRichEdit.UI.ChangeFontColorItem barButtonItem22;
        private DevExpress.XtraRichEdit.UI.ChangeFontBackColorItem barButtonItem23;
        private DevExpress.XtraRichEdit.UI.ToggleFontBoldItem barButtonItem24;
        private DevExpress.XtraRichEdit.UI.ToggleFontItalicItem barButtonItem26;
        private DevExpress.XtraRichEdit.UI.ToggleFontUnderlineItem barButtonItem28;
        private DevExpress.XtraRichEdit.UI.ToggleFontDoubleUnderlineItem barButtonItem30;
        private DevExpress.XtraRichEdit.UI.ToggleFontStrikeoutItem barButtonItem31;
        private DevExpress.XtraRichEdit.UI.ToggleFontDoubleStrikeoutItem barButtonItem33;
        private DevExpress.XtraRichEdit.UI.ToggleFontSuperscriptItem barButtonItem34;
        private DevExpress.XtraRichEdit.UI.ToggleFontSubscriptItem barButtonItem36;
        private DevExpress.XtraRichEdit.UI.FontSizeIncreaseItem barButtonItem81;
        private DevExpress.XtraRichEdit.UI.FontSizeDecreaseItem barButtonItem89;
        private DevExpress.XtraRichEdit.UI.ClearFormattingItem barButtonItem98;
        private DevExpress.XtraRichEdit.UI.ShowFontFormItem barButtonItem104;
        private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentLeftItem barButtonItem106;
        private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentCenterItem barButtonItem108;
        private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentRightItem barButtonItem110;
        private DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentJustifyItem barButtonItem113;
        private DevExpress.XtraRichEdit.UI.ChangeParagraphLineSpacingItem barButtonItem114;
        private DevExpress.XtraRichEdit.UI.SetSingleParagraphSpacingItem barButtonItem116;
        private DevExpress.XtraRichEdit.UI.SetSesquialteralParagraphSpacingItem barButtonItem118;
        private DevExpress.XtraRichEdit.UI.SetDoubleParagraphSpacingItem barButtonItem120;
        private DevExpress.XtraRichEdit.UI.ShowLineSpacingFormItem barButtonItem121;
        private DevExpress.XtraRichEdit.UI.AddSpacingBeforeParagraphItem barButtonItem123;
        private DevExpress.XtraRichEdit.UI.RemoveSpacingBeforeParagraphItem barButtonItem125;
        private DevExpress.XtraRichEdit.UI.AddSpacingAfterParagraphItem barButtonItem127;
        private DevExpress.XtraRichEdit.UI.RemoveSpacingAfterParagraphItem barButtonItem129;
        private DevExpress.XtraRichEdit.UI.ToggleNumberingListItem barButtonItem131;
        private DevExpress.XtraRichEdit.UI.ToggleBulletedListItem barButtonItem133;
        private DevExpress.XtraRichEdit.UI.ToggleMultiLevelListItem barButtonItem136;
        private DevExpress.XtraRichEdit.UI.DecreaseIndentItem barButtonItem137;
        private DevExpress.XtraRichEdit.UI.IncreaseIndentItem barButtonItem139;
        private DevExpress.XtraRichEdit.UI.ToggleShowWhitespaceItem barButtonItem142;
        private DevExpress.XtraRichEdit.UI.ShowParagraphFormItem barButtonItem143;
        private DevExpress.XtraRichEdit.UI.ChangeStyleItem barEditItem7;
        private DevExpress.XtraRichEdit.Design.RepositoryItemRichEditStyleEdit repositoryItemRichEditStyleEdit1;
        private DevExpress.XtraRichEdit.UI.FindItem barButtonItem145;
        private DevExpress.XtraRichEdit.UI.ReplaceItem barButtonItem147;
        private DevExpress.XtraRichEdit.UI.InsertPageBreakItem barButtonItem153;
        private DevExpress.XtraRichEdit.UI.InsertTableItem barButtonItem157;
        private DevExpress.XtraRichEdit.UI.InsertPictureItem barButtonItem161;
        private DevExpress.XtraRichEdit.UI.InsertBookmarkItem barButtonItem163;
        private DevExpress.XtraRichEdit.UI.InsertHyperlinkItem barButtonItem165;
        private DevExpress.XtraRichEdit.UI.EditPageHeaderItem barButtonItem171;
        private DevExpress.XtraRichEdit.UI.EditPageFooterItem barButtonItem172;
        private DevExpress.XtraRichEdit.UI.InsertPageNumberItem barButtonItem173;
        private DevExpress.XtraRichEdit.UI.InsertPageCountItem barButtonItem175;
        private DevExpress.XtraRichEdit.UI.GoToPageHeaderItem barButtonItem179;
        private DevExpress.XtraRichEdit.UI.GoToPageFooterItem barButtonItem180;
        private DevExpress.XtraRichEdit.UI.GoToPreviousHeaderFooterItem barButtonItem184;
        private DevExpress.XtraRichEdit.UI.GoToNextHeaderFooterItem barButtonItem185;
        private DevExpress.XtraRichEdit.UI.ToggleLinkToPreviousItem barButtonItem187;
        private DevExpress.XtraRichEdit.UI.ToggleDifferentFirstPageItem barButtonItem188;
        private DevExpress.XtraRichEdit.UI.ToggleDifferentOddAndEvenPagesItem barButtonItem189;
        private DevExpress.XtraRichEdit.UI.ClosePageHeaderFooterItem barButtonItem190;
        private DevExpress.XtraRichEdit.UI.InsertSymbolItem barButtonItem191;
        private DevExpress.XtraRichEdit.UI.ChangeSectionPageMarginsItem barButtonItem193;
        private DevExpress.XtraRichEdit.UI.SetNormalSectionPageMarginsItem barButtonItem200;
        private DevExpress.XtraRichEdit.UI.SetNarrowSectionPageMarginsItem barButtonItem201;
        private DevExpress.XtraRichEdit.UI.SetModerateSectionPageMarginsItem barButtonItem202;
        private DevExpress.XtraRichEdit.UI.SetWideSectionPageMarginsItem barButtonItem203;
        private DevExpress.XtraRichEdit.UI.ChangeSectionPageOrientationItem barButtonItem205;
        private DevExpress.XtraRichEdit.UI.SetPortraitPageOrientationItem barButtonItem207;
        private DevExpress.XtraRichEdit.UI.SetLandscapePageOrientationItem barButtonItem208;
        private DevExpress.XtraRichEdit.UI.ShowAllFieldCodesItem barButtonItem211;
        private DevExpress.XtraRichEdit.UI.ShowAllFieldResultsItem barButtonItem212;
        private DevExpress.XtraRichEdit.UI.ToggleViewMergedDataItem barButtonItem214;
        private DevExpress.XtraRichEdit.UI.SwitchToSimpleViewItem barButtonItem216;
        private DevExpress.XtraRichEdit.UI.SwitchToDraftViewItem barButtonItem218;
        private DevExpress.XtraRichEdit.UI.SwitchToPrintLayoutViewItem barButtonItem220;
        private DevExpress.XtraRichEdit.UI.ZoomOutItem barButtonItem222;
        private DevExpress.XtraRichEdit.UI.ZoomInItem barButtonItem224;
        private DevExpress.XtraRichEdit.UI.InsertTableRowAboveItem barButtonItem229;
        private DevExpress.XtraRichEdit.UI.InsertTableRowBelowItem barButtonItem230;
        /// <summary>
        /// The open, save and insert-field handlers below are named after these three items.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem barButtonItem88, barButtonItem86, barButtonItem92;
        private DevExpress.XtraBars.BarEditItem barEditItem5, barEditItem1, barEditItem6, barEditItem2;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1, repositoryItemTextEdit2,
            repositoryItemTextEdit5;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraRichEdit.UI.FileOpenItem barButtonItem105;
        private DevExpress.Utils.ImageCollection myImageCollection;
        private DevExpress.XtraRichEdit.UI.FileRibbonPage fileRibbonPage1;
        private DevExpress.XtraRichEdit.UI.CommonRibbonPageGroup commonRibbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup7, ribbonPageGroup3;
        private DevExpress.XtraRichEdit.UI.HomeRibbonPage homeRibbonPage;
        private DevExpress.XtraRichEdit.UI.ClipboardRibbonPageGroup clipboardRibbonPageGroup2;
        private DevExpress.XtraRichEdit.UI.FontRibbonPageGroup fontRibbonPageGroup3;
        private DevExpress.XtraRichEdit.UI.ParagraphRibbonPageGroup paragraphRibbonPageGroup4;
        private DevExpress.XtraRichEdit.UI.StylesRibbonPageGroup stylesRibbonPageGroup5;
        private DevExpress.XtraRichEdit.UI.EditingRibbonPageGroup editingRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.InsertRibbonPage insertRibbonPage;
        private DevExpress.XtraRichEdit.UI.PagesRibbonPageGroup pagesRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.TablesRibbonPageGroup tablesRibbonPageGroup;
        private DevExpress.XtraRichEdit.UI.IllustrationsRibbonPageGroup illustrationsRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.LinksRibbonPageGroup linksRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.HeaderFooterRibbonPageGroup headerFooterRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.SymbolsRibbonPageGroup symbolsRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.PageLayoutRibbonPage pageLayoutRibbonPage1;
        private DevExpress.XtraRichEdit.UI.PageSetupRibbonPageGroup pageSetupRibbonPageGroup2;
        private DevExpress.XtraRichEdit.UI.TableRowsAndColumnsRibbonPageGroup tableRowsAndColumnsRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.MailingsRibbonPage mailingsRibbonPage1;
        /// <summary>
        /// The constructor appends the canvas item's link to this group, so it sits beside the
        /// mail-merge commands.
        /// </summary>
        private DevExpress.XtraRichEdit.UI.MailMergeRibbonPageGroup mailMergeRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.ViewRibbonPage viewRibbonPage;
        private DevExpress.XtraRichEdit.UI.DocumentViewsRibbonPageGroup documentViewsRibbonPageGroup;
        private DevExpress.XtraRichEdit.UI.ZoomRibbonPageGroup zoomRibbonPageGroup1;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        /// <summary>
        /// EnterDialog reads or creates the row in unitOfWork1, and the save handler commits
        /// unitOfWork1.
        /// </summary>
        private DevExpress.Xpo.UnitOfWork unitOfWork1, unitOfWork2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraRichEdit.UI.RichEditBarController richEditBarController;
        /// <summary>
        /// This is null until EnterDialog sets it. The save handler dereferences it, so that
        /// handler relies on EnterDialog having been called first.
        /// </summary>
        private Templates template;

        public RibbonFormEditTempl()
        {
            // Runs before anything touches ribbon or mailMergeRibbonPageGroup1, because nothing in
            // this file assigns those fields.
            InitializeComponent();
            // InsertCanvasTemplate (RibbonFormEditTempl.cs) has no item in the designer: it gets one beside the merge fields.
            var canvasItem = new BarButtonItem { Caption = "HTML5 canvas" };
            canvasItem.ItemClick += InsertCanvasTemplate;
            // The item is added to the ribbon's Items and then linked into the group, the same two
            // steps MainForm.AddItem takes.
            ribbon.Items.Add(canvasItem);
            mailMergeRibbonPageGroup1.ItemLinks.Add(canvasItem);
        }

        /// <summary>
        /// Edits the Templates row with the given Oid (a new row when none has it) under the given
        /// name; the merge fields are the mail-merge source's columns. Blocks until closed.
        /// </summary>
        public void EnterDialog(int oid, string name)
        {
            // GetObjectByKey returns null when no row has this Oid. In that case a new Templates
            // object is created in unitOfWork1, and it reaches the database only when the save
            // handler commits.
            template = unitOfWork1.GetObjectByKey<Templates>(oid) ?? new Templates(unitOfWork1);
            // The name is overwritten in memory for both new and existing rows. It is persisted
            // only by a later save.
            template.Name = name;
            Text = name;
            // A null Template means a new row or one never saved, so the editor keeps its current
            // document. The stream is disposed as soon as LoadDocument returns.
            if (template.Template != null)
                using (var stream = new MemoryStream(template.Template)) richEditControl.LoadDocument(stream, DocumentFormat.Rtf);
            // The table has columns but no rows, so it only supplies field names to the mail
            // merge. For example, registered fields "Name" and "Email" give two columns. DataTable
            // compares column names ignoring case, so two fields named "Name" and "name" would
            // throw DuplicateNameException.
            var fields = new DataTable();
            foreach (MergeFieldInfo field in MergeFieldRegistry.MergeFields.Values) fields.Columns.Add(field.Name);
            richEditControl.Options.MailMerge.DataSource = fields;
            // Blocks until the form closes. The template field keeps the row afterwards.
            ShowDialog();
        }

        /// <summary>Opens a document file into the editor.</summary>
        private void barButtonItem88_ItemClick(object sender, ItemClickEventArgs e)
        {
            // One filter entry covers rtf, html, htm and txt. LoadDocument(string) picks the
            // format from the file's extension. The dialog is disposed whether or not a file was
            // chosen.
            using (var dialog = new OpenFileDialog { Filter = "Documents (*.rtf;*.html;*.htm;*.txt)|*.rtf;*.html;*.htm;*.txt" })
                if (dialog.ShowDialog(this) == DialogResult.OK) richEditControl.LoadDocument(dialog.FileName);
        }

        /// <summary>Saves the document (RTF, and its HTML) back to the template's row.</summary>
        private void barButtonItem86_ItemClick(object sender, ItemClickEventArgs e)
        {
            // ToArray copies every byte written to the stream, whatever its Position, so the
            // stream need not be rewound.
            using (var stream = new MemoryStream())
            {
                richEditControl.SaveDocument(stream, DocumentFormat.Rtf);
                template.Template = stream.ToArray();
            }
            // The HTML is taken from the same editor content as the RTF above, so both stored
            // forms match.
            template.CodeHtml = richEditControl.HtmlText;
            // Save only marks the object in unitOfWork1. Nothing, including a row newly created in
            // EnterDialog, reaches the database until CommitChanges.
            template.Save();
            unitOfWork1.CommitChanges();
        }

        /// <summary>Inserts the merge field picked in FormInsertField at the caret.</summary>
        private void barButtonItem92_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The picker form is disposed after its dialog returns. A null field means nothing was
            // picked, and nothing is inserted.
            using (var form = new FormInsertField())
            {
                MergeFieldInfo field = form.EnterDialog();
                if (field != null) MergeField(field);
            }
        }
    }
}
