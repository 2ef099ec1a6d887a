/*
 * Keeps one layer's shapes, attribute columns and R-tree pages in memory in a MapMemLayer and
 * serves them through the layer-storage contract. Shapes live in a dictionary keyed by object id.
 * The two nested enumerators walk either the whole dictionary, optionally skipping shapes flagged
 * as deleted, or a caller-supplied list of ids. Column types are mapped between MapMemDataType and
 * .NET types in both directions, and SaveLayerHeader copies the Layer's current properties and
 * custom fields into the header and columns. Nothing here writes to disk; MapMemStorage serializes
 * the MapMemLayer when the map is saved.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Windows;

namespace SolleVik.Core
{
    public class MemLayerStorage : BaseLayerStorage
    {
        #region Members

        /// <summary>
        /// Created together with the storage and only assigned here. MapMemStorage loads file data
        /// into it and saves it back out.
        /// </summary>
        private MapMemLayer _MapMemLayer = new MapMemLayer();

        #endregion

        #region Protected

        /// <summary>
        /// Walks all shapes of a MapMemLayer in the order the dictionary yields them. Current is
        /// the MapMemShape itself.
        /// </summary>
        public class MemShapesEnumerator : IShapeStorageEnumerator
        {
            /// <summary>
            /// Dictionary enumerators are structs, so this must stay a mutable field. Copying it
            /// into a local, or marking it readonly, would make MoveNext advance a copy. Adding or
            /// removing shapes while enumerating makes the next MoveNext throw.
            /// </summary>
            private Dictionary<int, MapMemShape>.Enumerator _Enumerator;

            private MapMemLayer _MapMemlayer;

            /// <summary>
            /// True unless the caller says otherwise, so the single-argument constructor also
            /// yields shapes flagged as deleted.
            /// </summary>
            private bool _IncludeDeleted = true;

            public MemShapesEnumerator(MapMemLayer mmlayer)
            {
                _MapMemlayer = mmlayer;
                _Enumerator = _MapMemlayer.Shapes.GetEnumerator();
            }

            public MemShapesEnumerator(MapMemLayer mmlayer, bool includeDeleted)
            {
                _MapMemlayer           = mmlayer;
                _Enumerator            = _MapMemlayer.Shapes.GetEnumerator();
                _IncludeDeleted        = includeDeleted;
            }

            #region IShapeStorageEnumerator Members

            public object Current
            {
                get { return _Enumerator.Current.Value; }
            }

            /// <summary>
            /// When deleted shapes are excluded, it keeps advancing until it reaches a live shape
            /// or the end. If the dictionary yields shape 1 live, shape 2 deleted and shape 3 live,
            /// successive calls stop on 1, then on 3, and then return false.
            /// </summary>
            public bool MoveNext()
            {
                bool ret = _Enumerator.MoveNext();
                if (!_IncludeDeleted)
                {
                    while (ret && _Enumerator.Current.Value.Deleted)
                    {
                        ret = _Enumerator.MoveNext();
                    }
                }

                return ret;
            }

            public void Reset()
            {
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                _Enumerator.Dispose();
            }

            #endregion

            #region IShapeStorageEnumerator Members

            public void BeginTransaction()
            {
            }

            public void RollbackTransaction()
            {
            }

            public void CommitTransaction()
            {
            }

            #endregion
        }

        /// <summary>
        /// Yields the shapes named in an id list, in list order. Deleted shapes and repeated ids
        /// come through as they are.
        /// </summary>
        public class MemShapeListEnumerator : IShapeStorageEnumerator
        {
            private MapMemLayer _MapMemLayer;

            private List<int> _Ol;

            /// <summary>
            /// Starts at -1, before the first MoveNext, and Reset puts it back there.
            /// </summary>
            private int _Index;

            public MemShapeListEnumerator(MapMemLayer mmlayer, List<int> ol)
            {
                _MapMemLayer         = mmlayer;
                _Ol                  = ol;
                _Index               = -1;
            }

            #region IShapeStorageEnumerator Members

            public object Current
            {
                get
                {
                    // Past the end, Current is null. An id absent from Shapes makes the dictionary
                    // lookup throw KeyNotFoundException.
                    if (_Index < _Ol.Count)
                        return _MapMemLayer.Shapes[_Ol[_Index]];
                    else
                        return null;
                }
            }

            public bool MoveNext()
            {
                _Index++;

                return _Index < _Ol.Count;
            }

            public void Reset()
            {
                _Index = -1;
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
            }

            #endregion

            #region IShapeStorageEnumerator Members

            public void BeginTransaction()
            {
            }

            public void RollbackTransaction()
            {
            }

            public void CommitTransaction()
            {
            }

            public void Open()
            {
            }

            #endregion
        }

        #endregion

        #region Public

        public MemLayerStorage(Layer layer)
            : base(layer, null)
        {
        }

        public MemLayerStorage(Layer layer, IProjector projector) 
            : base(layer, projector)
        {
        }

        public MapMemLayer MapMemLayer
        {
            get { return _MapMemLayer; }
        }

        /// <summary>
        /// Maps a stored column type to its .NET type. Null and any unlisted value give null, which
        /// PopulateCustomFields then passes on as the field's type.
        /// </summary>
        public Type GetTypeFromMemColumnType(MapMemDataType colType)
        {
            Type type = null;
            switch (colType)
            {
                case MapMemDataType.Null:
                    break;
                case MapMemDataType.Boolean:
                    type = typeof(bool);
                    break;
                case MapMemDataType.Byte:
                    type = typeof(byte);
                    break;
                case MapMemDataType.ByteArray:
                    type = typeof(byte[]);
                    break;
                case MapMemDataType.Char:
                    type = typeof(char);
                    break;
                case MapMemDataType.CharArray:
                    type = typeof(char[]);
                    break;
                case MapMemDataType.Decimal:
                    type = typeof(decimal);
                    break;
                case MapMemDataType.Double:
                    type = typeof(double);
                    break;
                case MapMemDataType.Int16:
                    type = typeof(Int16);
                    break;
                case MapMemDataType.Int32:
                    type = typeof(Int32); ;
                    break;
                case MapMemDataType.Int64:
                    type = typeof(Int64);
                    break;
                case MapMemDataType.SByte:
                    type = typeof(SByte);
                    break;
                case MapMemDataType.Single:
                    type = typeof(Single);
                    break;
                case MapMemDataType.String:
                    type = typeof(String);
                    break;
                case MapMemDataType.UInt16:
                    type = typeof(UInt16);
                    break;
                case MapMemDataType.UInt32:
                    type = typeof(UInt32);
                    break;
                case MapMemDataType.UInt64:
                    type = typeof(UInt64);
                    break;
                default:
                    break;
            }

            return type;
        }

        /// <summary>
        /// Works as the inverse of GetTypeFromMemColumnType using exact type equality. A nullable
        /// type or an unlisted type such as DateTime therefore maps to Null. For example,
        /// typeof(Int32) becomes Int32 and maps back to typeof(Int32).
        /// </summary>
        public MapMemDataType GetMemColumnTypeFromType(Type type)
        {
            MapMemDataType colType = MapMemDataType.Null;

            if (type == null)
                colType = MapMemDataType.Null;
            else if (type.Equals(typeof(string)))
                colType = MapMemDataType.String;
            else if (type.Equals(typeof(bool)))
                colType = MapMemDataType.Boolean;
            else if (type.Equals(typeof(byte)))
                colType = MapMemDataType.Byte;
            else if (type.Equals(typeof(byte[])))
                colType = MapMemDataType.ByteArray;
            else if (type.Equals(typeof(char)))
                colType = MapMemDataType.Char;
            else if (type.Equals(typeof(char[])))
                colType = MapMemDataType.CharArray;
            else if (type.Equals(typeof(decimal)))
                colType = MapMemDataType.Decimal;
            else if (type.Equals(typeof(double)))
                colType = MapMemDataType.Double;
            else if (type.Equals(typeof(Int16)))
                colType = MapMemDataType.Int16;
            else if (type.Equals(typeof(Int32)))
                colType = MapMemDataType.Int32;
            else if (type.Equals(typeof(Int64)))
                colType = MapMemDataType.Int64;
            else if (type.Equals(typeof(SByte)))
                colType = MapMemDataType.SByte;
            else if (type.Equals(typeof(Single)))
                colType = MapMemDataType.Single;
            else if (type.Equals(typeof(UInt16)))
                colType = MapMemDataType.UInt16;
            else if (type.Equals(typeof(UInt32)))
                colType = MapMemDataType.UInt32;
            else if (type.Equals(typeof(UInt64)))
                colType = MapMemDataType.UInt64;

            return colType;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Expects a MapMemShape. Any other object leaves mmShape null, and reading ID then throws.
        /// </summary>
        public override int GetObjectID(object xshape)
        {
            MapMemShape mmShape = xshape as MapMemShape;
            
            return mmShape.ID;
        }

        /// <summary>
        /// Rebuilds the layer's field list from the stored columns in column order, replacing
        /// whatever fields the layer had.
        /// </summary>
        public override void PopulateCustomFields()
        {
            Layer.CustomFields.Clear();

            foreach (MapMemCustomField column in _MapMemLayer.Columns)
            {
                Layer.CustomFields.Add(column.Name, GetTypeFromMemColumnType(column.Type));
            }
        }

        /// <summary>
        /// Returns the live header object, so any change the caller makes to it goes straight into
        /// the stored layer data.
        /// </summary>
        public override ILayerHeader LoadLayerHeader()
        {
            return _MapMemLayer.Header;
        }

        public override void Open()
        {
        }

        /// <summary>
        /// Pushes the Layer's current name, bounds, flags, coordinate settings, tolerance, marker
        /// size, zoom range and R-tree parameters into the header and stamps version 100. It then
        /// replaces all columns with the Layer's custom fields. Values already held in shapes are
        /// left alone; only the column definitions change.
        /// </summary>
        public override void SaveLayerHeader()
        {
            _MapMemLayer.Header.Name        = Layer.Name;
            _MapMemLayer.Header.Version     = 100;
            _MapMemLayer.Header.ZOrder      = Layer.ZOrder;
            _MapMemLayer.Header.Xmin        = Layer.Bounds.Xmin;
            _MapMemLayer.Header.Ymin        = Layer.Bounds.Ymin;
            _MapMemLayer.Header.Xmax        = Layer.Bounds.Xmax;
            _MapMemLayer.Header.Ymax        = Layer.Bounds.Ymax;
            _MapMemLayer.Header.Visible     = Layer.Visible;
            _MapMemLayer.Header.Selectable  = Layer.Selectable;
            _MapMemLayer.Header.Editable    = Layer.Editable;
            _MapMemLayer.Header.CoordSystem = Layer.CoordSystem;
            _MapMemLayer.Header.CoordUnits  = Layer.CoordUnits;

            _MapMemLayer.Header.Tolerance   = Layer.Tolerance;

            _MapMemLayer.Header.MarkerWidth = Layer.MarkerSize.Width;
            _MapMemLayer.Header.MarkerHeight = Layer.MarkerSize.Height;

            _MapMemLayer.Header.ZoomRange_Enabled = Layer.ZoomRange.Enabled;
            _MapMemLayer.Header.ZoomRange_RangeMin = Layer.ZoomRange.RangeMin;
            _MapMemLayer.Header.ZoomRange_RangeMax = Layer.ZoomRange.RangeMax;

            _MapMemLayer.Header.RootOid = Layer.RTree.RootOid;

            _MapMemLayer.Header.Depth = Layer.RTree.Depth;

            _MapMemLayer.Header.BucketSize = Layer.RTree.BucketSize;

            _MapMemLayer.Header.LowerBound = Layer.RTree.LowerBound;

            _MapMemLayer.Columns.Clear();
            foreach (CustomField field in Layer.CustomFields)
            {
                MapMemCustomField col = new MapMemCustomField();
                col.Name = field.FieldName;
                col.Type = GetMemColumnTypeFromType(field.DataType);
                col.Caption = field.Caption;

                _MapMemLayer.Columns.Add(col);
            }
        }

        /// <summary>
        /// Updates only the bounds and R-tree parameters. Name, flags, zoom range and columns keep
        /// their current values.
        /// </summary>
        public void SaveRTreeHeader()
        {
            _MapMemLayer.Header.Xmin = Layer.Bounds.Xmin;
            _MapMemLayer.Header.Ymin = Layer.Bounds.Ymin;
            _MapMemLayer.Header.Xmax = Layer.Bounds.Xmax;
            _MapMemLayer.Header.Ymax = Layer.Bounds.Ymax;

            _MapMemLayer.Header.RootOid = Layer.RTree.RootOid;

            _MapMemLayer.Header.Depth = Layer.RTree.Depth;

            _MapMemLayer.Header.BucketSize = Layer.RTree.BucketSize;

            _MapMemLayer.Header.LowerBound = Layer.RTree.LowerBound;
        }

        /// <summary>
        /// Stores a fresh page object instead of the caller's, so the caller can keep reusing its
        /// own page. The id comes from MapMemLayer.AddRTreePage.
        /// </summary>
        public override int AddRTreePage(RTreePage page)
        {
            RTreePage newPage = new RTreePage();
            newPage.Parent = page.Parent;
            newPage.IsLeaf = page.IsLeaf;
            newPage.FullEntries = page.FullEntries;
            // Each page has 56 entry slots, matching the bucket size that AddLayer sets.
            for (int i = 0; i < 56; i++)
            {
                newPage.Entries[i] = page.Entries[i];
            }
            
            return _MapMemLayer.AddRTreePage(newPage); ;
        }

        /// <summary>
        /// Fills the caller's page from the stored one instead of handing out the stored page
        /// object, so later edits to the caller's page do not reach the store until
        /// UpdateRTreePage.
        /// </summary>
        public override void LoadRTreePage(int oid, RTreePage page)
        {
            RTreePage mrtpage = _MapMemLayer.RTreePages[oid];
            page.Parent = mrtpage.Parent;
            page.IsLeaf = mrtpage.IsLeaf;
            page.FullEntries = mrtpage.FullEntries;
            for (int i = 0; i < 56; i++)
                page.Entries[i] = mrtpage.Entries[i];
        }

        /// <summary>
        /// Overwrites the stored page in place with the caller's values.
        /// </summary>
        public override void UpdateRTreePage(int oid, RTreePage page)
        {
            RTreePage mrtpage = _MapMemLayer.RTreePages[oid];
            mrtpage.Parent = page.Parent;
            mrtpage.IsLeaf = page.IsLeaf;
            mrtpage.FullEntries = page.FullEntries;
            for (int i = 0; i < 56; i++)
                mrtpage.Entries[i] = page.Entries[i];
        }

        /// <summary>
        /// An unknown oid is ignored.
        /// </summary>
        public override void DeleteRTreePage(int oid)
        {
            if (_MapMemLayer.RTreePages.ContainsKey(oid))
                _MapMemLayer.RTreePages.Remove(oid);
        }

        public override IShapeStorageEnumerator GetStorageEnumerator(bool includeDeleted)
        {
            return new MemShapesEnumerator(_MapMemLayer, includeDeleted);
        }

        public override IShapeStorageEnumerator GetStorageEnumerator()
        {
            return new MemShapesEnumerator(_MapMemLayer);
        }

        public override IShapeStorageEnumerator GetStorageEnumerator(List<int> ol)
        {
            return new MemShapeListEnumerator(_MapMemLayer, ol);
        }

        /// <summary>
        /// Reuses the list enumerator over a one-element list, so a missing oid throws on the first
        /// read of Current.
        /// </summary>
        public override IShapeStorageEnumerator GetStorageEnumerator(int oid)
        {
            return new MemShapeListEnumerator(_MapMemLayer, new List<int>() { oid});
        }

        /// <summary>
        /// The new shape is not yet part of the layer; it gets an id only once it is passed to
        /// AddShapeStorageObject.
        /// </summary>
        public override object InstantiateShapeStorageObject()
        {
            return new MapMemShape();
        }

        /// <summary>
        /// Values go in through the shape's field-name indexer. A non-MapMemShape argument leaves
        /// mmshape null, and the call throws.
        /// </summary>
        public override void SetCustomFieldValue(object xshape, string fieldName, object value)
        {
            MapMemShape mmshape = xshape as MapMemShape;
            mmshape[fieldName] = value;
        }

        public override object GetCustomFieldValue(object xshape, string fieldName)
        {
            MapMemShape mmshape = xshape as MapMemShape;

            return mmshape[fieldName];
        }

        public override int AddShapeStorageObject(object xshape)
        {
            MapMemShape mmShape = xshape as MapMemShape;

            int oid = _MapMemLayer.AddShape(mmShape);

            return oid;
        }

        /// <summary>
        /// Returns the stored instance itself, whether or not it is flagged as deleted, and null
        /// for an unknown oid.
        /// </summary>
        public override object LoadShapeStorageObject(int oid)
        {
            MapMemShape mmShape;

            if (_MapMemLayer.Shapes.TryGetValue(oid, out mmShape))
                return mmShape;
            else
                return null;
        }

        /// <summary>
        /// Reports success without touching the store. Shapes handed out by LoadShapeStorageObject
        /// are the stored instances, so edits made to them are already in place.
        /// </summary>
        public override bool UpdateShapeStorageObject(object xshape)
        {
            return true;
        }

        /// <summary>
        /// Copies every column value from one stored shape to another, matched by column name. If
        /// either id is missing, the dictionary lookup throws.
        /// </summary>
        public override void CopyCustomFields(int sourceID, int destID)
        {
            MapMemShape sourceShape      = _MapMemLayer.Shapes[sourceID];
            MapMemShape destShape        = _MapMemLayer.Shapes[destID];

            for (int i = 0; i < _MapMemLayer.Columns.Count; i++)
            {
                destShape[_MapMemLayer.Columns[i].Name] = sourceShape[_MapMemLayer.Columns[i].Name];
            }
        }

        public override void Pack()
        {

        }

        /// <summary>
        /// Empties the layer and restarts both id counters at 0. It then creates a new empty root
        /// leaf page and points the layer's R-tree at it with depth 0, so the layer stays usable
        /// straight away.
        /// </summary>
        public override void Zap()
        {
            _MapMemLayer.Shapes.Clear();
            _MapMemLayer.RTreePages.Clear();

            _MapMemLayer.CurrentShapeID = 0;
            _MapMemLayer.CurrentRTreePageID = 0;

            RTreePage page = new RTreePage();
            page.Parent = -1;
            page.FullEntries = 0;
            page.IsLeaf = true;

            int oid = AddRTreePage(page);

            Layer.RTree.RootOid = oid;
            Layer.RTree.Depth = 0;
        }

        /// <summary>
        /// Unlike Zap, this keeps the shapes and creates no root page. Layer.RTree is not updated
        /// either, so the caller has to rebuild the tree afterwards.
        /// </summary>
        public override void ZapRTree()
        {
            _MapMemLayer.RTreePages.Clear();
            _MapMemLayer.CurrentRTreePageID = 0;
        }

        /// <summary>
        /// Counts shapes flagged as deleted too, unlike GetAllShapeStorageObjectsIDs.
        /// </summary>
        public override int GetRecordCount()
        {
            return _MapMemLayer.Shapes.Count;
        }

        /// <summary>
        /// Exchanges the value of every column between two shapes through a temporary. Both
        /// arguments must be MapMemShape instances.
        /// </summary>
        public override void SwapCustomFields(object obj1, object obj2)
        {
            MapMemShape shape1 = obj1 as MapMemShape;
            MapMemShape shape2 = obj2 as MapMemShape;

            for (int i = 0; i < _MapMemLayer.Columns.Count; i++)
            {
                object fieldValue = shape1[_MapMemLayer.Columns[i].Name];
                shape1[_MapMemLayer.Columns[i].Name] = shape2[_MapMemLayer.Columns[i].Name];
                shape2[_MapMemLayer.Columns[i].Name] = fieldValue;
            }
        }

        /// <summary>
        /// Does the same exchange on ShapeItem objects through their field-name indexers.
        /// </summary>
        public override void SwapCustomFields(ShapeItem item1, ShapeItem item2)
        {
            for (int i = 0; i < _MapMemLayer.Columns.Count; i++)
            {
                object fieldValue = item1[_MapMemLayer.Columns[i].Name];
                item1[_MapMemLayer.Columns[i].Name] = item2[_MapMemLayer.Columns[i].Name];
                item2[_MapMemLayer.Columns[i].Name] = fieldValue;
            }
        }

        /// <summary>
        /// Collects the ids of shapes not flagged as deleted, in the order the dictionary yields
        /// them.
        /// </summary>
        public override List<int> GetAllShapeStorageObjectsIDs()
        {
            List<int> list = new List<int>();

            foreach (KeyValuePair<int, MapMemShape> entry in _MapMemLayer.Shapes)
            {
                if (entry.Value.Deleted)
                    continue;

                list.Add(entry.Key);
            }

            return list;
        }

        /// <summary>
        /// Uses the same filter as GetAllShapeStorageObjectsIDs but returns the stored instances
        /// themselves.
        /// </summary>
        public override List<object> GetAllShapeStorageObjects()
        {
            List<object> list = new List<object>();

            foreach (KeyValuePair<int, MapMemShape> entry in _MapMemLayer.Shapes)
            {
                if (entry.Value.Deleted)
                    continue;

                list.Add(entry.Value);
            }

            return list;
        }

        /// <summary>
        /// Keeps the order of the requested ids, silently skips unknown ones, and includes shapes
        /// flagged as deleted.
        /// </summary>
        public override List<object> LoadShapeStorageObjects(List<int> list)
        {
            List<object> shapeList = new List<object>();

            MapMemShape mmShape;
            foreach (int oid in list)
            {
                if (_MapMemLayer.Shapes.TryGetValue(oid, out mmShape))
                    shapeList.Add(mmShape);
            }

            return shapeList;
        }

        public override void BeginTransaction()
        {
        }

        public override void Rollback()
        {
        }

        public override void CommitTransaction()
        {
        }

        /// <summary>
        /// Only refreshes the in-memory header and columns. The data reaches disk when
        /// MapMemStorage.Save writes the map file.
        /// </summary>
        public override void Save()
        {
            SaveLayerHeader();
        }

        #endregion
    }
}
