/*
 * Holds the controls and state of a DevExpress form built around a WizardControl with a welcome
 * page, three middle pages and a completion page, a campaign grid fed by XPO sources, folder and
 * option editors, and a BackgroundWorker with a marquee progress bar, log memo and two buttons.
 * The constructor builds the controls through InitializeComponent, then turns off cross-thread
 * call checks so code on other threads can touch them. Dispose releases the designer container
 * before the base form.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraWizard;
using DevExpress.Xpo;
using MarketingBO;
using VideoTimeline;

namespace Marketing.Html5Canvas
{
    public partial class Frm_CreateHtml5CanvasMarketing : XtraForm
    {
        private LayoutControl mainLayout;
        private LayoutControlGroup mainLayoutGroup;
        private WizardControl Wizard;
        private WelcomeWizardPage welcomePage;
        private WizardPage configurationPage;
        private CompletionWizardPage completionPage;
        private LayoutControlItem wizardControlItem;
        private LayoutControl secondaryLayout;
        private LayoutControlGroup secondaryLayoutGroup;
        private GridControl campaignGrid;
        private GridView CampaignGrid;
        private GridColumn nameColumn;
        private GridColumn startDateColumn;
        private GridColumn endDateColumn;
        private GridColumn statusColumn;
        private LayoutControlItem gridItem;
        private WizardPage UploadPage;
        private SimpleButton browseButton;
        private BindingSource campaignBinding;
        private UnitOfWork unitOfWork;
        private ComboBoxEdit TemplateCombo;
        private LayoutControlItem mediaTypeItem;
        private LayoutControl optionsLayout;
        private LayoutControlGroup optionsLayoutGroup;
        private ComboBoxEdit TemplateFolderCombo;
        private ComboBoxEdit MediaFolderCombo;
        private ComboBoxEdit JavascriptFolderCombo;
        private ComboBoxEdit ImagesFolderCombo;
        private LayoutControlItem resolutionItem;
        private LayoutControlItem frameRateItem;
        private LayoutControlItem formatItem;
        private LayoutControlItem qualityItem;
        private LayoutControlItem optionsItem;
        private EmptySpaceItem spacerItem1;
        private EmptySpaceItem spacerItem2;
        private CheckEdit ObfuscateEngineCheck;
        private LayoutControlItem watermarkItem;
        private CheckEdit CopyImagesCheck;
        private LayoutControlItem loopItem;
        private CheckEdit CopySoundsCheck;
        private LayoutControlItem autoPlayItem;
        private CheckEdit PreserveAspectCheck;
        private LayoutControlItem muteItem;
        private WizardPage ResultPage;
        private LayoutControl descriptionLayout;
        private SimpleButton PublishButton;
        private MemoEdit LogMemo;
        private LayoutControlGroup descriptionLayoutGroup;
        private LayoutControlItem descriptionItem;
        private LayoutControlItem saveItem;
        private ComboBoxEdit StartPageCombo;
        private LayoutControlItem outputFolderItem;
        private EmptySpaceItem spacerItem3;
        private UcBrowsersBar PreviewBar;
        private LayoutControlItem browsersBarItem;
        private UcBrowsersBar BrowsersBar;
        private LayoutControlItem secondaryBrowsersBarItem;
        private CheckEdit ObfuscateAnimatorCheck;
        private LayoutControlItem transparentItem;
        private BackgroundWorker UploadWorker;
        private SimpleButton AbortButton;
        private LayoutControlItem renderButtonItem;
        private MarqueeProgressBarControl renderProgress;
        private LayoutControlItem ProgressLayoutItem;
        /// <summary>
        /// XPServerCollectionSource is the XPO server-mode source, which fetches grid rows from the
        /// data store on demand instead of loading them all at once.
        /// </summary>
        private XPServerCollectionSource campaignSource;
        private TracksSource tracksSource;
        /// <summary>
        /// This field and the three path strings below start as null.
        /// </summary>
        private Campaign SelectedCampaign;
        private string OutputRoot;
        private string CampaignFolder;
        private string TemplatesRoot;
        /// <summary>
        /// Stays null unless InitializeComponent assigns it, which is why Dispose checks it.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Both lists start empty, so they are never null once the form is constructed.
        /// </summary>
        private List<string> campaignFolders = new List<string>();
        private List<Campaign> campaigns = new List<Campaign>();
        /// <summary>
        /// Field initializers run before the constructor body, so these three strings are read by
        /// numeric id once for each form instance, before InitializeComponent.
        /// </summary>
        private string imageFieldFilter = Shared.StringResources.ReadString(51722);
        private string localizedText5 = Shared.StringResources.ReadString(51775);
        private string localizedText6 = Shared.StringResources.ReadString(51826);

        public Frm_CreateHtml5CanvasMarketing()
        {
            InitializeComponent();
            // CheckForIllegalCrossThreadCalls is static, so turning it off affects every control
            // in the process, not only this form. With it off, a call from a worker thread does
            // not raise the debugger's InvalidOperationException.
            CheckForIllegalCrossThreadCalls = false;
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        protected override void Dispose(bool disposing)
        {
            // disposing is false when the finalizer calls this, so the managed container is
            // disposed only on an explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Called in both cases so the base form can release its own handle and resources.
            base.Dispose(disposing);
        }
    }
}
