/*
 * Persists a named workspace record through a DevExpress XPO session, with string fields named for
 * a server, database, user ID, password, other value and connection type, plus a prefix and an
 * integer refresh frequency. New objects get a default prefix and a refresh frequency of 1000.
 * Every property setter routes through SetPropertyValue so the session sees each change and saves
 * it.
 */
using System;
using DevExpress.Xpo;
namespace Marketing.BO
{
    public  class Workspace : XPObject
    {
        public Workspace()
        {
        }
        public Workspace(DevExpress.Xpo.Session session)
            : base(session)
        {
        }


        /// <summary>
        /// XPO calls this for newly created objects, not for ones loaded from storage, so these
        /// defaults never overwrite saved values.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();  
            // Writing the backing fields directly sets the defaults without raising
            // property-change notifications.
            _Prefix = "PrefWorkspcae";
            _RefreshFrequency = 1000;

        }
        private string _Name;
        /// <summary>
        /// The unique index makes the database reject saving two workspaces with the same Name;
        /// Size sets the column length.
        /// </summary>
        [Indexed(Unique=true)]
        [Size(100)]
        public string Name
        {
            get { return _Name; }
            set
            {
                // SetPropertyValue stores the value and raises a change notification only when the
                // new value differs from the old one.
                bool changed = SetPropertyValue<string>("Name", ref _Name, value);
 
            }
        }
        private string _Prefix;
        [Size(100)]
        public string Prefix
        {
            get { return _Prefix; }
            set
            {
                bool changed = SetPropertyValue<string>("Prefix", ref _Prefix, value);
             
            }
        }
        private string _Server;
        [Size(250)]
        public string Server
        {
            get { return _Server; }
            set
            {
                bool changed = SetPropertyValue<string>("Server", ref _Server, value);
             
            }
        }
        private string _Database;
        [Size(250)]
        public string Database
        {
            get { return _Database; }
            set
            {
                bool changed = SetPropertyValue<string>("Database", ref _Database, value);
            
            }
        }
        private string _UserID;
        [Size(100)]
        public string UserID
        {
            get { return _UserID; }
            set
            {
                bool changed = SetPropertyValue<string>("UserID", ref _UserID, value);
              
            }
        }
        private string _Password;
        [Size(100)]
        public string Password
        {
            get { return _Password; }
            set
            {
                bool changed = SetPropertyValue<string>("Password", ref _Password, value);
 
            }
        }
        private string _Other;
        [Size(250)]
        public string Other
        {
            get { return _Other; }
            set
            {
                bool changed = SetPropertyValue<string>("Other", ref _Other, value);
              
            }
        }
        private string _ConexionType;
        [Size(100)]
        public string ConexionType
        {
            get { return _ConexionType; }
            set
            {
                bool changed = SetPropertyValue<string>("ConexionType", ref _ConexionType, value);
              
            }
        }
        /// <summary>
        /// This property has no Size attribute, so it maps to a plain integer column.
        /// </summary>
        private Int32 _RefreshFrequency;
        public Int32 RefreshFrequency
        {
            get { return _RefreshFrequency; }
            set
            {
                bool changed = SetPropertyValue<Int32>("RefreshFrequency", ref _RefreshFrequency, value);
             
            }
        }

    }
}
