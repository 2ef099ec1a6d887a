/*
 * Describes how shape outlines are stroked and turns that description into a GDI+ Pen. CreatePen
 * prefers a clone of CustomPen; otherwise it maps Style to a dash pattern, drawing LineStyle.None
 * in a transparent color. Style, color, weight and dash style round-trip through a 10-byte binary
 * record and through XML elements; CustomPen is neither stored nor copied by CopyFrom.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml;

namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// The outline style of vector shapes: line style, color, weight (in points; 0 draws one
    /// pixel wide) and dash style.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PenStyle
    {
        LineStyle _Style = LineStyle.Solid;
        Color _Color = Color.Black;
        float _Weight;
        DashStyle _DashStyle = DashStyle.Solid;
        /// <summary>
        /// Held by reference; CreatePen hands out clones of it, never the object itself.
        /// </summary>
        Pen _CustomPen;

        [DefaultValue(LineStyle.Solid)]
        public LineStyle Style
        {
            get { return _Style; }
            set { _Style = value; }
        }

        public Color Color
        {
            get { return _Color; }
            set { _Color = value; }
        }

        [DefaultValue(0F)]
        public float Weight
        {
            get { return _Weight; }
            set { _Weight = value; }
        }

        /// <summary>The same value as Weight.</summary>
        [Browsable(false)]
        public float Thickness
        {
            get { return _Weight; }
            set { _Weight = value; }
        }

        [DefaultValue(DashStyle.Solid)]
        public DashStyle DashStyle
        {
            get { return _DashStyle; }
            set { _DashStyle = value; }
        }

        /// <summary>A pen that, when set, is drawn with instead of one made from this style.</summary>
        [Browsable(false)]
        public Pen CustomPen
        {
            get { return _CustomPen; }
            set { _CustomPen = value; }
        }

        public void CopyFrom(PenStyle source)
        {
            // A null source leaves every value as it was.
            if (source == null) return;
            _Style = source._Style;
            _Color = source._Color;
            _Weight = source._Weight;
            _DashStyle = source._DashStyle;
        }

        /// <summary>
        /// A pen of the given width in pixels: the custom pen when set (the caller disposes
        /// neither), else a new pen dashed as the style says.
        /// </summary>
        public Pen CreatePen(float width)
        {
            // The clone keeps the custom pen's own width; the width argument does not apply to it.
            if (_CustomPen != null) return (Pen)_CustomPen.Clone();
            // Widths under one pixel are raised to one, so 0.3 gives 1 and a thin style still
            // draws.
            Pen pen = new Pen(_Style == LineStyle.None ? Color.Transparent : _Color, Math.Max(1f, width));
            // Only UseDashStyle consults DashStyle; Dash and Dot map to the matching GDI+
            // patterns, and every other style, None included, draws solid.
            pen.DashStyle = _Style == LineStyle.UseDashStyle ? _DashStyle : _Style == LineStyle.Dash ? DashStyle.Dash : _Style == LineStyle.Dot ? DashStyle.Dot : DashStyle.Solid;
            return pen;
        }

        public void LoadFromStream(BinaryReader reader)
        {
            // Reads in the order SaveToStream writes: style byte, ARGB color, weight as a float,
            // dash byte.
            _Style = (LineStyle)reader.ReadByte();
            _Color = Color.FromArgb(reader.ReadInt32());
            _Weight = reader.ReadSingle();
            _DashStyle = (DashStyle)reader.ReadByte();
        }

        public void SaveToStream(BinaryWriter writer)
        {
            writer.Write((byte)_Style);
            writer.Write(_Color.ToArgb());
            writer.Write(_Weight);
            writer.Write((byte)_DashStyle);
        }

        public void LoadFromXml(XmlReader reader, string localName)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Element names match case-insensitively and Enum.Parse ignores case too,
                        // so "dash" reads as Dash; an unknown name throws. Elements not listed
                        // here are skipped.
                        if (String.Compare(reader.LocalName, "LineStyle", true) == 0) _Style = (LineStyle)Enum.Parse(typeof(LineStyle), reader.ReadString(), true);
                        else if (String.Compare(reader.LocalName, "Color", true) == 0) _Color = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                        else if (String.Compare(reader.LocalName, "Weight", true) == 0) _Weight = XmlConvert.ToSingle(reader.ReadString());
                        else if (String.Compare(reader.LocalName, "DashStyle", true) == 0) _DashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), reader.ReadString(), true);
                        break;
                    case XmlNodeType.EndElement:
                        // Returns on the end tag named localName, which must be the name SaveToXml
                        // was given.
                        if (String.Compare(localName, reader.LocalName, true) == 0) return;
                        break;
                }
            }
        }

        public void SaveToXml(XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            // Enums are written by name for Enum.Parse to read back; color and weight go through
            // XmlConvert, so the text does not depend on culture.
            writer.WriteElementString("LineStyle", _Style.ToString());
            writer.WriteElementString("Color", XmlConvert.ToString(_Color.ToArgb()));
            writer.WriteElementString("Weight", XmlConvert.ToString(_Weight));
            writer.WriteElementString("DashStyle", _DashStyle.ToString());
            writer.WriteEndElement();
        }
    }
}
