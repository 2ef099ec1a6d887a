// Stand-in for DevExpress WinForms (DevExpress.XtraLayout): a panel that keeps the controls where the
// designer put them, adds a caption label beside each item's control, hides the items set to Never
// and shows one page of a tabbed group at a time (tab headers switch the page).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }
}
namespace DevExpress.XtraLayout.ViewInfo { class NamespaceHolder { } }

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    public class OptionsCustomizationForm { public Rectangle? DesignTimeCustomizationFormPositionAndSize { get; set; } }

    public class LayoutControl : Panel, ISupportInitialize
    {
        LayoutControlGroup root;
        public LayoutControl() { AutoScroll = true; }
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();
        public LayoutControlGroup Root { get { return root; } set { root = value; if (value != null) value.Owner = this; Arrange(); } }
        public void BeginInit() { }
        public void EndInit() { Arrange(); }
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); Arrange(); }
        /// <summary>Shows or hides each item's control and caption for the visible tab pages.</summary>
        internal void Arrange()
        {
            if (root == null) return;
            SuspendLayout();
            root.Arrange(this, new Point(10, 10), true);
            ResumeLayout();
        }
    }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        string text = "";
        LayoutVisibility visibility;
        public LayoutControlGroup Parent { get; internal set; }
        internal LayoutControl Owner { get; set; }
        internal LayoutControl Layout { get { for (var i = this; i != null; i = i.Parent) if (i.Owner != null) return i.Owner; return null; } }
        public string Name { get; set; }
        public string Text { get { return text; } set { text = value ?? ""; Layout?.Arrange(); } }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size TextSize { get; set; }
        public bool TextVisible { get; set; } = true;
        public Locations TextLocation { get; set; }
        public int TextToControlDistance { get; set; } = 5;
        public bool AllowHotTrack { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public LayoutVisibility Visibility { get { return visibility; } set { visibility = value; Layout?.Arrange(); } }
        /// <summary>
        /// OnlyInCustomization counts as visible here, unlike DevExpress, where such items are
        /// hidden at runtime.
        /// </summary>
        public bool Visible { get { return visibility != LayoutVisibility.Never; } }
        internal virtual void Arrange(LayoutControl owner, Point origin, bool shown) { }
        protected Label caption;
        protected void PlaceCaption(LayoutControl owner, Rectangle at, bool shown)
        {
            if (caption == null) { if (!TextVisible || text == "") return; caption = new Label { AutoSize = TextSize.Width == 0 }; owner.Controls.Add(caption); }
            caption.Text = text;
            caption.Visible = shown && TextVisible && text != "";
            if (!caption.AutoSize) caption.Size = new Size(TextSize.Width, Math.Max(TextSize.Height, 13));
            caption.Location = at.Location;
        }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
        internal override void Arrange(LayoutControl owner, Point origin, bool shown)
        {
            shown &= Visible;
            if (Control == null) return;
            Control.Visible = shown;
            // Controls keep the bounds they already have and only their caption is placed; item
            // Location, Size, MinSize and MaxSize are ignored here, whereas DevExpress sizes and
            // positions each control from its layout item.
            var c = Control.Bounds;
            var w = TextSize.Width > 0 ? TextSize.Width : TextRenderer.MeasureText(Text, owner.Font).Width;
            var at = TextLocation == Locations.Top ? new Point(c.Left, c.Top - Math.Max(TextSize.Height, 13) - 2) : new Point(c.Left - w - TextToControlDistance, c.Top + 3);
            PlaceCaption(owner, new Rectangle(at, TextSize), shown);
        }
    }

    public class SimpleLabelItem : BaseLayoutItem
    {
        internal override void Arrange(LayoutControl owner, Point origin, bool shown)
        {
            PlaceCaption(owner, new Rectangle(new Point(origin.X + Location.X + 2, origin.Y + Location.Y + 2), Size), shown && Visible);
        }
    }
    public class EmptySpaceItem : BaseLayoutItem { public EmptySpaceItem() { TextVisible = false; } }
    /// <summary>
    /// Splitter items do nothing here, unlike DevExpress, where dragging one resizes the
    /// neighbouring items.
    /// </summary>
    public class SplitterItem : EmptySpaceItem { }

    public class LayoutItemCollection : Collection<BaseLayoutItem>
    {
        readonly LayoutControlGroup owner;
        internal LayoutItemCollection(LayoutControlGroup owner) { this.owner = owner; }
        public void AddRange(BaseLayoutItem[] items) { foreach (var i in items) Add(i); }
        protected override void InsertItem(int index, BaseLayoutItem item) { item.Parent = owner; base.InsertItem(index, item); }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutControlGroup() { Items = new LayoutItemCollection(this); }
        public LayoutItemCollection Items { get; private set; }
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        bool enabled = true;
        /// <summary>Enables or disables the controls of the group's items.</summary>
        public bool Enabled { get { return enabled; } set { enabled = value; foreach (var c in Controls()) c.Enabled = value; } }
        IEnumerable<Control> Controls()
        {
            foreach (var i in Items)
            {
                var ci = i as LayoutControlItem;
                if (ci != null && ci.Control != null) yield return ci.Control;
                var g = i as LayoutControlGroup;
                if (g != null) foreach (var c in g.Controls()) yield return c;
                var t = i as TabbedControlGroup;
                if (t != null) foreach (var p in t.TabPages) foreach (var c in p.Controls()) yield return c;
            }
        }
        internal override void Arrange(LayoutControl owner, Point origin, bool shown)
        {
            shown &= Visible;
            // A group only offsets its items; this stub draws no border or group caption, unlike
            // DevExpress, which shows both when GroupBordersVisible is true.
            var inner = Parent == null ? origin : new Point(origin.X + Location.X + (GroupBordersVisible ? 12 : 0), origin.Y + Location.Y + (GroupBordersVisible ? 30 : 0));
            foreach (var i in Items) i.Arrange(owner, inner, shown);
        }
    }

    public class TabbedGroupCollection : Collection<LayoutControlGroup>
    {
        readonly TabbedControlGroup owner;
        internal TabbedGroupCollection(TabbedControlGroup owner) { this.owner = owner; }
        public void AddRange(BaseLayoutItem[] pages) { foreach (LayoutControlGroup p in pages) Add(p); }
        protected override void InsertItem(int index, LayoutControlGroup page) { page.Parent = owner; base.InsertItem(index, page); }
    }

    public class LayoutTabPageChangedEventArgs : EventArgs
    {
        public LayoutTabPageChangedEventArgs(LayoutControlGroup page, LayoutControlGroup prev) { Page = page; PrevPage = prev; }
        public LayoutControlGroup Page { get; private set; }
        public LayoutControlGroup PrevPage { get; private set; }
    }
    public delegate void LayoutTabPageChangedEventHandler(object sender, LayoutTabPageChangedEventArgs e);

    /// <summary>Pages (groups) of which only the selected one shows its items; a tab strip selects.</summary>
    public class TabbedControlGroup : LayoutControlGroup
    {
        LayoutControlGroup selected;
        TabControl strip;
        public TabbedControlGroup() { TabPages = new TabbedGroupCollection(this); }
        public TabbedGroupCollection TabPages { get; private set; }
        public LayoutControlGroup SelectedTabPage
        {
            get { return selected ?? (selectedIndex < TabPages.Count ? TabPages[selectedIndex] : TabPages.FirstOrDefault()); }
            set
            {
                var prev = SelectedTabPage;
                selected = value;
                Layout?.Arrange();
                if (prev != value) SelectedPageChanged?.Invoke(this, new LayoutTabPageChangedEventArgs(value, prev));
            }
        }
        int selectedIndex;
        public int SelectedTabPageIndex { get { return TabPages.IndexOf(SelectedTabPage); } set { if (value < TabPages.Count) SelectedTabPage = TabPages[value]; else selectedIndex = value; } }
        public event LayoutTabPageChangedEventHandler SelectedPageChanged;
        internal override void Arrange(LayoutControl owner, Point origin, bool shown)
        {
            shown &= Visible;
            var at = new Point(origin.X + Location.X, origin.Y + Location.Y);
            if (strip == null)
            {
                strip = new TabControl();
                owner.Controls.Add(strip);
                strip.SelectedIndexChanged += (s, e) => { if (strip.SelectedIndex >= 0 && strip.SelectedIndex < TabPages.Count) SelectedTabPage = TabPages[strip.SelectedIndex]; };
            }
            if (strip.TabPages.Count != TabPages.Count)
            {
                strip.TabPages.Clear();
                for (int i = 0; i < TabPages.Count; i++) strip.TabPages.Add(TabPages[i].Text != "" ? TabPages[i].Text : (i + 1).ToString());
            }
            strip.Bounds = new Rectangle(at, new Size(Math.Max(Size.Width, 50), 22));
            strip.Visible = shown;
            strip.SendToBack();
            if (strip.SelectedIndex != SelectedTabPageIndex && SelectedTabPageIndex >= 0) strip.SelectedIndex = SelectedTabPageIndex;
            var inner = new Point(at.X + 2, at.Y + 24);
            foreach (var p in TabPages) p.Arrange(owner, new Point(inner.X - p.Location.X, inner.Y - p.Location.Y), shown && p == SelectedTabPage);
        }
    }
}
