/*
 * Encodes string values as UTF-8 into a memory stream, each one first passed through
 * NameUnescaper.replaceStrings and then followed by the s1b bytes. GetBytes returns the stream
 * contents as an array that it caches, and SetCachedBytes can replace that array.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;


namespace Shared {
    internal class TextBuffer {

        internal MemoryStream buffer;
        internal byte[] cachedBytes;
        internal byte[] encodeBuffer = new byte[200];

        internal TextBuffer() {
            buffer = new MemoryStream();
        }
        static byte[] s1b = System.Text.Encoding.UTF8.GetBytes(NameUnescaper.string1);
        static byte[] s0b = System.Text.Encoding.UTF8.GetBytes(StringResources.ReadString(92782));



        internal void WriteString(string value) {
            if (value == null) {
                buffer.Write(s1b, 0, s1b.Length);
                return;
            }
            // An empty value writes s0b before s1b, which keeps it distinct from null, since null
            // writes s1b alone.
            if (value.Length == 0) {
                buffer.Write(s0b, 0, s0b.Length);
                buffer.Write(s1b, 0, s1b.Length);
                return;
            }
            if (value.Length == 1) if (value == StringResources.ReadString(92782)) value = StringResources.ReadString(92785);
            value = NameUnescaper.replaceStrings(value);
            int c = System.Text.Encoding.UTF8.GetByteCount(value);
            // The scratch array is reused across calls and grows to the larger of the size needed
            // and double its current size, so a 200-byte array that must hold 250 bytes becomes
            // 400.
            if (c > encodeBuffer.Length) encodeBuffer = new byte[Math.Max(c, encodeBuffer.Length * 2)];
            int c2 = System.Text.Encoding.UTF8.GetBytes(value, 0, value.Length, encodeBuffer, 0);
            buffer.Write(encodeBuffer, 0, c2);
            buffer.Write(s1b, 0, s1b.Length);
        }

        /// <summary>
        /// A cached array, whether from an earlier call or from SetCachedBytes, is returned as it
        /// is, and null means nothing has been written to the stream yet.
        /// </summary>
        internal byte[] GetBytes() {
            if (cachedBytes != null) return cachedBytes;
            if (buffer.Position == 0) return null;
            cachedBytes = buffer.ToArray();
            return cachedBytes;
        }
        internal void SetCachedBytes(byte[] value) {
            cachedBytes = value;
        }
    }
}
