using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SolleVik.Core;

#region Class Symbol
/// <summary>
/// Summary description for Symbol.
/// </summary>
[Serializable]
public class Symbol
{

    private string _Name = string.Empty;
    private Symbols _Symbols;
    private ShapeList _Shapes;
    private RectReal _Bounds;
    private PointReal _Centroid;
    /// <summary>
    /// Invalid means no insertion point was set, so the centroid is used instead.
    /// </summary>
    private PointReal _insertionPoint = PointReal.Invalid;

    /// <summary>
    /// Gets or sets the Symbols.
    /// </summary>
    public Symbols Symbols { get { return _Symbols; } set { _Symbols = value; } }

    /// <summary>
    /// Gets or sets the Shapes.
    /// </summary>
    public ShapeList Shapes { get { return _Shapes; } set { _Shapes = value; } }

    /// <summary>
    /// Gets or sets the Name.
    /// </summary>
    public string Name { get { return _Name; } set { _Name = value; } }

    /// <summary>Any object the program keeps with the symbol.</summary>
    public object Tag { get; set; }

    /// <summary>
    /// Gets or sets the Bounds.
    /// </summary>
    public RectReal Bounds { get { return _Bounds; } set { _Bounds = value; } }

    /// <summary>
    /// Gets or sets the Centroid.
    /// </summary>
    public PointReal Centroid { get { return _Centroid; } set { _Centroid = value; } }

    /// <summary>
    /// The point the symbol is placed by; null while none is set (the centroid is used then).
    /// </summary>
    public PointReal? InsertionPoint
    {
        get => _insertionPoint.IsInvalid ? (PointReal?)null : _insertionPoint;
        set => _insertionPoint = value ?? PointReal.Invalid;
    }

    /// <summary>The insertion point when set, else the centroid.</summary>
    public PointReal GetValidInsertionPoint()
    {
        return _insertionPoint.IsInvalid ? _Centroid : _insertionPoint;
    }

    #region Constructor / Destructor
    /// <summary>
    /// Initializes a new instance of the Symbol class.
    /// </summary>
    public Symbol(Symbols symbols)
    {
        Symbols = symbols;
        _Shapes = new ShapeList();
        UpdateBounds();
    }

    /// <summary>
    /// Initializes a new instance of the Symbol class.
    /// </summary>
    public Symbol(Symbols symbols, BinaryReader r) : this(symbols)
    {
        LoadFromStream(r);
        UpdateBounds();
    }
    #endregion

    #region SubClasses Attributes
    /// <summary>
    /// Represents the index [Index].
    /// </summary>
    public Shape this[int Index] => _Shapes[Index];

    /// <summary>
    /// Gets the Count.
    /// </summary>
    public int Count => _Shapes.Count;

    /// <summary>
    /// Defines the CopyFrom method.
    /// </summary>
    public virtual void CopyFrom(Symbol Source)
    {
        Clear();
        Name = Source.Name;
        for (int i = 0; i < Source.Count; i++)
        {
            Shape s = Source[i];
            // Each shape is copied into a new instance of the same type, so the list never holds
            // the source's shape objects.
            Shape shape = Globals.CreateShape(s.GetType(), s.Points.Count);
            shape.CopyFrom(s);
            _Shapes.Add(shape);
        }
        // The raw field is copied so that an unset point stays unset and follows this symbol's own
        // centroid.
        _insertionPoint = Source._insertionPoint;
        UpdateBounds();
    }

    /// <summary>
    /// Defines the LoadFromStream method.
    /// </summary>
    public virtual void LoadFromStream(BinaryReader r)
    {
        Clear();
        // A flag byte of 0 reads back as a null name; SaveToStream writes 0 for both null and
        // empty, so an empty name returns as null.
        _Name = r.ReadByte() != 0 ? r.ReadString() : null;
        // The layout must match SaveToStream: name flag and name, shape count, then a type index
        // and data for each shape, then the insertion point.
        int n = r.ReadInt32();
        for (int i = 0; i < n; i++)
        {
            int index = r.ReadInt32();
            Shape shape = Globals.CreateShape(index, 2);
            shape.LoadFromStream(r);
            _Shapes.Add(shape);
        }
        _insertionPoint.LoadFromStream(r);
        UpdateBounds();
    }

    /// <summary>
    /// Defines the SaveToStream method.
    /// </summary>
    public virtual void SaveToStream(BinaryWriter w)
    {
        byte bs = !string.IsNullOrEmpty(_Name) ? (byte)1 : (byte)0;
        w.Write(bs);
        if (bs != 0) w.Write(_Name);
        int count = _Shapes.Count;
        w.Write(count);
        for (int i = 0; i < count; i++)
        {
            Shape shape = _Shapes[i];
            int index = shape.TypeID;
            w.Write(index);
            shape.SaveToStream(w);
        }
        // The raw field is written, so an unset insertion point stays unset when loaded again.
        _insertionPoint.SaveToStream(w);
    }

    /// <summary>
    /// Defines the Clear method.
    /// </summary>
    public void Clear()
    {
        if (_Shapes.Count == 0) return;
        _Shapes.Clear();
    }

    /// <summary>
    /// Defines the Add method.
    /// </summary>
    public int Add(Shape item)
    {
        int result = -1;
        // A null item fails the PolygonShape test and is left untouched; Add then returns -1
        // without adding.
        ConfigureSpecialItems(item);
        if (item == null) return result;

        result = _Shapes.Count;
        _Shapes.Add(item);
        UpdateBounds();
        return result;
    }

    private static void ConfigureSpecialItems(Shape item)
    {
        // A single-part polygon is closed by repeating its first point, so A,B,C becomes A,B,C,A;
        // multi-part polygons are left as they are.
        if (item is PolygonShape && item.Points.Parts.Count < 2 && item.Points[0] != item.Points[item.Points.Count - 1])
        {
            item.Points.Add(item.Points[0]);
        }
    }

    /// <summary>
    /// Defines the Insert method.
    /// </summary>
    public void Insert(int Index, Shape item)
    {
        ConfigureSpecialItems(item);
        if (item == null) return;
        _Shapes.Insert(Index, item);
        UpdateBounds();
    }

    /// <summary>
    /// Defines the Delete method.
    /// </summary>
    public void Delete(int Index)
    {
        _Shapes.RemoveAt(Index);
        UpdateBounds();
    }

    /// <summary>
    /// Defines the IndexOf method.
    /// </summary>
    public int IndexOf(Shape item)
    {
        return _Shapes.IndexOf(item);
    }

    /// <summary>
    /// Defines the Exchange method.
    /// </summary>
    public void Exchange(int Index1, int Index2)
    {
        // Bounds do not depend on shape order, so there is no UpdateBounds here.
        _Shapes.Exchange(Index1, Index2);
    }

    /// <summary>
    /// Defines the UpdateBounds method.
    /// </summary>
    public virtual void UpdateBounds()
    {
        RectReal oldBounds = Bounds;
        PointReal oldCentroid = Centroid;
        // Starting from Invalid, each shape's point bounds widen Emin and Emax; with no shapes the
        // bounds stay Invalid and the centroid Empty.
        _Bounds = RectReal.Invalid;
        Centroid = PointReal.Empty;
        int count = _Shapes.Count;
        for (int i = 0; i < count; i++)
        {
            RectReal b = _Shapes[i].Points.Bounds;
            Globals.MaxBound(ref _Bounds.Emax, b.Emax);
            Globals.MinBound(ref _Bounds.Emin, b.Emin);
        }
        if (count > 0)
        {
            // This is the centre of the box, not an area centroid: Emin (0,0) and Emax (10,4) give
            // (5,2).
            _Centroid.X = Bounds.Emin.X + (Bounds.Emax.X - Bounds.Emin.X) / 2.0;
            _Centroid.Y = Bounds.Emin.Y + (Bounds.Emax.Y - Bounds.Emin.Y) / 2.0;
        }
        // Change fires only when the bounds or the centroid actually moved.
        if (Symbols != null && Symbols.Change != null && (oldBounds != Bounds || oldCentroid != Centroid)) Symbols.Change();

    }

    /// <summary>
    /// Defines the Draw method.
    /// </summary>
    public void Draw(Grapher grapher, Graphics graphics, RectReal clip, MatrixReal matrix, DrawMode drawMode)
    {
        if (_Shapes.Count == 0) return;
        int count = _Shapes.Count;
        for (int i = 0; i < count; i++)
        {
            Shape shape = _Shapes[i];
            // Drawing with the symbol's matrix can alter a shape's bounds, so they are saved here
            // and restored along with a null matrix.
            RectReal saveBounds = shape.Bounds;
            shape.TransformMatrix = matrix;
            shape.Draw(grapher, graphics, clip, drawMode);
            shape.TransformMatrix = null;
            shape.Bounds = saveBounds;
        }
    }

    private static void DoDrawSymbol(Grapher grapher, Graphics graphics, Symbol symbol, Rectangle rect, bool isSelected, Color fillColor, int index, bool showIndex, bool showHexa, bool showName, bool clear, bool edged)
    {
        grapher.ViewHistory.Clear();
        Rectangle rt = rect;
        // Selected cells are not filled, so whatever is already painted there stays.
        if (clear && !isSelected)
            using (Brush b = new SolidBrush(fillColor))
            {
                graphics.FillRectangle(b, rect);
            }
        if (edged)
        {
            // The border goes 1 pixel inside the cell, and the drawing area goes 2 more inside it,
            // 3 pixels in total on each side.
            rt.Inflate(-1, -1);
            ControlPaint.DrawBorder3D(graphics, rt, Border3DStyle.Flat);
            rt.Inflate(-2, -2);
        }
        Rectangle r1 = rt;
        if (showIndex)
        {
            Color color = isSelected ? Color.FromKnownColor(KnownColor.HighlightText) : Color.FromKnownColor(KnownColor.InfoText);
            string s = showHexa ? $"{index:X}" : index.ToString();
            if (showName && symbol.Name != null && symbol.Name.Length > 0) s += " - " + symbol.Name;
            using (Font font = new("Arial", 6))
            {
                using (Brush brush = new SolidBrush(color))
                {
                    graphics.DrawString(s, font, brush, r1.Location);
                }
                SizeF size = graphics.MeasureString(s, font);
                // The label's width plus 1 pixel is taken off the left, so the symbol is drawn to
                // the right of the text.
                r1 = new Rectangle(r1.Left + (int)size.Width + 1, r1.Top, r1.Width - ((int)size.Width + 1), r1.Height);
            }
        }
        // The label is still drawn for an empty symbol or invalid bounds; only the shapes are
        // skipped.
        if (symbol.Count == 0 || symbol.Bounds.IsInvalid) return;
        grapher.SetViewPort(r1.Left, r1.Top, r1.Right - 1, r1.Bottom - 1);
        // A margin of 1/20 of the size goes on each side: a width of 100 gives 5 units left and
        // right.
        double dx = ((symbol.Bounds.Emax.X - symbol.Bounds.Emin.X) / 20.0), dy = ((symbol.Bounds.Emax.Y - symbol.Bounds.Emin.Y) / 20.0);
        grapher.SetWindow(symbol.Bounds.Emin.X - dx, symbol.Bounds.Emax.X + dx, symbol.Bounds.Emin.Y - dy, symbol.Bounds.Emax.Y + dy);
        using (Region rg = new(r1))
        {
            graphics.SetClip(rg, System.Drawing.Drawing2D.CombineMode.Replace);
            symbol.Draw(grapher, graphics, grapher.CurrentParams.VisualWindow, null, DrawMode.Normal);
            graphics.ResetClip();
        }
    }

    /// <summary>
    /// Defines the DrawSymbol method.
    /// </summary>
    public static void DrawSymbol(Grapher grapher, Graphics graphics, int index, Rectangle rect, bool isSelected, Color fillColor, bool showIndex, bool showHexa, bool showName, bool clear, bool edged)
    {
        // An index outside the global symbol list draws nothing.
        if (index < 0 || index > Globals.Symbols.Count - 1) return;
        DoDrawSymbol(grapher, graphics, Globals.Symbols[index], rect, isSelected, fillColor, index, showIndex, showHexa, showName, clear, edged);
    }

    /// <summary>
    /// Defines the DrawBlock method.
    /// </summary>
    public static void DrawBlock(Symbol block, Grapher grapher, Graphics graphics, Rectangle rect, bool isSelected, Color fillColor, bool showName, bool clear, bool edged)
    {
        DoDrawSymbol(grapher, graphics, block, rect, isSelected, fillColor, -1, false, false, showName, clear, edged);
    }
    #endregion
}
#endregion
