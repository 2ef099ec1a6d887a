/*
 * Holds a layer file's header (extent, display styling, coordinate settings, zoom limits and index
 * parameters) and converts it to and from a fixed binary layout through BinaryReader and
 * BinaryWriter. SaveToStream and LoadFromStream handle the same fields in the same order, and that
 * shared order is the file format. Size, CopyFrom and Clear all reuse it by serializing into a
 * MemoryStream rather than touching fields one by one. A new instance starts from the
 * constructor's defaults, and Clear restores those defaults on an existing instance. A field added
 * to the header has to go into both stream methods at the same position, or every later field is
 * misread.
 */
using System;
using SolleVik.Core;
using System.IO;
using System.Drawing;

namespace MarketingBO.FileAndXpo
{
    public class FileLayerHeader : ILayerHeader
    {
        /// <summary>
        /// Sets the defaults that Clear also restores. Name is left null, and ShapeType,
        /// MarkerIndex and UseMarkerIndex keep their type defaults. A fresh header therefore writes
        /// its name flag as 0 and serializes to 123 bytes.
        /// </summary>
        public FileLayerHeader()
        {
            Version = 100;
            NumEntities = 0;
            RTreePageCount = 0;
            ZOrder = 1;
            IsOwnerDraw = false;
            // The extent starts from RectReal.Empty's bounds rather than from zeros.
            Xmin = RectReal.Empty.Xmin;
            Ymin = RectReal.Empty.Ymin;
            Xmax = RectReal.Empty.Xmax;
            Ymax = RectReal.Empty.Ymax;
            Visible = true;
            Selectable = true;
            Editable = true;
            CoordSystem = CoordSystem.Cartesian;
            CoordUnits = CoordUnits.m;
            Tolerance = 1.0f;
            MarkerHeight = 32;
            MarkerWidth = 32;
            ZoomRange_Enabled = false;
            ZoomRange_RangeMin = 0;
            ZoomRange_RangeMax = 0;
            UsePen = false;
            PenColor = Color.Black.ToArgb();
            PenWeight = 1.0f;
            UseBrush = false;
            IsBrushTransparent = false;
            BrushColor = Color.WhiteSmoke.ToArgb();
            RootOid = 1;
            Depth = 0;
            BucketSize = 56;
            LowerBound = 0;
        }
        #region fields
        /// <summary>
        /// Fields are declared in an order unrelated to the stream layout; SaveToStream alone fixes
        /// the order on disk.
        /// </summary>
        private int fRTreePageCount;
        private int fNumEntities;
        private short fVersion;
        private string fName;
        private int fZOrder;
        private LayerShapeType fShapeType;
        private bool fIsOwnerDraw;
        private double fXmin;
        private double fYmin;
        private double fXmax;
        private double fYmax;
        private bool fVisible;
        private bool fSelectable;
        private bool fEditable;
        private CoordSystem fCoordSystem;
        private CoordUnits fCoordUnits;
        private float fTolerance;
        private float fMarkerHeight;
        private float fMarkerWidth;
        private short fMarkerIndex;
        private bool fUseMarkerIndex;
        private bool fZoomRange_Enabled;
        private double fZoomRange_RangeMin;
        private double fZoomRange_RangeMax;
        private bool fUsePen;
        private int fPenColor;
        private float fPenWeight;
        private bool fUseBrush;
        private bool fIsBrushTransparent;
        private int fBrushColor;
        private int fRootOid;
        private int fDepth;
        private int fBucketSize;
        private int fLowerBound;
        #endregion

        #region Properties
        public int RTreePageCount
        {
            get { return fRTreePageCount; }
            set { fRTreePageCount = value; }
        }
        public int NumEntities
        {
            get { return fNumEntities; }
            set { fNumEntities = value; }
        }
        public short Version
        {
            get { return fVersion; }
            set { fVersion = value; }
        }
        public string Name
        {
            get { return fName; }
            set { fName = value; }
        }
        public int ZOrder
        {
            get { return fZOrder; }
            set { fZOrder = value; }
        }
        public LayerShapeType ShapeType
        {
            get { return fShapeType; }
            set { fShapeType = value; }
        }
        public bool IsOwnerDraw
        {
            get { return fIsOwnerDraw; }
            set { fIsOwnerDraw = value; }
        }
        public double Xmin
        {
            get { return fXmin; }
            set { fXmin = value; }
        }
        public double Ymin
        {
            get { return fYmin; }
            set { fYmin = value; }
        }
        public double Xmax
        {
            get { return fXmax; }
            set { fXmax = value; }
        }
        public double Ymax
        {
            get { return fYmax; }
            set { fYmax = value; }
        }
        public bool Visible
        {
            get { return fVisible; }
            set { fVisible = value; }
        }
        public bool Selectable
        {
            get { return fSelectable; }
            set { fSelectable = value; }
        }
        public bool Editable
        {
            get { return fEditable; }
            set { fEditable = value; }
        }
        public CoordSystem CoordSystem
        {
            get { return fCoordSystem; }
            set { fCoordSystem = value; }
        }
        public CoordUnits CoordUnits
        {
            get { return fCoordUnits; }
            set { fCoordUnits = value; }
        }
        public float Tolerance
        {
            get { return fTolerance; }
            set { fTolerance = value; }
        }
        public float MarkerHeight
        {
            get { return fMarkerHeight; }
            set { fMarkerHeight = value; }
        }
        public float MarkerWidth
        {
            get { return fMarkerWidth; }
            set { fMarkerWidth = value; }
        }
        public short MarkerIndex
        {
            get { return fMarkerIndex; }
            set { fMarkerIndex = value; }
        }
        public bool UseMarkerIndex
        {
            get { return fUseMarkerIndex; }
            set { fUseMarkerIndex = value; }
        }
        public bool ZoomRange_Enabled
        {
            get { return fZoomRange_Enabled; }
            set { fZoomRange_Enabled = value; }
        }
        public double ZoomRange_RangeMin
        {
            get { return fZoomRange_RangeMin; }
            set { fZoomRange_RangeMin = value; }
        }
        public double ZoomRange_RangeMax
        {
            get { return fZoomRange_RangeMax; }
            set { fZoomRange_RangeMax = value; }
        }
        public bool UsePen
        {
            get { return fUsePen; }
            set { fUsePen = value; }
        }
        public int PenColor
        {
            get { return fPenColor; }
            set { fPenColor = value; }
        }
        public float PenWeight
        {
            get { return fPenWeight; }
            set { fPenWeight = value; }
        }
        public bool UseBrush
        {
            get { return fUseBrush; }
            set { fUseBrush = value; }
        }
        public bool IsBrushTransparent
        {
            get { return fIsBrushTransparent; }
            set { fIsBrushTransparent = value; }
        }
        public int BrushColor
        {
            get { return fBrushColor; }
            set { fBrushColor = value; }
        }
        public int RootOid
        {
            get { return fRootOid; }
            set { fRootOid = value; }
        }
        public int Depth
        {
            get { return fDepth; }
            set { fDepth = value; }
        }
        public int BucketSize
        {
            get { return fBucketSize; }
            set { fBucketSize = value; }
        }
        public int LowerBound
        {
            get { return fLowerBound; }
            set { fLowerBound = value; }
        }
        #endregion

        /// <summary>
        /// Reads the fields in exactly the order SaveToStream writes them, so the reader must be
        /// positioned at the start of a header. On a short stream BinaryReader throws
        /// EndOfStreamException partway through, and the properties read before that point stay
        /// overwritten.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            this.ZOrder = reader.ReadInt32();
            this.Version = reader.ReadInt16();
            // A flag byte comes before the name. A value of 0 means no string follows and yields
            // string.Empty; any other value means a length-prefixed string follows.
            this.Name = reader.ReadByte() != 0 ? reader.ReadString() : string.Empty;
            // The int is cast directly, with no check that it names a defined enum member; the
            // same holds for CoordSystem and CoordUnits below.
            this.ShapeType = (SolleVik.Core.LayerShapeType)reader.ReadInt32();
            this.IsOwnerDraw = reader.ReadByte() == 0 ? false : true;
            this.Xmin = reader.ReadDouble();
            this.Ymin = reader.ReadDouble();
            this.Xmax = reader.ReadDouble();
            this.Ymax = reader.ReadDouble();
            this.Visible = reader.ReadByte() == 0 ? false : true;
            this.Selectable = reader.ReadByte() == 0 ? false : true;
            this.Editable = reader.ReadByte() == 0 ? false : true;

            this.CoordSystem = (SolleVik.Core.CoordSystem)reader.ReadInt32();
            this.CoordUnits = (SolleVik.Core.CoordUnits)reader.ReadInt32();

            this.Tolerance = reader.ReadSingle();
            // Width is read before height, which matches the write order rather than the
            // declaration order.
            this.MarkerWidth = reader.ReadSingle();
            this.MarkerHeight = reader.ReadSingle();
            this.UsePen = reader.ReadByte() == 0 ? false : true;
            this.IsBrushTransparent = reader.ReadByte() == 0 ? false : true;
            this.PenColor = reader.ReadInt32();
            this.PenWeight = reader.ReadSingle();
            this.UseBrush = reader.ReadByte() == 0 ? false : true;
            this.BrushColor = reader.ReadInt32();

            this.ZoomRange_Enabled = reader.ReadByte() == 0 ? false : true;
            this.ZoomRange_RangeMin = reader.ReadDouble();
            this.ZoomRange_RangeMax = reader.ReadDouble();

            this.RootOid = reader.ReadInt32();
            this.Depth = reader.ReadInt32();
            this.BucketSize = reader.ReadInt32();
            // LowerBound takes a single byte on disk, so values read back are always 0 to 255.
            this.LowerBound = reader.ReadByte();
            this.MarkerIndex = reader.ReadInt16();
            this.UseMarkerIndex = reader.ReadByte() == 0 ? false : true;

            this.NumEntities = reader.ReadInt32();
            this.RTreePageCount = reader.ReadInt32();

        }

        /// <summary>
        /// Writes the header in the fixed layout. Booleans become single bytes 1 or 0, enums are
        /// written as their int values, and Name uses BinaryWriter's length-prefixed string.
        /// </summary>
        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write((int)ZOrder);
            writer.Write((short)Version);
            // A null or empty Name writes flag 0 and no string, so both read back as string.Empty.
            // For example, Name = "Roads" writes flag 1, a length byte of 5 and five bytes in the
            // writer's default UTF-8 encoding.
            byte boolvalue = !string.IsNullOrEmpty(Name) ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            if (boolvalue != 0) writer.Write(Name);
            int intvalue = (int)ShapeType;
            writer.Write((int)intvalue);
            boolvalue = IsOwnerDraw ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            writer.Write(Xmin);
            writer.Write(Ymin);
            writer.Write(Xmax);
            writer.Write(Ymax);
            boolvalue = Visible ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            boolvalue = Selectable ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            boolvalue = Editable ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            intvalue = (int)CoordSystem;
            writer.Write(intvalue);
            intvalue = (int)CoordUnits;
            writer.Write(intvalue);
            writer.Write((float)Tolerance);
            // Width before height; LoadFromStream depends on this order.
            writer.Write((float)MarkerWidth);
            writer.Write((float)MarkerHeight);
            boolvalue = UsePen ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            boolvalue = IsBrushTransparent ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            writer.Write((int)PenColor);
            writer.Write((float)PenWeight);
            boolvalue = UseBrush ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            writer.Write(BrushColor);
            boolvalue = ZoomRange_Enabled ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);
            writer.Write(ZoomRange_RangeMin);
            writer.Write(ZoomRange_RangeMax);
            writer.Write(RootOid);
            writer.Write(Depth);
            writer.Write(BucketSize);
            // In the default unchecked context the byte cast keeps only the low 8 bits, so a
            // LowerBound of 300 is stored and read back as 44.
            byte bytevalue = ((byte)LowerBound);
            writer.Write(bytevalue);
            writer.Write((short)MarkerIndex);
            boolvalue = UseMarkerIndex ? ((byte)1) : ((byte)0);
            writer.Write((byte)boolvalue);

            // Entity count and page count close the record; nothing follows them in the header.
            writer.Write(NumEntities);
            writer.Write(RTreePageCount);


        }
        /// <summary>
        /// Gets the byte length by serializing into a throwaway MemoryStream, so the result always
        /// matches what SaveToStream writes. With no name it is 123 bytes, and it grows with the
        /// encoded name: "Roads" gives 129. Each read repeats the whole serialization.
        /// </summary>
        public long Size
        {
            get
            {
                long size;
                using (MemoryStream ms1 = new MemoryStream())
                {
                    using (BinaryWriter br1 = new BinaryWriter(ms1))
                    {
                        SaveToStream(br1);
                        // The length is taken inside the using blocks, while the stream is still
                        // open.
                        size = ms1.Length;
                    }
                }
                return size;
            }

        }

        /// <summary>
        /// Copies every serialized property from source by writing it to memory and reading it
        /// back, which keeps it in step with the stream layout without listing fields. The round
        /// trip carries its effects along: a null Name in source arrives as string.Empty, and
        /// LowerBound is truncated to a byte.
        /// </summary>
        public void CopyFrom(FileLayerHeader source)
        {
            using (MemoryStream ms = new System.IO.MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                source.SaveToStream(bw);
                // Rewinding is needed because writing leaves the position at the end, where
                // LoadFromStream would throw EndOfStreamException.
                ms.Seek(0, System.IO.SeekOrigin.Begin);


                BinaryReader br = new BinaryReader(ms);
                LoadFromStream(br);
            }
        }

        /// <summary>
        /// Resets this header to the constructor defaults by serializing a newly built default
        /// instance and loading it back. The effects match CopyFrom, so Name ends up as
        /// string.Empty rather than null.
        /// </summary>
        internal void Clear()
        {
            
            using (MemoryStream ms = new System.IO.MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    MarketingBO.FileAndXpo.FileLayerHeader temp = new FileLayerHeader();
                    temp.SaveToStream(bw);
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    using (BinaryReader br = new BinaryReader(ms))
                    {
                        LoadFromStream(br);
                    }
                }
            }
        }
    }
}
