// Stand-in for the DevExpress XPO collections (XPCollection, XPCollection<T>, XPCursor,
// XPServerCollectionSource): lists of persistent objects loaded from a session by criteria, or the
// objects of one association, bindable to Windows Forms controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public abstract class XPBaseCollection : Component, IBindingList, ITypedList, ISupportInitialize
    {
        readonly List<object> items = new List<object>();
        bool loaded;
        Session session;
        Type objectType;
        CriteriaOperator criteria, filter;
        readonly PersistentBase owner;
        readonly XPMemberInfo ownerMember;

        protected XPBaseCollection() { }
        protected XPBaseCollection(Session session, Type objectType, CriteriaOperator criteria)
        {
            this.session = session; this.objectType = objectType; this.criteria = criteria;
        }

        /// <summary>The objects of one association: those whose reference of the same association name points at the owner.</summary>
        internal XPBaseCollection(Session session, PersistentBase owner, XPMemberInfo collectionMember)
        {
            this.session = session;
            this.owner = owner;
            objectType = collectionMember.CollectionElementType;
            var ci = session.GetClassInfo(objectType);
            ownerMember = ci.PersistentProperties.First(m => m.AssociationName == collectionMember.AssociationName);
        }

        public Session Session { get { return session; } set { session = value; Reload(); } }
        public Type ObjectType { get { return objectType; } set { objectType = value; Reload(); } }
        public CriteriaOperator Criteria { get { return criteria; } set { criteria = value; Reload(); } }
        /// <summary>A further filter on the objects loaded.</summary>
        public CriteriaOperator Filter { get { return filter; } set { filter = value; Reload(); } }
        public int TopReturnedObjects { get; set; }
        public bool DeleteObjectOnRemove { get; set; }
        public string DisplayableProperties { get; set; }
        public bool AllowNew { get; set; } = true;
        public bool AllowEdit { get; set; } = true;
        public bool AllowRemove { get; set; } = true;

        public void Reload()
        {
            loaded = false;
            items.Clear();
            if (ListChanged != null) ListChanged(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected List<object> Items
        {
            get
            {
                if (!loaded && session != null && session.DataLayer != null && objectType != null && !DesignMode)
                {
                    loaded = true;
                    var ci = session.GetClassInfo(objectType);
                    IEnumerable<PersistentBase> found;
                    if (owner != null)
                    {
                        found = owner.IsNewObject ? new List<PersistentBase>() :
                            session.GetObjects(ci, null, ownerMember.Name, Session.ToDb(owner, ownerMember));
                        found = found.Where(o => ownerMember.GetValue(o) == owner)
                            .Concat(session.PendingNew(objectType).Where(o => ownerMember.GetValue(o) == owner));
                    }
                    else found = session.GetObjects(ci, criteria);
                    if (!ReferenceEquals(filter, null)) found = found.Where(o => filter.Fit(o));
                    if (TopReturnedObjects > 0) found = found.Take(TopReturnedObjects);
                    foreach (var o in found) if (!items.Contains(o)) items.Add(o);
                }
                return items;
            }
        }

        internal void AttachItem(PersistentBase obj)
        {
            if (!loaded || items.Contains(obj)) return;
            items.Add(obj);
            if (ListChanged != null) ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemAdded, items.Count - 1));
        }

        internal void DetachItem(PersistentBase obj)
        {
            int i = items.IndexOf(obj);
            if (i < 0) return;
            items.RemoveAt(i);
            if (ListChanged != null) ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, i));
        }

        public int Add(object newObject)
        {
            var p = (PersistentBase)newObject;
            if (!Items.Contains(p)) { items.Add(p); if (ListChanged != null) ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemAdded, items.Count - 1)); }
            if (owner != null) ownerMember.SetValue(p, owner);
            return items.IndexOf(p);
        }

        public void Remove(object theObject)
        {
            var p = (PersistentBase)theObject;
            DetachItem(p);
            if (owner != null && ownerMember.GetValue(p) == owner) ownerMember.SetValue(p, null);
            if (DeleteObjectOnRemove) p.Session.Delete(p);
        }

        public int Count { get { return Items.Count; } }
        public object this[int index] { get { return Items[index]; } set { throw new NotSupportedException(); } }
        public IEnumerator GetEnumerator() { return Items.ToList().GetEnumerator(); }
        public bool Contains(object value) { return Items.Contains(value); }
        public int IndexOf(object value) { return Items.IndexOf(value); }

        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        void IList.Clear() { foreach (var o in Items.ToList()) Remove(o); }
        void IList.Insert(int index, object value) { Add(value); }
        void IList.RemoveAt(int index) { Remove(Items[index]); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)Items).CopyTo(array, index); }

        public event ListChangedEventHandler ListChanged;
        object IBindingList.AddNew()
        {
            var ctor = objectType.GetConstructor(new[] { typeof(Session) });
            var obj = ctor.Invoke(new object[] { session });
            Add(obj);
            return obj;
        }
        bool IBindingList.SupportsChangeNotification { get { return true; } }
        bool IBindingList.SupportsSearching { get { return false; } }
        /// <summary>
        /// This stub reports sorting as unsupported, and ApplySort below throws
        /// NotSupportedException, whereas a DevExpress XPCollection can be sorted, for example by a
        /// bound grid.
        /// </summary>
        bool IBindingList.SupportsSorting { get { return false; } }
        bool IBindingList.IsSorted { get { return false; } }
        PropertyDescriptor IBindingList.SortProperty { get { return null; } }
        ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }
        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            for (int i = 0; i < Count; i++) if (Equals(property.GetValue(Items[i]), key)) return i;
            return -1;
        }
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveSort() { }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            return objectType == null ? new PropertyDescriptorCollection(null) : TypeDescriptor.GetProperties(objectType);
        }
        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) { return objectType == null ? "" : objectType.Name; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class XPCollection : XPBaseCollection
    {
        public XPCollection() { }
        public XPCollection(IContainer container) { container.Add(this); }
        public XPCollection(Session session, Type objectType) : base(session, objectType, null) { }
        public XPCollection(Session session, Type objectType, CriteriaOperator criteria) : base(session, objectType, criteria) { }
    }

    public class XPCollection<T> : XPBaseCollection, IEnumerable<T>
    {
        public XPCollection(Session session) : base(session, typeof(T), null) { }
        public XPCollection(Session session, CriteriaOperator criteria) : base(session, typeof(T), criteria) { }
        internal XPCollection(Session session, PersistentBase owner, XPMemberInfo member) : base(session, owner, member) { }

        public new T this[int index] { get { return (T)Items[index]; } }
        public void Add(T newObject) { base.Add(newObject); }
        public void Remove(T theObject) { base.Remove(theObject); }
        public new IEnumerator<T> GetEnumerator() { return Items.Cast<T>().ToList().GetEnumerator(); }
    }

    /// <summary>Walks the objects of a class that fit the criteria.</summary>
    public class XPCursor : ICollection
    {
        readonly Type classType;
        readonly CriteriaOperator criteria;

        public XPCursor(Session session, Type classType) : this(session, classType, null) { }
        public XPCursor(Session session, Type classType, CriteriaOperator criteria) { Session = session; this.classType = classType; this.criteria = criteria; }

        public Session Session { get; private set; }
        /// <summary>
        /// PageSize is stored but never read: each Count, GetEnumerator and CopyTo call loads every
        /// matching object at once through Session.GetObjects. A DevExpress XPCursor instead
        /// fetches the objects in pages of PageSize.
        /// </summary>
        public int PageSize { get; set; }
        public int Count { get { return Session.GetObjects(Session.GetClassInfo(classType), criteria).Count; } }

        public IEnumerator GetEnumerator() { return new ArrayList(Session.GetObjects(Session.GetClassInfo(classType), criteria)).GetEnumerator(); }
        public void CopyTo(Array array, int index) { new ArrayList(Session.GetObjects(Session.GetClassInfo(classType), criteria)).CopyTo(array, index); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
    }

    /// <summary>A bindable source over the objects of a class, with a fixed filter on top of the criteria.</summary>
    public class XPServerCollectionSource : Component, IListSource
    {
        /// <summary>
        /// In DevExpress this source works in server mode, leaving sorting, filtering and paging to
        /// the database on demand; this stub wraps a plain XPCollection that loads all matching
        /// objects into memory.
        /// </summary>
        readonly XPCollection list;
        readonly CriteriaOperator criteria;
        CriteriaOperator fixedFilter;

        public XPServerCollectionSource(Session session, Type objectType) : this(session, objectType, null) { }
        public XPServerCollectionSource(Session session, Type objectType, CriteriaOperator criteria)
        {
            this.criteria = criteria;
            list = new XPCollection(session, objectType, criteria);
        }

        public Session Session { get { return list.Session; } }
        public Type ObjectType { get { return list.ObjectType; } }
        public bool AllowNew { get { return list.AllowNew; } set { list.AllowNew = value; } }
        public bool AllowEdit { get { return list.AllowEdit; } set { list.AllowEdit = value; } }
        public bool AllowRemove { get { return list.AllowRemove; } set { list.AllowRemove = value; } }
        public bool DeleteObjectOnRemove { get { return list.DeleteObjectOnRemove; } set { list.DeleteObjectOnRemove = value; } }

        public CriteriaOperator FixedFilterCriteria
        {
            get { return fixedFilter; }
            set { fixedFilter = value; list.Criteria = CriteriaOperator.And(criteria, value); }
        }

        public string FixedFilterString
        {
            get { return ReferenceEquals(fixedFilter, null) ? string.Empty : fixedFilter.ToString(); }
            set { FixedFilterCriteria = CriteriaOperator.Parse(value); }
        }

        public bool ContainsListCollection { get { return false; } }
        public IList GetList() { return list; }
    }
}
