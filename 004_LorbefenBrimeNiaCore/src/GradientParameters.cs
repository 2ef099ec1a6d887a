/*
 * Holds four gradient settings (style, linear direction, radial position and end colour) and moves
 * them between instances, a binary stream and XML. The binary form is three bytes, one per enum,
 * followed by the colour as a 32-bit ARGB integer, so LoadFromStream and SaveToStream must keep
 * the same order. The XML form writes enum names and the ARGB integer as child elements, which
 * LoadFromXml reads back until the closing tag of the wrapper.
 */
using System;
using System.Drawing;
using System.Xml;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
	public class GradientParameters
	{
		private GradientStyle _GradientStyle;
		public GradientStyle GradientStyle { 
			
			get { return _GradientStyle; }

			set { _GradientStyle = value; }
		}

		private LinearGradientDirection _LinearGradientDirection;
		public LinearGradientDirection LinearGradientDirection { 
			
			get { return _LinearGradientDirection; }

			set { _LinearGradientDirection = value; }
		}

		private RadialGradientPosition _RadialGradientPosition;
		public RadialGradientPosition RadialGradientPosition { 
			
			get { return _RadialGradientPosition; }

			set { _RadialGradientPosition = value; }
		}

		/// <summary>
		/// White is the default end colour; the three enums start at their zero values.
		/// </summary>
		private Color _ToColor = Color.White;
		public Color ToColor { 
			
			get { return _ToColor; }

			set { _ToColor = value; }
		}

		/// <summary>
		/// Copies each field; a null source throws before any field is set.
		/// </summary>
		public void CopyFrom(GradientParameters source)
		{
			_GradientStyle = source._GradientStyle;
			_LinearGradientDirection = source._LinearGradientDirection;
			_RadialGradientPosition = source._RadialGradientPosition;
			_ToColor = source._ToColor;
		}
	
		/// <summary>
		/// Reads in the order SaveToStream writes. Each enum occupies one byte, so only values from
		/// 0 to 255 survive a round trip.
		/// </summary>
		public void LoadFromStream(BinaryReader reader)
		{
			_GradientStyle = (GradientStyle)reader.ReadByte();
			_LinearGradientDirection = (LinearGradientDirection)reader.ReadByte();
			_RadialGradientPosition = (RadialGradientPosition)reader.ReadByte();
			_ToColor = Color.FromArgb(reader.ReadInt32());
		}

		/// <summary>
		/// Expects the reader inside the wrapper element and reads until an end tag whose name
		/// matches localName, ignoring case. Child names are matched ignoring case, unknown
		/// elements are skipped, and missing ones keep their current values. An unrecognised enum
		/// name makes Enum.Parse throw.
		/// </summary>
		public void LoadFromXml(XmlReader reader , string localName)
		{
			while(reader.Read())
			{
				
				switch(reader.NodeType)
				{
					case XmlNodeType.Element:
						
						if (string.Compare( reader.LocalName , "GradientStyle" , true) == 0)										
							_GradientStyle =(GradientStyle)Enum.Parse(typeof(GradientStyle),reader.ReadString(),true);
						else if (string.Compare( reader.LocalName , "LinearGradientDirection" , true) == 0)
							_LinearGradientDirection = (LinearGradientDirection)Enum.Parse(typeof(LinearGradientDirection),reader.ReadString(),true);
						else if (string.Compare( reader.LocalName , "RadialGradientPosition" , true) == 0)
							_RadialGradientPosition = (RadialGradientPosition)Enum.Parse(typeof(RadialGradientPosition),reader.ReadString(),true);
						else if (string.Compare( reader.LocalName , "ToColor" , true) == 0)
							_ToColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
						break;

					case XmlNodeType.EndElement:			
						
						// Any end tag with this name stops reading, including the end of a nested
						// element that happens to share the wrapper's name.
						if (string.Compare( localName , reader.LocalName , true) == 0)
							return;
						break;														
				}
			}
		}
		
		/// <summary>
		/// Writes enum names as text and the colour as an ARGB integer, the forms LoadFromXml
		/// parses back.
		/// </summary>
		public void SaveToXml(XmlWriter writer , string localName)
		{
			writer.WriteStartElement(localName);
			writer.WriteElementString("GradientStyle",_GradientStyle.ToString());
			writer.WriteElementString("LinearGradientDirection",_LinearGradientDirection.ToString());
			writer.WriteElementString("RadialGradientPosition",_RadialGradientPosition.ToString());
			writer.WriteElementString("ToColor",XmlConvert.ToString(_ToColor.ToArgb()));	
			writer.WriteEndElement();
		}

		public void SaveToStream(BinaryWriter writer)
		{
			// Each enum is narrowed to one byte to match the single-byte reads in LoadFromStream.
			byte gStyle = (byte)_GradientStyle;
			writer.Write(gStyle);

			gStyle = (byte)_LinearGradientDirection;
			writer.Write(gStyle);

			gStyle = (byte)_RadialGradientPosition;
			writer.Write(gStyle);

			writer.Write(_ToColor.ToArgb());
		}
	}
}
