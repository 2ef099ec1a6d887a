using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml;

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// Holds the information used to paint the grid on the map.
	/// </summary>
	public class GridInfo
	{
		/// <summary>
		/// The binary and XML formats both store these three flags and the color in a fixed order.
		/// </summary>
		private bool _ShowGrid = false;
		private bool _DrawAsCross = false;
		private bool _SnapToGrid = false;

		/// <summary>
		/// Loads a GridInfo from an existing stream 
		/// </summary>
		/// <param name="reader">The reader for the stream</param>
		public void LoadFromStream(BinaryReader reader)
		{
			//version 1.0.0
			Int16 version = reader.ReadInt16();

			// Any nonzero byte reads as true, so only zero means false.
			this._ShowGrid  = (reader.ReadByte()==0)?false:true;
            this._GridColor = Color.FromArgb(reader.ReadInt32());
			this._DrawAsCross = (reader.ReadByte()==0)?false:true;
			this._SnapToGrid =  (reader.ReadByte()==0)?false:true;
		}

	
		/// <summary>
		/// Saves a GridInfo to an existing stream 
		/// </summary>
		/// <param name="writer">The writer for the output stream</param>
		public void SaveToStream(BinaryWriter writer)
		{
			// 100 is the only version this class writes. LoadFromStream reads it but does not
			// branch on it.
			Int16 version = 100;
			writer.Write(version);

			// Booleans are stored as one byte each, 1 for true and 0 for false.
			byte value = (byte)(this._ShowGrid?1:0);
			writer.Write(value);
            // The color is stored as one 32-bit ARGB value, so alpha is kept along with red, green
            // and blue.
            writer.Write(_GridColor.ToArgb());

			value = (byte)(this._DrawAsCross?1:0);
			writer.Write(value);

			value = (byte)(this._SnapToGrid?1:0);
			writer.Write(value);
		}

		/// <summary>
		/// Load a GridInfo from an xml element.
		/// </summary>
		/// <param name="reader">The reader at the start element for the GridInfo element</param>
		/// <param name="localName">The local name of the GridInfo element</param>
		public void LoadFromXml(XmlReader reader, string localName)
		{
			// Reads child elements until the end tag named localName. Element names are matched
			// without regard to case, unknown elements are skipped, and missing ones leave the
			// current value unchanged.
			while (reader.Read())
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (string.Compare(reader.LocalName, "ShowGrid", true) == 0)
							this._ShowGrid = XmlConvert.ToBoolean(reader.ReadString());
						else if (string.Compare(reader.LocalName, "GridColor", true) == 0)
							this._GridColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
						else if (string.Compare(reader.LocalName, "DrawAsCross", true) == 0)
							this._DrawAsCross = XmlConvert.ToBoolean(reader.ReadString());
						else if (string.Compare(reader.LocalName, "SnapToGrid", true) == 0)
							this._SnapToGrid = XmlConvert.ToBoolean(reader.ReadString());
						break;
					case XmlNodeType.EndElement:
						// Child end tags also arrive here, so the method returns only on the end
						// tag whose name matches localName.
						if (string.Compare(localName, reader.LocalName, true) == 0)
							return;
						break;
				}
		}

		/// <summary>
		/// Saves a GridInfo to an xml element.
		/// </summary>
		/// <param name="writer">The writer at which to write start element for the GridInfo</param>
		/// <param name="localName">The local name of the GridInfo element</param>
		public void SaveToXml(XmlWriter writer, string localName)
		{
			writer.WriteStartElement(localName);

			writer.WriteElementString("ShowGrid", XmlConvert.ToString(this._ShowGrid));
            // The color is written as a signed ARGB integer, so opaque colors come out negative.
            // LoadFromXml parses it back with XmlConvert.ToInt32.
            writer.WriteElementString("GridColor", XmlConvert.ToString(this._GridColor.ToArgb()));
			writer.WriteElementString("DrawAsCross", XmlConvert.ToString(this._DrawAsCross));
			writer.WriteElementString("SnapToGrid", XmlConvert.ToString(this._SnapToGrid));

			writer.WriteEndElement();
		}

        #region Grid Properties
		/// <summary>
		/// Gets or sets whether to show the grid on the map
		/// </summary>
		[Description("Defines if the grid will be painted on the map.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowGrid 
		{ 
			get { return this._ShowGrid; } 
			set { this._ShowGrid = value; }
		}

        /// The GridColor Property indicates the color used to paint the grid.
        [Description("Defines the color used to paint the grid.")]
		public Color GridColor 
		{ 
			get { return this._GridColor; }
			set { this._GridColor = value; }
		}
		private Color _GridColor = Color.Maroon;

		/// <summary>
		/// The designer finds ResetGridColor and ShouldSerializeGridColor by their names. Maroon
		/// must match the field initializer so that reset and "is default" agree.
		/// </summary>
		private void ResetGridColor()
		{
			this._GridColor = Color.Maroon;
		}
		private bool ShouldSerializeGridColor()
		{
			return (this._GridColor != Color.Maroon);
		}

		/// <summary>
		/// Gets or sets whether to draw the grid as cross (or as a point)
		/// </summary>
		[Description("Draw the grid as cross or as a point.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool DrawAsCross 
		{ 
			get { return this._DrawAsCross; }
			set { this._DrawAsCross = value; }
		}

		/// <summary>
		/// Gets or sets whether to snap the mouse movement to the grid
		/// </summary>
		[Description("The mouse movement snap to the grid when true.")]
		[System.ComponentModel.DefaultValue(false)]
		public bool SnapToGrid 
		{ 
			get { return this._SnapToGrid; } 
			set { this._SnapToGrid = value; }
		}
        #endregion
	}
}
