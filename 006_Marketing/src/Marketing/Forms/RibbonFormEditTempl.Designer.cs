namespace Marketing.Forms {
  public partial class RibbonFormEditTempl : DevExpress.XtraBars.Ribbon.RibbonForm {
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RibbonFormEditTempl));
      this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
      this.barButtonItem5 = new DevExpress.XtraRichEdit.UI.QuickPrintItem();
      this.barButtonItem6 = new DevExpress.XtraRichEdit.UI.PrintItem();
      this.barButtonItem7 = new DevExpress.XtraRichEdit.UI.PrintPreviewItem();
      this.barButtonItem1 = new DevExpress.XtraRichEdit.UI.UndoItem();
      this.barButtonItem2 = new DevExpress.XtraRichEdit.UI.RedoItem();
      this.barButtonItem3 = new DevExpress.XtraRichEdit.UI.CutItem();
      this.barButtonItem4 = new DevExpress.XtraRichEdit.UI.CopyItem();
      this.barButtonItem10 = new DevExpress.XtraRichEdit.UI.PasteItem();
      this.barEditItem3 = new DevExpress.XtraRichEdit.UI.ChangeFontNameItem();
      this.repositoryItemFontEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemFontEdit();
      this.barEditItem4 = new DevExpress.XtraRichEdit.UI.ChangeFontSizeItem();
      this.repositoryItemRichEditFontSizeEdit1 = new DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit();
      this.richEditControl = new DevExpress.XtraRichEdit.RichEditControl();
      this.barButtonItem22 = new DevExpress.XtraRichEdit.UI.ChangeFontColorItem();
      this.barButtonItem23 = new DevExpress.XtraRichEdit.UI.ChangeFontBackColorItem();
      this.barButtonItem24 = new DevExpress.XtraRichEdit.UI.ToggleFontBoldItem();
      this.barButtonItem26 = new DevExpress.XtraRichEdit.UI.ToggleFontItalicItem();
      this.barButtonItem28 = new DevExpress.XtraRichEdit.UI.ToggleFontUnderlineItem();
      this.barButtonItem30 = new DevExpress.XtraRichEdit.UI.ToggleFontDoubleUnderlineItem();
      this.barButtonItem31 = new DevExpress.XtraRichEdit.UI.ToggleFontStrikeoutItem();
      this.barButtonItem33 = new DevExpress.XtraRichEdit.UI.ToggleFontDoubleStrikeoutItem();
      this.barButtonItem34 = new DevExpress.XtraRichEdit.UI.ToggleFontSuperscriptItem();
      this.barButtonItem36 = new DevExpress.XtraRichEdit.UI.ToggleFontSubscriptItem();
      this.barButtonItem81 = new DevExpress.XtraRichEdit.UI.FontSizeIncreaseItem();
      this.barButtonItem89 = new DevExpress.XtraRichEdit.UI.FontSizeDecreaseItem();
      this.barButtonItem98 = new DevExpress.XtraRichEdit.UI.ClearFormattingItem();
      this.barButtonItem104 = new DevExpress.XtraRichEdit.UI.ShowFontFormItem();
      this.barButtonItem106 = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentLeftItem();
      this.barButtonItem108 = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentCenterItem();
      this.barButtonItem110 = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentRightItem();
      this.barButtonItem113 = new DevExpress.XtraRichEdit.UI.ToggleParagraphAlignmentJustifyItem();
      this.barButtonItem114 = new DevExpress.XtraRichEdit.UI.ChangeParagraphLineSpacingItem();
      this.barButtonItem116 = new DevExpress.XtraRichEdit.UI.SetSingleParagraphSpacingItem();
      this.barButtonItem118 = new DevExpress.XtraRichEdit.UI.SetSesquialteralParagraphSpacingItem();
      this.barButtonItem120 = new DevExpress.XtraRichEdit.UI.SetDoubleParagraphSpacingItem();
      this.barButtonItem121 = new DevExpress.XtraRichEdit.UI.ShowLineSpacingFormItem();
      this.barButtonItem123 = new DevExpress.XtraRichEdit.UI.AddSpacingBeforeParagraphItem();
      this.barButtonItem125 = new DevExpress.XtraRichEdit.UI.RemoveSpacingBeforeParagraphItem();
      this.barButtonItem127 = new DevExpress.XtraRichEdit.UI.AddSpacingAfterParagraphItem();
      this.barButtonItem129 = new DevExpress.XtraRichEdit.UI.RemoveSpacingAfterParagraphItem();
      this.barButtonItem131 = new DevExpress.XtraRichEdit.UI.ToggleNumberingListItem();
      this.barButtonItem133 = new DevExpress.XtraRichEdit.UI.ToggleBulletedListItem();
      this.barButtonItem136 = new DevExpress.XtraRichEdit.UI.ToggleMultiLevelListItem();
      this.barButtonItem137 = new DevExpress.XtraRichEdit.UI.DecreaseIndentItem();
      this.barButtonItem139 = new DevExpress.XtraRichEdit.UI.IncreaseIndentItem();
      this.barButtonItem142 = new DevExpress.XtraRichEdit.UI.ToggleShowWhitespaceItem();
      this.barButtonItem143 = new DevExpress.XtraRichEdit.UI.ShowParagraphFormItem();
      this.barEditItem7 = new DevExpress.XtraRichEdit.UI.ChangeStyleItem();
      this.repositoryItemRichEditStyleEdit1 = new DevExpress.XtraRichEdit.Design.RepositoryItemRichEditStyleEdit();
      this.barButtonItem145 = new DevExpress.XtraRichEdit.UI.FindItem();
      this.barButtonItem147 = new DevExpress.XtraRichEdit.UI.ReplaceItem();
      this.barButtonItem153 = new DevExpress.XtraRichEdit.UI.InsertPageBreakItem();
      this.barButtonItem157 = new DevExpress.XtraRichEdit.UI.InsertTableItem();
      this.barButtonItem161 = new DevExpress.XtraRichEdit.UI.InsertPictureItem();
      this.barButtonItem163 = new DevExpress.XtraRichEdit.UI.InsertBookmarkItem();
      this.barButtonItem165 = new DevExpress.XtraRichEdit.UI.InsertHyperlinkItem();
      this.barButtonItem171 = new DevExpress.XtraRichEdit.UI.EditPageHeaderItem();
      this.barButtonItem172 = new DevExpress.XtraRichEdit.UI.EditPageFooterItem();
      this.barButtonItem173 = new DevExpress.XtraRichEdit.UI.InsertPageNumberItem();
      this.barButtonItem175 = new DevExpress.XtraRichEdit.UI.InsertPageCountItem();
      this.barButtonItem179 = new DevExpress.XtraRichEdit.UI.GoToPageHeaderItem();
      this.barButtonItem180 = new DevExpress.XtraRichEdit.UI.GoToPageFooterItem();
      this.barButtonItem184 = new DevExpress.XtraRichEdit.UI.GoToPreviousHeaderFooterItem();
      this.barButtonItem185 = new DevExpress.XtraRichEdit.UI.GoToNextHeaderFooterItem();
      this.barButtonItem187 = new DevExpress.XtraRichEdit.UI.ToggleLinkToPreviousItem();
      this.barButtonItem188 = new DevExpress.XtraRichEdit.UI.ToggleDifferentFirstPageItem();
      this.barButtonItem189 = new DevExpress.XtraRichEdit.UI.ToggleDifferentOddAndEvenPagesItem();
      this.barButtonItem190 = new DevExpress.XtraRichEdit.UI.ClosePageHeaderFooterItem();
      this.barButtonItem191 = new DevExpress.XtraRichEdit.UI.InsertSymbolItem();
      this.barButtonItem193 = new DevExpress.XtraRichEdit.UI.ChangeSectionPageMarginsItem();
      this.barButtonItem200 = new DevExpress.XtraRichEdit.UI.SetNormalSectionPageMarginsItem();
      this.barButtonItem201 = new DevExpress.XtraRichEdit.UI.SetNarrowSectionPageMarginsItem();
      this.barButtonItem202 = new DevExpress.XtraRichEdit.UI.SetModerateSectionPageMarginsItem();
      this.barButtonItem203 = new DevExpress.XtraRichEdit.UI.SetWideSectionPageMarginsItem();
      this.barButtonItem205 = new DevExpress.XtraRichEdit.UI.ChangeSectionPageOrientationItem();
      this.barButtonItem207 = new DevExpress.XtraRichEdit.UI.SetPortraitPageOrientationItem();
      this.barButtonItem208 = new DevExpress.XtraRichEdit.UI.SetLandscapePageOrientationItem();
      this.barButtonItem211 = new DevExpress.XtraRichEdit.UI.ShowAllFieldCodesItem();
      this.barButtonItem212 = new DevExpress.XtraRichEdit.UI.ShowAllFieldResultsItem();
      this.barButtonItem214 = new DevExpress.XtraRichEdit.UI.ToggleViewMergedDataItem();
      this.barButtonItem216 = new DevExpress.XtraRichEdit.UI.SwitchToSimpleViewItem();
      this.barButtonItem218 = new DevExpress.XtraRichEdit.UI.SwitchToDraftViewItem();
      this.barButtonItem220 = new DevExpress.XtraRichEdit.UI.SwitchToPrintLayoutViewItem();
      this.barButtonItem222 = new DevExpress.XtraRichEdit.UI.ZoomOutItem();
      this.barButtonItem224 = new DevExpress.XtraRichEdit.UI.ZoomInItem();
      this.barButtonItem229 = new DevExpress.XtraRichEdit.UI.InsertTableRowAboveItem();
      this.barButtonItem230 = new DevExpress.XtraRichEdit.UI.InsertTableRowBelowItem();
      this.barButtonItem88 = new DevExpress.XtraBars.BarButtonItem();
      this.barButtonItem86 = new DevExpress.XtraBars.BarButtonItem();
      this.barEditItem5 = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
      this.barEditItem1 = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.barEditItem6 = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
      this.barEditItem2 = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemTextEdit5 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
      this.barButtonItem92 = new DevExpress.XtraBars.BarButtonItem();
      this.barButtonItem105 = new DevExpress.XtraRichEdit.UI.FileOpenItem();
      this.myImageCollection = new DevExpress.Utils.ImageCollection(this.components);
      this.fileRibbonPage1 = new DevExpress.XtraRichEdit.UI.FileRibbonPage();
      this.commonRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.CommonRibbonPageGroup();
      this.ribbonPageGroup7 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
      this.homeRibbonPage = new DevExpress.XtraRichEdit.UI.HomeRibbonPage();
      this.clipboardRibbonPageGroup2 = new DevExpress.XtraRichEdit.UI.ClipboardRibbonPageGroup();
      this.fontRibbonPageGroup3 = new DevExpress.XtraRichEdit.UI.FontRibbonPageGroup();
      this.paragraphRibbonPageGroup4 = new DevExpress.XtraRichEdit.UI.ParagraphRibbonPageGroup();
      this.stylesRibbonPageGroup5 = new DevExpress.XtraRichEdit.UI.StylesRibbonPageGroup();
      this.editingRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.EditingRibbonPageGroup();
      this.insertRibbonPage = new DevExpress.XtraRichEdit.UI.InsertRibbonPage();
      this.pagesRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.PagesRibbonPageGroup();
      this.tablesRibbonPageGroup = new DevExpress.XtraRichEdit.UI.TablesRibbonPageGroup();
      this.illustrationsRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.IllustrationsRibbonPageGroup();
      this.linksRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.LinksRibbonPageGroup();
      this.headerFooterRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.HeaderFooterRibbonPageGroup();
      this.symbolsRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.SymbolsRibbonPageGroup();
      this.pageLayoutRibbonPage1 = new DevExpress.XtraRichEdit.UI.PageLayoutRibbonPage();
      this.pageSetupRibbonPageGroup2 = new DevExpress.XtraRichEdit.UI.PageSetupRibbonPageGroup();
      this.tableRowsAndColumnsRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.TableRowsAndColumnsRibbonPageGroup();
      this.mailingsRibbonPage1 = new DevExpress.XtraRichEdit.UI.MailingsRibbonPage();
      this.mailMergeRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.MailMergeRibbonPageGroup();
      this.viewRibbonPage = new DevExpress.XtraRichEdit.UI.ViewRibbonPage();
      this.documentViewsRibbonPageGroup = new DevExpress.XtraRichEdit.UI.DocumentViewsRibbonPageGroup();
      this.zoomRibbonPageGroup1 = new DevExpress.XtraRichEdit.UI.ZoomRibbonPageGroup();
      this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
      this.unitOfWork1 = new DevExpress.Xpo.UnitOfWork();
      this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
      this.richEditBarController = new DevExpress.XtraRichEdit.UI.RichEditBarController();
      this.ribbonPageGroup3 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
      this.unitOfWork2 = new DevExpress.Xpo.UnitOfWork();
      ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichEditFontSizeEdit1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichEditStyleEdit1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit5)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.myImageCollection)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.unitOfWork1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
      this.panelControl1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.richEditBarController)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.unitOfWork2)).BeginInit();
      this.SuspendLayout();
      // 
      // ribbon
      // 
      this.ribbon.ApplicationButtonText = null;
      resources.ApplyResources(this.ribbon, "ribbon");
      this.ribbon.ExpandCollapseItem.Id = 0;
      this.ribbon.ExpandCollapseItem.Name = "";
      this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.barButtonItem5,
            this.barButtonItem6,
            this.barButtonItem7,
            this.barButtonItem1,
            this.barButtonItem2,
            this.barButtonItem3,
            this.barButtonItem4,
            this.barButtonItem10,
            this.barEditItem3,
            this.barEditItem4,
            this.barButtonItem22,
            this.barButtonItem23,
            this.barButtonItem24,
            this.barButtonItem26,
            this.barButtonItem28,
            this.barButtonItem30,
            this.barButtonItem31,
            this.barButtonItem33,
            this.barButtonItem34,
            this.barButtonItem36,
            this.barButtonItem81,
            this.barButtonItem89,
            this.barButtonItem98,
            this.barButtonItem104,
            this.barButtonItem106,
            this.barButtonItem108,
            this.barButtonItem110,
            this.barButtonItem113,
            this.barButtonItem114,
            this.barButtonItem116,
            this.barButtonItem118,
            this.barButtonItem120,
            this.barButtonItem121,
            this.barButtonItem123,
            this.barButtonItem125,
            this.barButtonItem127,
            this.barButtonItem129,
            this.barButtonItem131,
            this.barButtonItem133,
            this.barButtonItem136,
            this.barButtonItem137,
            this.barButtonItem139,
            this.barButtonItem142,
            this.barButtonItem143,
            this.barEditItem7,
            this.barButtonItem145,
            this.barButtonItem147,
            this.barButtonItem153,
            this.barButtonItem157,
            this.barButtonItem161,
            this.barButtonItem163,
            this.barButtonItem165,
            this.barButtonItem171,
            this.barButtonItem172,
            this.barButtonItem173,
            this.barButtonItem175,
            this.barButtonItem179,
            this.barButtonItem180,
            this.barButtonItem184,
            this.barButtonItem185,
            this.barButtonItem187,
            this.barButtonItem188,
            this.barButtonItem189,
            this.barButtonItem190,
            this.barButtonItem191,
            this.barButtonItem193,
            this.barButtonItem200,
            this.barButtonItem201,
            this.barButtonItem202,
            this.barButtonItem203,
            this.barButtonItem205,
            this.barButtonItem207,
            this.barButtonItem208,
            this.barButtonItem211,
            this.barButtonItem212,
            this.barButtonItem214,
            this.barButtonItem216,
            this.barButtonItem218,
            this.barButtonItem220,
            this.barButtonItem222,
            this.barButtonItem224,
            this.barButtonItem229,
            this.barButtonItem230,
            this.barButtonItem88,
            this.barButtonItem86,
            this.barEditItem5,
            this.barEditItem1,
            this.barEditItem6,
            this.barEditItem2,
            this.barButtonItem92,
            this.barButtonItem105});
      this.ribbon.LargeImages = this.myImageCollection;
      this.ribbon.MaxItemId = 125;
      this.ribbon.Name = "ribbon";
      this.ribbon.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.fileRibbonPage1,
            this.homeRibbonPage,
            this.insertRibbonPage,
            this.pageLayoutRibbonPage1,
            this.mailingsRibbonPage1,
            this.viewRibbonPage});
      this.ribbon.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemFontEdit1,
            this.repositoryItemRichEditFontSizeEdit1,
            this.repositoryItemRichEditStyleEdit1,
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBox1,
            this.repositoryItemTextEdit2,
            this.repositoryItemTextEdit5});
      this.ribbon.StatusBar = this.ribbonStatusBar;
      // 
      // barButtonItem5
      // 
      this.barButtonItem5.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem5.Glyph")));
      this.barButtonItem5.Id = 5;
      this.barButtonItem5.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem5.LargeGlyph")));
      this.barButtonItem5.Name = "barButtonItem5";
      // 
      // barButtonItem6
      // 
      this.barButtonItem6.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem6.Glyph")));
      this.barButtonItem6.Id = 6;
      this.barButtonItem6.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem6.LargeGlyph")));
      this.barButtonItem6.Name = "barButtonItem6";
      // 
      // barButtonItem7
      // 
      this.barButtonItem7.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem7.Glyph")));
      this.barButtonItem7.Id = 7;
      this.barButtonItem7.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem7.LargeGlyph")));
      this.barButtonItem7.Name = "barButtonItem7";
      // 
      // barButtonItem1
      // 
      this.barButtonItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem1.Glyph")));
      this.barButtonItem1.Id = 8;
      this.barButtonItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem1.LargeGlyph")));
      this.barButtonItem1.Name = "barButtonItem1";
      // 
      // barButtonItem2
      // 
      this.barButtonItem2.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem2.Glyph")));
      this.barButtonItem2.Id = 9;
      this.barButtonItem2.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem2.LargeGlyph")));
      this.barButtonItem2.Name = "barButtonItem2";
      // 
      // barButtonItem3
      // 
      this.barButtonItem3.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem3.Glyph")));
      this.barButtonItem3.Id = 10;
      this.barButtonItem3.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem3.LargeGlyph")));
      this.barButtonItem3.Name = "barButtonItem3";
      // 
      // barButtonItem4
      // 
      this.barButtonItem4.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem4.Glyph")));
      this.barButtonItem4.Id = 11;
      this.barButtonItem4.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem4.LargeGlyph")));
      this.barButtonItem4.Name = "barButtonItem4";
      // 
      // barButtonItem10
      // 
      this.barButtonItem10.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem10.Glyph")));
      this.barButtonItem10.Id = 12;
      this.barButtonItem10.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem10.LargeGlyph")));
      this.barButtonItem10.Name = "barButtonItem10";
      // 
      // barEditItem3
      // 
      this.barEditItem3.Edit = this.repositoryItemFontEdit1;
      this.barEditItem3.Id = 13;
      this.barEditItem3.Name = "barEditItem3";
      // 
      // repositoryItemFontEdit1
      // 
      resources.ApplyResources(this.repositoryItemFontEdit1, "repositoryItemFontEdit1");
      this.repositoryItemFontEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemFontEdit1.Buttons"))))});
      this.repositoryItemFontEdit1.Name = "repositoryItemFontEdit1";
      // 
      // barEditItem4
      // 
      this.barEditItem4.Edit = this.repositoryItemRichEditFontSizeEdit1;
      this.barEditItem4.Id = 14;
      this.barEditItem4.Name = "barEditItem4";
      // 
      // repositoryItemRichEditFontSizeEdit1
      // 
      resources.ApplyResources(this.repositoryItemRichEditFontSizeEdit1, "repositoryItemRichEditFontSizeEdit1");
      this.repositoryItemRichEditFontSizeEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemRichEditFontSizeEdit1.Buttons"))))});
      this.repositoryItemRichEditFontSizeEdit1.Control = this.richEditControl;
      this.repositoryItemRichEditFontSizeEdit1.Name = "repositoryItemRichEditFontSizeEdit1";
      // 
      // richEditControl
      // 
      resources.ApplyResources(this.richEditControl, "richEditControl1");
      this.richEditControl.MenuManager = this.ribbon;
      this.richEditControl.Name = "richEditControl1";
      // 
      // barButtonItem22
      // 
      this.barButtonItem22.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem22.Glyph")));
      this.barButtonItem22.Id = 15;
      this.barButtonItem22.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem22.LargeGlyph")));
      this.barButtonItem22.Name = "barButtonItem22";
      // 
      // barButtonItem23
      // 
      this.barButtonItem23.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem23.Glyph")));
      this.barButtonItem23.Id = 16;
      this.barButtonItem23.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem23.LargeGlyph")));
      this.barButtonItem23.Name = "barButtonItem23";
      // 
      // barButtonItem24
      // 
      this.barButtonItem24.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem24.Glyph")));
      this.barButtonItem24.Id = 17;
      this.barButtonItem24.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem24.LargeGlyph")));
      this.barButtonItem24.Name = "barButtonItem24";
      // 
      // barButtonItem26
      // 
      this.barButtonItem26.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem26.Glyph")));
      this.barButtonItem26.Id = 18;
      this.barButtonItem26.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem26.LargeGlyph")));
      this.barButtonItem26.Name = "barButtonItem26";
      // 
      // barButtonItem28
      // 
      this.barButtonItem28.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem28.Glyph")));
      this.barButtonItem28.Id = 19;
      this.barButtonItem28.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem28.LargeGlyph")));
      this.barButtonItem28.Name = "barButtonItem28";
      // 
      // barButtonItem30
      // 
      this.barButtonItem30.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem30.Glyph")));
      this.barButtonItem30.Id = 20;
      this.barButtonItem30.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem30.LargeGlyph")));
      this.barButtonItem30.Name = "barButtonItem30";
      // 
      // barButtonItem31
      // 
      this.barButtonItem31.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem31.Glyph")));
      this.barButtonItem31.Id = 21;
      this.barButtonItem31.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem31.LargeGlyph")));
      this.barButtonItem31.Name = "barButtonItem31";
      // 
      // barButtonItem33
      // 
      this.barButtonItem33.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem33.Glyph")));
      this.barButtonItem33.Id = 22;
      this.barButtonItem33.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem33.LargeGlyph")));
      this.barButtonItem33.Name = "barButtonItem33";
      // 
      // barButtonItem34
      // 
      this.barButtonItem34.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem34.Glyph")));
      this.barButtonItem34.Id = 23;
      this.barButtonItem34.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem34.LargeGlyph")));
      this.barButtonItem34.Name = "barButtonItem34";
      // 
      // barButtonItem36
      // 
      this.barButtonItem36.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem36.Glyph")));
      this.barButtonItem36.Id = 24;
      this.barButtonItem36.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem36.LargeGlyph")));
      this.barButtonItem36.Name = "barButtonItem36";
      // 
      // barButtonItem81
      // 
      this.barButtonItem81.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem81.Glyph")));
      this.barButtonItem81.Id = 25;
      this.barButtonItem81.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem81.LargeGlyph")));
      this.barButtonItem81.Name = "barButtonItem81";
      // 
      // barButtonItem89
      // 
      this.barButtonItem89.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem89.Glyph")));
      this.barButtonItem89.Id = 26;
      this.barButtonItem89.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem89.LargeGlyph")));
      this.barButtonItem89.Name = "barButtonItem89";
      // 
      // barButtonItem98
      // 
      this.barButtonItem98.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem98.Glyph")));
      this.barButtonItem98.Id = 27;
      this.barButtonItem98.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem98.LargeGlyph")));
      this.barButtonItem98.Name = "barButtonItem98";
      // 
      // barButtonItem104
      // 
      this.barButtonItem104.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem104.Glyph")));
      this.barButtonItem104.Id = 28;
      this.barButtonItem104.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem104.LargeGlyph")));
      this.barButtonItem104.Name = "barButtonItem104";
      // 
      // barButtonItem106
      // 
      this.barButtonItem106.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem106.Glyph")));
      this.barButtonItem106.Id = 29;
      this.barButtonItem106.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem106.LargeGlyph")));
      this.barButtonItem106.Name = "barButtonItem106";
      // 
      // barButtonItem108
      // 
      this.barButtonItem108.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem108.Glyph")));
      this.barButtonItem108.Id = 30;
      this.barButtonItem108.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem108.LargeGlyph")));
      this.barButtonItem108.Name = "barButtonItem108";
      // 
      // barButtonItem110
      // 
      this.barButtonItem110.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem110.Glyph")));
      this.barButtonItem110.Id = 31;
      this.barButtonItem110.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem110.LargeGlyph")));
      this.barButtonItem110.Name = "barButtonItem110";
      // 
      // barButtonItem113
      // 
      this.barButtonItem113.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem113.Glyph")));
      this.barButtonItem113.Id = 32;
      this.barButtonItem113.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem113.LargeGlyph")));
      this.barButtonItem113.Name = "barButtonItem113";
      // 
      // barButtonItem114
      // 
      this.barButtonItem114.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem114.Glyph")));
      this.barButtonItem114.Id = 33;
      this.barButtonItem114.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem114.LargeGlyph")));
      this.barButtonItem114.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem116),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem118),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem120),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem121),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem123),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem125),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem127),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem129)});
      this.barButtonItem114.Name = "barButtonItem114";
      // 
      // barButtonItem116
      // 
      this.barButtonItem116.Id = 34;
      this.barButtonItem116.Name = "barButtonItem116";
      // 
      // barButtonItem118
      // 
      this.barButtonItem118.Id = 35;
      this.barButtonItem118.Name = "barButtonItem118";
      // 
      // barButtonItem120
      // 
      this.barButtonItem120.Id = 36;
      this.barButtonItem120.Name = "barButtonItem120";
      // 
      // barButtonItem121
      // 
      this.barButtonItem121.Id = 37;
      this.barButtonItem121.Name = "barButtonItem121";
      // 
      // barButtonItem123
      // 
      this.barButtonItem123.Id = 38;
      this.barButtonItem123.Name = "barButtonItem123";
      // 
      // barButtonItem125
      // 
      this.barButtonItem125.Id = 39;
      this.barButtonItem125.Name = "barButtonItem125";
      // 
      // barButtonItem127
      // 
      this.barButtonItem127.Id = 40;
      this.barButtonItem127.Name = "barButtonItem127";
      // 
      // barButtonItem129
      // 
      this.barButtonItem129.Id = 41;
      this.barButtonItem129.Name = "barButtonItem129";
      // 
      // barButtonItem131
      // 
      this.barButtonItem131.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem131.Glyph")));
      this.barButtonItem131.Id = 42;
      this.barButtonItem131.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem131.LargeGlyph")));
      this.barButtonItem131.Name = "barButtonItem131";
      // 
      // barButtonItem133
      // 
      this.barButtonItem133.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem133.Glyph")));
      this.barButtonItem133.Id = 43;
      this.barButtonItem133.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem133.LargeGlyph")));
      this.barButtonItem133.Name = "barButtonItem133";
      // 
      // barButtonItem136
      // 
      this.barButtonItem136.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem136.Glyph")));
      this.barButtonItem136.Id = 44;
      this.barButtonItem136.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem136.LargeGlyph")));
      this.barButtonItem136.Name = "barButtonItem136";
      // 
      // barButtonItem137
      // 
      this.barButtonItem137.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem137.Glyph")));
      this.barButtonItem137.Id = 45;
      this.barButtonItem137.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem137.LargeGlyph")));
      this.barButtonItem137.Name = "barButtonItem137";
      // 
      // barButtonItem139
      // 
      this.barButtonItem139.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem139.Glyph")));
      this.barButtonItem139.Id = 46;
      this.barButtonItem139.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem139.LargeGlyph")));
      this.barButtonItem139.Name = "barButtonItem139";
      // 
      // barButtonItem142
      // 
      this.barButtonItem142.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem142.Glyph")));
      this.barButtonItem142.Id = 47;
      this.barButtonItem142.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem142.LargeGlyph")));
      this.barButtonItem142.Name = "barButtonItem142";
      // 
      // barButtonItem143
      // 
      this.barButtonItem143.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem143.Glyph")));
      this.barButtonItem143.Id = 48;
      this.barButtonItem143.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem143.LargeGlyph")));
      this.barButtonItem143.Name = "barButtonItem143";
      // 
      // barEditItem7
      // 
      this.barEditItem7.Edit = this.repositoryItemRichEditStyleEdit1;
      this.barEditItem7.Id = 49;
      this.barEditItem7.Name = "barEditItem7";
      // 
      // repositoryItemRichEditStyleEdit1
      // 
      resources.ApplyResources(this.repositoryItemRichEditStyleEdit1, "repositoryItemRichEditStyleEdit1");
      this.repositoryItemRichEditStyleEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemRichEditStyleEdit1.Buttons"))))});
      this.repositoryItemRichEditStyleEdit1.Control = this.richEditControl;
      this.repositoryItemRichEditStyleEdit1.Name = "repositoryItemRichEditStyleEdit1";
      // 
      // barButtonItem145
      // 
      this.barButtonItem145.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem145.Glyph")));
      this.barButtonItem145.Id = 50;
      this.barButtonItem145.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem145.LargeGlyph")));
      this.barButtonItem145.Name = "barButtonItem145";
      // 
      // barButtonItem147
      // 
      this.barButtonItem147.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem147.Glyph")));
      this.barButtonItem147.Id = 51;
      this.barButtonItem147.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem147.LargeGlyph")));
      this.barButtonItem147.Name = "barButtonItem147";
      // 
      // barButtonItem153
      // 
      this.barButtonItem153.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem153.Glyph")));
      this.barButtonItem153.Id = 52;
      this.barButtonItem153.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem153.LargeGlyph")));
      this.barButtonItem153.Name = "barButtonItem153";
      // 
      // barButtonItem157
      // 
      this.barButtonItem157.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem157.Glyph")));
      this.barButtonItem157.Id = 53;
      this.barButtonItem157.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem157.LargeGlyph")));
      this.barButtonItem157.Name = "barButtonItem157";
      // 
      // barButtonItem161
      // 
      this.barButtonItem161.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem161.Glyph")));
      this.barButtonItem161.Id = 54;
      this.barButtonItem161.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem161.LargeGlyph")));
      this.barButtonItem161.Name = "barButtonItem161";
      // 
      // barButtonItem163
      // 
      this.barButtonItem163.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem163.Glyph")));
      this.barButtonItem163.Id = 55;
      this.barButtonItem163.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem163.LargeGlyph")));
      this.barButtonItem163.Name = "barButtonItem163";
      // 
      // barButtonItem165
      // 
      this.barButtonItem165.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem165.Glyph")));
      this.barButtonItem165.Id = 56;
      this.barButtonItem165.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem165.LargeGlyph")));
      this.barButtonItem165.Name = "barButtonItem165";
      // 
      // barButtonItem171
      // 
      this.barButtonItem171.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem171.Glyph")));
      this.barButtonItem171.Id = 57;
      this.barButtonItem171.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem171.LargeGlyph")));
      this.barButtonItem171.Name = "barButtonItem171";
      // 
      // barButtonItem172
      // 
      this.barButtonItem172.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem172.Glyph")));
      this.barButtonItem172.Id = 58;
      this.barButtonItem172.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem172.LargeGlyph")));
      this.barButtonItem172.Name = "barButtonItem172";
      // 
      // barButtonItem173
      // 
      this.barButtonItem173.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem173.Glyph")));
      this.barButtonItem173.Id = 59;
      this.barButtonItem173.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem173.LargeGlyph")));
      this.barButtonItem173.Name = "barButtonItem173";
      // 
      // barButtonItem175
      // 
      this.barButtonItem175.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem175.Glyph")));
      this.barButtonItem175.Id = 60;
      this.barButtonItem175.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem175.LargeGlyph")));
      this.barButtonItem175.Name = "barButtonItem175";
      // 
      // barButtonItem179
      // 
      this.barButtonItem179.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem179.Glyph")));
      this.barButtonItem179.Id = 61;
      this.barButtonItem179.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem179.LargeGlyph")));
      this.barButtonItem179.Name = "barButtonItem179";
      // 
      // barButtonItem180
      // 
      this.barButtonItem180.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem180.Glyph")));
      this.barButtonItem180.Id = 62;
      this.barButtonItem180.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem180.LargeGlyph")));
      this.barButtonItem180.Name = "barButtonItem180";
      // 
      // barButtonItem184
      // 
      this.barButtonItem184.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem184.Glyph")));
      this.barButtonItem184.Id = 63;
      this.barButtonItem184.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem184.LargeGlyph")));
      this.barButtonItem184.Name = "barButtonItem184";
      // 
      // barButtonItem185
      // 
      this.barButtonItem185.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem185.Glyph")));
      this.barButtonItem185.Id = 64;
      this.barButtonItem185.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem185.LargeGlyph")));
      this.barButtonItem185.Name = "barButtonItem185";
      // 
      // barButtonItem187
      // 
      this.barButtonItem187.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem187.Glyph")));
      this.barButtonItem187.Id = 65;
      this.barButtonItem187.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem187.LargeGlyph")));
      this.barButtonItem187.Name = "barButtonItem187";
      // 
      // barButtonItem188
      // 
      this.barButtonItem188.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem188.Glyph")));
      this.barButtonItem188.Id = 66;
      this.barButtonItem188.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem188.LargeGlyph")));
      this.barButtonItem188.Name = "barButtonItem188";
      // 
      // barButtonItem189
      // 
      this.barButtonItem189.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem189.Glyph")));
      this.barButtonItem189.Id = 67;
      this.barButtonItem189.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem189.LargeGlyph")));
      this.barButtonItem189.Name = "barButtonItem189";
      // 
      // barButtonItem190
      // 
      this.barButtonItem190.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem190.Glyph")));
      this.barButtonItem190.Id = 68;
      this.barButtonItem190.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem190.LargeGlyph")));
      this.barButtonItem190.Name = "barButtonItem190";
      // 
      // barButtonItem191
      // 
      this.barButtonItem191.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem191.Glyph")));
      this.barButtonItem191.Id = 69;
      this.barButtonItem191.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem191.LargeGlyph")));
      this.barButtonItem191.Name = "barButtonItem191";
      // 
      // barButtonItem193
      // 
      this.barButtonItem193.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem193.Glyph")));
      this.barButtonItem193.Id = 70;
      this.barButtonItem193.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem193.LargeGlyph")));
      this.barButtonItem193.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem200),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem201),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem202),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem203)});
      this.barButtonItem193.Name = "barButtonItem193";
      // 
      // barButtonItem200
      // 
      this.barButtonItem200.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem200.Glyph")));
      this.barButtonItem200.Id = 71;
      this.barButtonItem200.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem200.LargeGlyph")));
      this.barButtonItem200.Name = "barButtonItem200";
      // 
      // barButtonItem201
      // 
      this.barButtonItem201.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem201.Glyph")));
      this.barButtonItem201.Id = 72;
      this.barButtonItem201.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem201.LargeGlyph")));
      this.barButtonItem201.Name = "barButtonItem201";
      // 
      // barButtonItem202
      // 
      this.barButtonItem202.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem202.Glyph")));
      this.barButtonItem202.Id = 73;
      this.barButtonItem202.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem202.LargeGlyph")));
      this.barButtonItem202.Name = "barButtonItem202";
      // 
      // barButtonItem203
      // 
      this.barButtonItem203.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem203.Glyph")));
      this.barButtonItem203.Id = 74;
      this.barButtonItem203.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem203.LargeGlyph")));
      this.barButtonItem203.Name = "barButtonItem203";
      // 
      // barButtonItem205
      // 
      this.barButtonItem205.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem205.Glyph")));
      this.barButtonItem205.Id = 75;
      this.barButtonItem205.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem205.LargeGlyph")));
      this.barButtonItem205.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem207),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem208)});
      this.barButtonItem205.Name = "barButtonItem205";
      // 
      // barButtonItem207
      // 
      this.barButtonItem207.Id = 76;
      this.barButtonItem207.Name = "barButtonItem207";
      // 
      // barButtonItem208
      // 
      this.barButtonItem208.Id = 77;
      this.barButtonItem208.Name = "barButtonItem208";
      // 
      // barButtonItem211
      // 
      this.barButtonItem211.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem211.Glyph")));
      this.barButtonItem211.Id = 79;
      this.barButtonItem211.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem211.LargeGlyph")));
      this.barButtonItem211.Name = "barButtonItem211";
      // 
      // barButtonItem212
      // 
      this.barButtonItem212.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem212.Glyph")));
      this.barButtonItem212.Id = 80;
      this.barButtonItem212.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem212.LargeGlyph")));
      this.barButtonItem212.Name = "barButtonItem212";
      // 
      // barButtonItem214
      // 
      this.barButtonItem214.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem214.Glyph")));
      this.barButtonItem214.Id = 81;
      this.barButtonItem214.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem214.LargeGlyph")));
      this.barButtonItem214.Name = "barButtonItem214";
      // 
      // barButtonItem216
      // 
      this.barButtonItem216.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem216.Glyph")));
      this.barButtonItem216.Id = 82;
      this.barButtonItem216.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem216.LargeGlyph")));
      this.barButtonItem216.Name = "barButtonItem216";
      // 
      // barButtonItem218
      // 
      this.barButtonItem218.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem218.Glyph")));
      this.barButtonItem218.Id = 83;
      this.barButtonItem218.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem218.LargeGlyph")));
      this.barButtonItem218.Name = "barButtonItem218";
      // 
      // barButtonItem220
      // 
      this.barButtonItem220.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem220.Glyph")));
      this.barButtonItem220.Id = 84;
      this.barButtonItem220.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem220.LargeGlyph")));
      this.barButtonItem220.Name = "barButtonItem220";
      // 
      // barButtonItem222
      // 
      this.barButtonItem222.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem222.Glyph")));
      this.barButtonItem222.Id = 85;
      this.barButtonItem222.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem222.LargeGlyph")));
      this.barButtonItem222.Name = "barButtonItem222";
      // 
      // barButtonItem224
      // 
      this.barButtonItem224.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem224.Glyph")));
      this.barButtonItem224.Id = 86;
      this.barButtonItem224.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem224.LargeGlyph")));
      this.barButtonItem224.Name = "barButtonItem224";
      // 
      // barButtonItem229
      // 
      this.barButtonItem229.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem229.Glyph")));
      this.barButtonItem229.Id = 87;
      this.barButtonItem229.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem229.LargeGlyph")));
      this.barButtonItem229.Name = "barButtonItem229";
      // 
      // barButtonItem230
      // 
      this.barButtonItem230.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem230.Glyph")));
      this.barButtonItem230.Id = 88;
      this.barButtonItem230.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem230.LargeGlyph")));
      this.barButtonItem230.Name = "barButtonItem230";
      // 
      // barButtonItem88
      // 
      resources.ApplyResources(this.barButtonItem88, "barButtonItem88");
      this.barButtonItem88.Id = 89;
      this.barButtonItem88.LargeImageIndex = 0;
      this.barButtonItem88.Name = "barButtonItem88";
      this.barButtonItem88.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem88_ItemClick);
      // 
      // barButtonItem86
      // 
      resources.ApplyResources(this.barButtonItem86, "barButtonItem86");
      this.barButtonItem86.Id = 90;
      this.barButtonItem86.LargeImageIndex = 1;
      this.barButtonItem86.Name = "barButtonItem86";
      this.barButtonItem86.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem86_ItemClick);
      // 
      // barEditItem5
      // 
      resources.ApplyResources(this.barEditItem5, "barEditItem5");
      this.barEditItem5.Edit = this.repositoryItemTextEdit1;
      this.barEditItem5.Id = 91;
      this.barEditItem5.Name = "barEditItem5";
      // 
      // repositoryItemTextEdit1
      // 
      resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
      this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
      // 
      // barEditItem1
      // 
      resources.ApplyResources(this.barEditItem1, "barEditItem1");
      this.barEditItem1.Edit = this.repositoryItemComboBox1;
      this.barEditItem1.Id = 92;
      this.barEditItem1.Name = "barEditItem1";
      // 
      // repositoryItemComboBox1
      // 
      resources.ApplyResources(this.repositoryItemComboBox1, "repositoryItemComboBox1");
      this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
      this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
      // 
      // barEditItem6
      // 
      resources.ApplyResources(this.barEditItem6, "barEditItem6");
      this.barEditItem6.Edit = this.repositoryItemTextEdit2;
      this.barEditItem6.Id = 115;
      this.barEditItem6.Name = "barEditItem6";
      // 
      // repositoryItemTextEdit2
      // 
      resources.ApplyResources(this.repositoryItemTextEdit2, "repositoryItemTextEdit2");
      this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
      // 
      // barEditItem2
      // 
      resources.ApplyResources(this.barEditItem2, "barEditItem2");
      this.barEditItem2.Edit = this.repositoryItemTextEdit5;
      this.barEditItem2.Id = 116;
      this.barEditItem2.Name = "barEditItem2";
      // 
      // repositoryItemTextEdit5
      // 
      resources.ApplyResources(this.repositoryItemTextEdit5, "repositoryItemTextEdit5");
      this.repositoryItemTextEdit5.Name = "repositoryItemTextEdit5";
      // 
      // barButtonItem92
      // 
      resources.ApplyResources(this.barButtonItem92, "barButtonItem92");
      this.barButtonItem92.Id = 117;
      this.barButtonItem92.LargeImageIndex = 3;
      this.barButtonItem92.Name = "barButtonItem92";
      this.barButtonItem92.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItem92_ItemClick);
      // 
      // barButtonItem105
      // 
      this.barButtonItem105.Glyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem105.Glyph")));
      this.barButtonItem105.Id = 120;
      this.barButtonItem105.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("barButtonItem105.LargeGlyph")));
      this.barButtonItem105.Name = "barButtonItem105";
      // 
      // myImageCollection
      // 
      resources.ApplyResources(this.myImageCollection, "myImageCollection");
      this.myImageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("myImageCollection.ImageStream")));
      this.myImageCollection.Images.SetKeyName(0, "Open_32x32.png");
      this.myImageCollection.Images.SetKeyName(1, "Save_32x32.png");
      this.myImageCollection.Images.SetKeyName(2, "Save2_32x32.png");
      this.myImageCollection.Images.SetKeyName(3, "Redo_24x24.png");
      this.myImageCollection.Images.SetKeyName(4, "Copyto_32x32.png");
      // 
      // fileRibbonPage1
      // 
      this.fileRibbonPage1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.commonRibbonPageGroup1,
            this.ribbonPageGroup7});
      this.fileRibbonPage1.Name = "fileRibbonPage1";
      // 
      // commonRibbonPageGroup1
      // 
      this.commonRibbonPageGroup1.ItemLinks.Add(this.barButtonItem105);
      this.commonRibbonPageGroup1.ItemLinks.Add(this.barButtonItem88);
      this.commonRibbonPageGroup1.ItemLinks.Add(this.barButtonItem5);
      this.commonRibbonPageGroup1.ItemLinks.Add(this.barButtonItem6);
      this.commonRibbonPageGroup1.ItemLinks.Add(this.barButtonItem7);
      this.commonRibbonPageGroup1.ItemLinks.Add(this.barButtonItem1);
      this.commonRibbonPageGroup1.ItemLinks.Add(this.barButtonItem2);
      this.commonRibbonPageGroup1.Name = "commonRibbonPageGroup1";
      this.commonRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // ribbonPageGroup7
      // 
      this.ribbonPageGroup7.ItemLinks.Add(this.barButtonItem86);
      resources.ApplyResources(this.ribbonPageGroup7, "ribbonPageGroup7");
      this.ribbonPageGroup7.Name = "ribbonPageGroup7";
      // 
      // homeRibbonPage
      // 
      this.homeRibbonPage.Groups.AddRange(new DevExpress.XtraRichEdit.UI.RichEditControlRibbonPageGroup[] {
            this.clipboardRibbonPageGroup2,
            this.fontRibbonPageGroup3,
            this.paragraphRibbonPageGroup4,
            this.stylesRibbonPageGroup5,
            this.editingRibbonPageGroup1});
      this.homeRibbonPage.Name = "homeRibbonPage";
      // 
      // clipboardRibbonPageGroup2
      // 
      this.clipboardRibbonPageGroup2.AllowTextClipping = false;
      this.clipboardRibbonPageGroup2.ItemLinks.Add(this.barButtonItem3);
      this.clipboardRibbonPageGroup2.ItemLinks.Add(this.barButtonItem4);
      this.clipboardRibbonPageGroup2.ItemLinks.Add(this.barButtonItem10);
      this.clipboardRibbonPageGroup2.Name = "clipboardRibbonPageGroup2";
      this.clipboardRibbonPageGroup2.RichEditControl = this.richEditControl;
      // 
      // fontRibbonPageGroup3
      // 
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barEditItem3);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barEditItem4);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem22);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem23);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem24);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem26);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem28);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem30);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem31);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem33);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem34);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem36);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem81);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem89);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem98);
      this.fontRibbonPageGroup3.ItemLinks.Add(this.barButtonItem104);
      this.fontRibbonPageGroup3.Name = "fontRibbonPageGroup3";
      this.fontRibbonPageGroup3.RichEditControl = this.richEditControl;
      // 
      // paragraphRibbonPageGroup4
      // 
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem106);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem108);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem110);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem113);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem114);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem131);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem133);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem136);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem137);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem139);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem142);
      this.paragraphRibbonPageGroup4.ItemLinks.Add(this.barButtonItem143);
      this.paragraphRibbonPageGroup4.Name = "paragraphRibbonPageGroup4";
      this.paragraphRibbonPageGroup4.RichEditControl = this.richEditControl;
      // 
      // stylesRibbonPageGroup5
      // 
      this.stylesRibbonPageGroup5.ItemLinks.Add(this.barEditItem7);
      this.stylesRibbonPageGroup5.Name = "stylesRibbonPageGroup5";
      this.stylesRibbonPageGroup5.RichEditControl = this.richEditControl;
      // 
      // editingRibbonPageGroup1
      // 
      this.editingRibbonPageGroup1.ItemLinks.Add(this.barButtonItem145);
      this.editingRibbonPageGroup1.ItemLinks.Add(this.barButtonItem147);
      this.editingRibbonPageGroup1.Name = "editingRibbonPageGroup1";
      this.editingRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // insertRibbonPage
      // 
      this.insertRibbonPage.Groups.AddRange(new DevExpress.XtraRichEdit.UI.RichEditControlRibbonPageGroup[] {
            this.pagesRibbonPageGroup1,
            this.tablesRibbonPageGroup,
            this.illustrationsRibbonPageGroup1,
            this.linksRibbonPageGroup1,
            this.headerFooterRibbonPageGroup1,
            this.symbolsRibbonPageGroup1});
      this.insertRibbonPage.Name = "insertRibbonPage";
      // 
      // pagesRibbonPageGroup1
      // 
      this.pagesRibbonPageGroup1.ItemLinks.Add(this.barButtonItem153);
      this.pagesRibbonPageGroup1.Name = "pagesRibbonPageGroup1";
      this.pagesRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // tablesRibbonPageGroup
      // 
      this.tablesRibbonPageGroup.ItemLinks.Add(this.barButtonItem157);
      this.tablesRibbonPageGroup.Name = "tablesRibbonPageGroup";
      this.tablesRibbonPageGroup.RichEditControl = this.richEditControl;
      // 
      // illustrationsRibbonPageGroup1
      // 
      this.illustrationsRibbonPageGroup1.ItemLinks.Add(this.barButtonItem161);
      this.illustrationsRibbonPageGroup1.Name = "illustrationsRibbonPageGroup1";
      this.illustrationsRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // linksRibbonPageGroup1
      // 
      this.linksRibbonPageGroup1.ItemLinks.Add(this.barButtonItem163);
      this.linksRibbonPageGroup1.ItemLinks.Add(this.barButtonItem165);
      this.linksRibbonPageGroup1.Name = "linksRibbonPageGroup1";
      this.linksRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // headerFooterRibbonPageGroup1
      // 
      this.headerFooterRibbonPageGroup1.ItemLinks.Add(this.barButtonItem171);
      this.headerFooterRibbonPageGroup1.ItemLinks.Add(this.barButtonItem172);
      this.headerFooterRibbonPageGroup1.ItemLinks.Add(this.barButtonItem173);
      this.headerFooterRibbonPageGroup1.ItemLinks.Add(this.barButtonItem175);
      this.headerFooterRibbonPageGroup1.Name = "headerFooterRibbonPageGroup1";
      this.headerFooterRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // symbolsRibbonPageGroup1
      // 
      this.symbolsRibbonPageGroup1.ItemLinks.Add(this.barButtonItem191);
      this.symbolsRibbonPageGroup1.Name = "symbolsRibbonPageGroup1";
      this.symbolsRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // pageLayoutRibbonPage1
      // 
      this.pageLayoutRibbonPage1.Groups.AddRange(new DevExpress.XtraRichEdit.UI.RichEditControlRibbonPageGroup[] {
            this.pageSetupRibbonPageGroup2,
            this.tableRowsAndColumnsRibbonPageGroup1});
      this.pageLayoutRibbonPage1.Name = "pageLayoutRibbonPage1";
      // 
      // pageSetupRibbonPageGroup2
      // 
      this.pageSetupRibbonPageGroup2.ItemLinks.Add(this.barButtonItem193);
      this.pageSetupRibbonPageGroup2.ItemLinks.Add(this.barButtonItem205);
      this.pageSetupRibbonPageGroup2.Name = "pageSetupRibbonPageGroup2";
      this.pageSetupRibbonPageGroup2.RichEditControl = this.richEditControl;
      // 
      // tableRowsAndColumnsRibbonPageGroup1
      // 
      this.tableRowsAndColumnsRibbonPageGroup1.ItemLinks.Add(this.barButtonItem229);
      this.tableRowsAndColumnsRibbonPageGroup1.ItemLinks.Add(this.barButtonItem230);
      this.tableRowsAndColumnsRibbonPageGroup1.Name = "tableRowsAndColumnsRibbonPageGroup1";
      this.tableRowsAndColumnsRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // mailingsRibbonPage1
      // 
      this.mailingsRibbonPage1.Groups.AddRange(new DevExpress.XtraRichEdit.UI.MailingGroupBase[] {
            this.mailMergeRibbonPageGroup1});
      this.mailingsRibbonPage1.Name = "mailingsRibbonPage1";
      // 
      // mailMergeRibbonPageGroup1
      // 
      this.mailMergeRibbonPageGroup1.ItemLinks.Add(this.barButtonItem92);
      this.mailMergeRibbonPageGroup1.ItemLinks.Add(this.barButtonItem211, true);
      this.mailMergeRibbonPageGroup1.ItemLinks.Add(this.barButtonItem212);
      this.mailMergeRibbonPageGroup1.ItemLinks.Add(this.barButtonItem214);
      this.mailMergeRibbonPageGroup1.Name = "mailMergeRibbonPageGroup1";
      this.mailMergeRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // viewRibbonPage
      // 
      this.viewRibbonPage.Groups.AddRange(new DevExpress.XtraRichEdit.UI.ViewRibbonPageGroup[] {
            this.documentViewsRibbonPageGroup,
            this.zoomRibbonPageGroup1});
      this.viewRibbonPage.Name = "viewRibbonPage";
      // 
      // documentViewsRibbonPageGroup
      // 
      this.documentViewsRibbonPageGroup.ItemLinks.Add(this.barButtonItem216);
      this.documentViewsRibbonPageGroup.ItemLinks.Add(this.barButtonItem218);
      this.documentViewsRibbonPageGroup.ItemLinks.Add(this.barButtonItem220);
      this.documentViewsRibbonPageGroup.Name = "documentViewsRibbonPageGroup";
      this.documentViewsRibbonPageGroup.RichEditControl = this.richEditControl;
      // 
      // zoomRibbonPageGroup1
      // 
      this.zoomRibbonPageGroup1.ItemLinks.Add(this.barButtonItem222);
      this.zoomRibbonPageGroup1.ItemLinks.Add(this.barButtonItem224);
      this.zoomRibbonPageGroup1.Name = "zoomRibbonPageGroup1";
      this.zoomRibbonPageGroup1.RichEditControl = this.richEditControl;
      // 
      // ribbonStatusBar
      // 
      resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
      this.ribbonStatusBar.Name = "ribbonStatusBar";
      this.ribbonStatusBar.Ribbon = this.ribbon;
      // 
      // panelControl1
      // 
      this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.panelControl1.Controls.Add(this.richEditControl);
      resources.ApplyResources(this.panelControl1, "panelControl1");
      this.panelControl1.Name = "panelControl1";
      // 
      // richEditBarController
      // 
      this.richEditBarController.BarItems.Add(this.barButtonItem5);
      this.richEditBarController.BarItems.Add(this.barButtonItem6);
      this.richEditBarController.BarItems.Add(this.barButtonItem7);
      this.richEditBarController.BarItems.Add(this.barButtonItem1);
      this.richEditBarController.BarItems.Add(this.barButtonItem2);
      this.richEditBarController.BarItems.Add(this.barButtonItem3);
      this.richEditBarController.BarItems.Add(this.barButtonItem4);
      this.richEditBarController.BarItems.Add(this.barButtonItem10);
      this.richEditBarController.BarItems.Add(this.barEditItem3);
      this.richEditBarController.BarItems.Add(this.barEditItem4);
      this.richEditBarController.BarItems.Add(this.barButtonItem22);
      this.richEditBarController.BarItems.Add(this.barButtonItem23);
      this.richEditBarController.BarItems.Add(this.barButtonItem24);
      this.richEditBarController.BarItems.Add(this.barButtonItem26);
      this.richEditBarController.BarItems.Add(this.barButtonItem28);
      this.richEditBarController.BarItems.Add(this.barButtonItem30);
      this.richEditBarController.BarItems.Add(this.barButtonItem31);
      this.richEditBarController.BarItems.Add(this.barButtonItem33);
      this.richEditBarController.BarItems.Add(this.barButtonItem34);
      this.richEditBarController.BarItems.Add(this.barButtonItem36);
      this.richEditBarController.BarItems.Add(this.barButtonItem81);
      this.richEditBarController.BarItems.Add(this.barButtonItem89);
      this.richEditBarController.BarItems.Add(this.barButtonItem98);
      this.richEditBarController.BarItems.Add(this.barButtonItem104);
      this.richEditBarController.BarItems.Add(this.barButtonItem106);
      this.richEditBarController.BarItems.Add(this.barButtonItem108);
      this.richEditBarController.BarItems.Add(this.barButtonItem110);
      this.richEditBarController.BarItems.Add(this.barButtonItem113);
      this.richEditBarController.BarItems.Add(this.barButtonItem114);
      this.richEditBarController.BarItems.Add(this.barButtonItem116);
      this.richEditBarController.BarItems.Add(this.barButtonItem118);
      this.richEditBarController.BarItems.Add(this.barButtonItem120);
      this.richEditBarController.BarItems.Add(this.barButtonItem121);
      this.richEditBarController.BarItems.Add(this.barButtonItem123);
      this.richEditBarController.BarItems.Add(this.barButtonItem125);
      this.richEditBarController.BarItems.Add(this.barButtonItem127);
      this.richEditBarController.BarItems.Add(this.barButtonItem129);
      this.richEditBarController.BarItems.Add(this.barButtonItem131);
      this.richEditBarController.BarItems.Add(this.barButtonItem133);
      this.richEditBarController.BarItems.Add(this.barButtonItem136);
      this.richEditBarController.BarItems.Add(this.barButtonItem137);
      this.richEditBarController.BarItems.Add(this.barButtonItem139);
      this.richEditBarController.BarItems.Add(this.barButtonItem142);
      this.richEditBarController.BarItems.Add(this.barButtonItem143);
      this.richEditBarController.BarItems.Add(this.barEditItem7);
      this.richEditBarController.BarItems.Add(this.barButtonItem145);
      this.richEditBarController.BarItems.Add(this.barButtonItem147);
      this.richEditBarController.BarItems.Add(this.barButtonItem153);
      this.richEditBarController.BarItems.Add(this.barButtonItem157);
      this.richEditBarController.BarItems.Add(this.barButtonItem161);
      this.richEditBarController.BarItems.Add(this.barButtonItem163);
      this.richEditBarController.BarItems.Add(this.barButtonItem165);
      this.richEditBarController.BarItems.Add(this.barButtonItem171);
      this.richEditBarController.BarItems.Add(this.barButtonItem172);
      this.richEditBarController.BarItems.Add(this.barButtonItem173);
      this.richEditBarController.BarItems.Add(this.barButtonItem175);
      this.richEditBarController.BarItems.Add(this.barButtonItem179);
      this.richEditBarController.BarItems.Add(this.barButtonItem180);
      this.richEditBarController.BarItems.Add(this.barButtonItem184);
      this.richEditBarController.BarItems.Add(this.barButtonItem185);
      this.richEditBarController.BarItems.Add(this.barButtonItem187);
      this.richEditBarController.BarItems.Add(this.barButtonItem188);
      this.richEditBarController.BarItems.Add(this.barButtonItem189);
      this.richEditBarController.BarItems.Add(this.barButtonItem190);
      this.richEditBarController.BarItems.Add(this.barButtonItem191);
      this.richEditBarController.BarItems.Add(this.barButtonItem193);
      this.richEditBarController.BarItems.Add(this.barButtonItem200);
      this.richEditBarController.BarItems.Add(this.barButtonItem201);
      this.richEditBarController.BarItems.Add(this.barButtonItem202);
      this.richEditBarController.BarItems.Add(this.barButtonItem203);
      this.richEditBarController.BarItems.Add(this.barButtonItem205);
      this.richEditBarController.BarItems.Add(this.barButtonItem207);
      this.richEditBarController.BarItems.Add(this.barButtonItem208);
      this.richEditBarController.BarItems.Add(this.barButtonItem211);
      this.richEditBarController.BarItems.Add(this.barButtonItem212);
      this.richEditBarController.BarItems.Add(this.barButtonItem214);
      this.richEditBarController.BarItems.Add(this.barButtonItem216);
      this.richEditBarController.BarItems.Add(this.barButtonItem218);
      this.richEditBarController.BarItems.Add(this.barButtonItem220);
      this.richEditBarController.BarItems.Add(this.barButtonItem222);
      this.richEditBarController.BarItems.Add(this.barButtonItem224);
      this.richEditBarController.BarItems.Add(this.barButtonItem229);
      this.richEditBarController.BarItems.Add(this.barButtonItem230);
      this.richEditBarController.BarItems.Add(this.barButtonItem105);
      this.richEditBarController.RichEditControl = this.richEditControl;
      // 
      // ribbonPageGroup3
      // 
      this.ribbonPageGroup3.Name = "ribbonPageGroup3";
      resources.ApplyResources(this.ribbonPageGroup3, "ribbonPageGroup3");
      // 
      // RibbonFormEditTempl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panelControl1);
      this.Controls.Add(this.ribbonStatusBar);
      this.Controls.Add(this.ribbon);
      this.Name = "RibbonFormEditTempl";
      this.Ribbon = this.ribbon;
      this.StatusBar = this.ribbonStatusBar;
      this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
      ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichEditFontSizeEdit1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichEditStyleEdit1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit5)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.myImageCollection)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.unitOfWork1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
      this.panelControl1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.richEditBarController)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.unitOfWork2)).EndInit();
      this.ResumeLayout(false);

    }
  }
}
