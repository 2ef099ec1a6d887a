/*
 * Describes text by font family name, System.Drawing style flags, colour and a fill brush, and
 * creates a pixel-sized Font from them. It round-trips through a versioned binary stream and
 * through an XML element. The binary form writes its fields in a fixed order that LoadFromStream
 * must read back the same way, with the brush written last by BrushStyle itself. The XML form
 * carries only name, style and colour.
 */
using System;
using System.Xml;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// ExpandableObjectConverter lets a property grid show the font's members as an expandable
    /// node.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FontStyle
    {
        private String _Name = "Verdana";
        private Color _Color = Color.Black;
        /// <summary>
        /// Never reassigned in this class, so the getter-only BrushStyle keeps returning this same
        /// instance.
        /// </summary>
        private BrushStyle _BrushStyle = new BrushStyle();

        /// <summary>The brush the text is filled with.</summary>
        public BrushStyle BrushStyle
        {
            get { return _BrushStyle; }
        }

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        private System.Drawing.FontStyle _Style;
        public System.Drawing.FontStyle Style
        {
            get { return _Style; }
            set { _Style = value; }
        }
        public Color Color
        {
            get { return _Color; }
            set { _Color = value; }
        }

        /// <summary>
        /// The brush goes through BrushStyle.CopyFrom, so this object keeps its own brush instance
        /// instead of taking Source's.
        /// </summary>
        public void CopyFrom(FontStyle Source)
        {
            _Name = Source.Name;
            _Style = Source.Style;
            _Color = Source.Color;
            _BrushStyle.CopyFrom(Source.BrushStyle);
        }

        public void LoadFromStream(System.IO.BinaryReader reader)
        {
            // The version byte is consumed to stay aligned with the layout SaveToStream writes.
            byte bVersion = reader.ReadByte();
            // A zero flag byte means SaveToStream found the name null or empty and wrote no
            // string, so loading falls back to Arial.
            _Name = (reader.ReadByte() != 0) ? reader.ReadString() : "Arial";
            int ivalue = reader.ReadInt32();
            // The Int32 holds the raw flag combination; 3, for example, is Bold plus Italic.
            _Style = (System.Drawing.FontStyle)ivalue;
            // ToArgb packs alpha, red, green and blue into one Int32, and FromArgb unpacks it;
            // opaque black round-trips as -16777216.
            _Color = Color.FromArgb(reader.ReadInt32());
            _BrushStyle.LoadFromStream(reader);
        }

        public void SaveToStream(System.IO.BinaryWriter writer)
        {
            // Layout written: version byte 100, name flag, optional name, style Int32, ARGB Int32,
            // then the brush.
            Byte bVersion = 100;
            writer.Write(bVersion);

            byte bDefinedName = (!String.IsNullOrEmpty(_Name)) ? (byte)1 : (byte)0;
            writer.Write(bDefinedName);
            if (bDefinedName == 1) writer.Write(_Name);
            int ivalue = (int)_Style;
            writer.Write(ivalue);
            writer.Write(_Color.ToArgb());
            _BrushStyle.SaveToStream(writer);
        }

        public void LoadFromXml(System.Xml.XmlReader reader, String localName)
        {
            // Style resets to Regular first, so a missing Style element yields no flags instead of
            // a leftover value; Name and Color keep their current values when absent.
            _Style = System.Drawing.FontStyle.Regular;
            // Reads forward until the closing tag named localName, compared case-insensitively, or
            // until the input ends.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (String.Compare(reader.LocalName, "Name", true) == 0)
                            _Name = reader.ReadString();
                        else if (String.Compare(reader.LocalName, "Style", true) == 0)
                            _Style = Globals.LoadFontStyleFromXml(reader, "Style");
                        else if (String.Compare(reader.LocalName, "Color", true) == 0)
                            _Color = Color.FromArgb(System.Xml.XmlConvert.ToInt32(reader.ReadString()));
                        break;
                    case XmlNodeType.EndElement:
                        if (String.Compare(localName, reader.LocalName, true) == 0) return;
                        break;
                }
            }
        }

        public void SaveToXml(System.Xml.XmlWriter writer, String localName)
        {
            writer.WriteStartElement(localName);
            writer.WriteElementString("Name", _Name);
            // Written through the Globals helper that pairs with Globals.LoadFontStyleFromXml on
            // the reading side.
            Globals.SaveFontStyleToXml(writer, "Style", _Style);
            writer.WriteElementString("Color", System.Xml.XmlConvert.ToString(_Color.ToArgb()));
            writer.WriteEndElement();
        }

        public System.Drawing.Font CreateFont(float ht)
        {
            // With GraphicsUnit.Pixel, ht is a height in pixels, not in points.
            return new Font(_Name, ht, _Style, GraphicsUnit.Pixel);
        }
        /// <summary>
        /// Resets name, style and colour to Arial, Regular and Black; the brush is left unchanged.
        /// </summary>
        public void Clear()
        {
            _Name = "Arial";
            _Style = System.Drawing.FontStyle.Regular;
            _Color = Color.Black;
        }
    }
}
