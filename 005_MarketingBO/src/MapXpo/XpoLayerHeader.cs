/*
 * Persistent XPO row that stores one layer header as flat columns. Every property writes through
 * SetPropertyValue, so XPO tracks changes for the next commit. The zoom range is kept as three
 * columns that mirror ZoomRange's Enabled, RangeMin and RangeMax fields. Pen and brush colors are
 * kept as ints, and the R-tree bookkeeping (root, depth and page limits) sits beside the drawing
 * settings.
 */
using DevExpress.Xpo;
using SolleVik.Core;

namespace MarketingBO.MapXpo
{
    /// <summary>
    /// The stored header of one XPO layer (one row per layer name): extent, coordinates, drawing
    /// settings, zoom range and the R-tree root, depth and page limits.
    /// </summary>
    public class XpoLayerHeader : XPObject, ILayerHeader
    {
        public XpoLayerHeader() { }
        /// <summary>
        /// Binding the header to a session makes it load and save with the rest of the layer's
        /// rows.
        /// </summary>
        public XpoLayerHeader(Session session) : base(session) { }

        private short _Version;
        /// <summary>
        /// Version is a short, so it uses a two-byte column.
        /// </summary>
        public short Version { get { return _Version; } set { SetPropertyValue("Version", ref _Version, value); } }

        private string _Name;
        /// <summary>
        /// The layer name is limited to 100 characters.
        /// </summary>
        [Size(100)]
        public string Name { get { return _Name; } set { SetPropertyValue("Name", ref _Name, value); } }

        private int _ZOrder;
        /// <summary>
        /// ZOrder holds the layer's drawing position as an int.
        /// </summary>
        public int ZOrder { get { return _ZOrder; } set { SetPropertyValue("ZOrder", ref _ZOrder, value); } }

        private LayerShapeType _ShapeType;
        /// <summary>
        /// XPO stores the enum as its underlying number, so reordering LayerShapeType members would
        /// change how existing rows read.
        /// </summary>
        public LayerShapeType ShapeType { get { return _ShapeType; } set { SetPropertyValue("ShapeType", ref _ShapeType, value); } }

        private bool _IsOwnerDraw;
        public bool IsOwnerDraw { get { return _IsOwnerDraw; } set { SetPropertyValue("IsOwnerDraw", ref _IsOwnerDraw, value); } }

        /// <summary>
        /// Xmin, Ymin, Xmax and Ymax hold the extent of the layer.
        /// </summary>
        private double _Xmin;
        public double Xmin { get { return _Xmin; } set { SetPropertyValue("Xmin", ref _Xmin, value); } }

        private double _Ymin;
        public double Ymin { get { return _Ymin; } set { SetPropertyValue("Ymin", ref _Ymin, value); } }

        private double _Xmax;
        public double Xmax { get { return _Xmax; } set { SetPropertyValue("Xmax", ref _Xmax, value); } }

        private double _Ymax;
        public double Ymax { get { return _Ymax; } set { SetPropertyValue("Ymax", ref _Ymax, value); } }

        private bool _Visible;
        public bool Visible { get { return _Visible; } set { SetPropertyValue("Visible", ref _Visible, value); } }

        private bool _Selectable;
        public bool Selectable { get { return _Selectable; } set { SetPropertyValue("Selectable", ref _Selectable, value); } }

        private bool _Editable;
        public bool Editable { get { return _Editable; } set { SetPropertyValue("Editable", ref _Editable, value); } }

        private CoordSystem _CoordSystem;
        /// <summary>
        /// CoordSystem and CoordUnits are enums, stored by their underlying numbers as well.
        /// </summary>
        public CoordSystem CoordSystem { get { return _CoordSystem; } set { SetPropertyValue("CoordSystem", ref _CoordSystem, value); } }

        private CoordUnits _CoordUnits;
        public CoordUnits CoordUnits { get { return _CoordUnits; } set { SetPropertyValue("CoordUnits", ref _CoordUnits, value); } }

        private float _Tolerance;
        /// <summary>
        /// Tolerance and the marker sizes are floats, not doubles like the extent.
        /// </summary>
        public float Tolerance { get { return _Tolerance; } set { SetPropertyValue("Tolerance", ref _Tolerance, value); } }

        private float _MarkerHeight;
        public float MarkerHeight { get { return _MarkerHeight; } set { SetPropertyValue("MarkerHeight", ref _MarkerHeight, value); } }

        private float _MarkerWidth;
        public float MarkerWidth { get { return _MarkerWidth; } set { SetPropertyValue("MarkerWidth", ref _MarkerWidth, value); } }

        private short _MarkerIndex;
        /// <summary>
        /// MarkerIndex is paired with the UseMarkerIndex flag that follows.
        /// </summary>
        public short MarkerIndex { get { return _MarkerIndex; } set { SetPropertyValue("MarkerIndex", ref _MarkerIndex, value); } }

        private bool _UseMarkerIndex;
        public bool UseMarkerIndex { get { return _UseMarkerIndex; } set { SetPropertyValue("UseMarkerIndex", ref _UseMarkerIndex, value); } }

        private bool _ZoomRange_Enabled;
        /// <summary>
        /// ZoomRange_Enabled, ZoomRange_RangeMin and ZoomRange_RangeMax stand for the ZoomRange
        /// struct, which cannot be a single column. Copying the header to or from a ZoomRange means
        /// moving all three fields.
        /// </summary>
        public bool ZoomRange_Enabled { get { return _ZoomRange_Enabled; } set { SetPropertyValue("ZoomRange_Enabled", ref _ZoomRange_Enabled, value); } }

        private double _ZoomRange_RangeMin;
        public double ZoomRange_RangeMin { get { return _ZoomRange_RangeMin; } set { SetPropertyValue("ZoomRange_RangeMin", ref _ZoomRange_RangeMin, value); } }

        private double _ZoomRange_RangeMax;
        public double ZoomRange_RangeMax { get { return _ZoomRange_RangeMax; } set { SetPropertyValue("ZoomRange_RangeMax", ref _ZoomRange_RangeMax, value); } }

        private bool _UsePen;
        /// <summary>
        /// UsePen goes together with PenColor and PenWeight.
        /// </summary>
        public bool UsePen { get { return _UsePen; } set { SetPropertyValue("UsePen", ref _UsePen, value); } }

        private int _PenColor;
        /// <summary>
        /// The pen color is kept as a single int value.
        /// </summary>
        public int PenColor { get { return _PenColor; } set { SetPropertyValue("PenColor", ref _PenColor, value); } }

        private float _PenWeight;
        public float PenWeight { get { return _PenWeight; } set { SetPropertyValue("PenWeight", ref _PenWeight, value); } }

        private bool _UseBrush;
        /// <summary>
        /// The brush settings, UseBrush, IsBrushTransparent and BrushColor, follow the same pattern
        /// as the pen.
        /// </summary>
        public bool UseBrush { get { return _UseBrush; } set { SetPropertyValue("UseBrush", ref _UseBrush, value); } }

        private bool _IsBrushTransparent;
        public bool IsBrushTransparent { get { return _IsBrushTransparent; } set { SetPropertyValue("IsBrushTransparent", ref _IsBrushTransparent, value); } }

        private int _BrushColor;
        public int BrushColor { get { return _BrushColor; } set { SetPropertyValue("BrushColor", ref _BrushColor, value); } }

        private int _RootOid;
        /// <summary>
        /// RootOid is an int key that names the R-tree's root page.
        /// </summary>
        public int RootOid { get { return _RootOid; } set { SetPropertyValue("RootOid", ref _RootOid, value); } }

        private int _Depth;
        /// <summary>
        /// Depth is the depth of the R-tree.
        /// </summary>
        public int Depth { get { return _Depth; } set { SetPropertyValue("Depth", ref _Depth, value); } }

        private int _BucketSize;
        /// <summary>
        /// BucketSize and LowerBound are the page limits of the R-tree.
        /// </summary>
        public int BucketSize { get { return _BucketSize; } set { SetPropertyValue("BucketSize", ref _BucketSize, value); } }

        private int _LowerBound;
        public int LowerBound { get { return _LowerBound; } set { SetPropertyValue("LowerBound", ref _LowerBound, value); } }

    }
}
