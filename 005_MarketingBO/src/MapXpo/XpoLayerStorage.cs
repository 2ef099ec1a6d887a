/*
 * Stores one map layer in an XPO database: a header row keyed by the layer name, R-tree pages as
 * objects of a page type whose entries are packed into a byte blob, and shapes as objects of a
 * shape type. Custom fields are the shape type's properties marked with CustomFieldAttribute, and
 * they are read and written by reflection. Most operations work on the shared Session under one
 * static lock. Each shape enumerator instead gets its own UnitOfWork over the session's data
 * layer, which it commits and disposes when it is disposed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using SolleVik.Core;

namespace MarketingBO.MapXpo
{
    public class XpoLayerStorage : BaseLayerStorage
    {
        /// <summary>
        /// Static, so one lock is shared by every instance in the process, and locked methods of
        /// different layers run one at a time. SaveRTreeHeader, custom-field get/set, the swaps and
        /// the transaction methods do not take it.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Walks every object of the shape type with no filter on its Deleted property. It owns the
        /// UnitOfWork it is given and releases it in Dispose.
        /// </summary>
        public class AllShapesIterator : IShapeStorageEnumerator
        {
            private XPCursor _Cursor;
            private IEnumerator _Enumerator;
            private UnitOfWork _UnitOfWork;
            private Boolean _Disposed = false;

            public AllShapesIterator(UnitOfWork unitOfWork, Type shapeStorageType)
            {
                _UnitOfWork = unitOfWork;
                _Cursor = new XPCursor(unitOfWork, shapeStorageType);
                // XPCursor fetches objects in pages of this size instead of loading the whole
                // table at once.
                _Cursor.PageSize = 500;
                _Enumerator = _Cursor.GetEnumerator();
            }

            #region IShapeStorageEnumerator Members

            public object Current
            {
                get { return _Enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _Enumerator.MoveNext();
            }

            public void Reset()
            {
                _Enumerator.Reset();
            }

            #endregion

            /// <summary>
            /// If Dispose was never called, the finalizer runs the same cleanup, so the commit and
            /// dispose of the unit of work can happen on the finalizer thread.
            /// </summary>
            ~AllShapesIterator()
            {
                Dispose(false);
            }

            /// <summary>
            /// The _Disposed flag turns later calls into no-ops. An open transaction on the unit of
            /// work is committed, not rolled back, before it is disposed, so changes made to
            /// yielded objects inside such a transaction are kept.
            /// </summary>
            private void Dispose(Boolean disposing)
            {
                if (!_Disposed)
                {
                    _Disposed = true;
                    if (disposing)
                        GC.SuppressFinalize(this);
                    _Cursor = null;
                    if (_UnitOfWork.InTransaction) _UnitOfWork.CommitChanges();
                    _UnitOfWork.Dispose();
                    _UnitOfWork = null;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            #region ITransactional Members

            /// <summary>
            /// Goes through the cursor's session, which is the unit of work passed in. It is valid
            /// only before Dispose, which sets the cursor to null.
            /// </summary>
            public void BeginTransaction()
            {
                _Cursor.Session.BeginTransaction();
            }

            public void RollbackTransaction()
            {
                _Cursor.Session.RollbackTransaction();
            }

            public void CommitTransaction()
            {
                _Cursor.Session.CommitTransaction();
            }

            #endregion
        }

        /// <summary>
        /// Same life cycle as AllShapesIterator, but an InOperator on Oid limits the cursor to the
        /// given IDs. Rows come back in the cursor's order, not reordered to follow the list.
        /// </summary>
        public class ShapeListIterator : IShapeStorageEnumerator
        {
            private XPCursor _Cursor;
            private IEnumerator _Enumerator;
            private UnitOfWork _UnitOfWork;
            private Boolean _Disposed = false;

            public ShapeListIterator(UnitOfWork unitOfWork, List<int> ol, Type shapeStorageType)
            {
                _UnitOfWork = unitOfWork;
                CriteriaOperator criteria = new InOperator("Oid", ol);
                _Cursor = new XPCursor(unitOfWork, shapeStorageType, criteria);

                _Cursor.PageSize = 500;
                _Enumerator = _Cursor.GetEnumerator();
            }

            #region IShapeStorageEnumerator Members

            public object Current
            {
                get { return _Enumerator.Current; }
            }

            public bool MoveNext()
            {
                return _Enumerator.MoveNext();
            }

            public void Reset()
            {
                _Enumerator.Reset();
            }

            #endregion

            ~ShapeListIterator()
            {
                Dispose(false);
            }

            private void Dispose(Boolean disposing)
            {
                if (!_Disposed)
                {
                    _Disposed = true;
                    if (disposing)
                        GC.SuppressFinalize(this);
                    _Cursor = null;
                    if (_UnitOfWork.InTransaction) _UnitOfWork.CommitChanges();
                    _UnitOfWork.Dispose();
                    _UnitOfWork = null;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }

            #region ITransactional Members

            public void BeginTransaction()
            {
                _Cursor.Session.BeginTransaction();
            }

            public void RollbackTransaction()
            {
                _Cursor.Session.RollbackTransaction();
            }

            public void CommitTransaction()
            {
                _Cursor.Session.CommitTransaction();
            }

            #endregion
        }

        /// <summary>
        /// Session used by every operation except the enumerators. The public property can replace
        /// it after construction.
        /// </summary>
        Session _Session;
        LayerTypeInfo _TypeInfo;

        /// <summary>
        /// Both types must accept a Session as their only constructor argument, because
        /// Activator.CreateInstance passes one. The page type must also implement IRTreePageStorage
        /// and derive from XPObject.
        /// </summary>
        public XpoLayerStorage(Layer layer, IProjector projector, Session session, Type shapeType,
            Type RTreePageType) : base(layer, projector)
        {
            _Session = session;
            _TypeInfo = new LayerTypeInfo(shapeType, RTreePageType);
        }

        #region public properties

        public Session Session
        {
            get { return _Session; }
            set { _Session = value; }
        }

        public LayerTypeInfo TypeInfo
        {
            get { return _TypeInfo; }
            set { _TypeInfo = value; }
        }

        #endregion

        #region Layer Operations

        /// <summary>
        /// Does nothing. The header is read separately through LoadLayerHeader.
        /// </summary>
        public override void Open()
        {
        }

        /// <summary>
        /// Writes only the header. Shapes and R-tree pages are persisted by their own add and
        /// update calls.
        /// </summary>
        public override void Save()
        {
            SaveLayerHeader();
        }

        #endregion

        #region CustomField Operations

        /// <summary>
        /// The object must be an XPObject. Its integer Oid is the key that LoadShapeStorageObject,
        /// CopyCustomFields and the ID lists use.
        /// </summary>
        public override int GetObjectID(object xshape)
        {
            return ((XPObject)xshape).Oid;
        }

        /// <summary>
        /// The "is" test also matches subclasses of CustomFieldAttribute, and inherited attributes
        /// are included.
        /// </summary>
        private Boolean HasCustomFieldAttribute(PropertyInfo pinfo)
        {
            Object[] attrs = pinfo.GetCustomAttributes(true);
            foreach (Object attr in attrs)
                if (attr is CustomFieldAttribute) return true;
            return false;
        }

        /// <summary>
        /// Rebuilds Layer.CustomFields from scratch, using only public instance properties that
        /// carry CustomFieldAttribute. The caption comes from a DescriptionAttribute and is empty
        /// if there is none. If several matching attributes exist, the last one enumerated wins.
        /// </summary>
        public override void PopulateCustomFields()
        {
            Layer.CustomFields.Clear();
            PropertyInfo[] pis = _TypeInfo.ShapeType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo pi in pis)
            {
                if (pi.GetCustomAttributes(typeof(CustomFieldAttribute), true).Length == 0)
                    continue;
                Int32 fieldSize = 0;
                // Only string properties get a size. A string with [Size(50)] yields fieldSize 50,
                // a string without SizeAttribute yields 0, and an int property stays at 0 even if
                // it carries a SizeAttribute.
                if (pi.PropertyType.Equals(typeof(String)))
                {
                    object[] attrs = pi.GetCustomAttributes(true);
                    foreach (Object attr in attrs)
                        if (attr is SizeAttribute)
                        {
                            SizeAttribute sa = attr as SizeAttribute;
                            fieldSize = sa.Size;
                        }
                }
                String description = String.Empty;
                object[] attrs2 = pi.GetCustomAttributes(true);
                foreach (Object attr in attrs2)
                    if (attr is DescriptionAttribute)
                    {
                        DescriptionAttribute da = attr as DescriptionAttribute;
                        description = da.Description;
                    }

                CustomField field = Layer.CustomFields.Add(pi.Name, pi.PropertyType, fieldSize);
                field.Caption = description;
            }
        }

        #endregion

        #region Header Operations

        /// <summary>
        /// Looks the header up by exact layer name and returns null when no row matches.
        /// </summary>
        public override ILayerHeader LoadLayerHeader()
        {
            lock (locker)
            {
                CriteriaOperator criteria = new BinaryOperator("Name", Layer.Name, BinaryOperatorType.Equal);
                return _Session.FindObject<XpoLayerHeader>(criteria);
            }
        }

        /// <summary>
        /// Copies every layer setting onto the header. Colors are stored as ARGB integers via
        /// ToArgb, and Version is overwritten with the constant on every save.
        /// </summary>
        private void CopyLayerInfoToStorage(XpoLayerHeader lh)
        {
            lh.Version = 100;
            lh.Name = Layer.Name;
            lh.ZOrder = Layer.ZOrder;
            lh.Xmin = Layer.Bounds.Xmin;
            lh.Ymin = Layer.Bounds.Ymin;
            lh.Xmax = Layer.Bounds.Xmax;
            lh.Ymax = Layer.Bounds.Ymax;
            lh.Visible = Layer.Visible;
            lh.Selectable = Layer.Selectable;
            lh.Editable = Layer.Editable;
            lh.CoordSystem = Layer.CoordSystem;
            lh.CoordUnits = Layer.CoordUnits;
            lh.Tolerance = Layer.Tolerance;
            lh.MarkerWidth = Layer.MarkerSize.Width;
            lh.MarkerHeight = Layer.MarkerSize.Height;
            lh.ZoomRange_Enabled = Layer.ZoomRange.Enabled;
            lh.ZoomRange_RangeMin = Layer.ZoomRange.RangeMin;
            lh.ZoomRange_RangeMax = Layer.ZoomRange.RangeMax;
            lh.RootOid = Layer.RTree.RootOid;
            lh.Depth = Layer.RTree.Depth;
            lh.BucketSize = Layer.RTree.BucketSize;
            lh.LowerBound = Layer.RTree.LowerBound;
            lh.UsePen = Layer.UsePen;
            lh.PenColor = Layer.PenColor.ToArgb();
            lh.UseBrush = Layer.UseBrush;
            lh.BrushColor = Layer.BrushColor.ToArgb();
            lh.PenWeight = Layer.PenWeight;
        }

        /// <summary>
        /// Finds the header by name, creates it if it is missing, then overwrites every field and
        /// saves. Whether the row reaches the database now or at commit depends on whether the
        /// session is in a transaction.
        /// </summary>
        public override void SaveLayerHeader()
        {
            lock (locker)
            {
                CriteriaOperator criteria = new BinaryOperator("Name", Layer.Name, BinaryOperatorType.Equal);
                XpoLayerHeader lh = _Session.FindObject<XpoLayerHeader>(criteria);
                if (lh == null)
                {
                    lh = new XpoLayerHeader(_Session);
                }
                CopyLayerInfoToStorage(lh);
                lh.Save();
            }
        }

        /// <summary>
        /// Refreshes only the bounds and R-tree fields. If no header exists yet it returns
        /// silently, so SaveLayerHeader must have run first for these values to be stored.
        /// </summary>
        public void SaveRTreeHeader()
        {
            CriteriaOperator criteria = new BinaryOperator("Name", Layer.Name, BinaryOperatorType.Equal);
            XpoLayerHeader lh = _Session.FindObject<XpoLayerHeader>(criteria);
            if (lh == null) return;
            lh.Xmin = Layer.Bounds.Xmin;
            lh.Ymin = Layer.Bounds.Ymin;
            lh.Xmax = Layer.Bounds.Xmax;
            lh.Ymax = Layer.Bounds.Ymax;

            lh.RootOid = Layer.RTree.RootOid;
            lh.Depth = Layer.RTree.Depth;
            lh.BucketSize = Layer.RTree.BucketSize;
            lh.LowerBound = Layer.RTree.LowerBound;

            lh.Save();
        }

        #endregion

        #region RTreePage Operations

        /// <summary>
        /// Serializes exactly 56 entries into a byte array, stores it with the page's parent, leaf
        /// flag and entry count in a new page object, and returns that object's Oid. The Oid is
        /// read after saving and committing, once the database has assigned it.
        /// </summary>
        public override int AddRTreePage(RTreePage page)
        {
            lock (locker)
            {
                int oid = -1;
                MemoryStream ms = new MemoryStream();
                try
                {
                    BinaryWriter writer = new BinaryWriter(ms);
                    for (int i = 0; i < 56; i++)
                    {
                        page.Entries[i].SaveToStream(writer);
                    }
                    // The rewind is needed because the writer leaves the position at the end;
                    // without it ReadBytes would return an empty array.
                    ms.Seek(0, SeekOrigin.Begin);
                    BinaryReader reader = new BinaryReader(ms);
                    Byte[] buffer = reader.ReadBytes((int)ms.Length);
                    XPObject xpoRTreePage = (Activator.CreateInstance(_TypeInfo.RTreePageType, Session)) as XPObject;
                    IRTreePageStorage rps = (IRTreePageStorage)xpoRTreePage;
                    rps.Parent = page.Parent;
                    rps.IsLeaf = page.IsLeaf;
                    rps.FullEntries = page.FullEntries;
                    rps.Entries = buffer;
                    xpoRTreePage.Save();
                    // This commits whatever transaction the caller opened through
                    // BeginTransaction, so later work runs outside that transaction.
                    if (Session.InTransaction) Session.CommitTransaction();
                    oid = xpoRTreePage.Oid;
                }
                finally
                {
                    if (ms != null) ms.Dispose();
                }
                return oid;
            }
        }

        /// <summary>
        /// An unknown oid returns and leaves the page untouched. The blob is read back with the
        /// same fixed count of 56 entries it was written with, so LoadFromStream must consume
        /// exactly what SaveToStream wrote.
        /// </summary>
        public override void LoadRTreePage(int oid, RTreePage page)
        {
            lock (locker)
            {
                XPObject xpoRTreePage = (XPObject)Session.GetObjectByKey(_TypeInfo.RTreePageType, oid);
                if (xpoRTreePage == null) return;
                IRTreePageStorage rps = xpoRTreePage as IRTreePageStorage;
                MemoryStream ms = new MemoryStream(rps.Entries);
                try
                {
                    BinaryReader reader = new BinaryReader(ms);
                    page.Parent = rps.Parent;
                    page.IsLeaf = rps.IsLeaf;
                    page.FullEntries = rps.FullEntries;
                    for (int i = 0; i < 56; i++)
                        page.Entries[i].LoadFromStream(reader);
                }
                finally
                {
                    if (ms != null) ms.Dispose();
                }
            }
        }

        /// <summary>
        /// Serializes the page the same way as AddRTreePage but overwrites the existing page
        /// object. Unlike AddRTreePage, it does not commit an open transaction.
        /// </summary>
        public override void UpdateRTreePage(int oid, RTreePage page)
        {
            lock (locker)
            {
                MemoryStream ms = new MemoryStream();
                try
                {
                    BinaryWriter writer = new BinaryWriter(ms);
                    for (int i = 0; i < 56; i++)
                    {
                        page.Entries[i].SaveToStream(writer);
                    }

                    ms.Seek(0, SeekOrigin.Begin);
                    BinaryReader reader = new BinaryReader(ms);
                    Byte[] buffer = reader.ReadBytes((int)ms.Length);
                    XPObject xpoRTreePage = (XPObject)Session.GetObjectByKey(_TypeInfo.RTreePageType, oid);
                    IRTreePageStorage rps = xpoRTreePage as IRTreePageStorage;
                    rps.Parent = page.Parent;
                    rps.IsLeaf = page.IsLeaf;
                    rps.FullEntries = page.FullEntries;
                    rps.Entries = buffer;
                    xpoRTreePage.Save();
                }
                finally
                {
                    if (ms != null) ms.Dispose();
                }
            }
        }

        /// <summary>
        /// Marks the page object deleted and saves the deletion through the shared session.
        /// </summary>
        public override void DeleteRTreePage(int oid)
        {
            lock (locker)
            {
                XPObject xpoRTreePage = (XPObject)Session.GetObjectByKey(_TypeInfo.RTreePageType, oid);
                xpoRTreePage.Delete();
                xpoRTreePage.Save();
            }
        }

        #endregion

        #region Shape Operations

        /// <summary>
        /// Each call creates a fresh UnitOfWork on the session's data layer, so yielded objects
        /// belong to that unit of work, not to Session. The caller must dispose the enumerator to
        /// commit and release it.
        /// </summary>
        public override IShapeStorageEnumerator GetStorageEnumerator()
        {
            return new AllShapesIterator(new UnitOfWork(Session.DataLayer), _TypeInfo.ShapeType);
        }

        /// <summary>
        /// Wraps the single ID in a one-element list so the list-based iterator can be reused.
        /// </summary>
        public override IShapeStorageEnumerator GetStorageEnumerator(int oid)
        {
            return new ShapeListIterator(new UnitOfWork(Session.DataLayer), new List<int>() { oid }, _TypeInfo.ShapeType);
        }

        public override IShapeStorageEnumerator GetStorageEnumerator(bool useDeleted)
        {
            return new AllShapesIterator(new UnitOfWork(Session.DataLayer), _TypeInfo.ShapeType);
        }

        public override IShapeStorageEnumerator GetStorageEnumerator(List<int> ol)
        {
            return new ShapeListIterator(new UnitOfWork(Session.DataLayer), ol, _TypeInfo.ShapeType);
        }

        /// <summary>
        /// The new object is bound to Session but is not persisted until AddShapeStorageObject or
        /// UpdateShapeStorageObject saves it.
        /// </summary>
        public override object InstantiateShapeStorageObject()
        {
            return Activator.CreateInstance(_TypeInfo.ShapeType, Session);
        }

        /// <summary>
        /// Looks up a public property of the shape type by its exact name. An unknown name is
        /// ignored silently, and the value must be assignable to the property type or SetValue
        /// throws.
        /// </summary>
        public override void SetCustomFieldValue(object xshape, String fieldName, object value)
        {
            PropertyInfo pi = _TypeInfo.ShapeType.GetProperty(fieldName);
            if (pi == null) return;
            pi.SetValue(xshape, value, null);
        }

        /// <summary>
        /// Returns null both for an unknown field name and for a field whose value is null.
        /// </summary>
        public override object GetCustomFieldValue(object xshape, String fieldName)
        {
            PropertyInfo pi = _TypeInfo.ShapeType.GetProperty(fieldName);
            if (pi == null) return null;
            return pi.GetValue(xshape, null);
        }

        /// <summary>
        /// Saves the object, commits any open transaction, and returns the Oid assigned by that
        /// save.
        /// </summary>
        public override int AddShapeStorageObject(object xshape)
        {
            lock (locker)
            {
                ((XPObject)xshape).Save();
                if (Session.InTransaction) Session.CommitTransaction();
                return ((XPObject)xshape).Oid;
            }
        }

        /// <summary>
        /// Returns null when no shape has the given Oid.
        /// </summary>
        public override object LoadShapeStorageObject(int oid)
        {
            lock (locker)
            {
                return Session.FindObject(_TypeInfo.ShapeType,
                    new BinaryOperator("Oid", oid, BinaryOperatorType.Equal));
            }
        }

        /// <summary>
        /// Returns true whenever it completes. Failures from Save or commit surface as exceptions.
        /// </summary>
        public override Boolean UpdateShapeStorageObject(object xshape)
        {
            lock (locker)
            {
                ((XPObject)xshape).Save();
                if (Session.InTransaction) Session.CommitTransaction();
                return true;
            }
        }

        /// <summary>
        /// Copies every custom field's value from one shape to another and saves the destination.
        /// Equal IDs or a missing source or destination make it a no-op. Every entry in
        /// Layer.CustomFields must match a property of the shape type, since the property lookup
        /// result is used without a check.
        /// </summary>
        public override void CopyCustomFields(int sourceID, int destID)
        {
            lock (locker)
            {
                if (sourceID == destID)
                    return;
                XPObject source = (XPObject)Session.FindObject(_TypeInfo.ShapeType,
                    new BinaryOperator("Oid", sourceID, BinaryOperatorType.Equal));
                XPObject dest = (XPObject)Session.FindObject(_TypeInfo.ShapeType,
                    new BinaryOperator("Oid", destID, BinaryOperatorType.Equal));
                if (source == null || dest == null) return;
                foreach (CustomField field in Layer.CustomFields)
                {
                    PropertyInfo p = _TypeInfo.ShapeType.GetProperty(field.FieldName);
                    SetCustomFieldValue(dest, field.FieldName, p.GetValue(source, null));
                }
                dest.Save();
                if (Session.InTransaction) Session.CommitTransaction();
            }
        }

        /// <summary>
        /// Deletes the shapes whose Deleted flag is true, commits, then PurgeDeletedObjects removes
        /// the deleted records physically. Any exception rolls the transaction back and is not
        /// rethrown.
        /// </summary>
        public override void Pack()
        {
            lock (locker)
            {
                Session.BeginTransaction();
                try
                {
                    XPCollection col = new XPCollection(Session, _TypeInfo.ShapeType, new BinaryOperator("[Deleted]", true, BinaryOperatorType.Equal));
                    Session.Delete(col);
                    if (Session.InTransaction) Session.CommitTransaction();
                    Session.PurgeDeletedObjects();
                }
                catch
                {
                    Session.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// Like Pack, but it removes every shape object whatever its Deleted flag.
        /// </summary>
        public override void Zap()
        {
            lock (locker)
            {
                Session.BeginTransaction();
                try
                {
                    XPCursor col = new XPCursor(Session, _TypeInfo.ShapeType);
                    Session.Delete(col);
                    if (Session.InTransaction) Session.CommitTransaction();
                    Session.PurgeDeletedObjects();
                }
                catch
                {
                    Session.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// Removes every R-tree page object. The header's RootOid and Depth are not touched here.
        /// </summary>
        public override void ZapRTree()
        {
            lock (locker)
            {
                Session.BeginTransaction();
                try
                {
                    XPCursor col = new XPCursor(Session, _TypeInfo.RTreePageType);
                    Session.Delete(col);
                    if (Session.InTransaction) Session.CommitTransaction();
                    Session.PurgeDeletedObjects();
                }
                catch
                {
                    Session.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// The count is computed in the database with a Count() aggregate over shapes whose Deleted
        /// flag is false. Evaluate returns an object, hence the conversion.
        /// </summary>
        public override int GetRecordCount()
        {
            lock (locker)
            {
                return Convert.ToInt32(Session.Evaluate(_TypeInfo.ShapeType,
                    CriteriaOperator.Parse("Count()"), new BinaryOperator("Deleted", false, BinaryOperatorType.Equal)));
            }
        }

        /// <summary>
        /// Exchanges every custom field value between the two storage objects via reflection. It
        /// only changes them in memory and saves neither object.
        /// </summary>
        public override void SwapCustomFields(object obj1, object obj2)
        {
            foreach (CustomField field in Layer.CustomFields)
            {
                PropertyInfo p = _TypeInfo.ShapeType.GetProperty(field.FieldName);
                object o = p.GetValue(obj2, null);
                p.SetValue(obj2, p.GetValue(obj1, null), null);
                p.SetValue(obj1, o, null);
            }
        }

        /// <summary>
        /// Performs the same exchange through ShapeItem's string indexer, field by field.
        /// </summary>
        public override void SwapCustomFields(ShapeItem item1, ShapeItem item2)
        {
            foreach (CustomField field in Layer.CustomFields)
            {
                object o = item2[field.FieldName];
                item2[field.FieldName] = item1[field.FieldName];
                item1[field.FieldName] = o;
            }
        }

        /// <summary>
        /// Collects the Oids of non-deleted shapes, fetched in pages of 500. The list is empty when
        /// there are none.
        /// </summary>
        public override List<int> GetAllShapeStorageObjectsIDs()
        {
            lock (locker)
            {
                List<int> ids = new List<int>();
                XPCursor cur = new XPCursor(Session, _TypeInfo.ShapeType, new BinaryOperator("Deleted", false, BinaryOperatorType.Equal));
                cur.PageSize = 500;
                IEnumerator enm = cur.GetEnumerator();
                enm.Reset();
                while (enm.MoveNext())
                {
                    ids.Add(((XPObject)enm.Current).Oid);
                }
                return ids;
            }
        }

        /// <summary>
        /// Unlike the enumerators, the objects returned here belong to the shared Session.
        /// </summary>
        public override List<object> GetAllShapeStorageObjects()
        {
            lock (locker)
            {
                List<object> objs = new List<object>();
                XPCursor cur = new XPCursor(Session, _TypeInfo.ShapeType, new BinaryOperator("[Deleted]", false, BinaryOperatorType.Equal));
                cur.PageSize = 500;
                IEnumerator enm = cur.GetEnumerator();
                enm.Reset();
                while (enm.MoveNext())
                {
                    objs.Add(enm.Current);
                }
                return objs;
            }
        }

        /// <summary>
        /// Loads the shapes whose Oid is in the list, whether or not they are flagged deleted. The
        /// result is not reordered to follow the list.
        /// </summary>
        public override List<object> LoadShapeStorageObjects(List<int> list)
        {
            lock (locker)
            {
                List<object> objs = new List<object>();
                XPCursor cur = new XPCursor(Session, _TypeInfo.ShapeType, new InOperator("Oid", list));
                cur.PageSize = 500;
                IEnumerator enm = cur.GetEnumerator();
                enm.Reset();
                while (enm.MoveNext())
                {
                    objs.Add(enm.Current);
                }
                return objs;
            }
        }

        #endregion

        #region ITransactional Members

        /// <summary>
        /// These act on the shared Session. AddRTreePage, AddShapeStorageObject,
        /// UpdateShapeStorageObject and CopyCustomFields commit any open transaction, so one begun
        /// here ends at the next of those calls.
        /// </summary>
        public override void BeginTransaction()
        {
            _Session.BeginTransaction();
        }

        public override void Rollback()
        {
            _Session.RollbackTransaction();
        }

        public override void CommitTransaction()
        {
            _Session.CommitTransaction();
        }

        #endregion
    }
}
