/*
 * Holds one table cell's layout and style, its content (text or an embedded shape) and the code
 * that draws it. The cell keeps a reference to its owning TableShape, and Draw reads that table's
 * CellSpacing, CellBorderWidth and CellPadding together with the cell's own padding, colors,
 * alignment and font. Style and content persist in a versioned binary form and in XML. CopyFrom
 * reuses the binary pair to duplicate a cell, and the row and column come from the constructor
 * rather than from the binary stream.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Drawing.Drawing2D;

namespace SolleVik.Core
{
	public class TableCell
	{
        #region Enum CellValueType

        /// <summary>
        /// The kind of content held in Value; its numeric value is written as a byte ahead of the
        /// content in the binary form.
        /// </summary>
        public enum CellValueType : int
        {
            Unknown = 0,
            String = 1,
            Shape = 2,
        }

        #endregion Enum CellValueType
		
		#region 变量

        /// <summary>
        /// When false, Draw returns at once and nothing of the cell is painted.
        /// </summary>
        private bool _fanDraw = true;

        /// <summary>
        /// Draw reads spacing, border width and padding through this reference, so it must be set
        /// before drawing.
        /// </summary>
        private TableShape _table;   /// 所在表格

        private int _row;   /// 行
      
		private int _col;   /// 列

        /// <summary>
        /// The spans are kept and serialized here; Draw does not read them and paints whatever
        /// cellArea it is given.
        /// </summary>
        private int _colSpan = 1;  /// 跨列
        
        private int _rowSpan = 1;   /// 跨行

        private int _fillColSpan = 1;   /// 填充跨列

        private int _fillRowSpan = 1;   /// 填充跨行

        private StringAlignment _flign = StringAlignment.Near;   /// 文字横对齐方式

        private StringAlignment _lineAlign = StringAlignment.Center;  /// 文字纵对齐方式

        /// <summary>
        /// In the binary form this is written as a full Int32 because flag values exceed a byte.
        /// </summary>
        private StringFormatFlags _formatFlags = (StringFormatFlags)0;  /// 文字对齐附加属性

        private StringTrimming _stringTrimming;  /// 文字截去方式

        /// <summary>
        /// Transparent turns off the background fill; the constructor sets the starting color.
        /// </summary>
        private Color _backColor;   /// 填充颜色

        private ButtonBorderStyle _ruleStyle = ButtonBorderStyle.Solid;   /// 边框线型

        /// <summary>
        /// Edge colors for Draw, which skips the border if either of them is transparent.
        /// </summary>
        private Color _borderColorDark = Color.FromArgb(173, 170, 156);  /// 暗边颜色

        private Color _borderColorLight = Color.FromArgb(239, 235, 222);  /// 亮边颜色

        /// <summary>
        /// Cell padding in world units, converted to pixels at draw time and applied only when both
        /// X and Y are positive.
        /// </summary>
        private double _paddingX;   /// x内边距

        private double _paddingY;   /// y内边距

        /// <summary>
        /// The same instance is kept for the cell's lifetime, because the FontStyle setter copies
        /// into it.
        /// </summary>
        private FontStyle _fontStyle = new FontStyle();  /// 字体样式

        /// <summary>
        /// Given in world units; Draw converts it to pixels and skips text that would be under 2
        /// pixels tall.
        /// </summary>
        private double _fontHeight;   /// 字体高度

        /// <summary>
        /// Holds a string, null or a Shape for the known kinds; any other object is reported as
        /// Unknown and carries no content in either save format.
        /// </summary>
        private object _value = null;  /// 值

        #endregion 变量

        #region 属性

        public TableShape Table
        {
            get
            {
                return _table;
            }
            set
            {
                _table = value;
            }
        }

        public int Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
        }

        public int Col
        {
            get
            {
                return _col;
            }
            set
            {
                _col = value;
            }
        }

        public bool CanDraw
        {
            get
            {
                return _fanDraw;
            }
            set
            {
                _fanDraw = value;
            }
        }

        public int ColSpan
        {
            get
            {
                return _colSpan;
            }
            set
            {
                _colSpan = value;
            }
        }

        public int RowSpan
        {
            get
            {
                return _rowSpan;
            }
            set
            {
                _rowSpan = value;
            }
        }

        public int FillColSpan
        {
            get
            {
                return _fillColSpan;
            }
            set
            {
                _fillColSpan = value;
            }
        }

        public int FillRowSpan
        {
            get
            {
                return _fillRowSpan;
            }
            set
            {
                _fillRowSpan = value;
            }
        }

        public StringAlignment Align
        {
            get
            {
                return _flign;
            }
            set
            {
                _flign = value;
            }
        }

        public StringAlignment LineAlign
        {
            get
            {
                return _lineAlign;
            }
            set
            {
                _lineAlign = value;
            }
        }

        public StringFormatFlags FormatFlags
        {
            get
            {
                return _formatFlags;
            }
            set
            {
                _formatFlags = value;
            }
        }

        public StringTrimming StringTrimming
        {
            get
            {
                return _stringTrimming;
            }
            set
            {
                _stringTrimming = value;
            }
        }

        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                _backColor = value;
            }
        }

        /// <summary>
        /// The getter reports the dark color, and the setter applies one color to both edges.
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _borderColorDark;
            }
            set
            {
                _borderColorDark = value;
                _borderColorLight = value;
            }
        }

        public ButtonBorderStyle RuleStyle
        {
            get
            {
                return _ruleStyle;
            }
            set
            {
                _ruleStyle = value;
            }
        }

        public Color BorderColorDark
        {
            get
            {
                return _borderColorDark;
            }
            set
            {
                _borderColorDark = value;
            }
        }

        public Color BorderColorLight
        {
            get
            {
                return _borderColorLight;
            }
            set
            {
                _borderColorLight = value;
            }
        }

        public double PaddingX
        {
            get
            {
                return _paddingX;
            }
            set
            {
                _paddingX = value;
            }
        }

        public double PaddingY
        {
            get
            {
                return _paddingY;
            }
            set
            {
                _paddingY = value;
            }
        }

        public FontStyle FontStyle
        {
            get
            {
                return _fontStyle;
            }
            set
            {
                // Copies into the existing instance, so the caller's object is not shared with the
                // cell; null is ignored.
                if(value != null)
                    _fontStyle.CopyFrom(value);
            }
        }

        public double FontHeight
        {
            get
            {
                return _fontHeight;
            }
            set
            {
                _fontHeight = value;
            }
        }

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public CellValueType ValueType
        {
            get
            {
                // A null value counts as String, so an empty cell is saved and drawn as text with
                // nothing to draw.
                if ((_value == null) || (_value is String))
                    return CellValueType.String;
                else if (_value is Shape)
                    return CellValueType.Shape;

                return CellValueType.Unknown;
            }
        }

        #endregion 属性

        #region 构造函数

        /// <summary>
        /// Spans start at 1, the background gets a fixed starting color, and all other fields keep
        /// their declared defaults.
        /// </summary>
        public TableCell(TableShape table, int row, int col)
        {
            _table = table;
            _row = row;
            _col = col;
            _backColor = Color.FromArgb(231, 227, 206);
        }

        #endregion 构造函数

        #region 方法

        /// <summary>
        /// Duplicates style and content by writing the source to a memory stream and reading it
        /// back, so an embedded shape is rebuilt rather than shared. Table, Row and Col keep this
        /// cell's own values.
        /// </summary>
        public void CopyFrom(TableCell source)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            BinaryReader reader = new BinaryReader(ms);
            try
            {
                source.SaveToStream(writer);

                // Rewinds so that reading starts at the version byte just written.
                writer.BaseStream.Seek(0, SeekOrigin.Begin);
                LoadFromStream(reader);
            }
            finally
            {
                writer.Close();
                reader.Close();
                ms.Close();
            }
        }

        /// <summary>
        /// The read order must match SaveToStream exactly. From version 101 on, FormatFlags is
        /// stored as an Int32; before that as a single byte.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            byte version = reader.ReadByte();
            _colSpan = reader.ReadInt32();
            _rowSpan = reader.ReadInt32();
            _fillColSpan = reader.ReadInt32();
            _fillRowSpan = reader.ReadInt32();
            // The other enums are stored as single bytes.
            _flign = (StringAlignment)reader.ReadByte();
            _lineAlign = (StringAlignment)reader.ReadByte();
            _formatFlags = (StringFormatFlags)(version >= 101 ? reader.ReadInt32() : reader.ReadByte());
            _stringTrimming = (StringTrimming)reader.ReadByte();
            // Colors go through the Globals helpers, paired with Globals.WriteColor in
            // SaveToStream.
            _backColor = Globals.ReadColor(reader);
            _ruleStyle = (ButtonBorderStyle)reader.ReadByte();
            _borderColorDark = Globals.ReadColor(reader);
            _borderColorLight = Globals.ReadColor(reader);
            _paddingX = reader.ReadDouble();
            _paddingY = reader.ReadDouble();
            // FontStyle reads its own block from the same position where SaveToStream wrote it.
            _fontStyle.LoadFromStream(reader);
            _fontHeight = reader.ReadDouble();

            // For an Unknown content type nothing more is read and _value keeps its previous
            // value.
            switch ((CellValueType)reader.ReadByte())
            {
                case CellValueType.String:
                    // A zero flag means no text was saved, which includes a null value, so null
                    // comes back as an empty string.
                    if (reader.ReadByte() != 0)
                        _value = reader.ReadString();
                    else
                        _value = string.Empty;
                    break;
                case CellValueType.Shape:
                    // The shape type ID picks the concrete class to construct before the shape's
                    // own data is read.
                    _value = Globals.CreateShape(reader.ReadInt32(), 4);
                    (_value as Shape).LoadFromStream(reader);
                    break;
            }
        }

        /// <summary>
        /// Reads child elements until the end tag named localName, matching names
        /// case-insensitively. Elements that are absent keep their current values, and the Row and
        /// Col attributes written by SaveToXml are not read here.
        /// </summary>
        public void LoadFromXml(System.Xml.XmlReader reader, string localName)
        {
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.EndElement) && (string.Compare(localName, reader.LocalName, true) == 0))
                    return;

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (string.Compare(reader.LocalName, "ColSpan", true) == 0)
                        _colSpan = XmlConvert.ToInt32(reader.ReadString());
                    else if (string.Compare(reader.LocalName, "RowSpan", true) == 0)
                        _rowSpan = XmlConvert.ToInt32(reader.ReadString());
                    else if (string.Compare(reader.LocalName, "FillColSpan", true) == 0)
                        _fillColSpan = XmlConvert.ToInt32(reader.ReadString());
                    else if (string.Compare(reader.LocalName, "FillRowSpan", true) == 0)
                        _fillRowSpan = XmlConvert.ToInt32(reader.ReadString());
                    else if (string.Compare(reader.LocalName, "Align", true) == 0)
                        _flign = (StringAlignment)Enum.Parse(typeof(StringAlignment), reader.ReadString(), true);
                    else if (string.Compare(reader.LocalName, "LineAlign", true) == 0)
                        _lineAlign = (StringAlignment)Enum.Parse(typeof(StringAlignment), reader.ReadString(), true);
                    else if (string.Compare(reader.LocalName, "FormatFlags", true) == 0)
                        _formatFlags = (StringFormatFlags)Enum.Parse(typeof(StringFormatFlags), reader.ReadString(), true);
                    else if (string.Compare(reader.LocalName, "StringTrimming", true) == 0)
                        _stringTrimming = (StringTrimming)Enum.Parse(typeof(StringTrimming), reader.ReadString(), true);
                    else if (string.Compare(reader.LocalName, "BackColor", true) == 0)
                        _backColor = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                    else if (string.Compare(reader.LocalName, "RuleStyle", true) == 0)
                        _ruleStyle = (ButtonBorderStyle)Enum.Parse(typeof(ButtonBorderStyle), reader.ReadString(), true);
                    else if (string.Compare(reader.LocalName, "BorderColorDark", true) == 0)
                        _borderColorDark = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                    else if (string.Compare(reader.LocalName, "BorderColorLight", true) == 0)
                        _borderColorLight = Color.FromArgb(XmlConvert.ToInt32(reader.ReadString()));
                    else if (string.Compare(reader.LocalName, "PaddingX", true) == 0)
                        _paddingX = XmlConvert.ToDouble(reader.ReadString());
                    else if (string.Compare(reader.LocalName, "PaddingY", true) == 0)
                        _paddingY = XmlConvert.ToDouble(reader.ReadString());
                    else if (string.Compare(reader.LocalName, "FontStyle", true) == 0)
                        _fontStyle.LoadFromXml(reader, "FontStyle");
                    else if (string.Compare(reader.LocalName, "FontHeight", true) == 0)
                        _fontHeight = XmlConvert.ToDouble(reader.ReadString());
                    else if (string.Compare(reader.LocalName, "String", true) == 0)
                        _value = reader.ReadString();
                    else if (string.Compare(reader.LocalName, "Shape", true) == 0)
                    {
                        // A Shape element without a ShapeID attribute is skipped. MoveToElement
                        // moves the reader from the attribute back to the element before the shape
                        // reads its own content.
                        if (reader.MoveToAttribute("ShapeID"))
                        {
                            int shapeID = XmlConvert.ToInt32(reader.Value);
                            reader.MoveToElement();
                            Shape shape = Globals.CreateShape(shapeID, 1);
                            shape.LoadFromXml(reader);
                            _value = shape;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the cell as one element with Row and Col attributes and one child per style
        /// field. Colors are stored as ARGB integers and enums by name, so a combination of flags
        /// appears as comma-separated names that Enum.Parse reads back.
        /// </summary>
        public void SaveToXml(System.Xml.XmlWriter writer, string localName)
        {
            writer.WriteStartElement(localName);
            writer.WriteAttributeString("Row", XmlConvert.ToString(Row));
            writer.WriteAttributeString("Col", XmlConvert.ToString(Col));
            writer.WriteElementString("ColSpan", XmlConvert.ToString(_colSpan));
            writer.WriteElementString("RowSpan", XmlConvert.ToString(_rowSpan));
            writer.WriteElementString("FillColSpan", XmlConvert.ToString(_fillColSpan));
            writer.WriteElementString("FillRowSpan", XmlConvert.ToString(_fillRowSpan));
            writer.WriteElementString("Align", _flign.ToString());
            writer.WriteElementString("LineAlign", _lineAlign.ToString());
            writer.WriteElementString("FormatFlags", _formatFlags.ToString());
            writer.WriteElementString("StringTrimming", _stringTrimming.ToString());
            writer.WriteElementString("BackColor", XmlConvert.ToString(_backColor.ToArgb()));
            writer.WriteElementString("RuleStyle", _ruleStyle.ToString());
            writer.WriteElementString("BorderColorDark", XmlConvert.ToString(_borderColorDark.ToArgb()));
            writer.WriteElementString("BorderColorLight", XmlConvert.ToString(_borderColorLight.ToArgb()));
            writer.WriteElementString("PaddingX", XmlConvert.ToString(_paddingX));
            writer.WriteElementString("PaddingY", XmlConvert.ToString(_paddingY));
            _fontStyle.SaveToXml(writer, "FontStyle");
            writer.WriteElementString("FontHeight", XmlConvert.ToString(_fontHeight));
            
            // A null string writes no String element, an empty string writes an empty one, and an
            // Unknown value writes nothing.
            switch (ValueType)
            {
                case CellValueType.String:
                    string text = (_value as string);
                    if (text != null)
                        writer.WriteElementString("String", text);
                    break;
                case CellValueType.Shape:
                    Shape shape = (_value as Shape);

                    // The ShapeID attribute lets LoadFromXml create the right shape class before
                    // the shape loads its content.
                    writer.WriteStartElement("Shape");
                    writer.WriteAttributeString("ShapeID", XmlConvert.ToString(shape.TypeID));
                    shape.SaveToXml(writer);
                    writer.WriteEndElement();
                    break;
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The leading 101 is a format version byte. Any new field must be added in the same
        /// position in LoadFromStream.
        /// </summary>
        public void SaveToStream(BinaryWriter writer)
        {
            byte version = 101;
            writer.Write(version);
            writer.Write(_colSpan);
            writer.Write(_rowSpan);
            writer.Write(_fillColSpan);
            writer.Write(_fillRowSpan);

            // Enums other than FormatFlags are narrowed to a byte, matching the single-byte reads
            // in LoadFromStream.
            writer.Write((byte)(int)_flign);
            writer.Write((byte)(int)_lineAlign);
            // Written as a full Int32 because StringFormatFlags values such as NoClip do not fit
            // in a byte.
            writer.Write((int)_formatFlags);
            writer.Write((byte)(int)_stringTrimming);
            Globals.WriteColor(_backColor, writer);
            writer.Write((byte)(int)_ruleStyle);
            Globals.WriteColor(_borderColorDark, writer);
            Globals.WriteColor(_borderColorLight, writer);
            writer.Write(_paddingX);
            writer.Write(_paddingY);
            _fontStyle.SaveToStream(writer);
            writer.Write(_fontHeight);

            CellValueType valueType = ValueType;
            writer.Write((byte)(int)valueType);
            switch (valueType)
            {
                case CellValueType.String:
                    // The version variable is reused here as the text-present flag: 0 for null or
                    // empty text, 1 otherwise.
                    version = (_value == null || ((string)_value).Length == 0) ? (byte)0 : (byte)1;
                    writer.Write(version);
                    if(version != 0)
                        writer.Write((string)_value);
                    break;
                case CellValueType.Shape:
                    // The type ID goes first so that LoadFromStream can construct the matching
                    // shape class.
                    int shapeTypeID = (_value as Shape).TypeID;
                    writer.Write(shapeTypeID);
                    (_value as Shape).SaveToStream(writer);
                    break;
            }
        }
        
        /// <summary>
        /// Paints the cell into the pixel rectangle of cellArea in the order background, border,
        /// content, shrinking the rectangle after each layer. For example, with CellSpacing 0 a
        /// 100x40 pixel area becomes 98x38, a border width of 1 leaves 96x36, and the table and
        /// cell paddings shrink it further before the text or shape is placed.
        /// </summary>
        public void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, RectReal cellArea, DrawMode mode)
        {
            if (!_fanDraw)
                return;

            Rectangle rect = grapher.RealToRect(cellArea);

            // A negative Inflate pulls in every side, so the width and height each drop by 2.
            if (_table.CellSpacing == 0)
                rect.Inflate(-1, -1);

            Brush brush;
            // The brush is disposed in finally even if FillRectangle throws.
            if(_backColor != Color.Transparent)
            {
                brush = new SolidBrush(_backColor);

                try
                {
                    graphics.FillRectangle(brush, rect);
                }
                finally
                {
                    if(brush != null)
                        brush.Dispose();
                }
            }

            int dx, dy;
            if (_table.CellBorderWidth > 0 && _borderColorDark != Color.Transparent && _borderColorLight != Color.Transparent)
            {
                dx = _table.CellBorderWidth;

                // With spacing, each cell gets a four-sided border, dark on the left and top and
                // light on the right and bottom; without spacing, only the right and bottom lines
                // are drawn, in the dark color.
                if (_table.CellSpacing > 0)
                {
                    ControlPaint.DrawBorder(graphics, rect, _borderColorDark, dx, _ruleStyle,
                        _borderColorDark, dx, _ruleStyle, _borderColorLight, dx, _ruleStyle,
                            _borderColorLight, dx, _ruleStyle);
                }
                else
                {
                    using (Pen pen = new Pen(_borderColorDark, dx))
                    {
                        // The three points trace the right edge downward and then the bottom edge
                        // leftward.
                        graphics.DrawLines(pen, new Point[] { new Point(rect.Right, rect.Top), new Point(rect.Right, rect.Bottom), new Point(rect.Left, rect.Bottom) });
                    }
                }
                
                // The content area starts inside the border width, whichever way the border was
                // drawn.
                rect.Inflate(-dx, -dx);
            }

            if (_table.CellPadding > 0)
            {
                // CellPadding is in world units; it is converted per axis by the grapher and
                // truncated to whole pixels.
                dx = (int)grapher.RealToPixelsX(_table.CellPadding);
                dy = (int)grapher.RealToPixelsY(_table.CellPadding);
                rect.Inflate(-dx, -dy);
            }

            // Cell padding applies only when both values are positive; a zero in either one skips
            // both.
            if (_paddingX > 0 && _paddingY > 0)
            {
                dx = (int)grapher.RealToPixelsX(_paddingX);
                dy = (int)grapher.RealToPixelsY(_paddingY);
                rect.Inflate(-dx, -dy);
            }

            switch (ValueType)
            {
                case CellValueType.String:
                    string text = (string)_value;
                    if (text == null || text.Length == 0)
                        return;

                    float fontHeight = grapher.RealToPixelsY(_fontHeight);
                    // fontHeight is the cell's world font height converted to pixels; text smaller
                    // than 2 pixels is not drawn.
                    if (fontHeight < 2)
                        return;

                    // The font and brush are created on each call and disposed in nested finally
                    // blocks.
                    Font font = _fontStyle.CreateFont(fontHeight);
                    
                    try
                    {
                        brush = new SolidBrush(_fontStyle.Color);
                        try
                        {
                            if (brush != null)
                            {
                                // Alignment sets the horizontal position and LineAlignment the
                                // vertical position within the inset rectangle.
                                StringFormat format = new StringFormat();
                                format.Alignment = _flign;
                                format.LineAlignment = _lineAlign;
                                format.FormatFlags = _formatFlags;
                                format.Trimming = _stringTrimming;
                                graphics.DrawString(text, font, brush, rect, format);
                            }
                        }
                        finally
                        {
                            if (brush != null)
                                brush.Dispose();
                        }
                    }
                    finally
                    {
                        if (font != null)
                            font.Dispose();
                    }
            
                    break;
                case CellValueType.Shape:
                    Shape source = (Shape)_value;
                    // Works on a clone so that the translation below leaves the stored shape
                    // unchanged.
                    Shape shape = (source.Clone() as Shape);
                    shape.UpdateBounds();
                    RectReal bounds = shape.Bounds;
                    // The pixel size of the shape's bounds, used to place the shape according to
                    // the cell's alignment.
                    int w = (int)grapher.RealToPixelsX(bounds.Width);
                    int h = (int)grapher.RealToPixelsY(bounds.Height);
                    
                    // Near keeps the left edge, Center takes half the slack and Far takes all of
                    // it, never below 0; e.g. a width of 100 and w of 40 give 0, 30 or 60.
                    if (_flign == StringAlignment.Near)
	                    dx = 0;
                    else if (_flign == StringAlignment.Center)
                        dx = Math.Max(0, (rect.Width - w) / 2);
                    else
                        dx = Math.Max(0, (rect.Width - w));
          
                    // Vertical placement follows the same rule, using LineAlign and the height.
                    if (_lineAlign == StringAlignment.Near)
                        dy = 0;
                    else if (_lineAlign == StringAlignment.Center)
                        dy = Math.Max(0, (rect.Height - h) / 2);
                    else
                        dy = Math.Max(0, (rect.Height - h));
                        
                    Rectangle target = new Rectangle(rect.Left + dx, rect.Top + dy, w, h);
                    RectReal targetReal = grapher.RectToReal(target);
                    // This world-unit offset moves the bounds' Emin corner onto the target's Emin
                    // corner; the shape is translated by it and then drawn.
                    double deltaX = targetReal.Emin.X - bounds.Emin.X;
                    double deltaY = targetReal.Emin.Y - bounds.Emin.Y;
                    shape.TransformMatrix = MatrixReal.Translate2D(deltaX, deltaY);
                    shape.ApplyTransform();
                    shape.Draw(grapher, graphics, clipArea, mode);
                    
                    shape = null;
                    break;
            }
        }
        #endregion
	}
}
