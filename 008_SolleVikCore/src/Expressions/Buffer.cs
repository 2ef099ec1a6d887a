using System;
using System.IO;

namespace SolleVik.Core.Expressions
{
    /// <summary>
    /// Reads the bytes of an input stream one at a time for a scanner; EOF past the end.
    /// UTF8Buffer wraps one to read code points.
    /// </summary>
    public class Buffer
    {
        public const int EOF = char.MaxValue + 1;

        private readonly Stream _Stream;

        public Buffer(Stream stream)
        {
            _Stream = stream;
        }

        /// <summary>A buffer reading from the same stream as b.</summary>
        public Buffer(Buffer b)
        {
            _Stream = b._Stream;
        }

        public virtual int Read()
        {
            int c = _Stream.ReadByte();
            return c < 0 ? EOF : c;
        }

        public int Pos
        {
            get { return (int)_Stream.Position; }
            set { _Stream.Position = value; }
        }
    }
}
