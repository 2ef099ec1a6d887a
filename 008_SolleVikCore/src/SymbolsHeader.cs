using System;
namespace SolleVik.Core
{
    /// <summary>
    /// The header of a symbols file: its id, its version and the number of symbols that follow.
    /// </summary>
    public class SymbolsHeader
    {
        public int HeaderID;
        public int Version;
        public int RecordCount;

        public void LoadFromStream(System.IO.BinaryReader r)
        {
            HeaderID = r.ReadInt32();
            Version = r.ReadInt32();
            RecordCount = r.ReadInt32();
        }

        public void SaveToStream(System.IO.BinaryWriter w)
        {
            w.Write(HeaderID);
            w.Write(Version);
            w.Write(RecordCount);
        }
    }
}
