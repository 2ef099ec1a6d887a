using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace Lorbefen.BrimeNia.Core
{
  /// <summary>
	/// Represents a table cell.
	/// </summary>
  public class TableCell
  {
    /// <summary>
    /// The table to which this cell belongs.
    /// </summary>
    private TableShape _table;

    /// <summary>
    /// The row index of this cell.
    /// </summary>
    private int _row;

    /// <summary>
    /// The column index of this cell.
    /// </summary>
    private int _col;

    /// <summary>
    /// A false value hides this cell because another cell spans over it. Draw returns before
    /// painting anything.
    /// </summary>
    private bool _fanDraw = true;
    /// <summary>
    /// Indicates whether should draw the cell.
    /// When the value is false, this cell is merged with one or more other cells.
    /// </summary>
    public bool CanDraw
    {
      get { return _fanDraw; }
      set { _fanDraw = value; }
    }

    #region ColSpan
    /// <summary>
    /// The number of columns that are spanned by the current cell. 
    /// </summary>
    private int _colSpan = 1;
    /// <summary>
    /// Gets or sets the number of columns that are spanned by the current cell. 
    /// </summary>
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
    #endregion

    #region RowSpan
    /// <summary>
    /// The number of rows that are spanned by the current cell. 
    /// </summary>
    private int _rowSpan = 1;
    /// <summary>
    /// Gets or sets the number of rows that are spanned by the current cell. 
    /// </summary>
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
    #endregion

    #region FillColSpan
    /// <summary>
    /// The number of columns that are filled on the column. 
    /// </summary>
    private int _fillColSpan = 1;
    /// <summary>
    /// Gets or sets the number of columns that are filled on the column. 
    /// </summary>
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
    #endregion

    #region FillRowSpan
    /// <summary>
    /// The number of rows that are filled on the row. 
    /// </summary>
    private int _fillRowSpan = 1;
    /// <summary>
    /// Gets or sets the number of rows that are filled on the row. 
    /// </summary>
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
    #endregion

    #region Align
    /// <summary>
    /// Specifies the align for the string.
    /// </summary>
    private StringAlignment _flign = StringAlignment.Near;
    /// <summary>
    /// Gets or sets the align for the string.
    /// </summary>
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
    #endregion

    #region Align
    /// <summary>
    /// Specifies the LineAlignment for the string.
    /// </summary>
    private StringAlignment _lineAlign = StringAlignment.Center;
    /// <summary>
    /// Gets or sets the align for the string.
    /// </summary>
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
    #endregion

    #region FormatFlags
    StringFormatFlags _formatFlags = 0;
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
    #endregion

    #region Formatting
    StringTrimming _stringTrimming;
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
    #endregion

    #region BackColor
    private Color _backColor;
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
    #endregion

    #region BorderColor, BorderColorLight and BorderColorDark
    private ButtonBorderStyle _ruleStyle = ButtonBorderStyle.Solid;
  	/// <summary>
    /// Gets or sets the border color.
    /// </summary>
    public Color BorderColor
    {
      get
      {
        // The getter returns only the dark color. The setter sets both the dark and the light
        // border colors to the same value.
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
      get { return _ruleStyle; }
      set { _ruleStyle = value; }
    }

    private Color _borderColorDark = Color.FromArgb(173, 170, 156);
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

    private Color _borderColorLight = Color.FromArgb(239, 235, 222);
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
    #endregion

    #region PaddingX
    /// <summary>
    /// The horizontal padding.
    /// </summary>
    private double _paddingX = 0;
    /// <summary>
    /// Gets or sets the horizontal padding.
    /// </summary>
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
    #endregion

    #region PaddingY
    /// <summary>
    /// The vertical padding.
    /// </summary>
    private double _paddingY = 0;
    /// <summary>
    /// Gets or sets the vertical padding.
    /// </summary>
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
    #endregion

    #region FontStile
    FontStyle _fontStyle = new FontStyle();
    public FontStyle FontStyle
    {
      get
      {
        return _fontStyle;
      }
      set
      {
        if (value != null)
          _fontStyle.CopyFrom(value);
      }
    }

    private float _fontHeight;
    /// <summary>
    /// The height of the font in real coordinate.
    /// </summary>
    public float FontHeight
    {
      get { return _fontHeight; }
      set { _fontHeight = value; }
    }
    #endregion

    #region Value and ValueType
    private object _value;
    public object Value
    {
      get { return _value; }
      set { _value = value; }
    }

    /// <summary>
    /// Represents the type of the value of the cell.
    /// </summary>
    public enum CellValueType
    {
      /// <summary>
      /// Indicates unkown type.
      /// </summary>
      Unknown = 0, 
      /// <summary>
      /// Indiactes string type.
      /// </summary>
      String = 1,
      /// <summary>
      /// Indiactes shape type.
      /// </summary>
      Shape = 2,
    }
    /// <summary>
    /// Returns the type of the cell value.
    /// </summary>
    public CellValueType ValueType
    {
      get
      {
        if ( _value == null || _value is string)
          return CellValueType.String;
        else if (_value is BaseShape)
          return CellValueType.Shape;
        else return  CellValueType.Unknown;
      }
    }
    #endregion

    /// <summary>
    /// Constructor with three parameters.
    /// </summary>
    /// <param name="table">The table to which this cell belongs.</param>
    /// <param name="row">The row index of this cell.</param>
    /// <param name="col">The column index of this cell.</param>
    public TableCell(TableShape table, int row, int col)
    {
      _table = table;
      _row = row;
      _col = col;
      // The default background is a solid color. Draw skips the background only when BackColor is
      // exactly Color.Transparent.
      _backColor = Color.FromArgb(231, 227, 206);
    }

    #region Properties
    /// <summary>
    /// The table to which this cell belongs.
    /// </summary>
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
    /// <summary>
    /// The row index of this cell.
    /// </summary>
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
    /// <summary>
    /// The column index of this cell.
    /// </summary>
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
    #endregion

    #region Load/Save
    /// <summary>
    /// Copies a TableCell from a source cell object.
    /// </summary>
    /// <param name="source">The source cell to copy from.</param>
    public void CopyFrom(TableCell source)
    {
      // Copies by writing the source to a memory stream and reading it back. A shape value
      // therefore becomes a new instance built from the stream, not a shared reference.
      MemoryStream ms = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(ms);
      BinaryReader reader = new BinaryReader(ms);
      try
      {
        source.SaveToStream(writer);
        // The reader and writer share one stream, so the position must go back to the start before
        // reading.
        writer.BaseStream.Seek(0, SeekOrigin.Begin);
        this.LoadFromStream(reader);
      }
      finally
      {
        writer.Close();
        reader.Close();
        ms.Close();
      }
    }

    /// <summary>
    /// Loads a table cell from an existing stream.
    /// </summary>
    /// <param name="r">The reader for the stream.</param>
    public void LoadFromStream(BinaryReader r)
    {
      // Every field after the version must follow the order used in SaveToStream. From version
      // 101 on, the format flags take four bytes instead of one.
      Int16 version = r.ReadInt16();

      _colSpan = r.ReadInt32();
      _rowSpan = r.ReadInt32();
      _fillColSpan = r.ReadInt32();
      _fillRowSpan = r.ReadInt32();

      _flign = (StringAlignment)r.ReadByte();
      _lineAlign = (StringAlignment)r.ReadByte();
      _formatFlags = version > 100 ? (StringFormatFlags)r.ReadInt32() : (StringFormatFlags)r.ReadByte();
      _stringTrimming =  (StringTrimming)r.ReadByte();        

      _backColor = Globals.ReadColor(r);

      _ruleStyle = (ButtonBorderStyle)r.ReadByte();
      _borderColorDark = Globals.ReadColor(r);
      _borderColorLight = Globals.ReadColor(r);
      
      _paddingX = r.ReadDouble();
      _paddingY = r.ReadDouble();
      _fontStyle.LoadFromStream(r);
      _fontHeight = r.ReadSingle();

      //Read the cell value.
      switch ((CellValueType)r.ReadByte())
      {
        case CellValueType.String:
          // A zero flag byte means null or empty was saved, and both load as string.Empty.
          _value = r.ReadByte() != 0 ? r.ReadString() : string.Empty;
          break;
        case CellValueType.Shape:
          int shapeIndex = r.ReadInt32();
          // The shape index picks which shape class to create. The shape then reads its own data
          // that follows.
          _value = Globals.CreateShape(shapeIndex, 4);
          ((BaseShape)this._value).LoadFromStream(r);
          break;
      }
    }

    /// <summary>
    /// Saves the table cell into a specified stream.
    /// </summary>
    /// <param name="w">The writer for the stream</param>
    public void SaveToStream(BinaryWriter w)
    {
		  Int16 version = 101;
      w.Write(version);

      w.Write(_colSpan);
		  w.Write(_rowSpan);
      w.Write(_fillColSpan); 
      w.Write(_fillRowSpan);

      byte b = (byte)_flign;
		  w.Write(b);
      b = (byte)_lineAlign;
      w.Write(b);
		  // The flags are written whole, as values such as NoWrap lie above the low 8 bits.
		  w.Write((int)_formatFlags);
      b = (byte)_stringTrimming;
      w.Write(b);
		  Globals.WriteColor(_backColor, w);

      b = (byte)_ruleStyle;
      w.Write(b);
		  Globals.WriteColor(_borderColorDark, w);
		  Globals.WriteColor(_borderColorLight, w);

		  w.Write(_paddingX);
		  w.Write(_paddingY);
		  _fontStyle.SaveToStream(w);
      w.Write(_fontHeight);

      //Write cell value.
      CellValueType valueType = this.ValueType;
      b = (byte)valueType;
      w.Write(b);

      switch (valueType)
      {
        case CellValueType.String:
          // Writes a flag byte of 0 for null or empty text. The string itself follows only when
          // the flag is 1.
          b = (byte)(_value == null || ((string)_value).Length == 0 ? 0 : 1);
          w.Write(b);
          if (b != 0)
            w.Write((string)_value);
          break;
        case CellValueType.Shape:
          // The shape index is written before the shape data so that LoadFromStream can create the
          // right class first.
          int shapeIndex = ((BaseShape)_value).ShapeIndex;
          w.Write(shapeIndex);
          ((BaseShape)_value).SaveToStream(w);
          break;
      }
    }
    #endregion

    #region Map
    /// <summary>
    /// Draw the table cell on the specified bitmap.
    /// </summary>
    /// <param name="grapher">The Grapher.</param>
    /// <param name="bitmap">The bitmap.</param>
    /// <param name="graphics">The Graphics.</param>
    /// <param name="clipArea">The clipArea.</param>
    /// <param name="cellArea">The cellArea.</param>
    /// <param name="drawMode">The drawMode.</param>
    public void Draw(Grapher grapher, Bitmap bitmap, Graphics graphics,
      RectReal clipArea, RectReal cellArea, ShapeDrawMode drawMode)
    {
      if (!_fanDraw)
        return;

      Rectangle cellRect = grapher.RealToRect(cellArea);
      // With no spacing between cells, each rectangle shrinks by one pixel on every side. This
      // keeps neighboring cells from painting over each other's edges.
      if (_table.CellSpacing == 0)
        cellRect.Inflate(-1,-1);

      //Draw cell background.
      Brush brush;
      if (_backColor != Color.Transparent)
      {
        brush = new SolidBrush(_backColor);
        try
        {
          graphics.FillRectangle(brush, cellRect);
        }
        finally
        {
          if (brush != null)
            brush.Dispose();
        }
      }

      //Draw cell border.
      int borderWidth;
      // The border is drawn only when the table width is positive and neither border color is
      // transparent.
      if (_table.CellBorderWidth > 0 
        && this._borderColorDark != Color.Transparent 
        && this._borderColorLight != Color.Transparent)
      {
        borderWidth = _table.CellBorderWidth;
        //Draw border.
        if (_table.CellSpacing > 0)
        {
          ControlPaint.DrawBorder(
            graphics, cellRect,
            _borderColorDark, borderWidth, _ruleStyle,   //Left 0
            _borderColorDark, borderWidth, _ruleStyle,   //Top 1
            _borderColorLight, borderWidth, _ruleStyle,  //Right 2
            _borderColorLight, borderWidth, _ruleStyle); //Bottom 3
        }
        else
        {
          // Without spacing, only the right and bottom edges are drawn, all in the dark color. The
          // left and top edges come from the neighboring cells' right and bottom edges.
          using (Pen pen = new Pen(_borderColorDark, borderWidth))
          {
            graphics.DrawLines(pen, new Point[]
            {
              new Point(cellRect.Right, cellRect.Top),
              new Point(cellRect.Right, cellRect.Bottom),
              new Point(cellRect.Left, cellRect.Bottom),
            });
          }
        }
        // The border width is removed so that text and shapes are placed inside the border.
        cellRect.Inflate(-borderWidth, -borderWidth);
      }

      //Remove table padding.
      if (_table.CellPadding > 0)
      {
        // Table padding is in real units, so it is converted to pixels separately for each axis
        // before shrinking the rectangle.
        int paddingX = (int)grapher.RealToDistX(_table.CellPadding);
        int paddingY = (int)grapher.RealToDistY(_table.CellPadding);
        cellRect.Inflate(-paddingX, -paddingY);
      }

      //Remove cell padding.
      if (this._paddingX > 0 && this._paddingY > 0)
      {
        int paddingX = (int)grapher.RealToDistX(this._paddingX);
        int paddingY = (int)grapher.RealToDistY(this._paddingY);
        cellRect.Inflate(-paddingX, -paddingY);
      }

      switch (this.ValueType)
      {
        case CellValueType.String:
          string sValue = (string) _value;
          if (sValue == null || sValue.Length == 0)
            return;

          //Get font.
          float fontHeight = grapher.RealToDistY(_fontHeight);
          //If font height is too small, return directlly.
          if (fontHeight < 2 )
            return;
          Font font = _fontStyle.CreateFont(fontHeight);
          try
          {
            //Create brush.
            brush = new SolidBrush(_fontStyle.BrushStyle.Color);
            try
            {
              if (brush != null)
              {
                StringFormat sf = new StringFormat();
                sf.Alignment = this._flign;
                sf.LineAlignment = this._lineAlign;
                sf.FormatFlags = _formatFlags;
                sf.Trimming = _stringTrimming;
                graphics.DrawString(sValue, font, brush, cellRect, sf);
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
          BaseShape shape = (BaseShape)_value;
          // The shape is drawn from a clone, so the translation below never moves the stored
          // shape.
          BaseShape newShape = shape.Clone() as BaseShape;
          newShape.UpdateBounds(grapher);
          RectReal shapeRect = newShape.Bounds;
          int width = (int)grapher.RealToDistX(shapeRect.Width);
          int height = (int)grapher.RealToDistY(shapeRect.Height);

          int dx;
          if (_flign == StringAlignment.Near)
            dx = 0;
          else if (_flign == StringAlignment.Center)
            dx = Math.Max(0, (cellRect.Width-width) / 2);
          else //StringAlignment.Far
            dx = Math.Max(0, cellRect.Width-width);
          int dy;
          if (_lineAlign == StringAlignment.Near)
            dy = 0;
          else if (_lineAlign == StringAlignment.Center)
            dy = Math.Max(0, (cellRect.Height-height) / 2);
          else //StringAlignment.Far
            dy = Math.Max(0, cellRect.Height-height);
          //Calculate the cell rectangle.
          Rectangle caculatedCellRect = new Rectangle(cellRect.Left+dx, cellRect.Top+dy, width, height);
          RectReal cellRealRect = grapher.RectToReal(caculatedCellRect);
          //Calculate the delta between two rectangles.
          double deltaX = cellRealRect.Emin.X-shapeRect.Emin.X;
          double deltaY = cellRealRect.Emin.Y-shapeRect.Emin.Y;
          newShape.TransformMatrix = Globals.Translate2D(deltaX, deltaY);
          newShape.ApplyTransform(grapher);
          newShape.Draw(grapher, ref bitmap, graphics, 
            clipArea, null, drawMode);
          //Relase reference.
          newShape = null;
          break;
        default:
          break;
      }
    }
    #endregion
  }

}
