using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using MarketingBO;
using MarketingBO.MapXpo;
using Shared;
using SolleVik.Core;
using SolleVik.WinForms;

namespace Marketing.Map
{
    /// <summary>
    /// Places customers that have no marker yet: the list shows them, and a click on the map puts
    /// the chosen one's marker there (a customers-layer shape linked to the customer, whose
    /// latitude and longitude take the point). Escape or closing ends it.
    /// </summary>
    public class FormPlaceCustomersOnMap : XtraForm
    {
        readonly IContainer components = new Container();
        readonly ListBoxControl customers = new ListBoxControl { Dock = DockStyle.Fill };
        readonly MapAction pointer;
        bool closing;

        public FormPlaceCustomersOnMap()
        {
            Text = "Place customers on the map";
            ClientSize = new System.Drawing.Size(300, 360);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Controls.Add(customers);
            pointer = new MapAction(components) { CanBeSuspended = true, Caption = Text };
            pointer.MouseDown += new MouseEventHandler2D(Pointer_MouseDown);
            pointer.Finalized += (s, e) => { if (!closing) Close(); };
            FormClosing += (s, e) => { closing = true; pointer.Stop(); };
            KeyPreview = true;
            KeyPress += (s, e) => { if (e.KeyChar == Convert.ToChar(Keys.Escape)) pointer.Stop(); };
        }

        public void EnterDialog()
        {
            UnitOfWork uow = LauncherProgram.MainWindow.Uow;
            var placed = new HashSet<int>();
            foreach (CustomersLayer row in new XPCollection<CustomersLayer>(uow)) placed.Add(row.CustomerOid);
            foreach (Customer customer in new XPCollection<Customer>(uow))
                if (!placed.Contains(customer.Oid)) customers.Items.Add(customer);
            customers.DisplayMember = "FullName";
            if (customers.Items.Count > 0) customers.SelectedIndex = 0;
            pointer.Commander = LauncherProgram.MapWindow.commander;
            pointer.Cursor = Cursors.Cross;
            pointer.Run();
            Owner = LauncherProgram.MapWindow;
            Show();
        }

        private void Pointer_MouseDown(object sender, MouseEventArgs2D e)
        {
            var customer = customers.SelectedItem as Customer;
            Layer layer = LauncherProgram.MapWindow.Gis.Layers[LayerNames.SELMGR];
            if (customer == null || layer == null) return;
            UnitOfWork uow = LauncherProgram.MainWindow.Uow;
            // The layer's storage saves the new shape as a CustomersLayer row of the same Oid.
            int oid = layer.AddShape(new MarkerShape(e.PointReal));
            CustomersLayer row = uow.FindObject<CustomersLayer>(CriteriaOperator.Parse("Oid == ?", oid));
            if (row != null) { row.Customer = customer; row.Save(); }
            // PointReal holds longitude in X and latitude in Y.
            customer.Latitude = e.PointReal.Y;
            customer.Longitude = e.PointReal.X;
            customer.Save();
            if (uow.InTransaction) uow.CommitChanges();
            customers.Items.Remove(customer);
            LauncherProgram.MapWindow.MapControl.RepaintAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
