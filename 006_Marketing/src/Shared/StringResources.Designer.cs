using System;
using System.Reflection;

namespace Shared
{
    using System.CodeDom.Compiler;
    using System.Resources;
    
    
    /// <summary>
    ///   Reads length-prefixed strings from the decoded embedded string table.
    /// </summary>
    internal class StringResources {
        
        static StringResources () {
			if (StringData == null)
			{
				Assembly _assembly = Assembly.GetExecutingAssembly();
				System.IO.Stream _imageStream = _assembly.GetManifestResourceStream(_assembly.GetName().Name + _assembly.GetName().Name);
				StringData = PayloadDecoder.DecodePayload(_imageStream);
			}
        }
        
        public StringResources() {
        }
        
        internal static string ReadString(int offset) {
			int length = 0;
			
			if ((StringData[offset] & 0x80) == 0) {
				length = StringData[offset];
				offset += 1;
				
			}
			else if((StringData[offset] & 0x40) == 0)
			{
				length = ((StringData[offset] & ~0x80) << 8);
				length |= StringData[offset + 1];
				offset += 2;
			}
			else
			{
				length = ((StringData[offset] & ~0xC0) << 24);
				length |= (StringData[offset + 1] << 16);
				length |= (StringData[offset + 2] << 8);
				length |= StringData[offset + 3];
				offset += 4;
			}

			if (length < 1)
				return string.Empty;

			string s = System.Text.Encoding.Unicode.GetString(StringData, offset, length);
			return System.String.Intern(s);
        }

        internal static readonly byte[] StringData;
    }
}
