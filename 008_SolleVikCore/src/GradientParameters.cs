/*
 * Holds the settings for a gradient fill (style, linear direction, radial origin and end color)
 * and moves them between instances, a binary stream and XML. The binary form is three single bytes
 * followed by the color written by Globals.WriteColor, so LoadFromStream must read fields in
 * exactly the order SaveToStream writes them. The XML form is one element named by the caller with
 * four child elements. LoadFromXml reads until the closing tag of that element.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
  public class GradientParameters
  {
    public GradientStyle GradientStyle
    {
      get { return _gradientStyle; }
      set { _gradientStyle = value; }
    }

    public LinearGradientDirection LinearGradientDirection
    {
      get { return _linearGradientDirection; }
      set { _linearGradientDirection = value; }
    }

    public RadialGradientOrigin RadialGradientOrigin
    {
      get { return _radialGradientOrigin; }
      set { _radialGradientOrigin = value; }
    }

    public Color ToColor
    {
      get { return _toColor; }
      set { _toColor = value; }
    }

    private GradientStyle _gradientStyle;
    /// <summary>
    /// The end color starts as white, so a freshly created instance already has a usable second
    /// color before anything is loaded.
    /// </summary>
    private Color _toColor = Color.White;
    private LinearGradientDirection _linearGradientDirection;
    private RadialGradientOrigin _radialGradientOrigin;

    /// <summary>
    /// Copies all four settings field by field; a null source throws on the first field access.
    /// </summary>
    public void CopyFrom(GradientParameters source)
    {
      _gradientStyle = source._gradientStyle;
      _linearGradientDirection = source._linearGradientDirection;
      _radialGradientOrigin = source._radialGradientOrigin;
      _toColor = source._toColor;
    }

    /// <summary>
    /// The read order (style, direction, origin, color) mirrors SaveToStream. Each enum is read
    /// from a single byte.
    /// </summary>
    public void LoadFromStream(BinaryReader r)
    {
      _gradientStyle = (GradientStyle)r.ReadByte();
      _linearGradientDirection = (LinearGradientDirection)r.ReadByte();
      _radialGradientOrigin = (RadialGradientOrigin)r.ReadByte();
      _toColor = Globals.ReadColor(r);
    }

    /// <summary>
    /// Scans forward until an end element whose name matches localName ignoring case. Children may
    /// appear in any order, and unknown elements are skipped. A missing child leaves that setting
    /// at its current value. Enum names are parsed case-insensitively, and a name that is not a
    /// member throws.
    /// </summary>
    public void LoadFromXml(XmlReader reader, String localName)
    {
      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            if (String.Compare(reader.LocalName, "GradientStyle", true) == 0)
              _gradientStyle = (GradientStyle)Enum.Parse(typeof(GradientStyle), reader.ReadString(), true);
            else if (String.Compare(reader.LocalName, "LinearGradientDirection", true) == 0)
              _linearGradientDirection = (LinearGradientDirection)Enum.Parse(typeof(LinearGradientDirection), reader.ReadString(), true);
            else if (String.Compare(reader.LocalName, "RadialGradientOrigin", true) == 0)
              _radialGradientOrigin = (RadialGradientOrigin)Enum.Parse(typeof(RadialGradientOrigin), reader.ReadString(), true);
            else if (String.Compare(reader.LocalName, "ToColor", true) == 0)
              _toColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
            break;
          case XmlNodeType.EndElement:
            if (String.Compare(localName, reader.LocalName, true) == 0) return;
            break;
        }
      }
    }

    public void SaveToXml(XmlWriter writer, String localName)
    {
      writer.WriteStartElement(localName);
      writer.WriteElementString("GradientStyle", _gradientStyle.ToString());
      writer.WriteElementString("LinearGradientDirection", _linearGradientDirection.ToString());
      writer.WriteElementString("RadialGradientOrigin", _radialGradientOrigin.ToString());
      // For example, opaque white has ARGB 0xFFFFFFFF and is written as "-1".
      writer.WriteElementString("ToColor", XmlConvert.ToString(_toColor.ToArgb()));
      writer.WriteEndElement();
    }

    /// <summary>
    /// Each enum is narrowed to one byte before writing, matching the single-byte reads in
    /// LoadFromStream.
    /// </summary>
    public void SaveToStream(BinaryWriter w)
    {
      Byte b;
      b = (Byte)_gradientStyle;
      w.Write(b);
      b = (Byte)_linearGradientDirection;
      w.Write(b);
      b = (Byte)_radialGradientOrigin;
      w.Write(b);
      Globals.WriteColor(_toColor, w);
    }

  }
}
