using System;
using System.IO;

namespace MarketingBO.FileAndXpo
{
    /// <summary>
    /// One open layer file (data, index or R-tree) with a reader and a writer over the same stream.
    /// </summary>
    public class StreamFiler : IDisposable
    {
        private readonly FileStream _Stream;
        private readonly BinaryReader _Reader;
        private readonly BinaryWriter _Writer;

        public StreamFiler(string fileName, FileMode mode, FileAccess access, FileShare share)
        {
            _Stream = new FileStream(fileName, mode, access, share);
            _Reader = new BinaryReader(_Stream);
            _Writer = new BinaryWriter(_Stream);
        }

        public Stream Stream { get { return _Stream; } }
        public BinaryReader Reader { get { return _Reader; } }
        public BinaryWriter Writer { get { return _Writer; } }

        public void Close()
        {
            _Writer.Flush();
            _Stream.Close();
        }

        public void Dispose()
        {
            if (_Stream.CanWrite) _Writer.Flush();
            _Stream.Dispose();
        }
    }
}
