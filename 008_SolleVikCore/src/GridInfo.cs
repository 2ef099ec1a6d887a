/*
 * Holds map grid display settings (whether the grid is shown, its color, cross or point drawing,
 * and snapping) and saves them in two formats. The binary pair writes and reads a fixed sequence
 * of fields, so SaveToStream and LoadFromStream must list them in the same order. The XML pair
 * writes one child element per setting inside a wrapper element and reads them back by name. The
 * attributes and the Reset/ShouldSerialize pair describe defaults for property grids and
 * designers.
 */
using System;
using System.Data.SQLite;
using System.Data.OleDb;
using System.Drawing;
using SolleVik.StringManager;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Text;
using System.IO;
using System.Xml;

namespace SolleVik.Core
{
  public class GridInfo
  {
    public void LoadFromStream(BinaryReader reader)
    {
      // The leading version byte is consumed but not checked, which keeps the following fields
      // aligned; after it come ShowGrid, the color, DrawAsCross and SnapToGrid.
      byte Ver = reader.ReadByte();
      _ShowGrid = reader.ReadByte() == 0 ? false : true;
      _GridColor = Color.FromArgb(reader.ReadInt32());
      _DrawAsCross = reader.ReadByte() == 0 ? false : true;
      _SnapToGrid = reader.ReadByte() == 0 ? false : true;
    }

    public void SaveToStream(BinaryWriter writer)
    {
      // The layout is one version byte of 100, a byte for ShowGrid, a 4-byte ARGB integer for the
      // color, then one byte each for DrawAsCross and SnapToGrid, eight bytes in all. Booleans are
      // written as 0 or 1, and on load any nonzero byte reads as true.
      byte Ver = 100;
      writer.Write(Ver);
      Ver = _ShowGrid == false ? (byte)0 : (byte)1;
      writer.Write(Ver);
      int Color = _GridColor.ToArgb();
      writer.Write(Color);
      Ver = _DrawAsCross  == false ? (byte)0 : (byte)1;
      writer.Write(Ver);
      Ver = _SnapToGrid  == false ? (byte)0 : (byte)1;
      writer.Write(Ver);
    }

    /// <summary>
    /// Reads from the reader's current position until the end tag named localName (matched without
    /// regard to case) or the end of input. Element names are also matched without regard to case,
    /// unknown elements are skipped, and settings absent from the XML keep their current values.
    /// </summary>
    public void LoadFromXml(XmlReader reader, string localName)
    {
      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            if (string.Compare(reader.LocalName, "ShowGrid", true) == 0)
              _ShowGrid = XmlConvert.ToBoolean(reader.ReadString());
            else if (string.Compare(reader.LocalName, "GridColor", true) == 0)
              _GridColor = System.Drawing.Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
            else if (string.Compare(reader.LocalName, "DrawAsCross", true) == 0)
              _DrawAsCross = XmlConvert.ToBoolean(reader.ReadString());
            else if (string.Compare(reader.LocalName, "SnapToGrid", true) == 0)
              _SnapToGrid = XmlConvert.ToBoolean(reader.ReadString());
            break;
          case XmlNodeType.EndElement:
            if (string.Compare(localName, reader.LocalName, true) == 0)
              return;
            break;
        }
      }
    }

    public void SaveToXml(XmlWriter writer,string localName)
    {
      writer.WriteStartElement(localName);

      writer.WriteElementString("ShowGrid", XmlConvert.ToString(_ShowGrid));
      // The color is stored as its signed ARGB integer, so opaque white becomes -1, which is the
      // value LoadFromXml passes back to Color.FromArgb.
      writer.WriteElementString("GridColor", XmlConvert.ToString(_GridColor.ToArgb()));
      writer.WriteElementString("DrawAsCross", XmlConvert.ToString(_DrawAsCross));
      writer.WriteElementString("SnapToGrid", XmlConvert.ToString(_SnapToGrid));

      writer.WriteEndElement();
    }

    private bool _ShowGrid = false;
    [Description("Defines if the grid will be painted on the map.")]
    [DefaultValue(false)]
    public bool ShowGrid
    {
      get { return _ShowGrid; }
      set { _ShowGrid = value; }
    }

    private Color _GridColor = Color.Maroon;
    [Description("Defines the color used to paint the grid.")]
    public Color GridColor
    {
      get { return _GridColor; }
      set { _GridColor = value; }
    }
    /// <summary>
    /// Designers find Reset and ShouldSerialize methods for GridColor by this naming pattern
    /// through reflection; both must use the same Maroon default as the field initializer.
    /// </summary>
    private void ResetGridColor()
    {
      _GridColor = Color.Maroon;
    }
    private Boolean ShouldSerializeGridColor()
    {
      return (_GridColor != System.Drawing.Color.Maroon);
    }

    private bool _DrawAsCross = false;
    [Description("Draw the grid as cross or as a point.")]
    [DefaultValue(false)]
    public bool DrawAsCross
    {
      get { return _DrawAsCross; }
      set { _DrawAsCross = value; }
    }

    private bool _SnapToGrid = false;
    [DefaultValue(false)]
    [Description("The mouse movement snap to the grid when true.")]
    public bool SnapToGrid
    {
      get { return _SnapToGrid; }
      set { _SnapToGrid = value; }
    }
  }
}
