/*
 * Holds a map layer's header settings and converts them to and from a fixed binary record.
 * LoadFromStream and SaveToStream walk the fields in the same order, so a field added, removed or
 * reordered in one must change in the other, or every later read shifts. Booleans become single
 * bytes, enums and colors Int32 values, and the name a flag byte plus an optional length-prefixed
 * string. Excluding the name string itself, the record is 118 bytes.
 */
using System;
using System.IO;

namespace SolleVik.Core
{
    /// <summary>
    /// The properties only pass values through, so a change reaches a stream only when SaveToStream
    /// is called.
    /// </summary>
    public class MapMemLayerHeader : ILayerHeader
    {
        /// <summary>
        /// This is the first value in the record, a four-byte int that comes before the version.
        /// </summary>
        private int _ZOrder;
        /// <summary>
        /// This value is written back exactly as held; unlike the custom field record, no constant
        /// is substituted on save.
        /// </summary>
        private Int16 _Version;
        /// <summary>
        /// Null and empty both save as a zero flag and load as string.Empty.
        /// </summary>
        private String _Name;
        private LayerShapeType _ShapeType;
        private Boolean _IsOwnerDraw;
        private Double _Xmin;
        private Double _Ymin;
        private Double _Xmax;
        private Double _Ymax;
        private Boolean _Visible;
        private Boolean _Selectable;
        private Boolean _Editable;
        private CoordSystem _CoordSystem;
        private CoordUnits _CoordUnits;
        private Single _Tolerance;
        private Single _MarkerWidth;
        private Single _MarkerHeight;
        private Int16 _MarkerIndex;
        /// <summary>
        /// This is the only flag stored with Write(bool) and ReadBoolean instead of an explicit
        /// byte; both still take one byte, so the layout matches the other flags.
        /// </summary>
        private Boolean _UseMarkerIndex;
        private Boolean _UsePen;
        private Boolean _SetBrushTransparent;
        private Int32 _PenColor;
        private Single _PenWeight;
        private Boolean _UseBrush;
        private Int32 _BrushColor;
        private Boolean _ZoomRange_Enabled;
        private Double _ZoomRange_RangeMin;
        private Double _ZoomRange_RangeMax;
        /// <summary>
        /// This and the next three Int32 values close the record, 16 bytes in total.
        /// </summary>
        private Int32 _RootOid;
        private Int32 _Depth;
        private Int32 _BucketSize;
        private Int32 _LowerBound;

        public int ZOrder { get { return _ZOrder; } set { _ZOrder = value; } }

        public Int16 Version { get { return _Version; } set { _Version = value; } }

        public String Name { get { return _Name; } set { _Name = value; } }

        public LayerShapeType ShapeType { get { return _ShapeType; } set { _ShapeType = value; } }

        public Boolean IsOwnerDraw { get { return _IsOwnerDraw; } set { _IsOwnerDraw = value; } }

        public Double Xmin { get { return _Xmin; } set { _Xmin = value; } }

        public Double Ymin { get { return _Ymin; } set { _Ymin = value; } }

        public Double Xmax { get { return _Xmax; } set { _Xmax = value; } }

        public Double Ymax { get { return _Ymax; } set { _Ymax = value; } }

        public Boolean Visible { get { return _Visible; } set { _Visible = value; } }

        public Boolean Selectable { get { return _Selectable; } set { _Selectable = value; } }

        public Boolean Editable { get { return _Editable; } set { _Editable = value; } }

        public CoordSystem CoordSystem { get { return _CoordSystem; } set { _CoordSystem = value; } }

        public CoordUnits CoordUnits { get { return _CoordUnits; } set { _CoordUnits = value; } }

        public Single Tolerance { get { return _Tolerance; } set { _Tolerance = value; } }

        public Single MarkerWidth { get { return _MarkerWidth; } set { _MarkerWidth = value; } }

        public Single MarkerHeight { get { return _MarkerHeight; } set { _MarkerHeight = value; } }

        public Int16 MarkerIndex { get { return _MarkerIndex; } set { _MarkerIndex = value; } }

        public Boolean UseMarkerIndex { get { return _UseMarkerIndex; } set { _UseMarkerIndex = value; } }

        public Boolean UsePen { get { return _UsePen; } set { _UsePen = value; } }

        /// <summary>
        /// This property exposes _SetBrushTransparent, which is serialized right after the pen
        /// flag.
        /// </summary>
        public Boolean IsBrushTransparent { get { return _SetBrushTransparent; } set { _SetBrushTransparent = value; } }

        public Int32 PenColor { get { return _PenColor; } set { _PenColor = value; } }

        public Single PenWeight { get { return _PenWeight; } set { _PenWeight = value; } }

        public Boolean UseBrush { get { return _UseBrush; } set { _UseBrush = value; } }

        public Int32 BrushColor { get { return _BrushColor; } set { _BrushColor = value; } }

        public Boolean ZoomRange_Enabled { get { return _ZoomRange_Enabled; } set { _ZoomRange_Enabled = value; } }

        public Double ZoomRange_RangeMin { get { return _ZoomRange_RangeMin; } set { _ZoomRange_RangeMin = value; } }

        public Double ZoomRange_RangeMax { get { return _ZoomRange_RangeMax; } set { _ZoomRange_RangeMax = value; } }

        public Int32 RootOid { get { return _RootOid; } set { _RootOid = value; } }

        public Int32 Depth { get { return _Depth; } set { _Depth = value; } }

        public Int32 BucketSize { get { return _BucketSize; } set { _BucketSize = value; } }

        public Int32 LowerBound { get { return _LowerBound; } set { _LowerBound = value; } }

        /// <summary>
        /// Overwrites every field of this instance, so the reader must sit at the start of a record
        /// written by SaveToStream. The stored version is kept as read and does not change which
        /// fields are read.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            //读取文件头
            //图层ZOrder值
            _ZOrder = reader.ReadInt32();
            //版本
            _Version = reader.ReadInt16();
            //图层名称
            _Name = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            //图层类型
            _ShapeType = (LayerShapeType)reader.ReadInt32();
            //自画
            _IsOwnerDraw = !(reader.ReadByte() == 0);
            //对象的坐标范围
            _Xmin = reader.ReadDouble();
            // The extents are four doubles, 32 bytes, in the order Xmin, Ymin, Xmax, Ymax,
            // matching SaveToStream.
            _Ymin = reader.ReadDouble();
            _Xmax = reader.ReadDouble();
            _Ymax = reader.ReadDouble();
            //临时的属性
            //可见性
            _Visible = !(reader.ReadByte() == 0);
            //可选择性
            _Selectable = !(reader.ReadByte() == 0);
            //可编辑性
            _Editable = !(reader.ReadByte() == 0);
            //坐标系
            _CoordSystem = (CoordSystem)reader.ReadInt32();
            //坐标系单位
            _CoordUnits = (CoordUnits)reader.ReadInt32();
            //对象选择容差单位，与坐标系单位一致
            _Tolerance = reader.ReadSingle();
            //对象的标志宽度
            _MarkerWidth = reader.ReadSingle();
            //对象标志的高度
            _MarkerHeight = reader.ReadSingle();
            //对象标志在表中的索引
            _MarkerIndex = reader.ReadInt16();
            //是否使用对象标志索引
            _UseMarkerIndex = reader.ReadBoolean();
            //是否使用画笔
            _UsePen = !(reader.ReadByte() == 0);
            //达到背景透明
            _SetBrushTransparent = !(reader.ReadByte() == 0);
            //画笔颜色
            _PenColor = reader.ReadInt32();
            //画笔宽度
            _PenWeight = reader.ReadSingle();
            //使用画刷
            _UseBrush = !(reader.ReadByte() == 0);
            //刷颜色
            _BrushColor = reader.ReadInt32();
            //启用地图缩放
            _ZoomRange_Enabled = !(reader.ReadByte() == 0);
            //层地图在哪一个比例尺下显示的起始值
            _ZoomRange_RangeMin = reader.ReadDouble();
            //层地图在哪一个比例尺下显示的终止值
            _ZoomRange_RangeMax = reader.ReadDouble();
            //本层Quad树的根的Oid
            _RootOid = reader.ReadInt32();
            //本空间索引的深度
            _Depth = reader.ReadInt32();
            //空间索引桶中的最大对象个数
            _BucketSize = reader.ReadInt32();
            //单个桶中的最小对象个数
            _LowerBound = reader.ReadInt32();
        }

        /// <summary>
        /// Writes 118 bytes plus the name. For example, the name "Roads" through a UTF-8 writer
        /// adds a one-byte length and five bytes, giving 124 bytes in all.
        /// </summary>
        public void SaveToStream(BinaryWriter writer)
        {
            //写入文件头
            //图层ZOrder值
            writer.Write(_ZOrder);
            //版本
            writer.Write(_Version);
            //图层名称
            byte data = (!String.IsNullOrEmpty(_Name)) ? (byte)1 : (byte)0;
            // LoadFromStream tests this flag byte before calling ReadString, so it must come
            // before the string.
            writer.Write(data);
            if (data != 0) writer.Write(_Name);
            //图层类型
            Int32 i = (Int32)_ShapeType;
            writer.Write(i);
            //自画
            data = (_IsOwnerDraw) ? (byte)1 : (byte)0;
            // Each boolean becomes 1 or 0; on load, any non-zero byte counts as true.
            writer.Write(data);
            //对象的坐标范围
            writer.Write(_Xmin);
            writer.Write(_Ymin);
            writer.Write(_Xmax);
            writer.Write(_Ymax);
            //临时的属性
            //可见性
            data = (_Visible) ? (byte)1 : (byte)0;
            writer.Write(data);
            //可选择性
            data = (_Selectable) ? (byte)1 : (byte)0;
            writer.Write(data);
            //可编辑性
            data = (_Editable) ? (byte)1 : (byte)0;
            writer.Write(data);
            //坐标系
            i = (Int32)_CoordSystem;
            // Enums are cast to Int32 so the record width does not depend on the enum's underlying
            // type. An unknown stored value loads as an undefined enum member without an
            // exception.
            writer.Write(i);
            //坐标系单位
            i = (Int32)_CoordUnits;
            writer.Write(i);
            //对象选择容差单位，与坐标系单位一致
            writer.Write(_Tolerance);
            //对象的标志宽度
            writer.Write(_MarkerWidth);
            //对象标志的高度
            writer.Write(_MarkerHeight);
            //对象标志在表中的索引
            writer.Write(_MarkerIndex);
            //是否使用对象标志索引
            writer.Write(_UseMarkerIndex);
            //是否使用画笔
            data = (_UsePen) ? (byte)1 : (byte)0;
            // The pen flag, transparency flag, pen color and weight go out in this fixed order.
            // Likewise, the brush color follows its flag whether or not the flag is set.
            writer.Write(data);
            //达到背景透明
            data = (_SetBrushTransparent) ? (byte)1 : (byte)0;
            writer.Write(data);
            //画笔颜色
            writer.Write(_PenColor);
            //画笔宽度
            writer.Write(_PenWeight);
            //使用画刷
            data = (_UseBrush) ? (byte)1 : (byte)0;
            writer.Write(data);
            //刷颜色
            writer.Write(_BrushColor);
            //启用地图缩放
            data = (_ZoomRange_Enabled) ? (byte)1 : (byte)0;
            // The two zoom range doubles follow even when this flag is 0, so the record length
            // never varies with it.
            writer.Write(data);
            //层地图在哪一个比例尺下显示的起始值
            writer.Write(_ZoomRange_RangeMin);
            //层地图在哪一个比例尺下显示的终止值
            writer.Write(_ZoomRange_RangeMax);
            //本层Quad树的根的Oid
            writer.Write(_RootOid);
            //本空间索引的深度
            writer.Write(_Depth);
            //空间索引桶中的最大对象个数
            writer.Write(_BucketSize);
            //单个桶中的最小对象个数
            writer.Write(_LowerBound);
        }
    }
}
