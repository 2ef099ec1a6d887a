/*
 * Holds a marker's style, an index and a size, and copies it between instances, a binary stream
 * and XML. SaveToStream and LoadFromStream share one fixed field order: a leading byte, the Int16
 * index, then width and height as floats. SaveToXml writes Index, Width and Height inside a
 * wrapper element. LoadFromXml reads them back until that wrapper closes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Drawing;

namespace SolleVik.Core
{
    /// <summary>
    /// Lets a property grid expand Index and Size as sub-properties.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
   public class MarkerStyle
    {
       /// <summary>
       /// A new instance starts at 32 by 32.
       /// </summary>
       private SizeF _Size = new SizeF(32, 32);
        private short _Index ;

        public short Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        public SizeF Size
        {
            get { return _Size ; }
      		set { _Size = value; }
        }

        public void CopyFrom(MarkerStyle source)
        {
            _Index = source.Index;
            _Size = source.Size;
        }

        /// <summary>
        /// Consumes 11 bytes in the order SaveToStream writes them: 1 leading byte, 2 for the
        /// index, then 4 for width and 4 for height. The leading byte is read but not used.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            byte length = reader.ReadByte();

            _Index = reader.ReadInt16();
            float width = reader.ReadSingle();
            float height = reader.ReadSingle();
            _Size = new SizeF(width, height);
        }

        public void SaveToStream(BinaryWriter writer)
        {
            // Writes 100 as the leading byte, which LoadFromStream reads and skips.
            byte length = (byte)100;

            writer.Write(length);
            writer.Write(_Index);
            float width = _Size.Width;
            float height = _Size.Height;
            writer.Write(width);
            writer.Write(height);
        }

        /// <summary>
        /// Reads until the end element named localName, matching names case-insensitively. Unknown
        /// elements are skipped, and any field not found keeps its current value.
        /// </summary>
        public void LoadFromXml(XmlReader reader, string localName)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (string.Compare(reader.LocalName, "Index", true) == 0)
                            _Index = XmlConvert.ToInt16(reader.ReadString());
                        else if (string.Compare(reader.LocalName, "Width", true) == 0)
                            _Size.Width = XmlConvert.ToSingle(reader.ReadString());
                        else if (string.Compare(reader.LocalName, "Height", true) == 0)
                            _Size.Height  = XmlConvert.ToSingle(reader.ReadString());
                        break;
                    case XmlNodeType.EndElement:
                        if (string.Compare(localName, reader.LocalName, true) == 0)
                            return;
                        break;
                }
            }
        }

        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            writer.WriteElementString("Index", XmlConvert.ToString(_Index));
            writer.WriteElementString("Width", XmlConvert.ToString(_Size.Width));
            writer.WriteElementString("Height", XmlConvert.ToString(_Size.Height));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Resets the index to 0 and the size to 30 by 30, which differs from the 32 by 32 a new
        /// instance starts with.
        /// </summary>
        public void Clear()
        {
            _Index = 0;
            _Size = new SizeF(30, 30);
        }
    }
}
