// Stand-in for DevExpress WinForms (DevExpress.XtraBars and DevExpress.XtraBars.Ribbon): bar items are
// shown as ToolStrip items (buttons, check buttons, labels, hosted editors, drop-down sub menus) and raise
// ItemClick when clicked; bars, ribbon pages/groups, the status bar, the application menu and popup menus
// are ToolStrips, tab pages and context menus built from the items' links.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; private set; }
        public BarItemLink Link { get; private set; }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get; set; }
    }

    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        internal event EventHandler Changed;
        public BarItemLink Add(BarItem item) { return Add(item, false); }
        public BarItemLink Add(BarItem item, bool beginGroup) { var l = new BarItemLink(item, beginGroup); Add(l); return l; }
        protected override void InsertItem(int i, BarItemLink l) { base.InsertItem(i, l); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int i) { base.RemoveItem(i); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }

        /// <summary>Makes the ToolStrip items of these links into the given list.</summary>
        internal void Fill(ToolStripItemCollection target, bool large, bool clear = true)
        {
            if (clear) target.Clear();
            foreach (var l in this)
            {
                // Only Never hides an item here; an OnlyInCustomizing item is still shown at run
                // time, unlike DevExpress, which shows it only while customizing.
                if (l.Item.Visibility == BarItemVisibility.Never) continue;
                if (l.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                var v = l.Item.CreateView(l, large);
                if (l.Item.Alignment == BarItemLinkAlignment.Right) v.Alignment = ToolStripItemAlignment.Right;
                target.Add(v);
            }
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; private set; }
        public bool BeginGroup { get; private set; }
    }

    public class LinksInfo : List<LinkPersistInfo>
    {
        readonly BarItemLinkCollection links;
        internal LinksInfo(BarItemLinkCollection links) { this.links = links; }
        public new void AddRange(IEnumerable<LinkPersistInfo> infos) { foreach (var i in infos) { Add(i); links.Add(i.Item, i.BeginGroup); } }
    }

    /// <summary>A command shown by its links; every view of it raises ItemClick.</summary>
    public class BarItem : Component
    {
        string caption = ""; bool enabled = true; BarItemVisibility visibility;
        readonly List<ToolStripItem> views = new List<ToolStripItem>();
        public int Id { get; set; }
        public string Name { get; set; }
        public string Caption { get { return caption; } set { caption = value ?? ""; Sync(); } }
        public string Hint { get; set; }
        public Image Glyph { get; set; }
        public Image LargeGlyph { get; set; }
        public int LargeImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public bool Enabled { get { return enabled; } set { enabled = value; Sync(); } }
        public BarItemVisibility Visibility { get { return visibility; } set { visibility = value; Sync(); } }
        public BarItemLinkAlignment Alignment { get; set; }
        internal ImageCollection Images { get; set; }
        internal BarItems Owner { get; set; }
        public event ItemClickEventHandler ItemClick;

        public void Refresh() { Sync(); }
        protected internal virtual void OnClick(BarItemLink link) { ItemClick?.Invoke(this, new ItemClickEventArgs(this, link)); }

        internal ToolStripItem CreateView(BarItemLink link, bool large)
        {
            var v = MakeView(link);
            v.Tag = this;
            v.ToolTipText = Hint;
            var img = large ? LargeGlyph ?? Glyph : Glyph ?? LargeGlyph;
            if (img == null && Images != null)
            {
                if (LargeImageIndex >= 0 && LargeImageIndex < Images.Images.Count) img = Images.Images[LargeImageIndex];
            }
            v.Image = img;
            if (large) { v.TextImageRelation = TextImageRelation.ImageAboveText; v.ImageScaling = ToolStripItemImageScaling.None; }
            views.Add(v);
            v.Disposed += (s, e) => views.Remove(v);
            SyncView(v);
            return v;
        }
        protected virtual ToolStripItem MakeView(BarItemLink link)
        {
            var b = new ToolStripButton();
            b.Click += (s, e) => OnClick(link);
            return b;
        }
        protected void Sync() { foreach (var v in views) SyncView(v); }
        protected virtual void SyncView(ToolStripItem v)
        {
            v.Text = caption.Replace("&", "&&").Replace("&&&&", "&&").Replace("&&", "&");
            v.Enabled = enabled;
            v.Visible = visibility != BarItemVisibility.Never;
        }
    }

    public class BarButtonItem : BarItem { }
    public class BarLargeButtonItem : BarButtonItem { }
    public class BarStaticItem : BarItem
    {
        /// <summary>
        /// TextAlignment is stored but never applied to the label, unlike DevExpress, where it
        /// aligns the static item's text.
        /// </summary>
        public StringAlignment TextAlignment { get; set; }
        protected override ToolStripItem MakeView(BarItemLink link) { return new ToolStripLabel(); }
    }

    public class BarCheckItem : BarItem
    {
        bool check;
        public int GroupIndex { get; set; }
        public event ItemClickEventHandler CheckedChanged;
        /// <summary>Checking an item of a group (GroupIndex above 0) unchecks the others of that group.</summary>
        public bool Checked
        {
            get { return check; }
            set
            {
                if (check == value) return;
                check = value;
                if (value && GroupIndex > 0 && Owner != null) foreach (var o in Owner.OfType<BarCheckItem>()) if (o != this && o.GroupIndex == GroupIndex) o.Checked = false;
                Sync();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }
        protected internal override void OnClick(BarItemLink link) { Checked = GroupIndex > 0 || !Checked; base.OnClick(link); }
        protected override void SyncView(ToolStripItem v) { base.SyncView(v); var b = v as ToolStripButton; if (b != null) b.Checked = check; }
    }

    /// <summary>An editor (from its Edit repository item) hosted in a bar.</summary>
    public class BarEditItem : BarItem
    {
        object value;
        public RepositoryItem Edit { get; set; }
        public int Width { get; set; } = 100;
        public object EditValue
        {
            get { return value; }
            set { if (Equals(this.value, value)) return; this.value = value; foreach (var e in editors) if (!Equals(e.EditValue, value)) e.EditValue = value; EditValueChanged?.Invoke(this, EventArgs.Empty); }
        }
        public event EventHandler EditValueChanged;
        readonly List<XtraEditors.BaseEdit> editors = new List<XtraEditors.BaseEdit>();
        /// <summary>
        /// Only combo box, spin, progress bar and marquee repository items get their own editor;
        /// any other kind, such as a check editor, is hosted as a plain TextEdit, unlike
        /// DevExpress, which hosts the editor the repository item describes.
        /// </summary>
        protected override ToolStripItem MakeView(BarItemLink link)
        {
            XtraEditors.BaseEdit ed;
            if (Edit is RepositoryItemComboBox) { var c = new XtraEditors.ComboBoxEdit(); foreach (var o in ((RepositoryItemComboBox)Edit).Items) c.Properties.Items.Add(o); ((RepositoryItemComboBox)Edit).Items.Changed += (s, e) => { c.Properties.Items.Clear(); c.Properties.Items.AddRange(((RepositoryItemComboBox)Edit).Items); }; c.Properties.TextEditStyle = Edit.TextEditStyle; ed = c; }
            else if (Edit is RepositoryItemSpinEdit) { var s = new XtraEditors.SpinEdit(); s.Properties.IsFloatValue = ((RepositoryItemSpinEdit)Edit).IsFloatValue; s.Properties.MinValue = ((RepositoryItemSpinEdit)Edit).MinValue; s.Properties.MaxValue = ((RepositoryItemSpinEdit)Edit).MaxValue; ed = s; }
            else if (Edit is RepositoryItemProgressBar) ed = new XtraEditors.ProgressBarControl();
            else if (Edit is RepositoryItemMarqueeProgressBar) ed = new XtraEditors.MarqueeProgressBarControl();
            else ed = new XtraEditors.TextEdit();
            ed.Width = Width;
            try { if (value != null) ed.EditValue = value; } catch (FormatException) { }
            ed.EditValueChanged += (s, e) => EditValue = ed.EditValue;
            editors.Add(ed);
            return new ToolStripControlHost(ed) { AutoSize = false, Width = Width, Height = 22 };
        }
    }

    public class BarCustomContainerItem : BarItem
    {
        public BarCustomContainerItem() { LinksPersistInfo = new LinksInfo(ItemLinks); }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; private set; }
        protected override ToolStripItem MakeView(BarItemLink link)
        {
            var d = new ToolStripDropDownButton();
            d.DropDownOpening += (s, e) => { ItemLinks.Fill(d.DropDownItems, false); OnClick(link); };
            d.DropDownItems.Add(new ToolStripSeparator());
            return d;
        }
    }
    public class BarSubItem : BarCustomContainerItem { }

    public class OptionsBar { public bool AllowQuickCustomization { get; set; } public bool DrawDragBorder { get; set; } public bool UseWholeRow { get; set; } }

    public class Bar : Component
    {
        public Bar() { LinksPersistInfo = new LinksInfo(ItemLinks); }
        public string BarName { get; set; }
        public string Text { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public OptionsBar OptionsBar { get; } = new OptionsBar();
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; private set; }
    }

    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }
    }

    public class BarItems : Collection<BarItem>
    {
        internal Func<ImageCollection> Images;
        public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            item.Images = Images?.Invoke();
            item.Owner = this;
        }
        public BarCheckItem CreateCheckItem(string caption, bool check) { var i = new BarCheckItem { Caption = caption }; i.Checked = check; Add(i); return i; }
        internal void SetImages(ImageCollection images) { foreach (var i in this) i.Images = images; }
    }

    /// <summary>Shows each bar as a ToolStrip in the dock control of its side.</summary>
    public class BarManager : Component, ISupportInitialize
    {
        ImageCollection images, largeImages;
        public BarManager(IContainer container) { Items.Images = () => largeImages ?? images; container.Add(this); }
        public BarList Bars { get; } = new BarList();
        public Collection<BarDockControl> DockControls { get; } = new Collection<BarDockControl>();
        public BarItems Items { get; } = new BarItems();
        public Control Form { get; set; }
        public ImageCollection Images { get { return images; } set { images = value; Items.SetImages(largeImages ?? images); } }
        public ImageCollection LargeImages { get { return largeImages; } set { largeImages = value; Items.SetImages(largeImages ?? images); } }
        public int MaxItemId { get; set; }
        public void BeginInit() { }
        /// <summary>
        /// Strips are built once, here; bars added afterwards are never shown.
        /// </summary>
        public void EndInit()
        {
            foreach (var d in DockControls) d.Manager = this;
            foreach (var bar in Bars)
            {
                // A bar is shown only if a dock control has a Dock of the same name, so a floating
                // (None) or Standalone bar is not shown, unlike DevExpress, which shows floating
                // bars.
                var dock = DockControls.FirstOrDefault(d => d.Dock.ToString() == bar.DockStyle.ToString());
                if (dock == null) continue;
                var strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden };
                bar.ItemLinks.Fill(strip.Items, LargeImages != null);
                bar.ItemLinks.Changed += (s, e) => bar.ItemLinks.Fill(strip.Items, LargeImages != null);
                dock.Controls.Add(strip);
                dock.Size = new Size(dock.Width, strip.PreferredSize.Height);
            }
        }
        public class BarList : Collection<Bar> { public void AddRange(Bar[] bars) { foreach (var b in bars) Add(b); } }
    }

    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu(IContainer container) { LinksPersistInfo = new LinksInfo(ItemLinks); container.Add(this); }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public LinksInfo LinksPersistInfo { get; private set; }
        public BarManager Manager { get; set; }
        public Ribbon.RibbonControl Ribbon { get; set; }
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013, MacOffice, TabletOffice }

    public class RibbonForm : XtraEditors.XtraForm
    {
        public RibbonControl Ribbon { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
    }

    public class RibbonPageGroup : Component
    {
        string text = "";
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public string Name { get; set; }
        /// <summary>
        /// The group text is stored but never drawn; groups show only as separators in the page
        /// strip, unlike DevExpress, which shows each group's caption.
        /// </summary>
        public string Text { get { return text; } set { text = value ?? ""; } }
        public bool AllowTextClipping { get; set; } = true;
    }

    public class RibbonPage : Component
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public GroupList Groups { get; } = new GroupList();
        public class GroupList : Collection<RibbonPageGroup> { public void AddRange(IEnumerable<RibbonPageGroup> groups) { foreach (var g in groups) Add(g); } }
    }

    public class ApplicationMenu : PopupMenu
    {
        public ApplicationMenu(IContainer container) : base(container) { }
    }

    /// <summary>An application-menu button and a tab per page; each tab holds the page's groups as one ToolStrip.</summary>
    public class RibbonControl : Control, ISupportInitialize
    {
        readonly MenuStrip top = new MenuStrip { Dock = DockStyle.Top };
        readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        readonly ToolStripMenuItem appButton = new ToolStripMenuItem("File");
        ImageCollection images, largeImages;
        bool built;
        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Height = 116;
            Controls.Add(tabs);
            Controls.Add(top);
            top.Items.Add(appButton);
            appButton.DropDownOpening += (s, e) => { var m = ApplicationButtonDropDownControl as PopupMenu; if (m != null) m.ItemLinks.Fill(appButton.DropDownItems, false); };
            appButton.DropDownItems.Add(new ToolStripSeparator());
            Items.Images = () => largeImages ?? images;
            Items.Add(ExpandCollapseItem);
            tabs.SelectedIndexChanged += (s, e) => { if (tabs.SelectedIndex >= 0) SelectedPage = (RibbonPage)tabs.SelectedTab.Tag; };
        }
        public BarItems Items { get; } = new BarItems();
        public PageList Pages { get; } = new PageList();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public BarButtonItem ExpandCollapseItem { get; } = new BarButtonItem();
        public object ApplicationButtonDropDownControl { get; set; }
        public string ApplicationButtonText { get { return appButton.Text; } set { appButton.Text = string.IsNullOrEmpty(value) ? "File" : value; } }
        /// <summary>
        /// These captions are only stored; the form title is not set from them, unlike DevExpress,
        /// where a RibbonForm shows them in its title.
        /// </summary>
        public string ApplicationCaption { get; set; }
        public string ApplicationDocumentCaption { get; set; }
        public ImageCollection Images { get { return images; } set { images = value; Items.SetImages(largeImages ?? images); } }
        public ImageCollection LargeImages { get { return largeImages; } set { largeImages = value; Items.SetImages(largeImages ?? images); } }
        public int MaxItemId { get; set; }
        public RibbonControlStyle RibbonStyle { get; set; }
        public RibbonStatusBar StatusBar { get; set; }
        RibbonPage selected;
        public RibbonPage SelectedPage
        {
            get { return selected ?? Pages.FirstOrDefault(); }
            set { selected = value; if (built) { var t = tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == value); if (t != null && tabs.SelectedTab != t) tabs.SelectedTab = t; } }
        }
        public void ForceInitialize() { Build(); }
        public void BeginInit() { }
        public void EndInit() { }
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); Build(); }

        void Build()
        {
            // Tabs are made once, so pages added after this never get a tab, and groups added to a
            // page later are not shown either, unlike DevExpress, which updates the ribbon when
            // pages or groups are added.
            if (built) return;
            built = true;
            foreach (var p in Pages)
            {
                var tab = new TabPage(string.IsNullOrEmpty(p.Text) ? (tabs.TabPages.Count + 1).ToString() : p.Text) { Tag = p };
                var strip = new ToolStrip { Dock = DockStyle.Fill, GripStyle = ToolStripGripStyle.Hidden, AutoSize = false };
                var page = p;
                Action fill = () =>
                {
                    strip.Items.Clear();
                    foreach (var g in page.Groups)
                    {
                        if (strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                        g.ItemLinks.Fill(strip.Items, true, false);
                    }
                };
                fill();
                foreach (var g in p.Groups) g.ItemLinks.Changed += (s, e) => fill();
                tab.Controls.Add(strip);
                tabs.TabPages.Add(tab);
            }
            SelectedPage = selected;
        }
        public class PageList : Collection<RibbonPage> { public void AddRange(RibbonPage[] pages) { foreach (var p in pages) Add(p); } }
    }

    public class RibbonStatusBar : Control
    {
        readonly StatusStrip strip = new StatusStrip { Dock = DockStyle.Fill, SizingGrip = false };
        public RibbonStatusBar() { Dock = DockStyle.Bottom; Height = 24; Controls.Add(strip); ItemLinks.Changed += (s, e) => ItemLinks.Fill(strip.Items, false); }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public RibbonControl Ribbon { get; set; }
    }
}
