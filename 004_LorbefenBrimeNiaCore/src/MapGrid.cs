/*
 * Holds the screen grid's settings: its color, whether it is shown, and the X and Y step, which
 * starts at (1, 1). The settings round-trip through a binary stream (a format byte, the ARGB
 * color, a show byte, then the step) and through XML elements. The paired ShouldSerialize and
 * Reset methods let the designer tell default values from set ones.
 */
using System.IO;
using System.Drawing;
using System.Xml;

namespace Lorbefen.BrimeNia.Core
{
	public class MapGrid
	{
		private Color _Color;
		private bool _Show;
		PointReal _Step = new PointReal(1, 1);

		public void LoadFromStream(BinaryReader reader)
		{
			// The format byte is read only to move past it; its value is not checked.
			byte reserved = reader.ReadByte();
			_Color = Color.FromArgb(reader.ReadInt32());
			_Show = reader.ReadByte() != 0;
			_Step.LoadFromStream(reader);
		}

		public void SaveToStream(BinaryWriter writer)
		{
			byte reserved = 100;
			writer.Write(reserved);
			int color = _Color.ToArgb();
			writer.Write(color);
			byte show = _Show ? (byte)1 : (byte)0;
			writer.Write(show);
			_Step.SaveToStream(writer);
		}

		public void LoadFromXml(XmlReader reader, string localName)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if(string.Compare(reader.LocalName, "Color", true) == 0)
						{
							// ReadString on an empty Color element gives an empty string, which
							// XmlConvert.ToInt32 rejects, so an empty element keeps the current
							// color.
							if (!reader.IsEmptyElement)
								this._Color =   Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
						}
						else if(string.Compare(reader.LocalName, "Show", true) == 0)
						{
							if (!reader.IsEmptyElement)
								this._Show = XmlConvert.ToBoolean(reader.ReadString());
						}
						else if(string.Compare(reader.LocalName, "Step", true) == 0)
						{
							// PointReal.LoadFromXml reads until an end tag named Step, and an
							// empty Step element has none, so without this check it would read on
							// into the following nodes.
							if (!reader.IsEmptyElement)
								this._Step.LoadFromXml(reader, "Step");
						}
						break;
					case XmlNodeType.EndElement:
						// Names match case-insensitively; reaching the end tag of the grid's own
						// element ends the load.
						if (string.Compare(localName, reader.LocalName, true) == 0)
							return;
						break;
				}
			}
		}

		public void SaveToXml(XmlWriter writer, string localName)
		{
			writer.WriteStartElement(localName);
			writer.WriteElementString("Color", XmlConvert.ToString(_Color.ToArgb()));
			writer.WriteElementString("Show", XmlConvert.ToString(_Show));
			this._Step.SaveToXml(writer, "Step");
			writer.WriteEndElement();
		}

		[System.ComponentModel.Description("The color of the screen grid.")]
		public Color Color 
		{
			get { return this._Color; }
			set { this._Color = value; }
		}

		private void ResetColor()
		{
			this._Color = Color.Black;
		}

		private bool ShouldSerializeColor()
		{
			return (this._Color != Color.Black);
		}

		[System.ComponentModel.Description("Defines if the screen grid is painted on the map.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool Show
		{
			get { return this._Show; }
			set { this._Show = value; }
		}

		[System.ComponentModel.Description("Horizontal and vertical amount of separation.")]
		public PointReal Step 
		{
			get { return this._Step; }
			set { this._Step = value; }
		}

		private void ResetStep()
		{
			this._Step = new PointReal(1, 1);
		}

		private bool ShouldSerializeStep()
		{
			return ((this._Step.X != 1) 
				|| (this._Step.Y != 1));
		}
	}
}
