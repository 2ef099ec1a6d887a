using System;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
	/// <summary>
	/// Specifies the symbol style.
	/// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public class SymbolStyle
	{
		/// <summary>
		/// Both Index and Height are saved in the binary and XML formats, in that order.
		/// </summary>
		private short _index;
		/// <summary>
		/// The index of the symbol in the symbol font.
		/// </summary>
		public short Index
		{
			get
			{
				return _index;
			}
			set
			{
				_index = value;
			}
		}

        /// <summary>
        /// The height of the symbol in real coordinate.
        /// </summary>
        private double _height = 30;
		
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

		/// <summary>
		/// Copies a SymbolStyle from another SymbolStyle object.
		/// </summary>
		/// <param name="source">The source SymbolStyle object to copy from.</param>
		public void CopyFrom(SymbolStyle source)
		{
			this._index = source.Index;
			this._height = source.Height;
		}

		/// <summary>
		/// Loads a symbol style from an existing stream.
		/// </summary>
		/// <param name="reader">The reader for the stream.</param>
		public void LoadFromStream(BinaryReader reader)
		{
			//Version 1.0.0
			Int16 version = reader.ReadInt16();
			this._index = reader.ReadInt16();
			this._height = reader.ReadDouble();
		}

		/// <summary>
		/// Saves the symbol style into a specified stream.
		/// </summary>
		/// <param name="writer">The writer for the stream.</param>
		public void SaveToStream(BinaryWriter writer)
		{
			Int16 version = 100;
			writer.Write(version);
			// _index is a short, so this writes exactly 2 bytes, matching ReadInt16 in
			// LoadFromStream.
			writer.Write(this._index);
			writer.Write(this._height);
		}

		/// <summary>
		/// Load a SymbolStyle from an xml element.
		/// </summary>
		/// <param name="reader">The reader at the:start element for the SymbolStyle element.</param>
		/// <param name="localName">The local name of the SymbolStyle element.</param>
		public void LoadFromXml(XmlReader reader, string localName)
		{
			// Reads until the end tag named localName, matching names without regard to case.
			// Elements other than Index and Height are ignored.
			while (reader.Read())
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (string.Compare(reader.LocalName, "Index", true) == 0)
							this._index = XmlConvert.ToInt16(reader.ReadString());
						else if (string.Compare(reader.LocalName, "Height", true) == 0)
							this._height = XmlConvert.ToDouble(reader.ReadString());
						break;
					case XmlNodeType.EndElement:
						if (string.Compare(localName, reader.LocalName, true) == 0)
							return;
						break;
				}
		}

		/// <summary>
		/// Save a SymbolStyle to an xml element.
		/// </summary>
		/// <param name="writer">The writer at which to write start element for the SymbolStyle.</param>
		/// <param name="localName">The local name of the SymbolStyle element.</param>
		public void SaveToXml(XmlWriter writer, string localName)
		{
			writer.WriteStartElement(localName);

			writer.WriteElementString("Index", XmlConvert.ToString(this._index));
			// XmlConvert writes the double in invariant culture, so the file does not depend on
			// the machine's locale.
			writer.WriteElementString("Height", XmlConvert.ToString(this._height));

			writer.WriteEndElement();
		}

		/// <summary>
		/// Clear the symbol style
		/// </summary>
		public void Clear()
		{
			this._index = 0;
			// Clear sets the height to 1, while a new SymbolStyle starts with a height of 30.
			this._height = 1;
		}
	}
}
