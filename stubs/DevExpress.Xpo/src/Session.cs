// Stand-in for DevExpress XPO Session and UnitOfWork: an identity map over the SQLite store, saves
// and deletes (written at once, or at commit inside a transaction / unit of work), queries by
// criteria, Evaluate (Count) and PurgeDeletedObjects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class PurgeResult
    {
        public int Processed, Purged;
        public PurgeResult(int processed, int purged) { Processed = processed; Purged = purged; }
    }

    public class Session : Component, ISupportInitialize
    {
        internal static readonly XPDictionary DefaultDictionary = new ReflectionDictionary();
        IDataLayer dataLayer;
        readonly Dictionary<Type, Dictionary<object, PersistentBase>> identity = new Dictionary<Type, Dictionary<object, PersistentBase>>();
        readonly List<PersistentBase> toSave = new List<PersistentBase>();
        readonly List<PersistentBase> toDelete = new List<PersistentBase>();
        bool explicitTransaction;
        internal bool ObjectsLoading;

        public Session() : this(XpoDefault.DataLayer) { }
        /// <summary>
        /// The disposeOnDisconnect objects are ignored here, whereas XPO disposes them when the
        /// session disconnects.
        /// </summary>
        public Session(IDataLayer layer, params IDisposable[] disposeOnDisconnect) { dataLayer = layer; }

        public IDataLayer DataLayer { get { return dataLayer; } }
        public XPDictionary Dictionary { get { return dataLayer != null ? dataLayer.Dictionary : DefaultDictionary; } }
        public virtual bool InTransaction { get { return explicitTransaction; } }
        /// <summary>Objects made and changed are kept until the commit, as a unit of work does.</summary>
        protected virtual bool TracksChanges { get { return false; } }

        SQLiteConnectionProvider Store
        {
            get
            {
                // XPO falls back to a default connection when no data layer is set, but this stub
                // throws instead.
                if (dataLayer == null) throw new InvalidOperationException("The session has no data layer (set XpoDefault.DataLayer).");
                return ((SimpleDataLayer)dataLayer).Provider;
            }
        }

        public XPClassInfo GetClassInfo(Type type) { return Dictionary.GetClassInfo(type); }
        public XPClassInfo GetClassInfo(object obj) { return Dictionary.GetClassInfo(obj.GetType()); }

        public void BeginInit() { }
        public void EndInit() { }

        #region change tracking
        internal void TrackNew(PersistentBase obj) { if (TracksChanges) Pend(toSave, obj); }
        internal void TrackChanged(PersistentBase obj) { if (TracksChanges) Pend(toSave, obj); }
        static void Pend(List<PersistentBase> list, PersistentBase obj) { if (!list.Contains(obj)) list.Add(obj); }

        public virtual void Save(PersistentBase obj)
        {
            if (InTransaction) Pend(toSave, obj);
            else SaveNow(obj);
        }

        public virtual void Delete(object obj)
        {
            var p = (PersistentBase)obj;
            p.IsDeletedObject = true;
            // Only the links to owners are undone. Objects in aggregated associations are not
            // deleted with their owner, as XPO would delete them.
            foreach (var m in p.ClassInfo.PersistentProperties.Where(m => m.AssociationName != null))
            {
                var owner = m.GetValue(p) as PersistentBase;
                var c = owner != null ? owner.LoadedCollection(m.AssociationName) : null;
                if (c != null) c.DetachItem(p);
            }
            if (InTransaction) { toSave.Remove(p); Pend(toDelete, p); }
            else DeleteNow(p);
        }

        public void Delete(ICollection objects)
        {
            foreach (object o in objects.Cast<object>().ToList()) Delete(o);
        }

        public virtual void BeginTransaction() { explicitTransaction = true; }

        public virtual void CommitTransaction()
        {
            Flush();
            explicitTransaction = false;
        }

        public virtual void RollbackTransaction()
        {
            foreach (var obj in toSave.Concat(toDelete).Where(o => !o.IsNewObject).ToList()) Reload(obj);
            toSave.Clear();
            toDelete.Clear();
            explicitTransaction = false;
        }

        void Flush()
        {
            if (toSave.Count == 0 && toDelete.Count == 0) return;
            var store = Store;
            var inserted = toSave.Where(o => o.IsNewObject).ToDictionary(o => o, o => o.ClassInfo.KeyProperty.GetValue(o));
            store.BeginTransaction();
            try
            {
                foreach (var obj in toSave.ToList()) SaveNow(obj);
                foreach (var obj in toDelete.ToList()) DeleteNow(obj);
                store.CommitTransaction();
            }
            catch
            {
                // The rows are gone with the store's transaction: the objects inserted so far are new again.
                store.RollbackTransaction();
                foreach (var pair in inserted.Where(p => !p.Key.IsNewObject))
                {
                    Identity(pair.Key.GetType()).Remove(KeyOf(pair.Key));
                    SetQuietly(pair.Key, pair.Key.ClassInfo.KeyProperty, pair.Value);
                    pair.Key.IsNewObject = true;
                }
                throw;
            }
            toSave.Clear();
            toDelete.Clear();
        }
        #endregion

        #region writing
        internal static object ToDb(object value, XPMemberInfo m)
        {
            if (m.Converter != null) value = m.Converter.ConvertToStorageType(value);
            if (value == null) return null;
            var p = value as PersistentBase;
            if (p != null) return ToDb(p.ClassInfo.KeyProperty.GetValue(p), p.ClassInfo.KeyProperty);
            if (value is Enum) return Convert.ToInt64(value);
            // DateTime and TimeSpan are stored as tick counts and bool as 0 or 1, a format of this
            // stub's own. The SQLite provider of XPO keeps DateTime in a datetime column instead.
            if (value is DateTime) return ((DateTime)value).Ticks;
            if (value is TimeSpan) return ((TimeSpan)value).Ticks;
            if (value is Guid) return value.ToString();
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is decimal) return (double)(decimal)value;
            return value;
        }

        static object FromDb(object value, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null) return type.IsValueType && t == type ? Activator.CreateInstance(type) : null;
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(value));
            if (t == typeof(DateTime)) return new DateTime(Convert.ToInt64(value));
            if (t == typeof(TimeSpan)) return new TimeSpan(Convert.ToInt64(value));
            if (t == typeof(Guid)) return new Guid(value.ToString());
            if (t == typeof(bool)) return Convert.ToInt64(value) != 0;
            if (t == typeof(byte[]) || t.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        void SaveNow(PersistentBase obj)
        {
            if (obj.IsDeletedObject) return;
            var ci = obj.ClassInfo;
            var store = Store;
            store.EnsureTable(ci);
            var key = ci.KeyProperty;
            foreach (var m in ci.PersistentProperties.Where(m => m.ReferenceType != null))
            {
                var referenced = m.GetValue(obj) as PersistentBase;
                if (referenced != null && referenced.IsNewObject && referenced != obj) SaveNow(referenced);
            }
            bool generatedInt = key.IsAutoGenerate && key.StorageType != typeof(Guid);
            if (obj.IsNewObject && key.IsAutoGenerate && key.StorageType == typeof(Guid) && (Guid)key.GetValue(obj) == Guid.Empty)
                SetQuietly(obj, key, Guid.NewGuid());
            var members = ci.PersistentProperties.Where(m => !(m.IsKey && generatedInt)).ToList();
            var values = members.Select(m => ToDb(m.GetValue(obj), m)).ToList();
            if (obj.IsNewObject)
            {
                string cols = string.Join(", ", members.Select(m => SQLiteConnectionProvider.Quote(m.Name)));
                string pars = string.Join(", ", members.Select((m, i) => "@p" + i));
                store.Execute("INSERT INTO " + SQLiteConnectionProvider.Quote(ci.TableName) + " (" + cols + ") VALUES (" + pars + ")", values.ToArray());
                if (generatedInt) SetQuietly(obj, key, FromDb(store.LastInsertId(), key.StorageType));
                obj.IsNewObject = false;
                Identity(ci.ClassType)[KeyOf(obj)] = obj;
            }
            else
            {
                var sets = members.Where(m => !m.IsKey).Select(m => SQLiteConnectionProvider.Quote(m.Name) + " = @p" + members.IndexOf(m));
                values.Add(ToDb(key.GetValue(obj), key));
                store.Execute("UPDATE " + SQLiteConnectionProvider.Quote(ci.TableName) + " SET " + string.Join(", ", sets) +
                    " WHERE " + SQLiteConnectionProvider.Quote(key.Name) + " = @p" + (values.Count - 1), values.ToArray());
            }
        }

        void DeleteNow(PersistentBase obj)
        {
            if (obj.IsNewObject) return;
            var ci = obj.ClassInfo;
            string where = " WHERE " + SQLiteConnectionProvider.Quote(ci.KeyProperty.Name) + " = @p0";
            object k = ToDb(KeyOf(obj), ci.KeyProperty);
            if (ci.DeferredDeletion)
                Store.Execute("UPDATE " + SQLiteConnectionProvider.Quote(ci.TableName) + " SET \"GCRecord\" = @p1" + where, k, Environment.TickCount & int.MaxValue | 1);
            else
            {
                Store.Execute("DELETE FROM " + SQLiteConnectionProvider.Quote(ci.TableName) + where, k);
                Identity(ci.ClassType).Remove(KeyOf(obj));
            }
        }

        static void SetQuietly(PersistentBase obj, XPMemberInfo m, object value)
        {
            bool was = obj.IsLoading;
            obj.IsLoading = true;
            try { m.SetValue(obj, value); } finally { obj.IsLoading = was; }
        }

        /// <summary>Removes for good the rows that Delete only marked.</summary>
        public PurgeResult PurgeDeletedObjects()
        {
            int purged = 0, processed = 0;
            var store = Store;
            // Only classes that have objects in this session's identity map are scanned, so marked
            // rows of other classes stay in the store. Unlike XPO, the result also gives no count
            // of objects that could not be purged.
            foreach (var type in identity.Keys.ToList())
            {
                var ci = GetClassInfo(type);
                if (!ci.DeferredDeletion) continue;
                store.EnsureTable(ci);
                processed++;
                purged += store.Execute("DELETE FROM " + SQLiteConnectionProvider.Quote(ci.TableName) + " WHERE \"GCRecord\" IS NOT NULL");
                foreach (var pair in Identity(type).Where(p => p.Value.IsDeletedObject).ToList()) Identity(type).Remove(pair.Key);
            }
            return new PurgeResult(processed, purged);
        }
        #endregion

        #region reading
        Dictionary<object, PersistentBase> Identity(Type type)
        {
            Dictionary<object, PersistentBase> map;
            if (!identity.TryGetValue(type, out map)) identity.Add(type, map = new Dictionary<object, PersistentBase>());
            return map;
        }

        static object KeyOf(PersistentBase obj) { return obj.ClassInfo.KeyProperty.GetValue(obj); }

        PersistentBase Materialize(XPClassInfo ci, Dictionary<string, object> row)
        {
            var keyMember = ci.KeyProperty;
            object key = FromDb(row[keyMember.Name], keyMember.StorageType);
            var map = Identity(ci.ClassType);
            PersistentBase obj;
            if (map.TryGetValue(key, out obj)) return obj;
            ObjectsLoading = true;
            try
            {
                var ctor = ci.ClassType.GetConstructor(new[] { typeof(Session) });
                obj = (PersistentBase)(ctor != null ? ctor.Invoke(new object[] { this }) : Activator.CreateInstance(ci.ClassType, true));
            }
            finally { ObjectsLoading = false; }
            obj.IsLoading = true;
            obj.IsNewObject = false;
            map[key] = obj;
            Apply(obj, ci, row);
            return obj;
        }

        void Apply(PersistentBase obj, XPClassInfo ci, Dictionary<string, object> row)
        {
            obj.IsLoading = true;
            try
            {
                foreach (var m in ci.PersistentProperties)
                {
                    object v;
                    if (!row.TryGetValue(m.Name, out v)) continue;
                    if (m.ReferenceType != null)
                        v = v == null ? null : GetObjectByKey(m.ReferenceType.ClassType, FromDb(v, m.ReferenceType.KeyProperty.StorageType));
                    else if (m.Converter != null)
                        v = m.Converter.ConvertFromStorageType(FromDb(v, m.StorageType));
                    else v = FromDb(v, m.MemberType);
                    m.SetValue(obj, v);
                }
            }
            finally { obj.IsLoading = false; }
        }

        void Reload(PersistentBase obj)
        {
            var ci = obj.ClassInfo;
            var row = Store.Select(ci, ci.KeyProperty.Name, ToDb(KeyOf(obj), ci.KeyProperty)).FirstOrDefault();
            if (row != null) { obj.IsDeletedObject = false; Apply(obj, ci, row); }
        }

        /// <summary>The stored objects of a class (those not deleted) that fit the criteria.</summary>
        internal List<PersistentBase> GetObjects(XPClassInfo ci, CriteriaOperator criteria, string column = null, object value = null)
        {
            // Every live row of the class is loaded and materialized, and then Fit filters them in
            // memory, whereas XPO sends the criteria to the database as SQL.
            var rows = Store.Select(ci, column, value);
            var result = new List<PersistentBase>();
            foreach (var row in rows)
            {
                var obj = Materialize(ci, row);
                if (!obj.IsDeletedObject && (ReferenceEquals(criteria, null) || criteria.Fit(obj))) result.Add(obj);
            }
            return result;
        }

        internal IEnumerable<PersistentBase> PendingNew(Type type)
        {
            return toSave.Where(o => o.IsNewObject && type.IsInstanceOfType(o));
        }

        public object GetObjectByKey(Type classType, object id)
        {
            var ci = GetClassInfo(classType);
            object key = FromDb(ToDb(id, ci.KeyProperty), ci.KeyProperty.StorageType);
            PersistentBase obj;
            if (Identity(classType).TryGetValue(key, out obj)) return obj.IsDeletedObject ? null : obj;
            return GetObjects(ci, null, ci.KeyProperty.Name, ToDb(key, ci.KeyProperty)).FirstOrDefault();
        }

        public T GetObjectByKey<T>(object id) { return (T)GetObjectByKey(typeof(T), id); }

        public object FindObject(Type classType, CriteriaOperator criteria)
        {
            return GetObjects(GetClassInfo(classType), criteria).FirstOrDefault();
        }

        public T FindObject<T>(CriteriaOperator criteria) { return (T)FindObject(typeof(T), criteria); }

        /// <summary>Evaluates an aggregate (Count()) over the objects that fit the criteria.</summary>
        public object Evaluate(Type classType, CriteriaOperator expression, CriteriaOperator criteria)
        {
            if (ReferenceEquals(expression, null)) return null;
            // Count is computed over objects loaded into memory, not by a SQL aggregate as in XPO.
            return expression.Evaluate(GetObjects(GetClassInfo(classType), criteria));
        }

        public object Evaluate<T>(CriteriaOperator expression, CriteriaOperator criteria) { return Evaluate(typeof(T), expression, criteria); }
        #endregion
    }

    /// <summary>Always in a transaction: new and changed objects are written by CommitChanges.</summary>
    public class UnitOfWork : Session
    {
        public UnitOfWork() { }
        public UnitOfWork(IDataLayer layer, params IDisposable[] disposeOnDisconnect) : base(layer, disposeOnDisconnect) { }

        public override bool InTransaction { get { return true; } }
        protected override bool TracksChanges { get { return true; } }

        public void CommitChanges() { CommitTransaction(); }
    }
}
