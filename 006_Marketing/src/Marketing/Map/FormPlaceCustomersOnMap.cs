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
    public class FormPlaceCustomersOnMap : MapClickToolForm
    {
        readonly ListBoxControl customers = new ListBoxControl { Dock = DockStyle.Fill };

        public FormPlaceCustomersOnMap() : base("Place customers on the map")
        {
            ClientSize = new System.Drawing.Size(300, 360);
            Controls.Add(customers);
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
            RunBesideMap(Cursors.Cross);
        }

        protected override void OnMapClick(MouseEventArgs2D e)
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
    }
}
