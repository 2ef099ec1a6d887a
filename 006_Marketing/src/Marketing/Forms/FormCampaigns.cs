/*
 * Edits marketing campaigns in a modal DevExpress form backed by XPO. A caller sets Oid and then
 * calls EnterDialog, because Oid is read only inside that call. EnterDialog fills the interest and
 * merge-field check lists, builds a server-mode campaign source, binds the editors to it and shows
 * the dialog. Closing with OK commits the session and purges deleted objects, and any other result
 * rolls back an open transaction. While the form is open, the navigator handler holds back buttons
 * while either error provider reports errors, and it asks for confirmation before a removal.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MarketingBO;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpo.Helpers;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Shared;

#endregion

#pragma warning disable CS1591

namespace Marketing.Forms
{
    public partial class FormCampaigns : XtraForm
    {

        #region vars
        private ColorMixerDialogHelper formHelper;
        private XPCollection<Campaign> campaigns;
        private string sourceText;

        private UnitOfWork unitOfWork;
        private string filterText;
        private string captionText;
        private bool isDirty;
        /// <summary>
        /// Server-mode source of Campaign objects that EnterDialog creates on each call;
        /// campaignBindings feeds it to every campaign editor.
        /// </summary>
        private XPServerCollectionSource campaignSource;

        private LayoutControl mainLayout;
        private LayoutControlGroup rootGroup;
        private DataNavigator navigator;
        private LayoutControlItem navigatorItem;
        private ComboBoxEdit limitComboBox;
        private LayoutControlItem limitItem;
        private TextEdit nameEdit;
        private LayoutControlItem nameItem;
        private MemoEdit descriptionEdit;
        private LayoutControlItem descriptionItem;
        private DateEdit startDateEdit;
        private DateEdit endDateEdit;
        private LayoutControlItem startDateItem;
        private LayoutControlItem endDateItem;
        private RadioGroup statusRadioGroup;
        private EmptySpaceItem spacerItem;
        private SimpleButton okButton;
        private SimpleButton cancelButton;
        private LayoutControlItem okButtonItem;
        private LayoutControlItem cancelButtonItem;
        private GridLookUpEdit productLookUp;
        private GridView lookUpView;
        private LayoutControlItem productLookUpItem;
        /// <summary>
        /// Unit of work that EnterDialog uses for the interest query, the campaign source, the
        /// aggregate check and the commit, rollback and purge at the end.
        /// </summary>
        private UnitOfWork session;
        private XPCollection interestList;
        private BindingSource campaignBindings;
        private BindingSource interestBindings;
        private TabbedControlGroup tabGroup;
        private LayoutControlGroup detailsGroup;
        private LayoutControlItem tabGroupItem;
        private SimpleButton addButton;
        private LayoutControlItem addButtonItem;
        private TextEdit titleEdit;
        private LayoutControlItem titleItem;
        private EmptySpaceItem trailingSpaceItem;
        private RadioGroup typeRadioGroup;
        private TextEdit codeEdit;
        private LayoutControlItem codeItem;
        private LayoutControlItem typeItem;
        private OpenFileDialog imageDialog;
        private LayoutControlGroup imageGroup;
        private DataNavigator imageNavigator;
        private MemoEdit notesEdit;
        private PictureEdit pictureEdit;
        private TextEdit fileNameEdit;
        private LayoutControlItem fileNameItem;
        private LayoutControlItem pictureItem;
        private LayoutControlItem notesItem;
        private LayoutControlItem imageGroupItem;
        private BindingSource imageBindings;
        private SplitterItem splitterItem;
        private TextEdit sizeEdit;
        private TextEdit widthEdit;
        private LayoutControlItem sizeItem;
        private LayoutControlItem widthItem;
        private DXErrorProvider errorProvider;
        private ButtonEdit ownerEdit;
        private LayoutControlItem ownerItem;
        private TextEdit ownerNameEdit;
        private LayoutControlItem ownerNameItem;
        private DXErrorProvider ownerErrorProvider;
        private LayoutControlGroup ownerGroup;
        private PictureEdit logoEdit;
        private LayoutControlItem logoItem;
        private TextEdit urlEdit;
        private TextEdit emailEdit;
        private LayoutControlItem urlItem;
        private LayoutControlItem emailItem;
        private ComboBoxEdit statusComboBox;
        private LayoutControlItem statusItem;
        private EmptySpaceItem spacerItem1;
        private EmptySpaceItem spacerItem2;
        private CheckedListBoxControl interestCheckList;
        private LayoutControlItem interestCheckItem;
        private LayoutControlGroup listGroup;
        private LayoutControl secondaryLayout;
        private LayoutControlGroup tagGroup;
        private LayoutControlItem tagGroupItem;
        private SimpleButton tagButton;
        private CheckedListBoxControl columnCheckList;
        private MemoEdit commentEdit;
        private LayoutControlItem commentItem;
        private LayoutControlItem columnCheckItem;
        private LayoutControlItem tagButtonItem;
        private EmptySpaceItem bottomSpaceItem;
        private LayoutControlItem footerItem;
        private ButtonEdit linkEdit;
        private LayoutControlItem linkItem;
        private ButtonEdit browseEdit;
        private LayoutControlItem browseItem;
        private System.ComponentModel.IContainer components = null;

        #endregion

        public FormCampaigns()
        {
            InitializeComponent();
        }

        int oidValue;
        /// <summary>
        /// When positive, EnterDialog limits the campaign source to the matching record and turns
        /// off adding and deleting. Zero or a negative value leaves the source unfiltered.
        /// </summary>
        public int Oid
        {
            get { return oidValue; }
            set { oidValue = value; }
        }

        /// <summary>
        /// Runs the whole edit cycle and returns the dialog result. If anything throws, it shows
        /// the exception text and returns DialogResult.None.
        /// </summary>
        public DialogResult EnterDialog()
        {
            try
            {
                formHelper = new ColorMixerDialogHelper(this, true);


                // Each UserInterest object in the session is added to the check list as an item in
                // its own right, after the list is cleared so repeated calls do not duplicate
                // entries.
                XPCollection<UserInterest> xpCollUserInterests = new XPCollection<UserInterest>(session);
                interestCheckList.Items.Clear();
                foreach (UserInterest u in xpCollUserInterests)
                {
                    interestCheckList.Items.Add(u);
                }

                // With Oid = 42, the resource criteria text is parsed with 42 as its parameter.
                // With Oid = 0, the criteria is null and the source covers every Campaign.
                CriteriaOperator criteria = Oid > 0 ? CriteriaOperator.Parse(StringResources.ReadString(27457), Oid) : null;
                
                campaignSource = new XPServerCollectionSource(session, typeof(Campaign), criteria);
                campaignSource.AllowNew = true;
                campaignSource.AllowRemove = true;
                campaignSource.AllowEdit = true;
                // With DeleteObjectOnRemove set, removing a row through the binding deletes the
                // persistent object in the session, so it is committed or rolled back along with
                // the other edits.
                campaignSource.DeleteObjectOnRemove = true;
                
                campaignBindings.DataSource = campaignSource;
                
                // In each binding, the control property and the data member are both read from the
                // resource table. The final true turns on formatting so typed values are converted
                // to the member's type.
                productLookUp.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(52933), true);
                titleEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(4088), true);
                nameEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(4106), true);
                descriptionEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(17076), true);
                endDateEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(45707), true);
                startDateEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(45726), true);
                statusRadioGroup.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(52954), true);
                typeRadioGroup.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(52967), true);
                limitComboBox.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(52994), true);
                ownerNameEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53021), true);
                ownerEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53040), true);
                codeEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53059), true);

                // The limit combo offers every CampaignLimit enum value, so the bound member must
                // hold one of these values.
                limitComboBox.Properties.Items.AddRange(Enum.GetValues(typeof(CampaignLimit)));

                logoEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53076), true);
                emailEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53095), true);
                urlEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53112), true);
                linkEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53127), true);
                browseEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53174), true);
                commentEdit.DataBindings.Add(StringResources.ReadString(4069), campaignBindings, StringResources.ReadString(53223), true);


                //if for editing data deactivate the add new and delete options
                if (Oid > 0)
                {
                    // In single-record mode the navigator and the status combo are disabled, so
                    // the user can neither move to, add nor delete other campaigns.
                    navigator.Enabled = false;
                    statusComboBox.Enabled = false;
                }
                
                campaignBindings.DataSource = campaignSource;

                // The image editors bind to imageBindings, not campaignBindings, so they follow
                // that binding source's own current item.
                fileNameEdit.DataBindings.Add(StringResources.ReadString(4069), imageBindings, StringResources.ReadString(53244), true);
                pictureEdit.DataBindings.Add(StringResources.ReadString(4069), imageBindings, StringResources.ReadString(53255), true);
                notesEdit.DataBindings.Add(StringResources.ReadString(4069), imageBindings, StringResources.ReadString(17076), true);
                widthEdit.DataBindings.Add(StringResources.ReadString(4069), imageBindings, StringResources.ReadString(53266), true);
                sizeEdit.DataBindings.Add(StringResources.ReadString(4069), imageBindings, StringResources.ReadString(53273), true);

                LoadCampaignSelection();

                //Populate the list for the merge fields


                DataTable dataTable = new DataTable();
                foreach (var pair in MergeFieldRegistry.MergeFields)
                {
                    // Skips merge fields whose property type is Image and those whose text
                    // contains the same resource string that pictureEdit's binding uses. Every
                    // other field becomes a typed column.
                    if (!pair.Value.PropertyInfo.PropertyType.Equals(typeof(System.Drawing.Image)) && !pair.Value.ToString().Contains(StringResources.ReadString(53255)))
                    {
                        DataColumn col = new DataColumn(pair.Value.Name, pair.Value.PropertyInfo.PropertyType);
                        dataTable.Columns.Add(col);
                    }
                }


                columnCheckList.Items.Clear();
                // The DataTable only collects the merge-field columns, and each DataColumn object
                // is added as a check-list item.
                foreach (object col in dataTable.Columns)
                {
                    columnCheckList.Items.Add(col);
                }

                // An aggregate over Campaign, parsed from a resource criteria, is converted to
                // int. When it is zero, the Append button is clicked in code so the form opens on
                // a new record instead of an empty list.
                int campaignsCount = Convert.ToInt32(session.Evaluate<Campaign>(CriteriaOperator.Parse(StringResources.ReadString(53288)), null));
                if (campaignsCount == 0)
                {
                    navigator.Buttons.DoClick(navigator.Buttons.Append);
                }
                // The cursor is reset before the modal dialog blocks, so the default cursor shows
                // while the form is open.
                Cursor.Current = Cursors.Default;
                DialogResult result = ShowDialog();
                if (result != DialogResult.OK)
                {

                    // Any result other than OK discards uncommitted work only if a transaction is
                    // open, then returns that result unchanged.
                    if (session.InTransaction) session.RollbackTransaction();
                    return result;
                }
                if (session.InTransaction)
                    session.CommitChanges();

                // After the commit, objects marked as deleted in the session are physically
                // removed. The purge result is not inspected.
                PurgeResult r = session.PurgeDeletedObjects();
                return result;
            }
            catch (Exception ex)
            {
                DialogResult resultMessage = XtraMessageBox.Show(ex.ToString());
            }
            return DialogResult.None;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, once the bindings are attached, so the enabled state matches
            // the current position when the form first appears.
            UpdateBindingsEnabled();
        }

        private void UpdateBindingsEnabled()
        {
            // Each bound control is enabled only while the currency manager has a current row.
            // Position is -1 when the list is empty, which disables every campaign editor.
            foreach (Binding item in campaignBindings.CurrencyManager.Bindings)
            {
                item.Control.Enabled = campaignBindings.CurrencyManager.Position >= 0;
            }
        }

        private void ValidateNavigatorClick(object sender, NavigatorButtonClickEventArgs e)
        {
            // Remove and CancelEdit always go through, and any other button goes through only when
            // neither error provider has errors. Otherwise the user sees a message and Handled
            // stops the navigator action.
            if (e.Button.ButtonType == NavigatorButtonType.Remove || e.Button.ButtonType == NavigatorButtonType.CancelEdit || (!errorProvider.HasErrors && !ownerErrorProvider.HasErrors))
            {
            }
            else
            {
                XtraMessageBox.Show(StringResources.ReadString(7681));
                e.Handled = true;
                return;
            }
            if (e.Button.ButtonType == NavigatorButtonType.Remove)
            {
                // The confirmation defaults to its second button, Cancel. Any answer other than OK
                // marks the click handled, so the record is kept.
                if (XtraMessageBox.Show(StringResources.ReadString(53303), StringResources.ReadString(53398), MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                {
                    e.Handled = true;
                    return;
                }
            }
        }

    }
}
#pragma warning restore CS1591
