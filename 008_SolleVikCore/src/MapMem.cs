/*
 * Reads and writes a map header, its shapes and whole layers as a flat binary stream using
 * BinaryReader and BinaryWriter. Each class pairs LoadFromStream with SaveToStream, and the load
 * side reads the fields in exactly the order the save side writes them, so any change to one must
 * be mirrored in the other. MapMemLayer nests the others: it writes its own ID counters, then its
 * layer header, its columns, its shapes and its R-tree pages, each list preceded by a count.
 * Optional strings carry a one-byte presence flag, and shape custom values carry a one-byte
 * MapMemDataType tag.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;

namespace SolleVik.Core
{
    /// <summary>
    /// Map-level settings (extent, current and aerial-view layer names, last view, coordinate
    /// system, background colour and grid) with a fixed binary layout; the field order in
    /// LoadFromStream and SaveToStream defines the format.
    /// </summary>
    [Serializable]
    public class MapMemHeader : IMapHeader
    {
        /// <summary>
        /// Loaded from and saved to the stream as is; nothing in this class checks or changes it.
        /// </summary>
        private short _Version;
        private double _Xmin;
        private double _Ymin;
        private double _Xmax;
        private double _Ymax;
        private string _CurrentLayerName;
        private string _AerialViewLayerName;
        private double _LastViewXmin;
        private double _LastViewYmin;
        private double _LastViewXmax;
        private double _LastViewYmax;
        /// <summary>
        /// These defaults hold only until LoadFromStream overwrites them.
        /// </summary>
        private CoordSystem _CoordSystem = CoordSystem.LatLon;
        private CoordUnits _CoordUnits = CoordUnits.degrees;
        /// <summary>
        /// Kept as a 32-bit ARGB integer so it can be written with a single Int32; Color.FromArgb
        /// turns it back into a Color.
        /// </summary>
        private int _BackgroundColor = Color.WhiteSmoke.ToArgb();
        private double _GridSeparationX;
        private double _GridSeparationY;
        private double _GridOffsetX;
        private double _GridOffsetY;
        private double _GridSnapX;
        private double _GridSnapY;

        public short Version { get { return _Version; } set { _Version = value; } }
        public double Xmin { get { return _Xmin; } set { _Xmin = value; } }
        public double Ymin { get { return _Ymin; } set { _Ymin = value; } }
        public double Xmax { get { return _Xmax; } set { _Xmax = value; } }
        public double Ymax { get { return _Ymax; } set { _Ymax = value; } }
        public string CurrentLayerName { get { return _CurrentLayerName; } set { _CurrentLayerName = value; } }
        public string AerialViewLayerName { get { return _AerialViewLayerName; } set { _AerialViewLayerName = value; } }
        public double LastViewXmin { get { return _LastViewXmin; } set { _LastViewXmin = value; } }
        public double LastViewYmin { get { return _LastViewYmin; } set { _LastViewYmin = value; } }
        public double LastViewXmax { get { return _LastViewXmax; } set { _LastViewXmax = value; } }
        public double LastViewYmax { get { return _LastViewYmax; } set { _LastViewYmax = value; } }
        public CoordSystem CoordSystem { get { return _CoordSystem; } set { _CoordSystem = value; } }
        public CoordUnits CoordUnits { get { return _CoordUnits; } set { _CoordUnits = value; } }
        public int BackgroundColor { get { return _BackgroundColor; } set { _BackgroundColor = value; } }
        public double GridSeparationX { get { return _GridSeparationX; } set { _GridSeparationX = value; } }
        public double GridSeparationY { get { return _GridSeparationY; } set { _GridSeparationY = value; } }
        public double GridOffsetX { get { return _GridOffsetX; } set { _GridOffsetX = value; } }
        public double GridOffsetY { get { return _GridOffsetY; } set { _GridOffsetY = value; } }
        public double GridSnapX { get { return _GridSnapX; } set { _GridSnapX = value; } }
        public double GridSnapY { get { return _GridSnapY; } set { _GridSnapY = value; } }

        public void LoadFromStream(BinaryReader reader)
        {
            // Order is fixed: version, extent, two flagged strings, last view, two enums as Int32,
            // colour, then six grid doubles. Reading a stream written by another layout misaligns
            // every later field.
            this._Version = reader.ReadInt16();
            this._Xmin = reader.ReadDouble();
            this._Ymin = reader.ReadDouble();
            this._Xmax = reader.ReadDouble();
            this._Ymax = reader.ReadDouble();
            // A zero flag byte means no string follows, so the name comes back as string.Empty; a
            // null name saved earlier therefore loads as empty, not null.
            this._CurrentLayerName = (reader.ReadByte() != 0 ? reader.ReadString() : string.Empty);
            this._AerialViewLayerName = (reader.ReadByte() != 0 ? reader.ReadString() : string.Empty);
            this._LastViewXmin = reader.ReadDouble();
            this._LastViewYmin = reader.ReadDouble();
            this._LastViewXmax = reader.ReadDouble();
            this._LastViewYmax = reader.ReadDouble();
            // Enums are read as raw Int32 and cast without a range check, so an unknown stored
            // number becomes an enum value outside the named members.
            this._CoordSystem = (CoordSystem)reader.ReadInt32();
            this._CoordUnits = (CoordUnits)reader.ReadInt32();
            this._BackgroundColor = reader.ReadInt32();
            this._GridSeparationX = reader.ReadDouble();
            this._GridSeparationY = reader.ReadDouble();
            this._GridOffsetX = reader.ReadDouble();
            this._GridOffsetY = reader.ReadDouble();
            this._GridSnapX = reader.ReadDouble();
            this._GridSnapY = reader.ReadDouble();
        }
        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write(this._Version);
            writer.Write(this._Xmin);
            writer.Write(this._Ymin);
            writer.Write(this._Xmax);
            writer.Write(this._Ymax);
            // Null and empty names both write flag 0 and no string, which keeps the read side in
            // step because it only calls ReadString after a non-zero flag.
            byte hasValue = (!string.IsNullOrEmpty(this._CurrentLayerName) ? (byte)1 : (byte)0);
            writer.Write(hasValue);
            if (hasValue != 0) writer.Write(this._CurrentLayerName);
            hasValue = (!string.IsNullOrEmpty(this._AerialViewLayerName) ? (byte)1 : (byte)0);
            writer.Write(hasValue);
            if (hasValue != 0) writer.Write(this._AerialViewLayerName);
            writer.Write(this._LastViewXmin);
            writer.Write(this._LastViewYmin);
            writer.Write(this._LastViewXmax);
            writer.Write(this._LastViewYmax);
            // Enums are written through an int so they take exactly the four bytes ReadInt32
            // expects.
            int tmpInt = (int)this._CoordSystem;
            writer.Write(tmpInt);
            tmpInt = (int)this._CoordUnits;
            writer.Write(tmpInt);
            writer.Write(this._BackgroundColor);
            writer.Write(this._GridSeparationX);
            writer.Write(this._GridSeparationY);
            writer.Write(this._GridOffsetX);
            writer.Write(this._GridOffsetY);
            writer.Write(this._GridSnapX);
            writer.Write(this._GridSnapY);
        }
    }

    /// <summary>
    /// One stored shape: its bounding box, point and part counts, a raw geometry byte array and a
    /// dictionary of named custom values. Its ID is not part of its own stream; MapMemLayer writes
    /// the ID before each shape and sets it after loading.
    /// </summary>
    public class MapMemShape : IShapeStorage
    {
        /// <summary>
        /// Holds custom values by field name; names are matched with the dictionary's default,
        /// case-sensitive string comparison.
        /// </summary>
        private Dictionary<string, object> _CustomFieldValues = new Dictionary<string, object>();

        private int _ID;
        private int _TypeID;
        private bool _Deleted;
        private double _Xmin;
        private double _Ymin;
        private double _Xmax;
        private double _Ymax;
        private int _NumPoints;
        private int _NumParts;
        /// <summary>
        /// Opaque to this class; it is only copied to and from the stream with a length prefix.
        /// </summary>
        private byte[] _Geometry;
        public int ID { get { return _ID; } set { _ID = value; } }
        public int TypeID { get { return _TypeID; } set { _TypeID = value; } }
        public bool Deleted { get { return _Deleted; } set { _Deleted = value; } }
        public double Xmin { get { return _Xmin; } set { _Xmin = value; } }
        public double Ymin { get { return _Ymin; } set { _Ymin = value; } }
        public double Xmax { get { return _Xmax; } set { _Xmax = value; } }
        public double Ymax { get { return _Ymax; } set { _Ymax = value; } }
        public int NumPoints { get { return _NumPoints; } set { _NumPoints = value; } }
        public int NumParts { get { return _NumParts; } set { _NumParts = value; } }
        public byte[] Geometry { get { return _Geometry; } set { _Geometry = value; } }
        public object this[string name]
        {
            get
            {
                object value;
                // A missing name yields null rather than an exception, so callers cannot tell a
                // missing field from one stored as null.
                if (_CustomFieldValues.TryGetValue(name, out value))
                {
                    return value;
                }
                else return null;
            }
            set
            {
                // Adds on first use and overwrites afterwards; a null name makes the dictionary
                // throw ArgumentNullException.
                if (!_CustomFieldValues.ContainsKey(name))
                {
                    _CustomFieldValues.Add(name, value);
                }
                else
                {
                    _CustomFieldValues[name] = value;
                }
            }
        }

        public void LoadFromStream(BinaryReader reader)
        {
            // The version is read only to advance past it; its value does not change how the rest
            // is parsed.
            short versionNumber = reader.ReadInt16();
            this._TypeID = reader.ReadInt32();
            this._Deleted = (reader.ReadByte() == 0 ? false : true);
            this._Xmin = reader.ReadDouble();
            this._Ymin = reader.ReadDouble();
            this._Xmax = reader.ReadDouble();
            this._Ymax = reader.ReadDouble();
            this._NumPoints = reader.ReadInt32();
            this._NumParts = reader.ReadInt32();
            // The geometry is length-prefixed; a size of 0 (as written for a null Geometry) loads
            // as an empty array, not null.
            int geometrySize = reader.ReadInt32();
            this._Geometry = reader.ReadBytes(geometrySize);
            // Clearing first means loading into a reused shape replaces its fields instead of
            // merging with them.
            this._CustomFieldValues.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // Keys use the same flag-then-string layout as values, so a key saved as null or
                // empty is read back as string.Empty.
                string key = (reader.ReadByte() != 0 ? reader.ReadString() : string.Empty);
                object value = null;
                // Each value starts with a type byte. Null has no case, so value stays null and no
                // bytes are read; any unknown type byte is treated the same way, which would leave
                // the reader misaligned if that type had written data.
                switch ((MapMemDataType)reader.ReadByte())
                {
                    case MapMemDataType.Boolean:
                        value = (reader.ReadByte() == 0 ? false : true);
                        break;
                    case MapMemDataType.Byte:
                        value = reader.ReadByte();
                        break;
                    case MapMemDataType.ByteArray:
                        // geometrySize is reused here as the array length; it no longer holds the
                        // geometry size after the first array field.
                        geometrySize = reader.ReadInt32();
                        value = reader.ReadBytes(geometrySize);
                        break;
                    case MapMemDataType.Char:
                        // ReadChar decodes with the reader's encoding, so the reader must use the
                        // same encoding as the writer that wrote the char.
                        value = reader.ReadChar();
                        break;
                    case MapMemDataType.CharArray:
                        geometrySize = reader.ReadInt32();
                        value = reader.ReadChars(geometrySize);
                        break;
                    case MapMemDataType.Decimal:
                        value = reader.ReadDecimal();
                        break;
                    case MapMemDataType.Double:
                        value = reader.ReadDouble();
                        break;
                    case MapMemDataType.Int16:
                        value = reader.ReadInt16();
                        break;
                    case MapMemDataType.Int32:
                        value = reader.ReadInt32();
                        break;
                    case MapMemDataType.Int64:
                        value = reader.ReadInt64();
                        break;
                    case MapMemDataType.SByte:
                        value = reader.ReadSByte();
                        break;
                    case MapMemDataType.Single:
                        value = reader.ReadSingle();
                        break;
                    case MapMemDataType.String:
                        // Strings carry their own presence flag after the type byte; an empty
                        // string written with flag 0 is read back as string.Empty.
                        value = (reader.ReadByte() != 0 ? reader.ReadString() : string.Empty);
                        break;
                    case MapMemDataType.UInt16:
                        value = reader.ReadUInt16();
                        break;
                    case MapMemDataType.UInt32:
                        value = reader.ReadUInt32();
                        break;
                    case MapMemDataType.UInt64:
                        value = reader.ReadUInt64();
                        break;
                }
                // Add throws on a repeated key; keys written from one dictionary are unique, but a
                // null key and an empty key would both load as string.Empty.
                this._CustomFieldValues.Add(key, value);
            }
        }
        public void SaveToStream(BinaryWriter writer)
        {
            // Always writes 100, whatever version a loaded shape carried.
            short versionNumber = 100;
            writer.Write(versionNumber);
            writer.Write(this._TypeID);
            byte hasValue = (this._Deleted ? (byte)1 : (byte)0);
            writer.Write(hasValue);
            writer.Write(this._Xmin);
            writer.Write(this._Ymin);
            writer.Write(this._Xmax);
            writer.Write(this._Ymax);
            writer.Write(this._NumPoints);
            writer.Write(this._NumParts);
            // A null Geometry is written as length 0 with no bytes, matching the ReadBytes(0) on
            // load.
            int geometrySize = (this._Geometry != null ? this._Geometry.Length : 0);
            writer.Write(geometrySize);
            if (this._Geometry != null) writer.Write(this._Geometry);
            int count = this._CustomFieldValues.Count;
            writer.Write(count);
            // The count written above must equal the number of entries written here, since the
            // reader loops exactly that many times.
            foreach (KeyValuePair<string, object> item in this._CustomFieldValues)
            {
                hasValue = (!string.IsNullOrEmpty(item.Key) ? (byte)1 : (byte)0);
                writer.Write(hasValue);
                if (hasValue != 0) writer.Write(item.Key);
                // Each branch writes the type byte first and then the value in the form the
                // matching read case expects; for example an int 7 becomes the Int32 tag byte
                // followed by four bytes for 7.
                MapMemDataType dataType = MapMemDataType.Null;
                if (item.Value == null)
                {
                    dataType = MapMemDataType.Null;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                }
                else if (item.Value is bool)
                {
                    dataType = MapMemDataType.Boolean;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((bool)item.Value);
                }
                else if (item.Value is byte)
                {
                    dataType = MapMemDataType.Byte;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((byte)item.Value);
                }
                else if (item.Value is byte[])
                {
                    dataType = MapMemDataType.ByteArray;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    geometrySize = ((byte[])item.Value).Length;
                    writer.Write(geometrySize);
                    writer.Write((byte[])item.Value);
                }
                else if (item.Value is char)
                {
                    dataType = MapMemDataType.Char;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((char)item.Value);
                }
                else if (item.Value is char[])
                {
                    dataType = MapMemDataType.CharArray;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    geometrySize = ((char[])item.Value).Length;
                    writer.Write(geometrySize);
                    writer.Write((char[])item.Value);
                }
                else if (item.Value is decimal)
                {
                    dataType = MapMemDataType.Decimal;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    // BinaryWriter writes a decimal as 16 bytes, which ReadDecimal consumes in
                    // full.
                    writer.Write((decimal)item.Value);
                }
                else if (item.Value is double)
                {
                    dataType = MapMemDataType.Double;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((double)item.Value);
                }
                else if (item.Value is short)
                {
                    dataType = MapMemDataType.Int16;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((short)item.Value);
                }
                else if (item.Value is int)
                {
                    dataType = MapMemDataType.Int32;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((int)item.Value);
                }
                else if (item.Value is long)
                {
                    dataType = MapMemDataType.Int64;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((long)item.Value);
                }
                else if (item.Value is sbyte)
                {
                    dataType = MapMemDataType.SByte;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((sbyte)item.Value);
                }
                else if (item.Value is float)
                {
                    dataType = MapMemDataType.Single;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((float)item.Value);
                }
                else if (item.Value is string)
                {
                    dataType = MapMemDataType.String;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    string value = (string)item.Value;
                    hasValue = (!string.IsNullOrEmpty(value) ? (byte)1 : (byte)0);
                    writer.Write(hasValue);
                    if (hasValue != 0) writer.Write(value);
                }
                else if (item.Value is ushort)
                {
                    dataType = MapMemDataType.UInt16;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((ushort)item.Value);
                }
                else if (item.Value is uint)
                {
                    dataType = MapMemDataType.UInt32;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((uint)item.Value);
                }
                else if (item.Value is ulong)
                {
                    dataType = MapMemDataType.UInt64;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                    writer.Write((ulong)item.Value);
                }
                else
                {
                    dataType = MapMemDataType.Null;
                    byte dataTypeByte = (byte)dataType;
                    writer.Write(dataTypeByte);
                }
            }
        }
    }

    /// <summary>
    /// One layer: its header, column definitions, shapes keyed by ID and R-tree pages keyed by ID,
    /// plus the two counters that hand out those IDs.
    /// </summary>
    public class MapMemLayer
    {
        private MapMemLayerHeader _Header = new MapMemLayerHeader();
        /// <summary>
        /// Last page ID handed out; AddRTreePage increments before use, so the first page gets 1.
        /// </summary>
        private int _CurrentRTreePageID = 0;
        private Dictionary<int, RTreePage> _RTreePages = new Dictionary<int, RTreePage>();
        /// <summary>
        /// Last shape ID handed out; as with pages, the first shape gets 1, and the counter is
        /// saved and loaded so IDs keep rising across sessions.
        /// </summary>
        private int _CurrentShapeID = 0;
        private Dictionary<int, MapMemShape> _Shapes = new Dictionary<int, MapMemShape>();
        private List<MapMemCustomField> _Columns = new List<MapMemCustomField>();

        public MapMemLayerHeader Header { get { return this._Header; } }
        /// <summary>
        /// Setting the counter below an existing key makes a later AddRTreePage throw, because
        /// Dictionary.Add rejects a duplicate key.
        /// </summary>
        public int CurrentRTreePageID { get { return _CurrentRTreePageID; } set { _CurrentRTreePageID = value; } }
        public Dictionary<int, RTreePage> RTreePages { get { return this._RTreePages; } }
        public int AddRTreePage(RTreePage page)
        {
            // Pre-increment: with the counter at 4, the page is stored under 5 and 5 is returned.
            _CurrentRTreePageID++;
            this._RTreePages.Add(_CurrentRTreePageID, page);
            return _CurrentRTreePageID;
        }
        public int CurrentShapeID { get { return _CurrentShapeID; } set { _CurrentShapeID = value; } }
        public Dictionary<int, MapMemShape> Shapes { get { return this._Shapes; } }
        public int AddShape(MapMemShape xshape)
        {
            // The shape's own ID is overwritten with the new one, so any ID the caller set is
            // discarded.
            _CurrentShapeID++;
            xshape.ID = _CurrentShapeID;
            this._Shapes.Add(_CurrentShapeID, xshape);
            return _CurrentShapeID;
        }
        public List<MapMemCustomField> Columns { get { return this._Columns; } }

        /// <summary>
        /// Only the collections are emptied; the header and both ID counters keep their values, so
        /// IDs issued after a Clear continue from where they were and are not reused.
        /// </summary>
        public void Clear()
        {
            this._Columns.Clear();
            this._Shapes.Clear();
            this._RTreePages.Clear();
        }
        public void LoadFromStream(BinaryReader reader)
        {
            // The version is read to skip it; the counters are restored next so later Add calls
            // keep issuing IDs above the loaded ones.
            short versionNumber = reader.ReadInt16();
            this._CurrentRTreePageID = reader.ReadInt32();
            this._CurrentShapeID = reader.ReadInt32();
            // The layer header is read in the middle of the layer stream, so its length must match
            // what its SaveToStream wrote or the column count that follows is misread.
            this._Header.LoadFromStream(reader);
            int size = reader.ReadInt32();
            this._Columns.Clear();
            for (int i = 0; i < size; i++)
            {
                Core.MapMemCustomField field = new SolleVik.Core.MapMemCustomField();
                field.LoadFromStream(reader);
                this._Columns.Add(field);
            }
            this._Shapes.Clear();
            size = reader.ReadInt32();
            for (int i = 0; i < size; i++)
            {
                // Each shape is preceded by its dictionary key; the ID is assigned after
                // LoadFromStream because the shape's own stream does not carry it.
                int id = reader.ReadInt32();
                Core.MapMemShape xshape = new SolleVik.Core.MapMemShape();
                xshape.LoadFromStream(reader);
                xshape.ID = id;
                // A repeated ID in the stream makes Add throw, leaving the layer partly loaded.
                this._Shapes.Add(id, xshape);
            }
            this._RTreePages.Clear();
            size = reader.ReadInt32();
            for (int i = 0; i < size; i++)
            {
                // Pages are stored under the ID read from the stream, not renumbered through
                // AddRTreePage, so their IDs survive a round trip.
                int id = reader.ReadInt32();
                RTreePage page = new RTreePage();
                page.LoadFromStream(reader);
                this._RTreePages.Add(id, page);
            }
        }
        public void SaveToStream(BinaryWriter writer)
        {
            // Always writes 100; the layout that follows is counters, header, columns, shapes,
            // then pages, and LoadFromStream must read them in this order.
            short versionNumber = 100;
            writer.Write(versionNumber);
            writer.Write(this._CurrentRTreePageID);
            writer.Write(this._CurrentShapeID);
            this._Header.SaveToStream(writer);
            int size = this._Columns.Count;
            writer.Write(size);
            foreach (MapMemCustomField column in this._Columns)
            {
                column.SaveToStream(writer);
            }
            size = this._Shapes.Count;
            writer.Write(size);
            // Writing the key before each shape is what lets LoadFromStream restore the shape IDs.
            foreach (KeyValuePair<int, MapMemShape> pair in _Shapes)
            {
                writer.Write(pair.Key);
                pair.Value.SaveToStream(writer);
            }
            size = this._RTreePages.Count;
            writer.Write(size);
            foreach (KeyValuePair<int, RTreePage> pair in _RTreePages)
            {
                writer.Write(pair.Key);
                pair.Value.SaveToStream(writer);
            }
        }
    }
}
