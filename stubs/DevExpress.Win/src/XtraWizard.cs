// Stand-in for DevExpress WinForms (DevExpress.XtraWizard): a panel that shows one page at a time under a
// title and steps through Pages with Back / Next / Finish / Cancel buttons.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
    public enum Direction { Forward, Backward }

    public class BaseWizardPage : Panel
    {
        bool allowBack = true, allowNext = true, allowCancel = true;
        public BaseWizardPage() { Dock = DockStyle.Fill; Visible = false; }
        internal WizardControl Wizard { get { return Parent as WizardControl; } }
        public bool AllowBack { get { return allowBack; } set { allowBack = value; Wizard?.UpdateButtons(); } }
        public bool AllowNext { get { return allowNext; } set { allowNext = value; Wizard?.UpdateButtons(); } }
        public bool AllowCancel { get { return allowCancel; } set { allowCancel = value; Wizard?.UpdateButtons(); } }
        public virtual string Description { get { return ""; } }
    }
    public class WizardPage : BaseWizardPage
    {
        public string DescriptionText { get; set; }
        public override string Description { get { return DescriptionText ?? ""; } }
    }
    public class WelcomeWizardPage : BaseWizardPage
    {
        public string IntroductionText { get; set; }
        public override string Description { get { return IntroductionText ?? ""; } }
    }
    public class CompletionWizardPage : BaseWizardPage
    {
        public string FinishText { get; set; }
        public override string Description { get { return FinishText ?? ""; } }
    }

    public class WizardPageChangedEventArgs : EventArgs
    {
        public WizardPageChangedEventArgs(BaseWizardPage prev, BaseWizardPage page, Direction d) { PrevPage = prev; Page = page; Direction = d; }
        public BaseWizardPage PrevPage { get; private set; }
        public BaseWizardPage Page { get; private set; }
        public Direction Direction { get; private set; }
    }
    public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);

    public class WizardPageCollection : Collection<BaseWizardPage>
    {
        public void AddRange(BaseWizardPage[] pages) { foreach (var p in pages) Add(p); }
    }

    public class WizardControl : Control, ISupportInitialize
    {
        readonly Label title = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        readonly Label description = new Label { Dock = DockStyle.Top, Height = 36 };
        readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
        readonly Button back = new Button { Text = "< Back" }, next = new Button { Text = "Next >" }, cancel = new Button { Text = "Cancel" };
        BaseWizardPage selected;
        public WizardControl()
        {
            buttons.Controls.AddRange(new Control[] { cancel, next, back });
            Controls.AddRange(new Control[] { description, title, buttons });
            back.Click += (s, e) => Step(-1);
            next.Click += (s, e) => { if (SelectedPageIndex >= Pages.Count - 1) FindForm()?.Close(); else Step(1); };
            cancel.Click += (s, e) => FindForm()?.Close();
        }
        public WizardPageCollection Pages { get; } = new WizardPageCollection();
        /// <summary>
        /// ImageLayout is only stored in this stub and changes nothing, since no wizard image is
        /// drawn; in DevExpress it sets how the wizard's image is laid out.
        /// </summary>
        public ImageLayout ImageLayout { get; set; }
        public event WizardPageChangedEventHandler SelectedPageChanged;

        public BaseWizardPage SelectedPage
        {
            get { return selected; }
            set
            {
                if (value == selected) return;
                var prev = selected;
                selected = value;
                Show(Pages.IndexOf(prev) > Pages.IndexOf(value) ? Direction.Backward : Direction.Forward, prev);
            }
        }
        public int SelectedPageIndex { get { return Pages.IndexOf(selected); } set { SelectedPage = Pages[value]; } }

        void Show(Direction d, BaseWizardPage prev)
        {
            foreach (var p in Pages) { if (p.Parent != this) Controls.Add(p); p.Visible = p == selected; }
            if (selected != null) selected.BringToFront();
            UpdateButtons();
            SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(prev, selected, d));
        }
        void Step(int delta)
        {
            int i = SelectedPageIndex + delta;
            if (i >= 0 && i < Pages.Count) SelectedPage = Pages[i];
        }
        internal void UpdateButtons()
        {
            int i = SelectedPageIndex;
            title.Text = selected?.Text ?? Text;
            description.Text = selected?.Description ?? "";
            back.Enabled = i > 0 && selected.AllowBack;
            next.Enabled = selected == null || selected.AllowNext;
            next.Text = i >= Pages.Count - 1 ? "Finish" : "Next >";
            cancel.Enabled = selected == null || selected.AllowCancel;
        }
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); if (selected == null && Pages.Count > 0) SelectedPage = Pages[0]; }
        public void BeginInit() { }
        public void EndInit() { if (selected == null && Pages.Count > 0) SelectedPage = Pages[0]; }
    }
}
