/*
 * Adds a Customers job that opens FormCustomer's dialog and disposes it afterwards.
 */
using Marketing.Forms;

namespace Marketing
{
    partial class MainForm
    {
        partial void AddCustomerJobs()
        {
            AddJob("Customers", () => { using (var form = new FormCustomer()) form.EnterDialog(); });
        }
    }
}
