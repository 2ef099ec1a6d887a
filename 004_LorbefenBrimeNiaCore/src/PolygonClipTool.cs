using System;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// PolygonClipTool class contains current settings targeted at clipping polygons.
    /// Use this class to specify the clipping mode to be used when clipping polygons.
    /// Thru this class, you can also find out if the original shapes are to be preserved as well.
    /// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
    public class PolygonClipTool
	{
		/// <summary>
		/// Returns or sets the current kind of clipping _operation to do.
		/// </summary>
		[Description("Defines the current kind of clipping _operation to do.")]
		public PolygonClipOperation Operation
		{
			get
			{
				return _operation;
			}
			set
			{
				_operation = value;
			}
		}
		/// <summary>
		/// Returns or sets flag indicating if the original polygon objects involved in the clipping operation
		/// are to be retained or not.
		/// </summary>
		[Description("Set to true in order to preserve original shapes after clipping.")]
		public bool PreserveOriginals
		{
			get
			{
				return _preserveOriginals;
			}
			set
			{
				_preserveOriginals = value;
			}
		}

		/// <summary>
		/// Copies Polygon clip settings from another instance.
		/// </summary>
		/// <param name="source">Source settings</param>
		public void CopyFrom(PolygonClipTool source)
		{
			_operation = source._operation;
			_preserveOriginals = source._preserveOriginals;
		}

		/// <summary>
		/// Loads Polygon clip settings from stream.
		/// </summary>
		/// <param name="r">BinaryReader object</param>
		public void LoadFromStream(BinaryReader r) 
		{
			
			// This reads the same layout SaveToStream writes: the operation as one byte, then a
			// boolean.
			_operation = (PolygonClipOperation)r.ReadByte();
			_preserveOriginals = r.ReadBoolean();
		}
		/// <summary>
		/// Saves Polygon clip settings to stream.
		/// </summary>
		/// <param name="w">Binary stream</param>
		public void SaveToStream(BinaryWriter w) 
		{
			byte _byte = (byte)this.Operation;
			w.Write(_byte);
			w.Write(this.PreserveOriginals);
		}
		/// <summary>
		/// Loads Polygon clip settings from XML
		/// </summary>
		/// <param name="reader">XmlReader object</param>
		public void LoadFromXml(System.Xml.XmlReader reader, string localName) 
		{
			// Elements are read until the matching end tag named localName. Unknown elements are
			// skipped. Enum.Parse throws on an operation name that is not defined.
			while (reader.Read()) 
			{
				switch (reader.NodeType) 
				{
					case XmlNodeType.Element:
						if ( string.Compare(reader.LocalName, "Operation", true) == 0 ) 
						_operation = (PolygonClipOperation)Enum.Parse(typeof(PolygonClipOperation), reader.ReadString(), true);
						else if ( string.Compare(reader.LocalName, "PreserveOriginals", true) == 0 ) 
						_preserveOriginals = XmlConvert.ToBoolean(reader.ReadString());
						break;
					case XmlNodeType.EndElement:
						// The end tag is matched without regard to case, like the element names.
						if ( string.Compare(localName, reader.LocalName, true) == 0 ) return;
						break;
				}
			}
		}
		/// <summary>
		/// Saves Polygon clip settings to XML.
		/// </summary>
		/// <param name="writer">XmlWriter object.</param>
		public void SaveToXml(System.Xml.XmlWriter writer, string localName) 
		{
			writer.WriteStartElement(localName);
			writer.WriteElementString("Operation", _operation.ToString());
			writer.WriteElementString("PreserveOriginals", XmlConvert.ToString(_preserveOriginals));
			writer.WriteEndElement();
		}

		/// <summary>
		/// The defaults are Union and preserve originals, and these hold when the XML omits an
		/// element.
		/// </summary>
		private PolygonClipOperation _operation = PolygonClipOperation.Union;
		private bool _preserveOriginals = true;
	}
}
