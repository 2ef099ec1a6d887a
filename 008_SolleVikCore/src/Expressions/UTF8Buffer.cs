/*
 * Wraps another buffer and decodes UTF-8 on each Read. ASCII bytes and EOF are passed through
 * unchanged. A lead byte for a 2, 3 or 4 byte sequence is combined with the low six bits of each
 * following byte to form one code point.
 */
using System;

namespace SolleVik.Core.Expressions
{
	public class UTF8Buffer : Buffer
	{
		public UTF8Buffer(Buffer b) : base(b) {}

		//========================================================================================
		public override int Read()
		{
			int c = base.Read();
			while (c >= 128 && (c & 0xC0) != 0xC0 && c != Buffer.EOF) c = base.Read();
			if (c < 128 || c == Buffer.EOF) return c;
			else if ((c & 0xF0) == 0xF0) {int c1 = c & 0x07; c = base.Read();
				int c2 = c & 0x3F; c = base.Read(); int c3 = c & 0x3F; c = base.Read(); int c4 = c & 0x3F;
				c = (((((c1 << 6) | c2) << 6) | c3) << 6) | c4;
			} else if ((c & 0xE0) == 0xE0) {int c1 = c & 0x0F; c = base.Read();
				int c2 = c & 0x3F; c = base.Read(); int c3 = c & 0x3F;
				c = (((c1 << 6) | c2) << 6) | c3;
			} else if ((c & 0xC0) == 0xC0) {/* 2-byte sequence */int c1 = c & 0x1F; c = base.Read();
				int c2 = c & 0x3F;
				c = (c1 << 6) | c2;
			}
			return c;
		}
	}
}
