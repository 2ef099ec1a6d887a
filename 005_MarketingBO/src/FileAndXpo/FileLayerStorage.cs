using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Exceptions;
using System.Reflection;
using SolleVik.Core;
using SolleVik.Projections;

namespace MarketingBO.FileAndXpo
{
    /// <summary>
    ///     Represents a file based layer storage.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         FileLayerStorage uses file based data sources to maintain layer data and 
    ///         takes advantage of the XPO's services to maintain the shape attributes.
    ///     </para>
    /// </remarks>
    public class FileLayerStorage : BaseLayerStorage
    {
        internal static object locker = new object();
        private static ProgressEventHandler progress;

        private StreamFiler _DataStream;

        /// <summary>
        ///     The type of the DbStorage object.
        /// </summary>
        private Type _DbStorageType;

        private string _FileName;
        private StreamFiler _IdxStream;

        private FileLayerHeader _Header = new FileLayerHeader();

        private StreamFiler _RTreeStream;
        private FileRTreeHeader _RTreeHeader = new FileRTreeHeader();

        private UnitOfWork _UnitOfWork;
        /// <summary>
        ///     Creates a new instance of FileLayerStorage.
        /// </summary>
        /// <param name="uow">The unit of work of the DB storage.</param>
        /// <param name="fileName">The file name.</param>
        public FileLayerStorage(UnitOfWork uow, string fileName, Layer layer, IProjector projector, Type dbStorageType)
        : base(layer, projector)
        {
            FileName = fileName;
            _UnitOfWork = uow;
            _DbStorageType = dbStorageType;
        }

        /// <summary>
        ///     The type of the DbStorage object.
        /// </summary>
        public Type DbStorageType
        {
            get { return _DbStorageType; }
        }

        /// <summary>
        ///     The unit of work object.
        /// </summary>
        public UnitOfWork UnitOfWork
        {
            get { return _UnitOfWork; }
        }

        /// <summary>
        ///     Returns the header of the layer.
        /// </summary>
        public FileLayerHeader Header
        {
            get { return _Header;  }
        }

        private Shape InternalLoadShape(int shapeIndex)
        {
            var rec = new FileShapeRecordHeader();
            rec.LoadFromStream(_DataStream.Reader);
            var shape = Globals.CreateShape(rec.TypeID, rec.NumPoints);
            shape.LoadFromStream(_DataStream.Reader);

            return shape;
        }

        /// <summary>
        ///     Returns the object representing the ICustomEntity for the specified shape
        /// </summary>
        /// <param name="recordNo">The 1-based record number denoting the shape.</param>
        public FileShapeStorage LoadShapeStorage(int recordNo)
        {
            // Record numbers are 1-based. Zero, negative and past-NumEntities numbers return null
            // instead of throwing.
            if (recordNo < 1 || recordNo > Header.NumEntities)
                return null;

            var ret = new FileShapeStorage();

            // The seek and the reads must stay together on the shared streams. The lock is static,
            // so it serializes all FileLayerStorage instances.
            lock (locker)
            {
                // Slot 0 of the index is its header, hence the 1-based record numbers.
                _IdxStream.Stream.Seek(recordNo*FileIndexData.Size(), SeekOrigin.Begin);
                var idx = new FileIndexData();
                idx.LoadFromStream(_IdxStream.Reader);

                // Go to the beginning of the data
                _DataStream.Stream.Seek(idx.Offset, SeekOrigin.Begin);
                var rec = new FileShapeRecordHeader();
                rec.LoadFromStream(_DataStream.Reader);

                ret.RecordNo = recordNo;
                ret.TypeID = idx.TypeID;
                ret.Deleted = idx.IsDeleted;
                ret.Xmin = idx.Extension.Xmin;
                ret.Ymin = idx.Extension.Ymin;
                ret.Xmax = idx.Extension.Xmax;
                ret.Ymax = idx.Extension.Ymax;
                ret.NumParts = rec.NumParts;
                ret.NumPoints = rec.NumPoints;
                // Exactly RecLength bytes after the record header are taken as geometry. A zero or
                // negative length yields null geometry.
                ret.Geometry = rec.RecLength > 0 ? _DataStream.Reader.ReadBytes((int) rec.RecLength) : null;
                ret.SetDelayedDbObject(_UnitOfWork, _IdxStream, _DbStorageType);
            }

            return ret;
        }

        /// <summary>
        ///     Opens the specifed file as a layer storage.
        /// </summary>
        /// <param name="progress">The callback to implement progress UI.</param>
        public void Open(ProgressEventHandler progress)
        {
            // Open holds Globals.locker for its whole run, not the class locker.
            lock (Globals.locker)
            {
                // Reopening an open layer first releases its streams so none are opened twice.
                if (Layer.IsOpened)
                    Close();

                // File contains the wrapped storage DB object and geometries
                // Creata datasource geometry storage data file if it does not exist
                var flname = Path.ChangeExtension(FileName, ".gdata");
                var idxName = Path.ChangeExtension(FileName, ".gidx");

                // Missing data or index files are created empty, so a new layer name opens as a
                // layer with zero records.
                if (!File.Exists(flname))
                {
                    _DataStream = new StreamFiler(flname, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                    _Header.Clear();
                    _Header.SaveToStream(_DataStream.Writer);
                    _DataStream.Close();
                }

                // Create the index stream if not exist
                if (!File.Exists(idxName))
                {
                    // Geometry data index
                    _IdxStream = new StreamFiler(idxName, FileMode.Create, FileAccess.ReadWrite,
                        FileShare.ReadWrite);
                    var idx = new FileIndexHeader();
                    idx.RecordCount = 0;
                    // Pack writes the same HeaderID and VersionNumber when it rebuilds the index.
                    idx.HeaderID = 0x22A2;
                    idx.VersionNumber = 100;

                    _IdxStream.Stream.Seek(0, SeekOrigin.Begin);
                    idx.SaveToStream(_IdxStream.Writer);
                    _IdxStream.Close();
                }

                // Open the shapefile and layer header
                _DataStream = new StreamFiler(flname, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

                // The header must be loaded before Bounds are set from it and before ZapRTree may
                // rewrite its tree fields.
                _Header.LoadFromStream(_DataStream.Reader);

                _IdxStream = new StreamFiler(idxName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

                // Setup bounds, etc
                Layer.Bounds = new RectReal( _Header.Xmin, _Header.Ymin, _Header.Xmax, _Header.Ymax);

                // Load R Tree

                var rtFile = Path.ChangeExtension(FileName,".grtree");
                // ZapRTree runs after the data stream is open because it ends with
                // SaveLayerHeader, which does nothing while _DataStream is null.
                if (!File.Exists(rtFile))
                {
                    ZapRTree();
                }

                // A tree stream left open by ZapRTree, here or in Zap, is released before the file
                // is opened again.
                if (_RTreeStream != null)
                    _RTreeStream.Dispose();

                _RTreeStream = new StreamFiler(rtFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

                _RTreeHeader.LoadFromStream(_RTreeStream.Reader);

                // Root and depth come from the layer header, which ZapRTree keeps in step with the
                // tree header. The bucket size and lower bound match the values ZapRTree writes.
                Layer.RTree.RootOid = Header.RootOid;
                Layer.RTree.Depth = Header.Depth;
                Layer.RTree.BucketSize = 56;
                Layer.RTree.LowerBound = 20;

                // Custom fields are rebuilt from the DbStorage type on every open; Close clears
                // them.
                PopulateCustomFields();

                Layer.IsOpened = true;
            }
        }

        /// <summary>
        ///     Closes the file based layer storage.
        /// </summary>
        public void Close()
        {
            // _DataStream stands for all three streams, since Open creates them together and this
            // method releases them together. With no data stream, only the flag is reset.
            if (_DataStream == null)
            {
                Layer.IsOpened = false;
            }
            else
            {
                _DataStream.Close();
                _DataStream.Dispose();
                _DataStream = null;

                _IdxStream.Close();
                _IdxStream.Dispose();
                _IdxStream = null;

                _RTreeStream.Close();
                _RTreeStream.Dispose();
                _RTreeStream = null;

                Layer.CustomFields.Clear();
                Layer.IsOpened = false;
            }
        }

        /// <summary>
        ///     Forces the stream to flush.
        /// </summary>
        public void Flush()
        {
            lock (locker)
            {
                // There is nothing to flush while the layer is closed.
                if (_DataStream == null )
                    return;

                _DataStream.Writer.Flush();
                _IdxStream.Writer.Flush();
                _RTreeStream.Writer.Flush();
            }
        }

        /// <summary>
        /// Gets or sets the filename of the layer.
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        /// <summary>
        ///     Returns the ID of the layer storage object.
        /// </summary>
        public override int GetObjectID(object xshape)
        {
            var obj = xshape as FileShapeStorage;

            return obj.RecordNo;
        }

        /// <summary>
        /// Populates the set of custom fields in the Layer from its extended
        /// properties.
        /// </summary>
        public override void PopulateCustomFields()
        {
            // Only persistent properties of the DbStorage type are considered. The key, non-public
            // properties, ShapeRecordNo and IsShapeDeleted (matched ignoring case) and references
            // are never listed.
            Layer.CustomFields.Clear();

            var ci = ((Session)_UnitOfWork).GetClassInfo(_DbStorageType);

            foreach (var prop in ci.PersistentProperties)
            {
                if (prop.IsKey)
                    continue;

                if (!prop.IsPublic || String.Compare(prop.Name, "ShapeRecordNo",true) == 0 || 
                    String.Compare(prop.Name, "IsShapeDeleted", true) == 0)
                    continue;

                // Size stays 0 unless a string property carries SizeAttribute.
                var size = 0;

                if (prop.ReferenceType != null)
                    continue;

                if (prop.StorageType.Equals(typeof (string)))
                {
                    if (prop.HasAttribute(typeof (SizeAttribute)))
                        size = ((SizeAttribute) prop.FindAttributeInfo(typeof (SizeAttribute))).Size;
                }

                var desc = String.Empty;
                if (prop.HasAttribute(typeof (DescriptionAttribute)))
                    desc = ((DescriptionAttribute) prop.FindAttributeInfo(typeof (DescriptionAttribute))).Description;

                // Only properties that carry CustomFieldAttribute become custom fields.
                if (!prop.HasAttribute(typeof (CustomFieldAttribute)))
                    continue;

                var cf = Layer.CustomFields.Add(prop.Name, prop.StorageType, size);
                // An empty description falls back to the property name as caption.
                cf.Caption = String.IsNullOrEmpty(desc) ? prop.Name : desc;
            }
        }

        /// <summary>
        ///     Loads the layer header and returns the object as an instance of the
        ///     ILayerHeader interface.
        /// </summary>
        /// <returns>ILayerHeader object instance</returns>
        public override ILayerHeader LoadLayerHeader()
        {
            return _Header;
        }

        /// <summary>
        /// Saves the layer header from the Layer to the data store.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If the layer is not opened, this method is a no-op.
        /// </para>
        /// </remarks>
        public override void SaveLayerHeader()
        {
            if (_DataStream == null)
                return;

            lock (locker)
            {
                // Layer properties are copied into _Header first, and then the header overwrites
                // the start of the data file.
                Layer.UpdateHeaderFromProperties(_Header);

                _DataStream.Stream.Seek(0, SeekOrigin.Begin);
                _Header.SaveToStream(_DataStream.Writer);
            }
        }

        ///<summary>
        /// Adds a new page to the R-tree storage.
        ///</summary>
        ///<returns>The OID/PID of the saved page</returns>
        public override int AddRTreePage(RTreePage page)
        {
            int oid;
            lock (locker)
            {
                oid = ++_Header.RTreePageCount;

                // Pages sit at oid * 2048 (oid << 11), and slot 0 holds the tree header, so oid 1
                // starts at 2048 and oid 5 at 10240. The count is incremented before use, so after
                // ZapRTree sets it to 1 the first added page gets oid 2 and oid 1 stays the root.
                var pos = (long) (oid << 11);

                _RTreeStream.Stream.Seek(pos, SeekOrigin.Begin);
                page.SaveToStream(_RTreeStream.Writer);

                return oid;
            }
        }

        /// <summary>
        /// Loads the specified page from the storage system.
        /// </summary>
        public override void LoadRTreePage(int oid, RTreePage page)
        {
            lock (locker)
            {
                var pos = (long) (oid << 11);
                _RTreeStream.Stream.Seek(pos, SeekOrigin.Begin);
                page.LoadFromStream(_RTreeStream.Reader);
            }

        }

        /// <summary>
        /// Updates a page in the storage system.
        /// </summary>
        public override void UpdateRTreePage(int oid, RTreePage page)
        {
            lock (locker)
            {
                // Same offset rule as AddRTreePage: oid * 2048.
                var pos = (long) (oid << 11);
                _RTreeStream.Stream.Seek(pos, SeekOrigin.Begin);
                page.SaveToStream(_RTreeStream.Writer);
            }
        }

        /// <summary>
        /// Deletes the specified page in the storage system.
        /// </summary>
        public override void DeleteRTreePage(int oid)
        {
        }

        /// <summary>
        /// Gets an enumerator for all shapes.
        /// </summary>
        public override IShapeStorageEnumerator GetStorageEnumerator(bool useDeleted)
        {
            return new AllShapesIterator(this, useDeleted);
        }

        /// <summary>
        /// Gets an enumerator for all shapes.
        /// </summary>
        public override IShapeStorageEnumerator GetStorageEnumerator()
        {
            // Without an argument, deleted records are included.
            return new AllShapesIterator(this, true);
        }

        public override IShapeStorageEnumerator GetStorageEnumerator(List<int> ol)
        {
            return new ShapeListIterator(this, ol);
        }

        public override IShapeStorageEnumerator GetStorageEnumerator(int oid)
        {
            return new ShapeSingletonIterator(this, oid);
        }

        /// <summary>
        /// Enumerates all shapes of the storage.
        /// </summary>
        public class AllShapesIterator : IShapeStorageEnumerator
        {
            private FileLayerStorage _Storage;
            private int _RecNo;
            private FileShapeStorage _ShapeStorage;
            private bool _UseDeleted = true;

            /// <summary>
            /// Instantiate a new instance of AllShapesIterator.
            /// </summary>
            /// <param name="storage">The storage for the shapes.</param>
            /// <param name="useDeleted">Whether deleted shapes are enumerated too.</param>
            public AllShapesIterator(FileLayerStorage storage, bool useDeleted)
            {
                _Storage = storage;
                _RecNo = 0;
                _UseDeleted = useDeleted;
            }

            /// <summary>
            /// Gets the current object for the iterator. The current object is the shape
            /// or record instance for the specified oid.
            /// </summary>
            public object Current
            {
                get { return _ShapeStorage; }
            }

            /// <summary>
            /// Moves to the next shape in the iterator.
            /// </summary>
            /// <returns>True if another shape is available, false if at the end.</returns>
            public bool MoveNext()
            {
                _ShapeStorage = null;
                // Once past the end, MoveNext keeps returning false until Reset.
                if (_RecNo > _Storage.Header.NumEntities)               // We're at the end
                    return false;
                while (true)
                {
                    _RecNo++;
                    // NumEntities is read on every step, so records added during enumeration are
                    // visited too.
                    if (_RecNo > _Storage.Header.NumEntities)           // We're at the end
                        return false;
                    _ShapeStorage = _Storage.LoadShapeStorage(_RecNo);
                    // With useDeleted false, records flagged deleted in the index are skipped.
                    if (!_UseDeleted && _ShapeStorage.Deleted)
                        continue;
                    break;
                }
                return true;
            }

            /// <summary>
            /// Resets the iterator.
            /// </summary>
            public void Reset()
            {
                _ShapeStorage = null;
                _RecNo = 0;
            }

            /// <summary>
            /// No-op.
            /// </summary>
            public void Dispose()
            {
            }

            /// <summary>
            /// No-op.
            /// </summary>
            public void BeginTransaction()
            {
            }

            /// <summary>
            /// No-op.
            /// </summary>
            public void RollbackTransaction()
            {
            }

            /// <summary>
            /// No-op.
            /// </summary>
            public void CommitTransaction()
            { }
        }

        /// <summary>
        /// Gets an enumerator for the specified list of oids.
        /// </summary>
        /// <returns>An implementation of IShapeIterator.</returns>
        public class ShapeListIterator : IShapeStorageEnumerator
        {
            private FileLayerStorage _Storage;
            private int _Index;
            private List<int> _Ol;
            private FileShapeStorage _ShapeStorage;

            /// <summary>
            /// Instantiate a new instance of ShapeListIterator.
            /// This constructor takes the storage and a reference
            /// to the list of oids.
            /// </summary>
            /// <param name="storage">The storage for the shapes.</param>
            /// <param name="ol">The list of OIDs.</param>
            public ShapeListIterator(FileLayerStorage storage, List<int> ol)
            {
                _Storage = storage;
                // The list is held by reference, so later changes to it show up in the
                // enumeration.
                _Ol = ol;
                // Starts at -1 so the first MoveNext lands on index 0.
                _Index = -1;
            }

            /// <summary>
            /// Gets the current object for the iterator. The current object is the shape
            /// or record instance for the specified oid.
            /// </summary>
            public object Current
            {
                get { return _ShapeStorage; }
            }

            /// <summary>
            /// Moves to the next shape in the iterator.
            /// </summary>
            /// <returns>True if another shape is available, false if at the end.</returns>
            public bool MoveNext()
            {
                _ShapeStorage = null;
                if (_Index >= _Ol.Count - 1)
                    return false;

                _Index++;
                // A number outside 1..NumEntities still counts as a step, with Current null.
                _ShapeStorage = _Storage.LoadShapeStorage(_Ol[_Index]);
                return true;
            }

            /// <summary>
            /// Resets the iterator.
            /// </summary>
            public void Reset()
            {
                _ShapeStorage = null;
                _Index = -1;
            }

            /// <summary>
            /// No-op.
            /// </summary>
            public void Dispose()
            { }

            /// <summary>
            /// No-op.
            /// </summary>
            public void BeginTransaction()
            { }

            /// <summary>
            /// No-op.
            /// </summary>
            public void RollbackTransaction()
            { }

            /// <summary>
            /// No-op.
            /// </summary>
            public void CommitTransaction()
            { }
        }

        /// <summary>
        /// Gets an enumerator for the specified oid.
        /// </summary>
        /// <returns>An implementation of IShapeIterator.</returns>
        public class ShapeSingletonIterator : IShapeStorageEnumerator
        {
            private FileLayerStorage _Storage;
            private int _Oid;
            private FileShapeStorage _ShapeStorage;

            /// <summary>
            /// Instantiate a new instance of ShapeSingletonIterator.
            /// </summary>
            public ShapeSingletonIterator(FileLayerStorage storage, int oid)
            {
                _Storage = storage;
                _Oid = oid;
            }

            /// <summary>
            /// Gets the current object for the iterator. The current object is the shape
            /// or record instance for the specified oid.
            /// </summary>
            public object Current
            {
                get { return _ShapeStorage; }
            }

            /// <summary>
            /// Moves to the next shape in the iterator.
            /// </summary>
            /// <returns>True if another shape is available, false if at the end.</returns>
            public bool MoveNext()
            {
                // Only the first call loads the record. Reset or Dispose clear Current so it can
                // be loaded again. A number outside 1..NumEntities yields no step.
                if (_ShapeStorage == null)
                {
                    _ShapeStorage = _Storage.LoadShapeStorage(_Oid);
                    return _ShapeStorage != null;
                }
                return false;
            }

            /// <summary>
            /// Resets the iterator.
            /// </summary>
            public void Reset()
            {
                _ShapeStorage = null;
            }

            /// <summary>
            /// Releases the current shape.
            /// </summary>
            public void Dispose()
            {
                _ShapeStorage = null;
            }

            /// <summary>
            /// No-op.
            /// </summary>
            public void BeginTransaction()
            { }

            /// <summary>
            /// No-op.
            /// </summary>
            public void RollbackTransaction()
            { }

            /// <summary>
            /// No-op.
            /// </summary>
            public void CommitTransaction()
            { }
        }

        /// <summary>
        /// Instantiates a new DbStorageType object.
        /// </summary>
        public override object InstantiateShapeStorageObject()
        {
            var ret = new FileShapeStorage();
            // The DbStorage type must derive from XPObject and have a constructor taking the unit
            // of work.
            ret.DbObject = (XPObject) Activator.CreateInstance(_DbStorageType, new object[] {_UnitOfWork});
            return ret;
        }

        /// <summary>
        /// Sets the value of a custom field in the DbStorage object.
        /// </summary>
        public override void SetCustomFieldValue(object xshape, string fieldName, object value)
        {
            var obj = xshape as FileShapeStorage;
            var pi = _DbStorageType.GetProperty(fieldName);
            if (pi == null)
                return;

            // Unknown field names are ignored. The value goes through Convert.ChangeType, so it
            // must be convertible to the property type, and null into a value type throws.
            pi.SetValue(obj.DbObject, Convert.ChangeType(value, pi.PropertyType), null);
        }

        /// <summary>
        /// Gets the value of a custom field from the Db storage object.
        /// </summary>
        public override object GetCustomFieldValue(object xshape, string fieldName)
        {
            var obj = xshape as FileShapeStorage;
            var pi = _DbStorageType.GetProperty(fieldName);
            // An unknown field name returns null, the same as a stored null.
            if (pi == null)
                return null;

            return pi.GetValue(obj.DbObject, null);
        }

        /// <summary>
        /// Adds a new object to the database and saves it.
        /// </summary>
        /// <returns>
        /// The record number of the new shape.
        /// </returns>
        public override int AddShapeStorageObject(object xshape)
        {
            lock (locker)
            {
                var obj = xshape as FileShapeStorage;

                _IdxStream.Stream.Seek(0, SeekOrigin.Begin);
                var idx = new FileIndexHeader();
                idx.LoadFromStream(_IdxStream.Reader);
                // The next record number comes from the index header on disk rather than from
                // _Header. An empty index gives 1.
                var n = idx.RecordCount + 1;

                // ShapeRecordNo is optional on the DbStorage type. When present, the row stores
                // its own 1-based record number, which Pack rewrites after renumbering.
                var pi = _DbStorageType.GetProperty("ShapeRecordNo");
                if (pi != null)
                {
                    pi.SetValue(obj.DbObject, n, null);
                }

                ((XPBaseObject)obj.DbObject).Save();
                // The Oid is read only after the save and commit, so the index entry points at the
                // stored row.
                if (_UnitOfWork.InTransaction)
                    _UnitOfWork.CommitChanges();

                var nu = new FileIndexData();

                nu.Oid = obj.DbObject.Oid;

                // New records are always appended at the current end of the data file.
                nu.Offset = _DataStream.Stream.Length;
                nu.TypeID = obj.TypeID;
                nu.IsDeleted = false;
                nu.Extension = new RectReal(obj.Xmin, obj.Ymin, obj.Xmax, obj.Ymax);

                // Index slot 0 holds the FileIndexHeader, so record n lives at n *
                // FileIndexData.Size(); record 3 starts right after slots 0 to 2.
                var pos = (n)*FileIndexData.Size();
                _IdxStream.Stream.Seek(pos, SeekOrigin.Begin);
                nu.SaveToStream(_IdxStream.Writer);

                // Write the record and header to the data file
                _DataStream.Stream.Seek(nu.Offset, SeekOrigin.Begin);
                // Write the record header
                var rec = new FileShapeRecordHeader();
                rec.TypeID = nu.TypeID;
                rec.RecNumber = n;
                rec.NumPoints = obj.NumPoints;
                rec.NumParts = obj.NumParts;
                rec.RecLength = 0;
                // The header goes out with RecLength 0 first, because the length is known only
                // after the geometry is written. Geometry must not be null, since
                // BinaryWriter.Write rejects a null array.
                rec.SaveToStream(_DataStream.Writer);
                // Write the data
                _DataStream.Writer.Write(obj.Geometry);

                // Update the record header with the length
                rec.RecLength = obj.Geometry.Length;
                // Rewinds to the record start to overwrite the first header with the final length.
                _DataStream.Stream.Seek(nu.Offset, SeekOrigin.Begin);
                rec.SaveToStream(_DataStream.Writer);

                // The index header count is raised last, after the slot and data exist.
                // _Header.NumEntities changes only in memory and reaches the data file through
                // SaveLayerHeader.
                idx.RecordCount = n;
                _IdxStream.Stream.Seek(0, SeekOrigin.Begin);
                idx.SaveToStream(_IdxStream.Writer);
                _Header.NumEntities = idx.RecordCount;

                return n;
            }
        }

        /// <summary>
        /// Load the DbStorage object that represents the data attributes of the shape.
        /// </summary>
        public override object LoadShapeStorageObject(int oid)
        {
            return LoadShapeStorage(oid);
        }

        /// <summary>
        /// Updtate the object.
        /// </summary>
        public override bool UpdateShapeStorageObject(object xshape)
        {
            lock (locker)
            {
                var fss = xshape as FileShapeStorage;

                _IdxStream.Stream.Seek(fss.RecordNo*FileIndexData.Size(), SeekOrigin.Begin);
                var nu = new FileIndexData();
                nu.LoadFromStream(_IdxStream.Reader);
                var extent = nu.Extension;

                // Get the geometry record from the file
                // And replace it in the file too
                _DataStream.Stream.Seek(nu.Offset, SeekOrigin.Begin);

                var rec = new FileShapeRecordHeader();
                rec.LoadFromStream(_DataStream.Reader);

                // lengthRead is the record's stored length and decides whether the new record fits
                // in place. With an old length of 400, a 380-byte geometry is written at the old
                // offset, while a 420-byte geometry goes to the end of the file and the old bytes
                // stay behind until Pack drops them.
                var lengthRead = Math.Abs(rec.RecLength);

                // The record is assembled in memory first so its final length is known before
                // choosing where in the data file it goes.
                var ms = new MemoryStream();
                var bw = new BinaryWriter(ms);

                nu.TypeID = fss.TypeID;
                rec.TypeID = nu.TypeID;
                rec.RecLength = 0;
                rec.RecNumber = fss.RecordNo;
                rec.NumPoints = fss.NumPoints;
                rec.NumParts = fss.NumParts;

                rec.SaveToStream(bw);
                bw.Write(fss.Geometry);
                rec.RecLength = fss.Geometry.Length;
                // Rewinds the memory stream so the header is written again over the first copy,
                // now with RecLength set to the geometry length; the geometry bytes after it stay
                // untouched.
                ms.Seek(0, SeekOrigin.Begin);
                rec.SaveToStream(bw);

                nu.IsDeleted = fss.Deleted;
                nu.Extension = new RectReal(fss.Xmin, fss.Ymin, fss.Xmax, fss.Ymax);

                // Write to the end of file
                if (rec.RecLength > lengthRead)
                    nu.Offset = _DataStream.Stream.Length;

                // The index entry, with its possibly moved offset, is written at the same record
                // slot before the data itself.
                _IdxStream.Stream.Seek(fss.RecordNo*FileIndexData.Size(), SeekOrigin.Begin);
                nu.SaveToStream(_IdxStream.Writer);

                _DataStream.Stream.Seek(nu.Offset, SeekOrigin.Begin);
                ms.WriteTo(_DataStream.Stream);
                ms.Close();

                // Update the metadatabase
                if (fss.DbObject != null)
                {
                    // IsShapeDeleted is optional. When present, it is set only if it differs from
                    // the flag being saved.
                    var deleted = _DbStorageType.GetProperty("IsShapeDeleted");
                    if (deleted != null)
                    {
                        var ob = Convert.ToBoolean(deleted.GetValue(fss.DbObject, null));
                        if ((fss.Deleted && !ob) || (!fss.Deleted && ob))
                        {
                            deleted.SetValue(fss.DbObject, fss.Deleted, null);
                        }
                    }
                }

                // Save the metabase object
                if (fss.DbObject != null)
                {
                    fss.DbObject.Save();
                    // The commit goes through the object's own session.
                    var ses = ((PersistentBase) fss.DbObject).Session;
                    if (ses.InTransaction)
                        ses.CommitTransaction();
                }

                return true;
            }
        }

        public override void CopyCustomFields(int sourceID, int destID)
        {
            lock (locker)
            {
                // Copying a record onto itself is a no-op.
                if (sourceID == destID)
                    return;

                // Both arguments are record numbers; each is mapped to its DB Oid through its
                // index entry before the row is looked up.
                _IdxStream.Stream.Seek(sourceID * FileIndexData.Size(), SeekOrigin.Begin);
                var idx = new FileIndexData();

                idx.LoadFromStream(_IdxStream.Reader);
                var soid = idx.Oid;

                XPObject sourceObject = ((Session) _UnitOfWork).FindObject(_DbStorageType,
                                                                           new BinaryOperator("Oid", soid,
                                                                                              BinaryOperatorType.Equal)) as
                                        XPObject;

                _IdxStream.Stream.Seek(destID * FileIndexData.Size(), SeekOrigin.Begin);
                idx.LoadFromStream(_IdxStream.Reader);
                var doid = idx.Oid;

                XPObject destObject = ((Session) _UnitOfWork).FindObject(_DbStorageType,
                                                                         new BinaryOperator("Oid", doid,
                                                                                            BinaryOperatorType.Equal)) as
                                      XPObject;

                // If either row is missing, nothing is copied.
                if (sourceObject == null || destObject == null)
                    return;

                foreach (CustomField cfLocal in Layer.CustomFields)
                {
                    // Each custom field must name a property of the DbStorage type.
                    var pi = _DbStorageType.GetProperty(cfLocal.FieldName);
                    pi.SetValue(destObject, pi.GetValue(sourceObject, null), null);
                }

                destObject.Save();
                if (destObject.Session.InTransaction)
                    destObject.Session.CommitTransaction();
            }
        }

        /// <summary>
        /// Checks to see if the points coordinates are valid.
        /// </summary>
        public static bool IsPointInvalid(PointReal pt)
        {
            return (Math.Abs(pt.X) < -1e100) || (Math.Abs(pt.X) > 1e100) || (Math.Abs(pt.Y) < -1e100) ||
                   (Math.Abs(pt.Y) > 1e100);
        }

        /// <summary>
        ///     Removes the records with deleted flag set and rebuidls the file system.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         The Pack method removes records that have been marked for deletion or that
        ///         hold no geometry, by copying the remaining records into new data and index
        ///         files that replace the old ones.
        ///     </para>
        /// </remarks>
        public override void Pack()
        {
            var numRecsToPack = Header.NumEntities;
            if (numRecsToPack == 0)
                return;

            // Streams are closed first so the exclusive opens below can succeed.
            Close();

            var flname = Path.ChangeExtension(FileName, ".gdata");
            var idxName = Path.ChangeExtension(FileName, ".gidx");

            var fltemp2 = Path.ChangeExtension(FileName + "_pak", ".gdata");
            var idtemp2 = Path.ChangeExtension(FileName + "_pak", ".gidx");

            Stream usage = null;
            try
            {
                // Both files are opened with FileShare.None as a probe. If another handle holds
                // either one, the error is reported and the layer is reopened unchanged.
                usage = new FileStream(flname, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                usage.Close();
                usage = null;

                usage = new FileStream(idxName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                usage.Close();
                usage = null;
            }
            catch (Exception ex)
            {
                if (usage != null)
                    usage.Close();

                Globals.Preferences.OnGeneralError(ex, false);
                Open();
                return;
            }


            // toDelete holds DB Oids, while nextOids holds the record numbers to keep.
            var toDelete = new List<int>();
            var nextOids = new List<int>();

            // Pack files
            using (var dataStream = new StreamFiler(flname, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (var idxStream = new StreamFiler(idxName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                // Read the existing layer header
                _Header.LoadFromStream(dataStream.Reader);
                var idx = new FileIndexData();
                var rec = new FileShapeRecordHeader();
                // First pass: a record is kept only if it is not flagged deleted and its RecLength
                // is positive. Every other record is queued for deletion and its row gets
                // IsShapeDeleted set.
                for (var k = 1; k <= numRecsToPack; k++)
                {
                    idxStream.Stream.Seek(k*FileIndexData.Size(), SeekOrigin.Begin);
                    idx.LoadFromStream(idxStream.Reader);

                    if (!idx.IsDeleted)
                    {
                        dataStream.Stream.Seek(idx.Offset, SeekOrigin.Begin);
                        rec.LoadFromStream(dataStream.Reader);

                        if (rec.RecLength > 0)
                        {
                            nextOids.Add(k);
                            continue;
                        }
                    }

                    toDelete.Add(idx.Oid);

                    var dbstor = (XPObject) ((Session) _UnitOfWork).GetObjectByKey(_DbStorageType, idx.Oid);
                    if (dbstor != null)
                    {
                        var deleted = _DbStorageType.GetProperty("IsShapeDeleted");
                        if (deleted != null)
                        {
                            var ob = Convert.ToBoolean(deleted.GetValue(dbstor, null));
                            if (!ob)
                            {
                                deleted.SetValue(dbstor, true, null);
                            }
                        }
                    }
                }

                // The deleted flags are committed before the copy starts.
                if (_UnitOfWork.InTransaction)
                    _UnitOfWork.CommitChanges();

                if (File.Exists(fltemp2))
                    File.Delete(fltemp2);

                if (File.Exists(idtemp2))
                    File.Delete(idtemp2);

                // Create a new data stream

                using (var destDataStream = new StreamFiler(fltemp2, FileMode.Create, FileAccess.ReadWrite,
                                                            FileShare.None))
                using (var destIdxStream = new StreamFiler(idtemp2, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    var recToCopy = new FileShapeRecordHeader();
                    // The new header starts with NumEntities 0 and is written again after the copy
                    // with the final count; the index header follows the same rule.
                    var hd = new FileLayerHeader();

                    hd.CopyFrom(_Header);
                    hd.NumEntities = 0;
                    hd.SaveToStream(destDataStream.Writer);

                    var idh = new FileIndexHeader();
                    idh.HeaderID = 0x22A2;
                    idh.VersionNumber = 100;
                    idh.RecordCount = 0;
                    idh.SaveToStream(destIdxStream.Writer);

                    // Kept records are renumbered consecutively in their old order. With records 1
                    // to 5 and 2 and 4 dropped, 1, 3 and 5 become 1, 2 and 3.
                    for (var k = 0; k < nextOids.Count; k++)
                    {
                        idxStream.Stream.Seek(nextOids[k]*FileIndexData.Size(), SeekOrigin.Begin);
                        idx.LoadFromStream(idxStream.Reader);

                        dataStream.Stream.Seek(idx.Offset, SeekOrigin.Begin);
                        recToCopy.LoadFromStream(dataStream.Reader);

                        // RecLength is positive here, as the first pass checked.
                        var data = dataStream.Reader.ReadBytes((int) recToCopy.RecLength);
                        hd.NumEntities += 1;
                        idh.RecordCount = hd.NumEntities;

                        destIdxStream.Stream.Seek(hd.NumEntities * FileIndexData.Size(), SeekOrigin.Begin);

                        // Insert to the file
                        idx.Offset = destDataStream.Stream.Length;
                        // idx keeps its Oid, type, flag and extent; only Offset changes to the
                        // record's place in the new file.
                        idx.SaveToStream(destIdxStream.Writer);

                        destDataStream.Stream.Seek(idx.Offset, SeekOrigin.Begin);
                        recToCopy.SaveToStream(destDataStream.Writer);
                        destDataStream.Writer.Write(data);


                        var dbstor = (XPObject) ((Session) _UnitOfWork).GetObjectByKey(_DbStorageType, idx.Oid);
                        var pi = _DbStorageType.GetProperty("ShapeRecordNo");
                        if (pi != null)
                        {
                            var val = Convert.ToInt32(pi.GetValue(dbstor, null));
                            // ShapeRecordNo is rewritten and saved only when the number changed.
                            if (val != hd.NumEntities)
                            {
                                pi.SetValue(dbstor, hd.NumEntities, null);
                                dbstor.Save();
                            }
                        }
                    }

                    destDataStream.Stream.Seek(0, SeekOrigin.Begin);
                    hd.SaveToStream(destDataStream.Writer);

                    destIdxStream.Stream.Seek(0, SeekOrigin.Begin);
                    idh.SaveToStream(destIdxStream.Writer);
                }
            }

            if (_UnitOfWork.InTransaction)
                _UnitOfWork.CommitChanges();

            // The old files are removed only after the new ones are complete and closed.
            File.Delete(flname);
            File.Delete(idxName);

            var fi = new FileInfo(fltemp2);
            fi.MoveTo(flname);

            fi = new FileInfo(idtemp2);
            fi.MoveTo(idxName);

            // DB rows of dropped records are deleted only after the new files are in place.
            foreach (var oid in toDelete)
            {
                var dbstor = (XPBaseObject) ((Session) _UnitOfWork).GetObjectByKey(_DbStorageType, oid);

                if (dbstor == null) continue;

                dbstor.Delete();
                dbstor.Save();
            }

            if (_UnitOfWork.InTransaction)
                _UnitOfWork.CommitChanges();

            // Do the memebers reset
            Open();

            // The tree still holds the old record numbers, so it is built again from the packed records.
            ZapRTree();
            for (var k = 1; k <= Header.NumEntities; k++)
            {
                var s = (IShapeStorage) LoadShapeStorageObject(k);
                Layer.RTree.Insert(new RectReal(s.Xmin, s.Ymin, s.Xmax, s.Ymax), k);
            }
        }

        /// <summary>
        ///     Deletes all records and entries in the file based layer.
        /// </summary>
        /// <remarks>
        ///     <para>
        ///         The Zap method removes all records and resets the layer storage 
        ///         fo another allocation. This is useful for scratch layers such as 
        ///         those used in the find and query result functions where the layer
        ///         is a temporary result set.
        ///     </para>
        /// </remarks>
        public override void Zap()
        {
            Close();

            // All files are named after teh basename fo the layer
            var pt = Path.Combine(Path.GetDirectoryName(Layer.Layers.Gis.FileName), Layer.Name);
            // All three files share one base path built from the directory of the Gis file and the
            // layer name.
            var flName = Path.ChangeExtension(pt, ".gdata");
            if (File.Exists(flName))
                File.Delete(flName);
            flName = Path.ChangeExtension(pt, ".gidx");
            if (File.Exists(flName))
                File.Delete(flName);
            flName = Path.ChangeExtension(pt, ".grtree");
            if (File.Exists(flName))
                File.Delete(flName);

            // Create the main file
            flName = Path.ChangeExtension(pt, ".gdata");
            _DataStream = new StreamFiler(flName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            _Header.Clear();
            // The header area is filled with _Header.Size zero bytes, so the file is at least that
            // long even if SaveToStream writes fewer bytes.
            const byte filler = 0x00;
            var hdrSize = _Header.Size;
            for (var i = 0L; i < hdrSize; i++)
            {
                _DataStream.Writer.Write(filler);
            }
            _DataStream.Stream.Seek(0, SeekOrigin.Begin);
            Header.SaveToStream(_DataStream.Writer);
            _DataStream.Close();
            // With _DataStream null, the SaveLayerHeader call inside ZapRTree does nothing and
            // Open starts from a closed state.
            _DataStream = null;
            // Create the empty index
            flName = Path.ChangeExtension(pt, ".gidx");

            _IdxStream = new StreamFiler(flName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);

            var idx = new FileIndexHeader();
            idx.SaveToStream(_IdxStream.Writer);
            _IdxStream.Close();
            _IdxStream = null;

            // Create R Tree file
            ZapRTree();

            // A no-op delegate serves as the progress handler.
            Open(delegate { });
        }

        public override void ZapRTree()
        {
            lock (locker)
            {
                // Any open tree stream is released before FileMode.Create truncates the file.
                if (_RTreeStream != null)
                {
                    _RTreeStream.Dispose();
                    _RTreeStream = null;
                }

                _RTreeStream = new StreamFiler(Path.ChangeExtension(FileName, ".grtree"), FileMode.Create,
                                               FileAccess.ReadWrite, FileShare.ReadWrite);
                // Page 1 is the root, and slot 0 of the file holds the tree header.
                var rootPage = 1;
                _RTreeHeader.Clear();
                _RTreeHeader.RootOid = rootPage;
                _RTreeHeader.Depth = 0;
                _RTreeHeader.PageCount = 1;
                _RTreeHeader.Version = 1001;
                _RTreeHeader.BucketSize = 56;
                _RTreeHeader.LowerBound = 20;
                // NextAvail -1 means there are no free pages.
                _RTreeHeader.NextAvail = -1;

                // _Header and Layer.RTree get the same root, depth and bounds as the tree header,
                // so Open and SaveLayerHeader see one state.
                _Header.RTreePageCount = 1;
                _Header.RootOid = rootPage;
                _Header.Depth = 0;
                _Header.BucketSize = 56;
                _Header.LowerBound = 20;

                Layer.RTree.RootOid = rootPage;
                Layer.RTree.Depth = 0;
                Layer.RTree.BucketSize = _RTreeHeader.BucketSize;
                Layer.RTree.LowerBound = _RTreeHeader.LowerBound;

                _RTreeStream.Stream.Seek(0, SeekOrigin.Begin);
                _RTreeHeader.SaveToStream(_RTreeStream.Writer);

                // Create the ZERO page
                var pg = new RTreePage();
                pg.Clear();
                pg.FullEntries = 0;
                // Parent -1 marks the root, and an empty root is a leaf.
                pg.Parent = -1;
                pg.IsLeaf = true;

                // The root page sits at 1 << 11 = 2048.
                var ptr = (long) (rootPage << 11);
                _RTreeStream.Stream.Seek(ptr, SeekOrigin.Begin);
                pg.SaveToStream(_RTreeStream.Writer);

                _RTreeStream.Writer.Flush();

                // Persists the reset tree fields in the layer header. This is a no-op while the
                // data stream is closed.
                SaveLayerHeader();
            }
        }

        public override int GetRecordCount()
        {
            // Counts every record slot, including those flagged deleted.
            return Header.NumEntities;
        }


        /// <summary>
        /// Swaps the custom fields, also called the attributes here, between the two shape
        /// storage objects specified.
        /// </summary>
        public override void SwapCustomFields(ShapeItem item1, ShapeItem item2)
        {
            // Same custom fields
            foreach (CustomField cfLocal in Layer.CustomFields)
            {
                // The value of item2 is held aside before it is overwritten.
                var x = item2[cfLocal.FieldName];
                item2[cfLocal.FieldName] = item1[cfLocal.FieldName];
                item1[cfLocal.FieldName] = x;
            }
        }

        /// <summary>
        /// Swaps the custom fields between the two object.
        /// </summary>
        /// <param name="obj1">The custom storage object which houses the custom fields.</param>
        /// <param name="obj2">The custom storage object which houses the custom fields.</param>
        public override void SwapCustomFields(object obj1, object obj2)
        {
            var so1 = (FileShapeStorage) obj1;
            var so2 = (FileShapeStorage) obj2;
            // Same custom fields
            foreach (CustomField cfLocal in Layer.CustomFields)
            {
                var pi = _DbStorageType.GetProperty(cfLocal.FieldName);
                var o = pi.GetValue(so2.DbObject, null);
                pi.SetValue(so2.DbObject, pi.GetValue(so1.DbObject, null), null);
                pi.SetValue(so1.DbObject, o, null);
            }
        }

        /// <summary>
        /// Returns a list of oids of all the shape storage objects.
        /// </summary>
        public override List<int> GetAllShapeStorageObjectsIDs()
        {
            var ret = new List<int>();

            var idx = new FileIndexData();
            // Returns 1-based record numbers rather than DB Oids, and skips records flagged
            // deleted.
            lock (locker)
            {
                for (var j = 1; j <= Header.NumEntities; j++)
                {
                    _IdxStream.Stream.Seek(j * FileIndexData.Size(), SeekOrigin.Begin);
                    idx.LoadFromStream(_IdxStream.Reader);
                    if (idx.IsDeleted) continue;

                    ret.Add(j);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets a list of all shape storage objects.
        /// </summary>
        public override List<object> GetAllShapeStorageObjects()
        {
            var ret = new List<object>();

            // Deleted records are included here, unlike in GetAllShapeStorageObjectsIDs.
            for (var j = 1; j <= Header.NumEntities; j++)
            {
                var fls = LoadShapeStorage(j);
                if (fls == null)
                    continue;

                ret.Add(fls);
            }

            return ret;
        }

        /// <summary>
        /// Gets a list of shape storage objects listed by its oids.
        /// </summary>
        /// <param name="list">The list of oids.</param>
        public override List<object> LoadShapeStorageObjects(List<int> list)
        {
            var ret = new List<object>();

            for (var j = 0; j < list.Count; j++)
            {
                // Out-of-range numbers are skipped, so the result can be shorter than the input
                // list.
                var fls = LoadShapeStorage(list[j]);
                if (fls == null)
                    continue;

                ret.Add(fls);
            }

            return ret;
        }

        /// <summary>
        /// Starts a transaction.
        /// </summary>
        public override void BeginTransaction()
        {
        }

        /// <summary>
        /// Rolls back the most recent transaction.
        /// </summary>
        public override void Rollback()
        { }

        /// <summary>
        /// Commits the current transaction.
        /// </summary>
        public override void CommitTransaction()
        { }

        /// <summary>
        /// Opens the file based layer storage.
        /// </summary>
        public override void Open()
        {
            Open(null);
        }

        /// <summary>
        /// Saves the layer.
        /// </summary>
        public override void Save()
        {
            // The header is written before the flush so it reaches the file along with the
            // streams.
            SaveLayerHeader();
            Flush();
        }
    }
}
