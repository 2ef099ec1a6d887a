using System.IO;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MemCad
{
    /// <summary>The drawing header of a MemoryCad (its layers are kept in MemoryCad.MemoryLayers).</summary>
    public class MapData
    {
        public MapHeader Header = new MapHeader();

        /// <summary>
        /// Resets every header field, including Version back to 100 and both layer names to empty.
        /// </summary>
        public void Clear()
        {
            Header = new MapHeader();
        }

        public void LoadFromStream(BinaryReader reader) { Header.LoadFromStream(reader); }
        public void SaveToStream(BinaryWriter writer) { Header.SaveToStream(writer); }
    }

    public class MapHeader
    {
        public short Version = 100;
        public int NumLayers;
        public double Xmin, Ymin, Xmax, Ymax;
        public string CurrentLayerName = string.Empty, AerialViewLayerName = string.Empty;
        public double LastViewXmin, LastViewYmin, LastViewXmax, LastViewYmax;
        public CoordSystem CoordSystem;
        public CoordUnits CoordUnits;
        public int BackgroundColor;
        public double GridSeparationX, GridSeparationY, GridOffsetX, GridOffsetY, GridSnapX, GridSnapY;

        /// <summary>
        /// Fields are read in exactly the order SaveToStream writes them, with no tags or lengths.
        /// Reordering, adding or removing a field on one side only misreads every value after it.
        /// The Version read here does not change the layout.
        /// </summary>
        public void LoadFromStream(BinaryReader r)
        {
            Version = r.ReadInt16(); NumLayers = r.ReadInt32();
            Xmin = r.ReadDouble(); Ymin = r.ReadDouble(); Xmax = r.ReadDouble(); Ymax = r.ReadDouble();
            CurrentLayerName = r.ReadString(); AerialViewLayerName = r.ReadString();
            LastViewXmin = r.ReadDouble(); LastViewYmin = r.ReadDouble(); LastViewXmax = r.ReadDouble(); LastViewYmax = r.ReadDouble();
            CoordSystem = (CoordSystem)r.ReadInt32(); CoordUnits = (CoordUnits)r.ReadInt32(); BackgroundColor = r.ReadInt32();
            GridSeparationX = r.ReadDouble(); GridSeparationY = r.ReadDouble(); GridOffsetX = r.ReadDouble();
            GridOffsetY = r.ReadDouble(); GridSnapX = r.ReadDouble(); GridSnapY = r.ReadDouble();
        }

        public void SaveToStream(BinaryWriter w)
        {
            w.Write(Version); w.Write(NumLayers);
            w.Write(Xmin); w.Write(Ymin); w.Write(Xmax); w.Write(Ymax);
            // A null name is written as an empty string, so it loads back as empty, never null.
            w.Write(CurrentLayerName ?? string.Empty); w.Write(AerialViewLayerName ?? string.Empty);
            w.Write(LastViewXmin); w.Write(LastViewYmin); w.Write(LastViewXmax); w.Write(LastViewYmax);
            w.Write((int)CoordSystem); w.Write((int)CoordUnits); w.Write(BackgroundColor);
            w.Write(GridSeparationX); w.Write(GridSeparationY); w.Write(GridOffsetX);
            w.Write(GridOffsetY); w.Write(GridSnapX); w.Write(GridSnapY);
        }
    }

    /// <summary>The header of one layer of a MemoryCad: its properties and R-tree root.</summary>
    public class LayerHeader
    {
        public short Version = 100;
        public string Name = string.Empty;
        public int RecordCount;
        public double Xmin, Ymin, Xmax, Ymax;
        public bool Visible = true, Selectable = true, Editable = true;
        public RenderMode RenderMode;
        public CoordSystem CoordSystem;
        public CoordUnits CoordUnits;
        public float Tolerance;
        public int ShapeIndex;
        public float SymbolHeight;
        public bool ZoomRange_Enabled;
        public double ZoomRange_RangeMin, ZoomRange_RangeMax;
        public int RootOid, Depth, BucketSize, LowerBound;

        public void LoadFromStream(BinaryReader r)
        {
            Version = r.ReadInt16(); Name = r.ReadString(); RecordCount = r.ReadInt32();
            Xmin = r.ReadDouble(); Ymin = r.ReadDouble(); Xmax = r.ReadDouble(); Ymax = r.ReadDouble();
            Visible = r.ReadBoolean(); Selectable = r.ReadBoolean(); Editable = r.ReadBoolean();
            // RenderMode takes one byte in the stream, while CoordSystem and CoordUnits take four
            // each. The save side casts it to byte, so only values 0 to 255 round-trip.
            RenderMode = (RenderMode)r.ReadByte(); CoordSystem = (CoordSystem)r.ReadInt32(); CoordUnits = (CoordUnits)r.ReadInt32();
            Tolerance = r.ReadSingle(); ShapeIndex = r.ReadInt32(); SymbolHeight = r.ReadSingle();
            ZoomRange_Enabled = r.ReadBoolean(); ZoomRange_RangeMin = r.ReadDouble(); ZoomRange_RangeMax = r.ReadDouble();
            RootOid = r.ReadInt32(); Depth = r.ReadInt32(); BucketSize = r.ReadInt32(); LowerBound = r.ReadInt32();
        }

        public void SaveToStream(BinaryWriter w)
        {
            w.Write(Version); w.Write(Name ?? string.Empty); w.Write(RecordCount);
            w.Write(Xmin); w.Write(Ymin); w.Write(Xmax); w.Write(Ymax);
            w.Write(Visible); w.Write(Selectable); w.Write(Editable);
            w.Write((byte)RenderMode); w.Write((int)CoordSystem); w.Write((int)CoordUnits);
            w.Write(Tolerance); w.Write(ShapeIndex); w.Write(SymbolHeight);
            w.Write(ZoomRange_Enabled); w.Write(ZoomRange_RangeMin); w.Write(ZoomRange_RangeMax);
            w.Write(RootOid); w.Write(Depth); w.Write(BucketSize); w.Write(LowerBound);
        }
    }

    /// <summary>One shape record of a MemoryCad layer: kind, bounds, serialized geometry and the shape's events.</summary>
    public class MemoryShape
    {
        public int ID, ShapeIndex, NumPoints, NumParts;
        public bool Deleted;
        public double Xmin, Ymin, Xmax, Ymax;
        public byte[] Geometry, Events;

        public void LoadFromStream(BinaryReader r)
        {
            ID = r.ReadInt32(); ShapeIndex = r.ReadInt32(); NumPoints = r.ReadInt32(); NumParts = r.ReadInt32();
            Deleted = r.ReadBoolean();
            Xmin = r.ReadDouble(); Ymin = r.ReadDouble(); Xmax = r.ReadDouble(); Ymax = r.ReadDouble();
            // A length of -1 marks a null array. A length of 0 reads back as an empty array, so
            // null and empty stay distinct.
            int n = r.ReadInt32();
            Geometry = n < 0 ? null : r.ReadBytes(n);
            n = r.ReadInt32();
            Events = n < 0 ? null : r.ReadBytes(n);
        }

        public void SaveToStream(BinaryWriter w)
        {
            w.Write(ID); w.Write(ShapeIndex); w.Write(NumPoints); w.Write(NumParts);
            w.Write(Deleted);
            w.Write(Xmin); w.Write(Ymin); w.Write(Xmax); w.Write(Ymax);
            // Null is written as length -1 with no bytes after it, matching the check in
            // LoadFromStream.
            w.Write(Geometry == null ? -1 : Geometry.Length);
            if (Geometry != null) w.Write(Geometry);
            w.Write(Events == null ? -1 : Events.Length);
            if (Events != null) w.Write(Events);
        }
    }
}
