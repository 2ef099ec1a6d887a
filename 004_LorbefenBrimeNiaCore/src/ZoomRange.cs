/*
 * Holds an on/off flag and a min/max pair as a value type, and copies, reads or writes them. The
 * binary layout is one flag byte followed by two doubles, so LoadFromStream and SaveToStream must
 * keep the same field order.
 */
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    public struct ZoomRange
    {
        public bool Enabled;
        public double RangeMin, RangeMax;

        //-------------
        // CopyFrom
        //
        public void CopyFrom(ZoomRange source)
        {
            Enabled = source.Enabled;
            RangeMin = source.RangeMin;
            RangeMax = source.RangeMax;
        }

        //--------------
        // LoadFromStream
        // 
        public void LoadFromStream(BinaryReader reader)
        {
            // Any nonzero byte reads as enabled, while SaveToStream only ever writes 0 or 1.
            Enabled = reader.ReadByte() == 0 ? false : true;
            RangeMin = reader.ReadDouble();
            RangeMax = reader.ReadDouble();
        }

        //--------------
        // SaveToStream
        // 
        public void SaveToStream(BinaryWriter writer)
        {
            byte tmp = (byte)(Enabled ? 1 : 0);
            writer.Write(tmp);
            writer.Write(RangeMin);
            writer.Write(RangeMax);
        }
    }
}
