using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using MarketingBO;
using MarketingBO.MapXpo;
using Shared;

namespace Marketing.Map
{
    /// <summary>
    /// Asks for a criteria expression over the customers' fields (for example City = 'Madrid') and
    /// gives the Oids of the customer-layer shapes of the customers it selects.
    /// </summary>
    public class FormFilterByExpression : XtraForm
    {
        readonly MemoEdit expression = new MemoEdit { Dock = DockStyle.Fill };

        public FormFilterByExpression()
        {
            Text = "Filter customers by expression";
            ClientSize = new System.Drawing.Size(420, 160);
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { expression, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The shape Oids of the matching customers; null when cancelled.</summary>
        public List<int> EnterDialog()
        {
            if (ShowDialog() != DialogResult.OK) return null;
            UnitOfWork uow = LauncherProgram.MainWindow.Uow;
            var customers = new HashSet<int>();
            foreach (Customer customer in new XPCollection<Customer>(uow, CriteriaOperator.Parse(expression.Text)))
                customers.Add(customer.Oid);
            var oids = new List<int>();
            foreach (CustomersLayer row in new XPCollection<CustomersLayer>(uow))
                if (customers.Contains(row.CustomerOid)) oids.Add(row.Oid);
            return oids;
        }
    }
}
