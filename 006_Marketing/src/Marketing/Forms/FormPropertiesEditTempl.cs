/*
 * Lets the user pick an existing template and enter a name, then opens the template editor with
 * that key and name. On load it creates a UnitOfWork over the application data layer, stores it in
 * the designer's unitOfWork field and binds the template lookup to a collection of Templates in
 * that session. Choosing a template copies its Name into the name box, and a button click on the
 * lookup offers to delete the selected template. Load has to run before the lookup handlers, since
 * they use the session it creates.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using DevExpress.Data.Filtering;

using Marketing.BO;
using Shared;

namespace Marketing.Forms
{
    /// <summary>
    /// Форма ввода свойств шаблона
    /// </summary>
    public partial class FormPropertiesEditTempl : DevExpress.XtraEditors.XtraForm
    {
        private UnitOfWork _unitOfWork;

        private String _messageCaption = String.Empty;
        private String _messageQuestion = String.Empty;

        //Тип редактирования
        public String TypeEdition;

        /// конструктор формы
        public FormPropertiesEditTempl()
        {
            InitializeComponent();
        }

        /// показать диалоговое окно
        public void EnterDialog()
        {
            try
            {
                Cursor.Current = Cursors.Default;
                // Any result other than OK, such as the Cancel button or closing the window, ends
                // here without opening the editor.
                if (base.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Convert.ToString turns a null EditValue into an empty string, so a null or empty
                // name both stop here after a message.
                if (String.IsNullOrEmpty(Convert.ToString(tbName.EditValue)))
                {
                    XtraMessageBox.Show(StringResources.ReadString(9454));
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;

                using (RibbonFormEditTempl editTempl = new RibbonFormEditTempl())
                {
                    // The selected template key and the typed name go to the editor; Close runs
                    // after its EnterDialog returns, and the editor is disposed when the using
                    // block ends.
                    editTempl.EnterDialog(Convert.ToInt32(lcbTemplate.EditValue), Convert.ToString(tbName.EditValue));
                    this.Close();
                }
            }
            catch (Exception fail)
            {
                XtraMessageBox.Show(fail.ToString());
            }
        }

        private void LookUpEdit_EditValueChanged(object sender, EventArgs e)
        {
            //получить объект Templates
            Templates objTemplate = unitOfWork.GetObjectByKey<Templates>(Convert.ToInt32(lcbTemplate.EditValue));

            // When no template has the key, objTemplate is null and the exception from reading
            // Name is swallowed, leaving the name box unchanged.
            try
            {                
                tbName.EditValue = objTemplate.Name;
            }
            catch
            {

            }
        }

        private void FormAddParam_Load(object sender, EventArgs e)
        {
            // создание UnitOfWork
            _unitOfWork = new UnitOfWork(AppDatabase.Database.DataLayer, new IDisposable[0]);
            // The designer's unitOfWork field has to point to this session because
            // LookUpEdit_EditValueChanged looks templates up through it.
            unitOfWork = _unitOfWork;

            XPCollection<Templates> templates = new XPCollection<Templates>(_unitOfWork);
            xpCollectionTemplates.Session = _unitOfWork;

            // Replaces the designer's data source with a typed collection in the same session.
            lcbTemplate.Properties.DataSource = templates;
            lcbTemplate.Properties.DisplayMember = StringResources.ReadString(4106);
            lcbTemplate.Properties.ValueMember = StringResources.ReadString(4088);
        }

        private void ButtonEdit_Templates_ButtonClick(object sender, EventArgs e)
        {
            Int32 PkeySensitiveData = 0;

            _messageCaption = StringResources.ReadString(9505);
            _messageQuestion = StringResources.ReadString(9536);

            // Подтверждение на удаление
            if (XtraMessageBox.Show(_messageQuestion, _messageCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
            {
                PkeySensitiveData = Convert.ToInt32(lcbTemplate.EditValue);

                // Selects the Templates whose key equals the chosen value, and
                // bindingSource.Current then exposes the first match.
                XPCollection<Templates> objects = new XPCollection<Templates>(_unitOfWork, new InOperator(StringResources.ReadString(4088), new CriteriaOperator[] { new OperandValue(PkeySensitiveData) }));
                
                bindingSource.DataSource = objects;

                Templates object_current = bindingSource.Current as Templates;
                // Null when no row matched the key, so nothing is deleted.
                if (object_current == null)
                {
                    return;
                }
                // Delete marks the object, CommitChanges writes that to the database, and
                // PurgeDeletedObjects then removes the objects marked as deleted.
                object_current.Delete();
                _unitOfWork.CommitChanges();
                PurgeResult result = object_current.Session.PurgeDeletedObjects();

                lcbTemplate.Refresh();

                tbName.EditValue = string.Empty;
            }
        }
    }
}
