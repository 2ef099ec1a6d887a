/*
 * Holds the fixed header of an index file and reads or writes it as two 16-bit values followed by
 * a 32-bit record count, in the same order both ways. SaveToStream stamps the header ID and
 * version into the fields before writing them.
 */
using System.Runtime.InteropServices;
using System.IO;

namespace MarketingBO.FileAndXpo
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FileIndexHeader
    {
        short _HeaderID;
        short _VersionNumber;
        int _RecordCount;

        public short HeaderID { get { return _HeaderID; } set { _HeaderID = value; } }
        public short VersionNumber { get { return _VersionNumber; } set { _VersionNumber = value; } }
        public int RecordCount { get { return _RecordCount; } set { _RecordCount = value; } }

        public static int Size()
        {
            // Pack = 1 leaves no gaps between fields, so this gives 2 + 2 + 4 = 8 bytes.
            return Marshal.SizeOf(typeof(FileIndexHeader));
        }

        public void LoadFromStream(BinaryReader r)
        {
            _HeaderID = r.ReadInt16();
            _VersionNumber = r.ReadInt16();
            _RecordCount = r.ReadInt32();
        }

        public void SaveToStream(BinaryWriter w)
        {
            _HeaderID = 9988;
            w.Write(_HeaderID);
            _VersionNumber = 100;
            w.Write(_VersionNumber);
            w.Write(_RecordCount);
            int Pad = Size() - Size();
            byte B = 0;
            for (int i = 1; i <= Pad; i++) { w.Write(B); }
        }
    }

}
