// Stand-in for the DevExpress XPO persistent base classes (PersistentBase, XPBaseObject,
// XPCustomObject, XPObject, XPLiteObject): values kept in the subclass's fields, change tracking
// through SetPropertyValue, delayed values, association collections.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public abstract class PersistentBase : INotifyPropertyChanged
    {
        Session session;
        internal bool IsLoading;
        internal bool IsNewObject = true;
        internal bool IsDeletedObject;
        readonly Dictionary<string, object> delayed = new Dictionary<string, object>();
        internal readonly Dictionary<string, XPBaseCollection> Collections = new Dictionary<string, XPBaseCollection>();

        /// <summary>Binds the object to XpoDefault.Session.</summary>
        protected PersistentBase() : this(XpoDefault.Session) { }

        protected PersistentBase(Session session)
        {
            this.session = session;
            if (session != null && session.ObjectsLoading) { IsLoading = true; return; }
            AfterConstruction();
            if (session != null) session.TrackNew(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Session Session { get { return session; } }
        public XPClassInfo ClassInfo { get { return (session != null ? session.Dictionary : Session.DefaultDictionary).GetClassInfo(GetType()); } }
        public bool IsDeleted { get { return IsDeletedObject; } }

        /// <summary>Runs once for a new object (never for one loaded from the store).</summary>
        public virtual void AfterConstruction() { }

        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            object old = propertyValueHolder;
            propertyValueHolder = newValue;
            if (!IsLoading) OnChanged(propertyName, old, newValue);
            return true;
        }

        /// <summary>
        /// Reads only the in-memory dictionary. Apply fills delayed values together with the others
        /// when the row is loaded, whereas XPO fetches a delayed property with its own query on
        /// first read.
        /// </summary>
        protected T GetDelayedPropertyValue<T>(string propertyName)
        {
            object v;
            return delayed.TryGetValue(propertyName, out v) && v is T ? (T)v : default(T);
        }

        protected bool SetDelayedPropertyValue<T>(string propertyName, T value)
        {
            object old;
            delayed.TryGetValue(propertyName, out old);
            if (Equals(old, value)) return false;
            delayed[propertyName] = value;
            if (!IsLoading) OnChanged(propertyName, old, value);
            return true;
        }

        /// <summary>The association collection of the named property, made on first access.</summary>
        protected XPCollection<T> GetCollection<T>(string propertyName)
        {
            XPBaseCollection c;
            if (!Collections.TryGetValue(propertyName, out c))
            {
                c = new XPCollection<T>(session, this, ClassInfo.CollectionProperties.First(m => m.Name == propertyName));
                Collections.Add(propertyName, c);
            }
            return (XPCollection<T>)c;
        }

        /// <summary>
        /// Private and not virtual here, so a subclass cannot override it, unlike the protected
        /// virtual OnChanged of XPO.
        /// </summary>
        void OnChanged(string propertyName, object oldValue, object newValue)
        {
            if (session != null) session.TrackChanged(this);
            XPMemberInfo member = string.IsNullOrEmpty(propertyName) ? null : ClassInfo.PersistentProperties.FirstOrDefault(m => m.Name == propertyName);
            if (member != null && member.AssociationName != null)
            {
                var oldOwner = oldValue as PersistentBase;
                var newOwner = newValue as PersistentBase;
                if (oldOwner != null) { var c = oldOwner.LoadedCollection(member.AssociationName); if (c != null) c.DetachItem(this); }
                if (newOwner != null) { var c = newOwner.LoadedCollection(member.AssociationName); if (c != null) c.AttachItem(this); }
            }
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        internal XPBaseCollection LoadedCollection(string associationName)
        {
            foreach (var m in ClassInfo.CollectionProperties)
            {
                XPBaseCollection c;
                if (m.AssociationName == associationName && Collections.TryGetValue(m.Name, out c)) return c;
            }
            return null;
        }
    }

    public abstract class XPBaseObject : PersistentBase
    {
        protected XPBaseObject() { }
        protected XPBaseObject(Session session) : base(session) { }

        public virtual void Save() { Session.Save(this); }
        public virtual void Delete() { Session.Delete(this); }
    }

    public abstract class XPCustomObject : XPBaseObject
    {
        protected XPCustomObject() { }
        protected XPCustomObject(Session session) : base(session) { }
    }

    /// <summary>Adds an integer key the store numbers when the object is first saved (-1 until then).</summary>
    public abstract class XPObject : XPCustomObject
    {
        int oid = -1;
        protected XPObject() { }
        protected XPObject(Session session) : base(session) { }

        [Key(true)]
        public int Oid
        {
            get { return oid; }
            set { SetPropertyValue("Oid", ref oid, value); }
        }
    }

    /// <summary>No generated key and no deferred deletion: Delete removes the row.</summary>
    public abstract class XPLiteObject : XPBaseObject
    {
        protected XPLiteObject() { }
        protected XPLiteObject(Session session) : base(session) { }
    }
}
