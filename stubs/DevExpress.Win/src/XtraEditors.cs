// Stand-in for DevExpress WinForms (DevExpress.XtraEditors and its Controls, Repository, Mask namespaces):
// plain Windows Forms controls. Each editor hosts a standard control and exposes its value as EditValue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Editors derive from a base control that creates one inner Windows Forms control through
    /// CreateInner, docks it to fill, and reads and writes it through EditValue and its own
    /// properties. The settings object is made on first access to Properties through
    /// CreateProperties. Setters such as ReadOnly or MaxLength raise Changed, which makes the
    /// editor run ApplyProperties again, and EndInit runs it once more. The button, combo, radio
    /// and checked-list collections raise their own change events, so their editors rebuild their
    /// child controls. DataNavigator moves the CurrencyManager of its data source and shows the
    /// position in a label.
    /// </summary>
    public enum ImageLocation { Default, MiddleCenter, MiddleLeft, MiddleRight, TopCenter, BottomCenter }
    public enum NavigatorButtonsTextLocation { None, Begin, Center, End }
    public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }

    public class XtraForm : Form { }
    public class XtraUserControl : UserControl { }
    public class PanelControl : Panel, ISupportInitialize { public void BeginInit() { } public void EndInit() { } public BorderStyles BorderStyle { get; set; } }
    public class LabelControl : Label { public LabelControl() { AutoSize = true; } }
    public class SimpleButton : Button
    {
        ToolTip tip;
        public object StyleController { get; set; }
        public string ToolTip { get { return tip == null ? "" : tip.GetToolTip(this); } set { if (tip == null) tip = new ToolTip(); tip.SetToolTip(this, value); } }
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) { return MessageBox.Show(text); }
        /// <summary>
        /// These calls show the standard Windows MessageBox, not the skinned dialog form that
        /// DevExpress shows.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons b, MessageBoxIcon i) { return MessageBox.Show(text, caption, b, i); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons b, MessageBoxIcon i, MessageBoxDefaultButton d) { return MessageBox.Show(text, caption, b, i, d); }
    }

    /// <summary>Base of the editors: hosts one standard control, keeps the value in EditValue.</summary>
    public class BaseEdit : Control, ISupportInitialize
    {
        protected readonly Control Inner;
        RepositoryItem properties;
        ToolTip tip;
        public BaseEdit()
        {
            Inner = CreateInner();
            Inner.Dock = DockStyle.Fill;
            Controls.Add(Inner);
            Inner.TextChanged += (s, e) => { OnTextChanged(e); if (!updating) OnEditValueChanged(); };
            Size = new Size(100, 20);
        }
        protected bool updating;
        protected virtual Control CreateInner() { return new TextBox(); }
        protected virtual RepositoryItem CreateProperties() { return new RepositoryItemTextEdit(); }
        public RepositoryItem Properties
        {
            get { if (properties == null) { properties = CreateProperties(); properties.Changed += (s, e) => ApplyProperties(); } return properties; }
        }
        protected virtual void ApplyProperties()
        {
            var tb = Inner as TextBoxBase;
            if (tb != null) { tb.ReadOnly = properties.ReadOnly; if (properties.MaxLength > 0) tb.MaxLength = properties.MaxLength; }
            var t = Inner as TextBox;
            if (t != null && t.Multiline) t.ScrollBars = properties.ScrollBars;
        }
        public override string Text { get { return Inner.Text; } set { Inner.Text = value; } }
        /// <summary>
        /// Text editors here keep only text: a number that is assigned comes back as a string, and
        /// null or DBNull comes back as an empty string. DevExpress keeps the assigned object
        /// itself in EditValue.
        /// </summary>
        public virtual object EditValue
        {
            get { return Inner.Text; }
            set { Inner.Text = value == null || value is DBNull ? "" : Convert.ToString(value); }
        }
        public event EventHandler EditValueChanged;
        protected void OnEditValueChanged() { EditValueChanged?.Invoke(this, EventArgs.Empty); }
        public object StyleController { get; set; }
        public string ToolTip
        {
            get { return tip == null ? "" : tip.GetToolTip(Inner); }
            set { if (tip == null) tip = new ToolTip(); tip.SetToolTip(Inner, value); }
        }
        public void SelectAll() { (Inner as TextBoxBase)?.SelectAll(); }
        public virtual void BeginInit() { }
        public virtual void EndInit() { ApplyProperties(); }
    }

    public class TextEdit : BaseEdit
    {
        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }
        protected override RepositoryItem CreateProperties() { return new RepositoryItemTextEdit(); }
    }

    public class MemoEdit : TextEdit
    {
        protected override Control CreateInner() { return new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true }; }
    }

    /// <summary>A text editor with buttons on its right side that raise ButtonClick.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel buttonBar = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty };
        public ButtonEdit()
        {
            Controls.Add(buttonBar);
            Controls.SetChildIndex(buttonBar, 1);
            Properties.Buttons.Changed += (s, e) => BuildButtons();
        }
        /// <summary>
        /// Buttons starts empty here, so a ButtonEdit shows no button until some are added. In
        /// DevExpress, a new ButtonEdit has one ellipsis button.
        /// </summary>
        protected override RepositoryItem CreateProperties() { return new RepositoryItemButtonEdit(); }
        void BuildButtons()
        {
            buttonBar.Controls.Clear();
            foreach (EditorButton eb in Properties.Buttons)
            {
                if (!eb.Visible || eb.Kind == ButtonPredefines.Combo && DropsDown) continue;
                var b = new Button { Text = eb.Caption != "" ? eb.Caption : eb.Kind == ButtonPredefines.Delete ? "x" : eb.Kind == ButtonPredefines.Plus ? "+" : "...", Image = eb.Image, Width = 24, Height = 18, Margin = Padding.Empty, Enabled = eb.Enabled };
                var button = eb;
                b.Click += (s, e) => OnButtonClick(button);
                buttonBar.Controls.Add(b);
            }
        }
        protected virtual bool DropsDown { get { return false; } }
        /// <summary>
        /// Both events are raised together on click here. In DevExpress, ButtonPressed comes on
        /// mouse press and ButtonClick on click, and the ButtonClick event of Properties is raised
        /// as well, which this stub never raises.
        /// </summary>
        protected void OnButtonClick(EditorButton eb)
        {
            var e = new ButtonPressedEventArgs(eb);
            ButtonPressed?.Invoke(this, e);
            ButtonClick?.Invoke(this, e);
        }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
    }

    /// <summary>A drop-down list of Properties.Items (editable unless TextEditStyle says otherwise).</summary>
    public class ComboBoxEdit : ButtonEdit
    {
        ComboBox Combo { get { return (ComboBox)Inner; } }
        protected override Control CreateInner() { var c = new ComboBox(); c.SelectedIndexChanged += (s, e) => { SelectedIndexChanged?.Invoke(this, e); OnEditValueChanged(); }; c.DropDown += (s, e) => Fill(); return c; }
        protected override RepositoryItem CreateProperties() { var p = new RepositoryItemComboBox(); p.Items.Changed += (s, e) => Fill(); return p; }
        protected override bool DropsDown { get { return true; } }
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
        protected override void ApplyProperties()
        {
            Combo.DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            Fill();
        }
        void Fill()
        {
            var items = Properties.Items.Cast<object>().ToArray();
            if (Combo.Items.Cast<object>().SequenceEqual(items)) return;
            var sel = Combo.SelectedItem;
            Combo.Items.Clear();
            Combo.Items.AddRange(items);
            if (sel != null) Combo.SelectedItem = sel;
        }
        public int SelectedIndex { get { Fill(); return Combo.SelectedIndex; } set { Fill(); Combo.SelectedIndex = value; } }
        public object SelectedItem { get { Fill(); return Combo.SelectedItem; } set { Fill(); Combo.SelectedItem = value; } }
        public override object EditValue
        {
            get { return Combo.SelectedItem ?? (Combo.Text == "" ? null : Combo.Text); }
            set { Fill(); int i = value == null ? -1 : Combo.Items.IndexOf(value); if (i >= 0 || Combo.DropDownStyle == ComboBoxStyle.DropDownList) Combo.SelectedIndex = i; else Combo.Text = Convert.ToString(value); }
        }
        public event EventHandler SelectedIndexChanged;
    }

    public class DateEdit : ButtonEdit
    {
        DateTimePicker Picker { get { return (DateTimePicker)Inner; } }
        protected override Control CreateInner() { var p = new DateTimePicker { Format = DateTimePickerFormat.Short }; p.ValueChanged += (s, e) => OnEditValueChanged(); return p; }
        protected override RepositoryItem CreateProperties() { return new RepositoryItemDateEdit(); }
        protected override bool DropsDown { get { return true; } }
        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }
        public DateTime DateTime { get { return Picker.Value; } set { Picker.Value = value < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : value > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : value; } }
        public override object EditValue
        {
            get { return Picker.Value; }
            // Null or DBNull leaves the previous date in place, and the getter never returns null.
            // DevExpress clears the editor and gives null as EditValue.
            set { if (value != null && !(value is DBNull)) DateTime = Convert.ToDateTime(value); }
        }
    }

    public class SpinEdit : ButtonEdit
    {
        NumericUpDown Spin { get { return (NumericUpDown)Inner; } }
        protected override Control CreateInner() { var n = new NumericUpDown { Maximum = 1e12m, Minimum = -1e12m }; n.ValueChanged += (s, e) => OnEditValueChanged(); return n; }
        protected override RepositoryItem CreateProperties() { return new RepositoryItemSpinEdit(); }
        protected override bool DropsDown { get { return true; } }
        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }
        protected override void ApplyProperties()
        {
            var p = Properties;
            // When both limits are zero, the control keeps its range of minus to plus 10^12,
            // whereas DevExpress applies no limit. IsFloatValue gives a fixed two decimal places
            // here.
            if (p.MaxValue != 0 || p.MinValue != 0) { Spin.Minimum = p.MinValue; Spin.Maximum = p.MaxValue; }
            Spin.DecimalPlaces = p.IsFloatValue ? 2 : 0;
            Spin.ReadOnly = p.ReadOnly;
        }
        public decimal Value { get { return Spin.Value; } set { Spin.Value = Math.Max(Spin.Minimum, Math.Min(Spin.Maximum, value)); } }
        /// <summary>
        /// Null or DBNull becomes 0 here, whereas DevExpress lets EditValue stay null.
        /// </summary>
        public override object EditValue { get { return Spin.Value; } set { Value = value == null || value is DBNull ? 0 : Convert.ToDecimal(value); } }
    }

    public class CheckEdit : BaseEdit
    {
        CheckBox Box { get { return (CheckBox)Inner; } }
        protected override Control CreateInner() { var c = new CheckBox(); c.CheckedChanged += (s, e) => { CheckedChanged?.Invoke(this, e); OnEditValueChanged(); }; return c; }
        protected override RepositoryItem CreateProperties() { return new RepositoryItemCheckEdit(); }
        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }
        protected override void ApplyProperties() { if (Properties.Caption != null) Box.Text = Properties.Caption; }
        public bool Checked { get { return Box.Checked; } set { Box.Checked = value; } }
        /// <summary>
        /// Only a boolean true checks the box. DevExpress compares EditValue with its ValueChecked
        /// and ValueUnchecked settings, which this stub does not have.
        /// </summary>
        public override object EditValue { get { return Box.Checked; } set { Box.Checked = value is bool && (bool)value; } }
        public event EventHandler CheckedChanged;
    }

    public class PictureEdit : BaseEdit
    {
        PictureBox Box { get { return (PictureBox)Inner; } }
        protected override Control CreateInner() { return new PictureBox { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle }; }
        protected override RepositoryItem CreateProperties() { return new RepositoryItemPictureEdit(); }
        public new RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)base.Properties; } }
        protected override void ApplyProperties() { Box.SizeMode = Properties.SizeMode == PictureSizeMode.Stretch ? PictureBoxSizeMode.StretchImage : Properties.SizeMode == PictureSizeMode.Zoom ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.Normal; }
        public Image Image { get { return Box.Image; } set { Box.Image = value; OnEditValueChanged(); } }
        object value;
        public override object EditValue
        {
            get { return value; }
            set
            {
                this.value = value;
                var bytes = value as byte[];
                try { Box.Image = value as Image ?? (bytes != null && bytes.Length > 0 ? Image.FromStream(new MemoryStream(bytes)) : null); }
                catch (ArgumentException) { Box.Image = null; }
                OnEditValueChanged();
            }
        }
    }

    /// <summary>Radio buttons for Properties.Items; EditValue is the checked item's Value.</summary>
    public class RadioGroup : BaseEdit
    {
        protected override Control CreateInner() { return new TableLayoutPanel(); }
        protected override RepositoryItem CreateProperties() { var p = new RepositoryItemRadioGroup(); p.Items.Changed += (s, e) => Build(); return p; }
        public new RepositoryItemRadioGroup Properties { get { return (RepositoryItemRadioGroup)base.Properties; } }
        int index = -1;
        object pending;
        protected override void ApplyProperties() { Build(); }
        void Build()
        {
            var t = (TableLayoutPanel)Inner;
            t.Controls.Clear();
            t.ColumnCount = Math.Max(1, Properties.Columns > 0 ? Properties.Columns : Properties.Items.Count);
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int n = i;
                var rb = new RadioButton { Text = ((RadioGroupItem)Properties.Items[i]).Description, AutoSize = true, Checked = i == index };
                rb.CheckedChanged += (s, e) => { if (rb.Checked) SelectedIndex = n; };
                t.Controls.Add(rb);
            }
            if (index < 0 && pending != null) SelectedIndex = IndexOf(pending);
        }
        public int SelectedIndex
        {
            get { return index; }
            set
            {
                if (index == value) return;
                index = value;
                for (int i = 0; i < Inner.Controls.Count; i++) ((RadioButton)Inner.Controls[i]).Checked = i == value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                OnEditValueChanged();
            }
        }
        public override object EditValue
        {
            get { return index >= 0 && index < Properties.Items.Count ? ((RadioGroupItem)Properties.Items[index]).Value : pending; }
            set { pending = value; SelectedIndex = IndexOf(value); }
        }
        int IndexOf(object value) { return Properties.Items.Cast<RadioGroupItem>().ToList().FindIndex(it => Equals(it.Value, value)); }
        public event EventHandler SelectedIndexChanged;
    }

    /// <summary>A drop-down of the rows of Properties.DataSource; EditValue is the ValueMember of the picked row, null
    /// until one is picked. The rows are copied into the list, so it follows no current row of the data source.</summary>
    public class GridLookUpEdit : ButtonEdit
    {
        ComboBox Combo { get { return (ComboBox)Inner; } }
        IList rows;
        protected override Control CreateInner()
        {
            var c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            c.SelectedIndexChanged += (s, e) => { if (!updating) OnEditValueChanged(); };
            return c;
        }
        protected override RepositoryItem CreateProperties() { return new RepositoryItemGridLookUpEdit(); }
        protected override bool DropsDown { get { return true; } }
        public new RepositoryItemGridLookUpEdit Properties { get { return (RepositoryItemGridLookUpEdit)base.Properties; } }
        protected override void ApplyProperties()
        {
            if (rows is IBindingList) ((IBindingList)rows).ListChanged -= Fill;
            rows = ListBindingHelper.GetList(Properties.DataSource) as IList;
            if (rows is IBindingList) ((IBindingList)rows).ListChanged += Fill;
            Combo.DisplayMember = Properties.DisplayMember ?? "";
            Fill(null, null);
        }
        // Refills the list when its rows change, keeping the picked row.
        void Fill(object sender, ListChangedEventArgs e)
        {
            var row = Combo.SelectedItem;
            updating = true;
            Combo.Items.Clear();
            if (rows != null) Combo.Items.AddRange(rows.Cast<object>().ToArray());
            Combo.SelectedItem = row;
            updating = false;
        }
        object ValueOf(object row)
        {
            var p = row == null || string.IsNullOrEmpty(Properties.ValueMember) ? null : TypeDescriptor.GetProperties(row).Find(Properties.ValueMember, true);
            return p == null ? row : p.GetValue(row);
        }
        public override object EditValue
        {
            get { return ValueOf(Combo.SelectedItem); }
            set { Combo.SelectedIndex = value == null || value is DBNull ? -1 : Combo.Items.Cast<object>().ToList().FindIndex(r => Equals(ValueOf(r), value)); }
        }
    }

    /// <summary>A list box whose DrawItem handlers draw the items (those left unhandled are drawn as text).</summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        ListBoxDrawItemEventHandler drawItem;
        public object StyleController { get; set; }
        /// <summary>Items added without a data source give themselves as their value.</summary>
        public new object SelectedValue { get { return DataSource == null ? SelectedItem : base.SelectedValue; } set { base.SelectedValue = value; } }
        public new event ListBoxDrawItemEventHandler DrawItem { add { drawItem += value; DrawMode = DrawMode.OwnerDrawFixed; } remove { drawItem -= value; } }
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            var a = new ListBoxDrawItemEventArgs(e);
            drawItem?.Invoke(this, a);
            if (a.Handled || e.Index < 0) return;
            e.DrawBackground();
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left);
        }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        readonly DrawItemEventArgs e;
        public ListBoxDrawItemEventArgs(DrawItemEventArgs e) { this.e = e; }
        public bool Handled { get; set; }
        public int Index { get { return e.Index; } }
        public Graphics Graphics { get { return e.Graphics; } }
        public Rectangle Bounds { get { return e.Bounds; } }
        public DrawItemState State { get { return e.State; } }
    }

    /// <summary>A checked list; Items holds CheckedListBoxItems, CheckedItems the values of the checked ones.</summary>
    public class CheckedListBoxControl : Control, ISupportInitialize
    {
        internal readonly CheckedListBox Box = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
        public CheckedListBoxControl()
        {
            Items = new CheckedListBoxItemCollection(this);
            Controls.Add(Box);
            Box.ItemCheck += (s, e) => { Items[e.Index].State = e.NewValue; ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(e.Index, e.NewValue)); };
        }
        public CheckedListBoxItemCollection Items { get; private set; }
        public object StyleController { get; set; }
        public List<object> CheckedItems { get { return Items.Where(i => i.CheckState == CheckState.Checked).Select(i => i.Value).ToList(); } }
        public void SetItemChecked(int index, bool value) { Box.SetItemChecked(index, value); }
        public new event Controls.ItemCheckEventHandler ItemCheck;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CheckedListBoxItem : ListBoxItem
    {
        internal CheckedListBoxControl Owner;
        internal CheckState State;
        public CheckedListBoxItem(object value) : base(value) { }
        public CheckState CheckState
        {
            get { return State; }
            set { State = value; var i = Owner == null ? -1 : Owner.Items.IndexOf(this); if (i >= 0) Owner.Box.SetItemCheckState(i, value); }
        }
    }

    public class CheckedListBoxItemCollection : Collection<CheckedListBoxItem>
    {
        readonly CheckedListBoxControl owner;
        internal CheckedListBoxItemCollection(CheckedListBoxControl owner) { this.owner = owner; }
        public int Add(object value) { base.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value is ListBoxItem ? ((ListBoxItem)value).Value : value)); return Count - 1; }
        public void AddRange(object[] values) { foreach (var v in values) Add(v); }
        protected override void InsertItem(int i, CheckedListBoxItem item) { item.Owner = owner; base.InsertItem(i, item); owner.Box.Items.Insert(i, item); owner.Box.SetItemCheckState(i, item.State); }
        protected override void RemoveItem(int i) { base.RemoveItem(i); owner.Box.Items.RemoveAt(i); }
        protected override void ClearItems() { base.ClearItems(); owner.Box.Items.Clear(); }
    }

    public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);
    public class NavigatorButtonClickEventArgs : EventArgs
    {
        public NavigatorButtonClickEventArgs(NavigatorButton b) { Button = b; }
        public NavigatorButton Button { get; private set; }
        public bool Handled { get; set; }
    }
    public class NavigatorButton
    {
        public NavigatorButton(NavigatorButtonType t) { ButtonType = t; Visible = true; }
        public NavigatorButtonType ButtonType { get; private set; }
        public bool Visible { get; set; }
    }
    public class NavigatorButtons
    {
        internal Action<NavigatorButton> Press;
        public void DoClick(NavigatorButton button) { Press?.Invoke(button); }
        public readonly NavigatorButton First = new NavigatorButton(NavigatorButtonType.First), Prev = new NavigatorButton(NavigatorButtonType.Prev), Next = new NavigatorButton(NavigatorButtonType.Next),
            Last = new NavigatorButton(NavigatorButtonType.Last), Append = new NavigatorButton(NavigatorButtonType.Append), Remove = new NavigatorButton(NavigatorButtonType.Remove),
            Edit = new NavigatorButton(NavigatorButtonType.Edit), EndEdit = new NavigatorButton(NavigatorButtonType.EndEdit), CancelEdit = new NavigatorButton(NavigatorButtonType.CancelEdit),
            PrevPage = new NavigatorButton(NavigatorButtonType.PrevPage), NextPage = new NavigatorButton(NavigatorButtonType.NextPage);
        public IEnumerable<NavigatorButton> All { get { return new[] { First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }; } }
    }

    /// <summary>Record navigation buttons over a BindingSource (or any list through its CurrencyManager).</summary>
    public class DataNavigator : ToolStrip, ISupportInitialize
    {
        object dataSource;
        readonly ToolStripLabel position = new ToolStripLabel();
        public DataNavigator() { Buttons = new NavigatorButtons { Press = Press }; Dock = DockStyle.None; GripStyle = ToolStripGripStyle.Hidden; }
        public bool ShowToolTips { get; set; }
        public NavigatorButtons Buttons { get; private set; }
        public object StyleController { get; set; }
        public NavigatorButtonsTextLocation TextLocation { get; set; }
        public string TextStringFormat { get; set; }
        public event NavigatorButtonClickEventHandler ButtonClick;
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; Build(); }
        }
        CurrencyManager Manager { get { return dataSource == null || BindingContext == null ? null : BindingContext[dataSource] as CurrencyManager; } }
        protected override void OnBindingContextChanged(EventArgs e) { base.OnBindingContextChanged(e); Build(); }
        CurrencyManager hooked;
        void Build()
        {
            Items.Clear();
            string[] texts = { "|<", "<<", "<", ">", ">>", ">|", "+", "-", "e", "ok", "x" };
            int i = 0;
            foreach (var nb in Buttons.All)
            {
                var t = texts[i++];
                if (!nb.Visible || nb == Buttons.PrevPage || nb == Buttons.NextPage) continue;
                var button = nb;
                Items.Add(new ToolStripButton(t, null, (s, e) => Press(button)));
            }
            Items.Add(position);
            var cm = Manager;
            if (cm != null && cm != hooked) { hooked = cm; cm.PositionChanged += (s, e) => ShowPosition(); cm.ListChanged += (s, e) => ShowPosition(); }
            ShowPosition();
        }
        void ShowPosition()
        {
            var cm = Manager;
            if (cm == null) { position.Text = ""; return; }
            var f = string.IsNullOrEmpty(TextStringFormat) ? "{0} / {1}" : TextStringFormat;
            try { position.Text = string.Format(f, cm.Position + 1, cm.Count); } catch (FormatException) { position.Text = (cm.Position + 1) + " / " + cm.Count; }
        }
        void Press(NavigatorButton nb)
        {
            var e = new NavigatorButtonClickEventArgs(nb);
            ButtonClick?.Invoke(this, e);
            var cm = Manager;
            if (e.Handled || cm == null) return;
            var bs = dataSource as BindingSource;
            switch (nb.ButtonType)
            {
                case NavigatorButtonType.First: cm.Position = 0; break;
                case NavigatorButtonType.Prev: cm.Position--; break;
                case NavigatorButtonType.Next: cm.Position++; break;
                case NavigatorButtonType.Last: cm.Position = cm.Count - 1; break;
                case NavigatorButtonType.Append: if (bs != null) bs.Position = bs.IndexOf(bs.AddNew()); else cm.AddNew(); break;
                case NavigatorButtonType.Remove: if (cm.Position >= 0) cm.RemoveAt(cm.Position); break;
                case NavigatorButtonType.EndEdit: cm.EndCurrentEdit(); break;
                case NavigatorButtonType.CancelEdit: cm.CancelCurrentEdit(); break;
            }
            ShowPosition();
        }
        public void BeginInit() { }
        public void EndInit() { Build(); }
    }

    public class ProgressBarControl : BaseEdit
    {
        ProgressBar Bar { get { return (ProgressBar)Inner; } }
        protected override Control CreateInner() { return new ProgressBar(); }
        protected override RepositoryItem CreateProperties() { return new RepositoryItemProgressBar(); }
        public new RepositoryItemProgressBar Properties { get { return (RepositoryItemProgressBar)base.Properties; } }
        protected override void ApplyProperties() { Bar.Minimum = Properties.Minimum; Bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum); Bar.Step = Properties.Step; }
        public int Position { get { return Bar.Value; } set { ApplyProperties(); Bar.Value = Math.Max(Bar.Minimum, Math.Min(Bar.Maximum, value)); OnEditValueChanged(); } }
        public void PerformStep() { ApplyProperties(); Bar.PerformStep(); }
        public void Reset() { Position = Properties.Minimum; }
        public override object EditValue { get { return Bar.Value; } set { Position = Convert.ToInt32(value); } }
    }

    public class MarqueeProgressBarControl : BaseEdit
    {
        protected override Control CreateInner() { return new ProgressBar { Style = ProgressBarStyle.Marquee }; }
        protected override RepositoryItem CreateProperties() { return new RepositoryItemMarqueeProgressBar(); }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, Plus, Minus, Delete, OK, Undo, Redo, Search, Clear }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum PictureSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; Caption = ""; Visible = true; Enabled = true; }
        /// <summary>
        /// The width, isLeft, imageLocation, shortcut, appearance, superTip and
        /// enableImageTransparency arguments are ignored. ButtonEdit draws each shown button 24
        /// pixels wide on the right side.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image,
            KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, SuperToolTip superTip, bool enableImageTransparency)
        { Kind = kind; Caption = caption ?? ""; Enabled = enabled; Visible = visible; Image = image; ToolTip = toolTip; Tag = tag; }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public Image Image { get; set; }
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public int Index { get; internal set; }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public event EventHandler Changed;
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int i, EditorButton b) { base.InsertItem(i, b); b.Index = i; Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int i) { base.RemoveItem(i); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; private set; }
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
        public override string ToString() { return Description; }
    }

    public class ListBoxItem
    {
        public ListBoxItem(object value) { Value = value; }
        public object Value { get; set; }
        public override string ToString() { return Convert.ToString(Value); }
    }

    public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);
    public class ItemCheckEventArgs : EventArgs
    {
        public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
        public int Index { get; private set; }
        public CheckState State { get; private set; }
    }

    /// <summary>A list of items that tells its owner when it changes.</summary>
    public class ItemList : Collection<object>
    {
        public event EventHandler Changed;
        public void AddRange(IEnumerable items) { foreach (var o in items) Add(o); }
        public new int Add(object o) { base.Add(o); return Count - 1; }
        protected override void InsertItem(int i, object o) { base.InsertItem(i, o); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void SetItem(int i, object o) { base.SetItem(i, o); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int i) { base.RemoveItem(i); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

    /// <summary>
    /// The mask settings are stored, but no editor reads them, so input is neither masked nor
    /// checked as it is in DevExpress.
    /// </summary>
    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; }
        public bool IgnoreMaskBlank { get; set; }
        public bool SaveLiteral { get; set; }
        public bool ShowPlaceHolders { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of an editor (its Properties); setting one tells the editor.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        bool readOnly; int maxLength; string caption; TextEditStyles style;
        public event EventHandler Changed;
        protected void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnChanged(); } }
        public int MaxLength { get { return maxLength; } set { maxLength = value; OnChanged(); } }
        public string Caption { get { return caption; } set { caption = value; OnChanged(); } }
        public TextEditStyles TextEditStyle { get { return style; } set { style = value; OnChanged(); } }
        ScrollBars scrollBars = ScrollBars.Vertical;
        public ScrollBars ScrollBars { get { return scrollBars; } set { scrollBars = value; OnChanged(); } }
        public bool AutoHeight { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// NullText, NullValuePrompt and AutoHeight are stored but never applied. DevExpress shows
        /// the null text when the editor's value is empty.
        /// </summary>
        public string NullText { get; set; }
        public string NullValuePrompt { get; set; }
        public Mask.MaskProperties Mask { get; } = new Mask.MaskProperties();
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public event ButtonPressedEventHandler ButtonClick;
    }
    public class RepositoryItemCollection : Collection<RepositoryItem> { public void AddRange(RepositoryItem[] items) { foreach (var i in items) Add(i); } }
    public class RepositoryItemTextEdit : RepositoryItem { }
    public class RepositoryItemButtonEdit : RepositoryItemTextEdit { }
    public class RepositoryItemCheckEdit : RepositoryItem { }
    public class RepositoryItemComboBox : RepositoryItemButtonEdit { public ItemList Items { get; } = new ItemList(); }
    public class RepositoryItemFontEdit : RepositoryItemComboBox { }
    public class RepositoryItemRadioGroup : RepositoryItem
    {
        int columns;
        public ItemList Items { get; } = new ItemList();
        public int Columns { get { return columns; } set { columns = value; OnChanged(); } }
    }
    public class RepositoryItemDateEdit : RepositoryItemButtonEdit { public RepositoryItemTextEdit VistaTimeProperties { get; } = new RepositoryItemTextEdit(); }
    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        decimal min, max; bool isFloat;
        public decimal MinValue { get { return min; } set { min = value; OnChanged(); } }
        public decimal MaxValue { get { return max; } set { max = value; OnChanged(); } }
        public bool IsFloatValue { get { return isFloat; } set { isFloat = value; OnChanged(); } }
    }
    public class RepositoryItemPictureEdit : RepositoryItem
    {
        PictureSizeMode mode;
        public PictureSizeMode SizeMode { get { return mode; } set { mode = value; OnChanged(); } }
        /// <summary>
        /// PictureAlignment is stored but never applied to the picture box.
        /// </summary>
        public ContentAlignment PictureAlignment { get; set; }
    }
    public class RepositoryItemProgressBar : RepositoryItem
    {
        int min, max = 100, step = 10;
        public int Minimum { get { return min; } set { min = value; OnChanged(); } }
        public int Maximum { get { return max; } set { max = value; OnChanged(); } }
        public int Step { get { return step; } set { step = value; OnChanged(); } }
        /// <summary>
        /// PercentView is stored, but the bar shows no text.
        /// </summary>
        public bool PercentView { get; set; }
    }
    public class RepositoryItemMarqueeProgressBar : RepositoryItem { }
    public class RepositoryItemGridLookUpEdit : RepositoryItemButtonEdit
    {
        object dataSource; string display, valueMember;
        public object DataSource { get { return dataSource; } set { dataSource = value; OnChanged(); } }
        public string DisplayMember { get { return display; } set { display = value; OnChanged(); } }
        public string ValueMember { get { return valueMember; } set { valueMember = value; OnChanged(); } }
        /// <summary>
        /// View and PopupFormSize are not used. The drop-down is a plain combo list that shows
        /// DisplayMember, rather than the grid popup of DevExpress.
        /// </summary>
        public XtraGrid.Views.Grid.GridView View { get; set; }
        public Size PopupFormSize { get; set; }
    }
}
