/*
 * Holds one XPO data store and the SimpleDataLayer built over it, so callers can open units of
 * work against a shared connection. One of the Initialize overloads must run before
 * CreateUnitOfWork, which uses whatever layer is current. Disconnect closes and drops both, after
 * which Initialize is needed again.
 */
using System.Data.SqlClient;
using DevExpress.XtraRichEdit;
using System.Windows.Forms;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Exceptions;

using SolleVik.WinForms.Mapping;

namespace Shared
{
    internal class DataSession
    {
        IDataStore x_DataStore;
        IDataLayer x_DataLayer;

        public DataSession()
        {
        }


        internal DevExpress.Xpo.DB.IDataStore DataStore
        {
            get { return x_DataStore; }
            set { x_DataStore = value; }
        }

        internal DevExpress.Xpo.IDataLayer DataLayer
        {
            get { return x_DataLayer; }
            set { x_DataLayer = value; }
        }

        internal DevExpress.Xpo.UnitOfWork CreateUnitOfWork()
        {
            return new UnitOfWork(x_DataLayer);

        }

        /// <summary>
        /// Closes the connection before disposing the layer; both fields are cleared even when no
        /// layer existed, so a second call does nothing further.
        /// </summary>
        internal void Disconnect()
        {
            if (x_DataLayer != null)
            {
                if (x_DataLayer.Connection != null) x_DataLayer.Connection.Close();
                x_DataLayer.Dispose();
            }

            x_DataLayer = null;
            x_DataStore = null;

        }


        internal void Initialize(IDataStore def, DevExpress.Xpo.DB.AutoCreateOption opt)
        {
            x_DataStore = def;
            x_DataLayer = new SimpleDataLayer(x_DataStore);
        }

        internal void Initialize(string str, DevExpress.Xpo.DB.AutoCreateOption opt)
        {

            // Builds the provider from a connection string; opt controls whether XPO may create
            // missing schema.
            DataStore = XpoDefault.GetConnectionProvider(str, opt);
            x_DataLayer = new SimpleDataLayer(x_DataStore);
        }

    }
}
