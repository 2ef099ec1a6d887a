/*
 * Lays out a grid of cells inside a rectangle shape. Column widths and row heights are kept as
 * content sizes, and each cell adds padding and cell-border width on both sides, with cell spacing
 * between neighbours and inside the outer border, measured rightward and downward from the
 * top-left corner of the bounds. The same arithmetic is repeated in the divider handles, the
 * handle-drag inverse, the cell rectangles used for drawing and the best-fit sizing, so a change
 * to one must be mirrored in the others. Cells are created lazily by an indexer and may hold text
 * or nested shapes, including other tables. Row and column selection lists limit the SetCells*
 * formatters, and an empty list means every index.
 */
using System;

namespace Lorbefen.BrimeNia.Core
{
    public class TableShape : RectangleShape
    {
        /// <summary>
        /// Spacing and padding are in real (drawing) units and are added straight onto real
        /// coordinates, while the byte border widths below are pixel counts that get converted
        /// through the grapher.
        /// </summary>
        private double                                 _cellSpacing;
        private double                                 _cellPadding;
        /// <summary>
        /// Each list holds only the content size of a column or row, so its Count is the ColCount
        /// or RowCount of the table.
        /// </summary>
        private DoubleList                             _colWidths;
        private DoubleList                             _rowHeights;
        private TableCellIndexer                       _cells;

        /// <summary>
        /// Outer and per-cell border widths in pixels; GetCellsBoundingBoxes and AdjustBestFit
        /// convert them with DistToRealY before mixing them with real distances.
        /// </summary>
        private byte                                   _borderWidth = 1;
        private System.Windows.Forms.ButtonBorderStyle _ruleStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
        /// <summary>
        /// Draw paints the dark colour on the left and top edges of the outer border and the light
        /// colour on the right and bottom edges.
        /// </summary>
        private System.Drawing.Color                   _borderColorDark = System.Drawing.Color.FromArgb(239, 235, 222);
        private System.Drawing.Color                   _borderColorLight = System.Drawing.Color.FromArgb(173, 170, 156);
        private byte                                   _cellBorderWidth = 0;

        // selected cells
        private System.Collections.Generic.List<int>   _selRows = new System.Collections.Generic.List<int>();
        private System.Collections.Generic.List<int>   _selCols = new System.Collections.Generic.List<int>();

        public TableShape()
        : this(PointReal.Empty, PointReal.Empty)
        {
        }

        public TableShape(PointReal p1, PointReal p2)
        : base(p1, p2)
        {
        }

        public bool CanRotate()
        {
            return false;
        }

        /// <summary>
        /// Appends divider handles after the base rectangle's handles: first one per column, placed
        /// on the top edge, then one per row, placed on the left edge. Each handle sits halfway
        /// into the spacing after its column or row. UpdateControlPoint relies on this exact order
        /// to map a handle index back to a column or row.
        /// </summary>
        public override Vector GetControlPoints(Grapher grapher)
        {
            Vector points = base.GetControlPoints(grapher);

            // normalize all the rects
            RectReal bounds = this.Bounds;
            // outer and cell border widths
            double borderWidth = 0;
            double cellBorderWidth = 0;

            // add columns handles to the first row
            RectReal r = this.Bounds;
            r.Normalize();
            // upper left point
            PointReal p0 = new PointReal(r.Xmin, r.Ymax);
            // current y position
            double currPos = p0.Y - borderWidth - _cellSpacing;
            // add each column divider handle
            for (int rowCounter = 0; rowCounter < this.RowCount; rowCounter++)
            {
                // total row height (add cell-padding)
                double rowHeight = (cellBorderWidth * 2) + (_cellPadding * 2) + this.RowHeights[rowCounter];
                // Column handles are added only while handling the first row, so each column gets
                // exactly one handle before the row handles are appended.
                if (rowCounter == 0)
                {
                    // current x position
                    double currPos2 = p0.X + borderWidth + _cellSpacing;
                    for (int colCounter = 0; colCounter < this.ColCount; colCounter++)
                    {
                        // total column width - (add cell-padding and cell-spacing)
                        double colWidth = (cellBorderWidth * 2) + (_cellPadding * 2) + this.ColWidths[colCounter];
                        // With top-left (0,100), spacing 2, padding 1 and widths [10,20], the
                        // first column is 12 wide starting at x=2, so its handle is at x=15; the
                        // second starts at 16, is 22 wide, and its handle is at x=39.
                        points.Add(currPos2 + colWidth + _cellSpacing / 2, p0.Y);
                        currPos2 += colWidth + _cellSpacing;
                    }
                }
                // Using the same numbers, a first row of height 5 spans 98 down to 91, so its
                // handle is at y=90.
                points.Add(p0.X, currPos - rowHeight - _cellSpacing / 2);
                currPos -= rowHeight + _cellSpacing;
            }

            return points;
        }

        /// <summary>
        /// Indices 0 to 8 belong to the base rectangle's handles, and every later index is one of
        /// the divider handles added by GetControlPoints.
        /// </summary>
        public override ControlPointType GetControlPointType(int index)
        {
            return (index < 9)
            ? base.GetControlPointType(index)
            : ControlPointType.Node;
        }

        /// <summary>
        /// Reverses the GetControlPoints layout. For a dragged divider handle it recomputes one
        /// column width or row height so that the handle would land at the new position. Indices 9
        /// to 9+ColCount-1 are column handles, and the following RowCount indices are row handles.
        /// </summary>
        public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
        {
            if (index < 9)
                base.UpdateControlPoint(grapher, index, value);
            else
            {
                int controlIndex;
                int colIndex = index - 9;
                // Bounds are refreshed before the top-left corner is read, so the inverse is
                // computed against the current layout.
                UpdateBounds(null);
                // outer and cell border widths
                double borderWidth = 0;
                double cellBorderWidth = 0;

                RectReal r = this.Bounds;
                r.Normalize();
                PointReal p0 = new PointReal(r.Xmin, r.Ymax);

                // Point updates are batched, and the finally block ends the batch even if a width
                // or height assignment throws.
                Points.BeginUpdate();
                try
                {
                    this.Bounds.Normalize();
                    // Handle indices past the column handles are row handles; for example, with 3
                    // columns, index 13 gives colIndex 4 and row 1.
                    if (colIndex >= this.ColCount)
                    {
                        controlIndex = colIndex - this.ColCount;
                        // The first row is measured from the top edge. With top 100, spacing 2 and
                        // padding 1, dropping the handle at y=90 gives 100-90-2-2-1 = 5, which
                        // matches the forward example. Negative results are clamped to 0.
                        if (controlIndex == 0)
                            this.RowHeights[controlIndex] = Math.Max(0d, (p0.Y - value.Y - borderWidth - _cellSpacing - (cellBorderWidth * 2) - (_cellPadding * 2) - _cellSpacing / 2));
                        else
                        {
                            // Later rows first walk down past every earlier row and its spacing to
                            // find the top of the row being resized.
                            double currPos = p0.Y - borderWidth - _cellSpacing;
                            // sum up all the row height up to the current index (without cell-spacing)
                            for (int index2 = 0; index2 < controlIndex; index2++)
                            {
                                double rowHeight = (cellBorderWidth * 2) + (_cellPadding * 2) + this.RowHeights[index2];
                                currPos -= rowHeight + _cellSpacing;
                            }

                            // Subtracting the padding and half a spacing from the distance below
                            // the row top gives the content height that puts the handle back under
                            // the cursor.
                            this.RowHeights[controlIndex] = Math.Max(0d, (currPos - value.Y - (cellBorderWidth * 2) - (_cellPadding * 2) - _cellSpacing / 2));
                        }
                    }
                    else if (colIndex >= 0)
                    {
                        controlIndex = colIndex;
                        // The first column width is the absolute distance from the left edge less
                        // the fixed offsets, so a handle dragged left of that point still yields a
                        // non-negative width.
                        if (controlIndex == 0)
                            this.ColWidths[controlIndex] = Math.Abs(value.X - p0.X - borderWidth - _cellSpacing - (cellBorderWidth * 2) - (_cellPadding * 2) - _cellSpacing / 2);
                        else
                        {
                            double currPos = p0.X + borderWidth + _cellSpacing;
                            // sum up all the column widths up to the current index (without cell-spacing)
                            for (int index2 = 0; index2 < controlIndex; index2++)
                            {
                                double colWidth = (cellBorderWidth * 2) + (_cellPadding * 2) + this.ColWidths[index2];
                                currPos += colWidth + _cellSpacing;
                            }

                            // With the earlier numbers, dragging the second column handle to x=45
                            // gives a start of 16 and a width of 45-16-2-1 = 26; the forward
                            // layout then puts the handle at 16+28+1 = 45.
                            this.ColWidths[controlIndex] = Math.Max(0d, (value.X - currPos - (cellBorderWidth * 2) - (_cellPadding * 2) - (_cellSpacing / 2)));
                        }
                    }
                    this.UpdateBounds(null);
                }
                finally { Points.EndUpdate(); }
            }
        }

        #region IPersistence Members

        /// <summary>
        /// Reads fields in exactly the order SaveToStream writes them, after the base shape's data.
        /// </summary>
        public override void LoadFromStream(System.IO.BinaryReader r)
        {
            base.LoadFromStream(r);

            // The version byte has to be consumed so that the following reads line up with the
            // written layout.
            byte version = (byte)r.ReadByte();
            _cellSpacing = r.ReadDouble();
            _cellPadding = r.ReadDouble();
            _cellBorderWidth = (byte)r.ReadByte();
            _borderWidth = (byte)r.ReadByte();
            // Each colour was written as A, R, G, B, which matches the argument order of
            // Color.FromArgb.
            _borderColorDark = System.Drawing.Color.FromArgb((int)r.ReadByte(), (int)r.ReadByte(), (int)r.ReadByte(), (int)r.ReadByte());
            _borderColorLight = System.Drawing.Color.FromArgb((int)r.ReadByte(), (int)r.ReadByte(), (int)r.ReadByte(), (int)r.ReadByte());
            _ruleStyle = (System.Windows.Forms.ButtonBorderStyle)r.ReadByte();

            // Widths and heights must be loaded before the cells, because the cell loader reads
            // RowCount times ColCount cell records and both counts come from these lists.
            ColWidths.LoadFromStream(r);
            RowHeights.LoadFromStream(r);
            Cells.LoadFromStream(r);
            this.UpdateBounds(null);
        }

        /// <summary>
        /// Writes the base shape, a version byte of 100, spacing and padding as doubles, the two
        /// border widths, the two colours as four bytes each, the rule style as one byte, then the
        /// column widths, row heights and every cell.
        /// </summary>
        public override void SaveToStream(System.IO.BinaryWriter w)
        {
            base.SaveToStream(w);

            byte version = 100;
            w.Write(version);
            w.Write(_cellSpacing);
            w.Write(_cellPadding);
            w.Write(_cellBorderWidth);
            w.Write(_borderWidth);
            // Colours are stored as their four channel bytes, so a named or known colour loads
            // back as a plain ARGB value.
            byte A = _borderColorDark.A;
            byte R = _borderColorDark.R;
            byte G = _borderColorDark.G;
            byte B = _borderColorDark.B;
            w.Write(A);
            w.Write(R);
            w.Write(G);
            w.Write(B);
            A = _borderColorLight.A;
            R = _borderColorLight.R;
            G = _borderColorLight.G;
            B = _borderColorLight.B;
            w.Write(A);
            w.Write(R);
            w.Write(G);
            w.Write(B);
            byte rs = (byte)_ruleStyle;
            w.Write(rs);


            // Cells are written after both size lists, and LoadFromStream relies on that order.
            ColWidths.SaveToStream(w);
            RowHeights.SaveToStream(w);
            Cells.SaveToStream(w);
        }

        #endregion

        #region properties

        public byte BorderWidth
        {
            get
            {
                return _borderWidth;
            }
            set
            {
                if (value < 0) _borderWidth = 0; else _borderWidth = (byte)value;
            }
        }

        public System.Windows.Forms.ButtonBorderStyle RuleStyle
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

        /// <summary>
        /// The setter sets both border colours at once, and the getter reports only the dark one.
        /// </summary>
        public System.Drawing.Color BorderColor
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

        public System.Drawing.Color BorderColorDark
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

        public System.Drawing.Color BorderColorLight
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

        public double CellSpacing
        {
            get
            {
                return _cellSpacing;
            }
            set
            {
                _cellSpacing = value;
            }
        }

        public double CellPadding
        {
            get
            {
                return _cellPadding;
            }
            set
            {
                _cellPadding = value;
            }
        }

        public byte CellBorderWidth
        {
            get
            {
                return _cellBorderWidth;
            }
            set
            {
                if (value < 0) _cellBorderWidth = 0; else _cellBorderWidth = (byte)value;
            }
        }

        /// <summary>
        /// Reports 0 while the list has never been created. The setter creates the list on first
        /// use and then resizes it with SetCount.
        /// </summary>
        public int RowCount
        {
            get
            {
                return _rowHeights != null ? _rowHeights.Count : 0;
            }
            set
            {
                if (_rowHeights == null) _rowHeights = new DoubleList(value);
                _rowHeights.SetCount(value);
            }
        }

        public int ColCount
        {
            get
            {
                return _colWidths != null ? _colWidths.Count : 0;
            }
            set
            {
                if (_colWidths == null) _colWidths = new DoubleList(value);
                _colWidths.SetCount(value);
            }
        }

        /// <summary>
        /// Created empty on first access, so callers never get null; RowHeights below works the
        /// same way.
        /// </summary>
        public DoubleList ColWidths
        {
            get
            {
                if (_colWidths == null) _colWidths = new DoubleList();
                return _colWidths;
            }
        }

        public DoubleList RowHeights
        {
            get
            {
                if (_rowHeights == null) _rowHeights = new DoubleList();
                return _rowHeights;
            }
        }

        /// <summary>
        /// The indexer is created on first access and bound to this table, so it reads the current
        /// row and column counts whenever a cell is looked up.
        /// </summary>
        public TableCellIndexer Cells
        {
            get
            {
                if (_cells == null) _cells = new TableCellIndexer(this);
                return _cells;
            }
        }

        #endregion

        /// <summary>
        /// Updates the bounding boxes of the shapes held in the cells.
        /// </summary>
        public void CalcBounds()
        {
            // calc cell bounds, including nested shape bounds
            for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
            {
                for (int colIndex = 0; colIndex < this.ColCount; colIndex++)
                {
                    // Only cells whose value type is Shape are visited; nested tables recurse
                    // through their own cells, and other shapes just refresh their bounds.
                    if (Cells[rowIndex, colIndex].ValueType == TableCell.CellValueType.Shape)
                    {
                        if (Cells[rowIndex, colIndex].Value is TableShape)
                            ((TableShape)Cells[rowIndex, colIndex].Value).CalcBounds();
                        else
                            ((BaseShape)Cells[rowIndex, colIndex].Value).UpdateBounds(null);
                    }
                }
            }
        }
        /// <summary>
        /// Updates the bounding box of the shape.
        /// </summary>
        public override void UpdateBounds(Grapher grapher)
        {
            // A table with no points has no rectangle yet, so there is nothing to size.
            if (this.Points.Count < 1)
                return;

            // Nested cell shapes are sized first, so the base bounds update below sees their
            // current sizes.
            CalcBounds();

            // update my size
            base.UpdateBounds(null);

            // update cell shape sizes in case they're positioned relativ to me
            for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
                for (int colIndex = 0; colIndex < this.ColCount; colIndex++)
                    if ((Cells[rowIndex, colIndex].Value != null) && (Cells[rowIndex, colIndex].ValueType == TableCell.CellValueType.Shape))
                        ((BaseShape)Cells[rowIndex, colIndex].Value).UpdateBounds(null);
        }

        /// <summary>
        /// Returns the cell bounding boxes
        /// </summary>
        private RectReal[,] GetCellsBoundingBoxes(Grapher grapher)
        {
            // Border widths are converted from pixels with the vertical scale, and that value is
            // then used for both horizontal and vertical offsets.
            double borderWidth = grapher.DistToRealY(_borderWidth);
            double cellBorderWidth = grapher.DistToRealY(_cellBorderWidth);

            RectReal[,] container = new RectReal[this.RowCount, this.ColCount];

            // normalize all the rects
            RectReal r = this.Bounds;
            r.Normalize();
            // upper left point
            PointReal p0 = new PointReal(r.Xmin, r.Ymax);

            // Rows advance downward from the top edge (Ymax), so the y coordinate decreases as the
            // row index grows.
            double currPos = p0.Y - borderWidth - _cellSpacing;
            for (int row = 0; row < this.RowCount; row++)
            {
                double rowHeight = (cellBorderWidth * 2) + (_cellPadding * 2) + this.RowHeights[row];
                double currPos2 = p0.X + borderWidth + _cellSpacing;
                for (int col = 0; col < this.ColCount; col++)
                {
                    double colWidth = (cellBorderWidth * 2) + (_cellPadding * 2) + this.ColWidths[col];

                    // Each rectangle runs from the cell's left x and bottom y to its right x and
                    // top y, and it includes the padding and cell-border width but not the
                    // spacing.
                    container[row, col] = new RectReal(currPos2, currPos - rowHeight, currPos2 + colWidth, currPos);

                    currPos2 += colWidth + _cellSpacing;
                }
                currPos -= rowHeight + _cellSpacing;
            }

            // cell merging
            for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
            {
                for (int colIndex = 0; colIndex < this.ColCount; colIndex++)
                {
                    // Spanning cells absorb their neighbours, and absorbed slots are set to
                    // Invalid so that this check skips them as later iterations reach them.
                    if (container[rowIndex, colIndex] != RectReal.Invalid)
                    {
                        TableCell cell = this.Cells[rowIndex, colIndex];
                        // Spans below 1 are treated as 1, and spans running past the grid are cut
                        // to the cells left; for example, ColSpan 3 at column 1 of a 3-column
                        // table becomes 2.
                        int j = cell.ColSpan;
                        if (j < 1) j = 1;
                        if (j > (this.ColCount - colIndex)) j = (this.ColCount - colIndex);
                        int k = cell.RowSpan;
                        if (k < 1) k = 1;
                        if (k > (this.RowCount - rowIndex)) k = (this.RowCount - rowIndex);
                        int x = k - 1;
                        int currRowIndex = rowIndex + 1;
                        // merge neighbor cell bounding boxes downwards
                        while (x > 0)
                        {
                            // Each row below takes over the lower edge of the spanning rectangle,
                            // so after the loop it reaches the bottom of the last spanned row.
                            container[rowIndex, colIndex].Emin = container[currRowIndex, colIndex].Emin;
                            container[currRowIndex, colIndex] = RectReal.Invalid;
                            currRowIndex++;
                            x--;
                        }
                        x = j - 1;
                        int currColIndex = colIndex + 1;
                        // merge neighbor cell bounding boxes rightwards
                        while (x > 0)
                        {
                            // The right edge is taken from the neighbour in the spanning cell's
                            // own row, which extends the rectangle across the spacing gap as well.
                            container[rowIndex, colIndex].Emax = container[rowIndex, currColIndex].Emax;
                            container[rowIndex, currColIndex] = RectReal.Invalid;
                            // For a cell spanning both ways, the rows below in each absorbed
                            // column are also invalidated, so the whole block is covered by one
                            // rectangle.
                            for (int counter = k - 1, index = (rowIndex + 1); counter > 0; index++, counter--)
                            {
                                container[index, currColIndex] = RectReal.Invalid;
                            }
                            currColIndex++;
                            x--;
                        }
                    }
                }
            }

            return container;
        }

        /// <summary>
        /// Stores cells sparsely by row and column. A stored cell is returned directly; a missing
        /// cell inside the current row and column counts is created and stored; a missing cell
        /// outside the counts gives null.
        /// </summary>
        public class TableCellIndexer
        {
            private TableShape  fOwner;
            private SparseArray fCells = new SparseArray(2);

            public TableCellIndexer(TableShape owner)
            {
                fOwner = owner;
            }

            public TableCell this[int row, int col]
            {
                get
                {
                    // The stored cell is looked up before the range check, so a cell stored
                    // earlier is still returned after the table shrinks below its index.
                    TableCell cell = (TableCell)fCells[row, col];
                    if (cell == null)
                    {
                        if ((row >= 0 && row < fOwner.RowCount) && (col >= 0 && col < fOwner.ColCount))
                        {
                            cell = new TableCell(fOwner, row, col);
                            fCells[row, col] = cell;
                        }
                    }
                    return cell;
                }
            }

            /// <summary>
            /// Replaces every stored cell with freshly read ones, reading exactly RowCount times
            /// ColCount records in row-major order.
            /// </summary>
            public void LoadFromStream(System.IO.BinaryReader r)
            {
                fCells.Clear();
                for (int row = 0; row < fOwner.RowCount; row++)
                    for (int col = 0; col < fOwner.ColCount; col++)
                    {
                        TableCell cell = new TableCell(fOwner, row, col);
                        cell.LoadFromStream(r);
                        fCells[row, col] = cell;
                    }
            }

            public void SaveToStream(System.IO.BinaryWriter w)
            {
                for (int row = 0; row < fOwner.RowCount; row++)
                    for (int col = 0; col < fOwner.ColCount; col++)
                    {
                        // Reading through the indexer creates any missing in-range cell, so every
                        // position is written and the count matches what LoadFromStream reads.
                        TableCell cell = this[row, col];
                        cell.SaveToStream(w);
                    }
            }
        }


        /// <summary>
        /// Draw an outline of the shape including any selection or tracking to the specified graphics.
        /// </summary>
        public override void Draw(Grapher grapher, ref System.Drawing.Bitmap bitmap, System.Drawing.Graphics graphics, RectReal clipArea, System.Drawing.Region region, ShapeDrawMode mode)
        {
            // reject if empty
            if (this.Points.Count < 1 || this.RowCount < 1 || this.ColCount < 1)
                return;

            // update my bounds
            this.UpdateBounds(null);

            // base shape draws selection or tracking handles
            base.Draw(grapher, ref bitmap, graphics, clipArea, region, mode);

            // In modes other than Normal, only the base shape's selection or tracking drawing
            // happens.
            if (mode == ShapeDrawMode.Normal)
            {
                // (2) draw border if defined
                if ((_borderWidth > 0) && (_borderColorDark != System.Drawing.Color.Transparent) && (_borderColorLight != System.Drawing.Color.Transparent))
                {
                    // ControlPaint.DrawBorder takes the left, top, right and bottom edges in that
                    // order, so the dark colour goes to the left and top edges and the light
                    // colour to the right and bottom.
                    System.Windows.Forms.ControlPaint.DrawBorder(graphics, grapher.RealToRect(this.Bounds), _borderColorDark, (int)_borderWidth, _ruleStyle, _borderColorDark, (int)_borderWidth, _ruleStyle, _borderColorLight, (int)_borderWidth, _ruleStyle, _borderColorLight, (int)_borderWidth, _ruleStyle);
                }

                RectReal[,]                      cellBounds;

                // Cell rectangles are recomputed on each draw from the current bounds and grapher
                // scale, with spans already merged.
                cellBounds = GetCellsBoundingBoxes(grapher);

                // (3) draw cell contents
                for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
                {
                    for (int colIndex = 0; colIndex < this.ColCount; colIndex++)
                    {
                        RectReal cellBound = cellBounds[rowIndex, colIndex];

                        // Positions absorbed by a spanning cell are skipped, because the spanning
                        // cell draws over their area.
                        if (cellBound == RectReal.Invalid)
                            continue;
                        // Cells for which IsInsideRect reports false against the clip area are not
                        // drawn.
                        if (!cellBound.IsInsideRect(clipArea))
                            continue;

                        TableCell                        cell = this.Cells[rowIndex, colIndex];

                        // Each cell receives its merged rectangle, so a spanning cell draws across
                        // all the positions it covers.
                        cell.Draw(grapher, bitmap, graphics, clipArea, cellBound, mode);
                    }
                }
            }
        }

        public void InsertRow(int index)
        {
        }

        public void InsertCol(int index)
        {
        }

        public void DeleteRow(int index)
        {
        }

        public void DeleteCol(int index)
        {
        }

        #region cell selection

        /// <summary>
        /// Adds each in-range row and column of the inclusive ranges to the selection without
        /// duplicates. Selecting (0,0,0,0) and then (2,2,2,2) selects rows {0,2} and columns {0,2},
        /// which also covers cells (0,2) and (2,0).
        /// </summary>
        public void SelectCells(int fromRow, int toRow, int fromCol, int toCol)
        {
            // A reversed range for either rows or columns makes the whole call a no-op, so neither
            // list changes.
            if ((toRow < fromRow) || (toCol < fromCol))
                return;
            for (int row = fromRow; row <= toRow; row++)
            {
                // Indices outside the grid are dropped, so a row range lying wholly outside leaves
                // the row list empty, which later counts as every row.
                if ((row >= 0) && (row < RowCount) && !IsExplicitRowSelected(row))
                    _selRows.Add(row);
            }
            for (int col = fromCol; col <= toCol; col++)
            {
                if ((col >= 0) && (col < ColCount) && !IsExplicitColSelected(col))
                    _selCols.Add(col);
            }
        }

        private bool IsExplicitRowSelected(int row)
        {
            for (int i = 0; i < _selRows.Count; i++)
            {
                if (_selRows[i] == row)
                    return true;
            }
            return false;
        }

        private bool IsExplicitColSelected(int col)
        {
            for (int i = 0; i < _selCols.Count; i++)
            {
                if (_selCols[i] == col)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An empty row list means no restriction, so each formatter applies to every row;
        /// IsColSelected treats columns the same way.
        /// </summary>
        private bool IsRowSelected(int row)
        {
            if (_selRows.Count == 0)
                return true; // all rows
            else
                return IsExplicitRowSelected(row);
        }

        private bool IsColSelected(int col)
        {
            if (_selCols.Count == 0)
                return true; // all cols
            else
                return IsExplicitColSelected(col);
        }

        /// <summary>
        /// Clearing both lists returns the formatters to acting on the whole table.
        /// </summary>
        public void UnSelectCells()
        {
            _selRows.Clear();
            _selCols.Clear();
        }

        #endregion

        #region apply format

        /// <summary>
        /// The SetCells* methods share one pattern: every cell in a selected row and a selected
        /// column gets the value, and each cell is created through the indexer if it does not exist
        /// yet.
        /// </summary>
        public void SetCellsBorderColor(System.Drawing.Color val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.BorderColor = val;
                }
            }
        }

        public void SetCellsBackColor(System.Drawing.Color val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.BackColor = val;
                }
            }
        }

        public void SetCellsBorderColorDark(System.Drawing.Color val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.BorderColorDark = val;
                }
            }
        }

        public void SetCellsBorderColorLight(System.Drawing.Color val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.BorderColorLight = val;
                }
            }
        }

        // font

        public void SetCellsFontHeight(double val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.FontHeight = (float)val;
                }
            }
        }

        public void SetCellsFontStyle(FontStyle val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    // The style is copied into each cell's own FontStyle, so the cells do not
                    // share the passed object and later changes to it do not reach them.
                    cell.FontStyle.CopyFrom(val);
                }
            }
        }

        // format

        public void SetCellsFormatFlags(System.Drawing.StringFormatFlags val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.FormatFlags = val;
                }
            }
        }

        public void SetCellsAlign(System.Drawing.StringAlignment val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.Align = val;
                }
            }
        }

        public void SetCellsLineAlign(System.Drawing.StringAlignment val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.LineAlign = val;
                }
            }
        }

        public void SetCellsRuleStyle(System.Windows.Forms.ButtonBorderStyle val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.RuleStyle = val;
                }
            }
        }

        public void SetCellsStringFormatFlags(System.Drawing.StringFormatFlags formatFlags)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.FormatFlags = formatFlags;
                }
            }
        }

        public void SetCellsStringTrimming(System.Drawing.StringTrimming val)
        {
            for (int row = 0; row < RowCount; row++)
            {
                if (!IsRowSelected(row)) continue;
                for (int col = 0; col < ColCount; col++)
                {
                    if (!IsColSelected(col)) continue;
                    TableCell cell = Cells[row, col];
                    cell.StringTrimming = val;
                }
            }
        }

        #endregion

        #region built-in options

        public void PopulateFromDataTable(System.Data.DataTable table, int numDecimals)
        {
            // Row 0 becomes a header row, so the data rows are shifted down by one and the table
            // ends up with one more row than the source. Cells that already exist keep their other
            // settings.
            this.RowCount = table.Rows.Count + 1;
            this.ColCount = table.Columns.Count;

            // Columns
            for (int col = 0; col < table.Columns.Count; col++)
            {
                this.Cells[0, col].Value = table.Columns[col].Caption;
                this.Cells[0, col].FontStyle.Style = System.Drawing.FontStyle.Bold;
                this.Cells[0, col].Align = System.Drawing.StringAlignment.Center;
            }
            // Data
            for (int row = 0; row < table.Rows.Count; row++)
            {
                System.Data.DataRow r = table.Rows[row];
                for (int col = 0; col < table.Columns.Count; col++)
                {
                    // DataRow items are never null because missing values appear as DBNull, so
                    // GetType is safe here; DBNull falls through to ToString and gives an empty
                    // cell.
                    System.Type type = r[col, System.Data.DataRowVersion.Current].GetType();
                    if (type == typeof(int) ||
                        type == typeof(byte) ||
                        type == typeof(uint) ||
                        type == typeof(long) ||
                        type == typeof(ulong) ||
                        type == typeof(float) ||
                        type == typeof(double) ||
                        type == typeof(decimal) ||
                        type == typeof(sbyte) ||
                        type == typeof(short) ||
                        type == typeof(ushort))
                    {
                        // All the listed numeric types are right-aligned, but only double and
                        // decimal get the fixed-decimal format below.
                        this.Cells[row + 1, col].Align = System.Drawing.StringAlignment.Far;
                    }
                    object val = r[col, System.Data.DataRowVersion.Current];
                    // The format uses the current culture's group and decimal separators; for
                    // example, 1234.5 with numDecimals 2 becomes "1,234.50" where comma grouping
                    // is used.
                    if (type == typeof(double))
                        this.Cells[row + 1, col].Value = String.Format("{0:N" + numDecimals.ToString() + "}", (double)val);
                    else if (type == typeof(decimal))
                        this.Cells[row + 1, col].Value = String.Format("{0:N" + numDecimals.ToString() + "}", (decimal)val);
                    else
                        this.Cells[row + 1, col].Value = val.ToString();
                }
            }
        }

        public void PopulateFromThematic(Grapher grapher, Thematic th, System.Drawing.SizeF symbolSize, double fontHeight, int numDecimals)
        {
            // The layout is a title row, a column header row, one row per renderer, and a totals
            // row. For example, 4 renderers give 7 rows, with renderer i at row i+2 and the totals
            // in row 6.
            this.RowCount = th.Renderers.Count + 3;
            this.ColCount = 3;

            this.Cells[0, 0].Value = th.Title;
            this.Cells[0, 0].ColSpan = 3;
            this.Cells[0, 0].Align = System.Drawing.StringAlignment.Center;

            this.Cells[1, 0].Value = "Symbol";
            this.Cells[1, 1].Value = "Legend";
            this.Cells[1, 2].Value = "Frequency";

            double sum = 0.0;
            // Columns
            for (int i = 0; i < th.Renderers.Count; i++)
            {
                BaseRenderer renderer = th.Renderers[i];
                // Renderer types are matched exactly, so a subclass of one of these renderers gets
                // an empty string instead of a symbol.
                if (renderer.GetType().Equals(typeof(AreaRenderer)))
                {
                    // The symbol size is given in pixels and converted to real units; the negative
                    // y makes the symbol extend downward from its origin, matching the table's
                    // top-down layout.
                    BaseShape shape = new RectangleShape(
                        new PointReal(0.0, 0.0),
                        new PointReal(grapher.DistToRealX(symbolSize.Width), -grapher.DistToRealY(symbolSize.Height)));

                    shape.BrushStyle.CopyFrom(((AreaRenderer)renderer).BrushStyle);
                    shape.PenStyle.CopyFrom(((AreaRenderer)renderer).PenStyle);
                    // The shape's bounds are refreshed after the styles are copied, so the
                    // best-fit and cell drawing code see its current size.
                    shape.UpdateBounds(null);

                    this.Cells[i + 2, 0].Value = shape;
                }
                else if (renderer.GetType().Equals(typeof(LineRenderer)))
                {
                    BaseShape shape = new PolylineShape(new PointReal[] { new PointReal(0.0, -grapher.DistToRealY(symbolSize.Height) / 2), new PointReal(grapher.DistToRealX(symbolSize.Width), -grapher.DistToRealY(symbolSize.Height) / 2) });
                    shape.PenStyle.CopyFrom(((LineRenderer)renderer).PenStyle);

                    this.Cells[i + 2, 0].Value = shape;
                }
                else if (renderer.GetType().Equals(typeof(SymbolRenderer)))
                {
                    // The place symbol is centred in the symbol box, and its height is the box
                    // height converted to real units.
                    BaseShape shape = new PlaceShape(new PointReal(grapher.DistToRealX(symbolSize.Width) / 2, -grapher.DistToRealY(symbolSize.Height) / 2), ((SymbolRenderer)renderer).SymbolIndex);
                    shape.SymbolStyle.Height = grapher.DistToRealY(symbolSize.Height);

                    this.Cells[i + 2, 0].Value = shape;
                }
                else
                {
                    // Unrecognised renderers get an empty string, so the cell is treated as text
                    // rather than as an empty value.
                    this.Cells[i + 2, 0].Value = string.Empty;
                }

                this.Cells[i + 2, 0].Align = System.Drawing.StringAlignment.Center;
                this.Cells[i + 2, 1].Value = th.Renderers[i].Legend;
                // The frequency is formatted with numDecimals, and the raw value is added to the
                // running total shown in the last row.
                this.Cells[i + 2, 2].Value = String.Format("{0:N" + numDecimals.ToString() + "}", th.Renderers[i].Frequency);
                this.Cells[i + 2, 2].Align = System.Drawing.StringAlignment.Far;
                sum += th.Renderers[i].Frequency;
            }

            // The "Total :" label spans the first two columns, so it sits right-aligned next to
            // the sum in the last column.
            this.Cells[RowCount - 1, 0].Value = "Total :";
            this.Cells[RowCount - 1, 0].Align = System.Drawing.StringAlignment.Far;
            this.Cells[RowCount - 1, 0].ColSpan = 2;
            this.Cells[RowCount - 1, 2].Value = String.Format("{0:N" + numDecimals.ToString() + "}", sum);
            this.Cells[RowCount - 1, 2].Align = System.Drawing.StringAlignment.Far;

            System.Drawing.Color backColor = System.Drawing.Color.FromArgb(247, 251, 255);
            // This and the other SetCells* calls below follow the current selection, so the shared
            // background, border, font height and font style reach every cell only when no rows or
            // columns are selected.
            this.SetCellsBackColor(backColor);
            // The table's own fill is set to the same colour, so any spacing between cells shows
            // that colour too.
            this.BrushStyle.Style = Lorbefen.BrimeNia.Core.FillStyle.Solid;
            this.BrushStyle.Color = backColor;

            this.CellSpacing = 0.0;
            this.CellPadding = 0.0;
            this.SetCellsBorderColor(System.Drawing.Color.FromArgb(165, 199, 255));
            this.SetCellsFontHeight(fontHeight);
            Lorbefen.BrimeNia.Core.FontStyle fontStyle = new Lorbefen.BrimeNia.Core.FontStyle();
            fontStyle.Name = "Arial";
            fontStyle.Style = System.Drawing.FontStyle.Regular;
            fontStyle.Color = System.Drawing.Color.Black;
            this.SetCellsFontStyle(fontStyle);

            // Title
            this.Cells[0, 1].FontStyle.Color = System.Drawing.Color.White;

            // Columns
            for (int i = 0; i <= 2; i++)
            {
                this.Cells[1, i].Align = System.Drawing.StringAlignment.Center;
            }

            // Total
            this.Cells[RowCount - 1, 0].FontStyle.Color = System.Drawing.Color.White;
            this.Cells[RowCount - 1, 2].FontStyle.Color = System.Drawing.Color.White;

            for (int i = 0; i < RowCount; i++)
            {
                // The title, header and totals rows are restyled last so that their background,
                // bold style and white text override the shared font style applied above.
                if (i == 0 || i == 1 || i == RowCount - 1)
                {
                    for (int j = 0; j < ColCount; j++)
                    {
                        this.Cells[i, j].BackColor = System.Drawing.Color.FromArgb(107, 130, 198);
                        this.Cells[i, j].FontStyle.Style = System.Drawing.FontStyle.Bold;
                        this.Cells[i, j].FontStyle.Color = System.Drawing.Color.White;
                    }
                }
            }

        }

        #endregion

        #region misc formatting

        /// <summary>
        /// Fits every row and column, without skipping any.
        /// </summary>
        public void AdjustBestFit(Grapher grapher, System.Drawing.Graphics graphics, int padding)
        {
            AdjustBestFit(grapher, graphics, padding, null, null);
        }

        // padding in pixels
        public void AdjustBestFit(Grapher grapher, System.Drawing.Graphics graphics, int padding, int[] skipColumns, int[] skipRows)
        {
            // Measures content in pixels, stores sizes in real units, and then resizes the table
            // so that the far corner fits all rows and columns. Columns are sized before rows
            // because the row pass wraps text to the new column widths.
            double tablew = 0;
            double tableh = 0;

            for (int colIndex = 0; colIndex < this.ColCount; colIndex++)
            {
                // skip excluded columns
                if (skipColumns != null)
                {
                    bool found = false;
                    for (int i = 0; i < skipColumns.Length; i++)
                        if (skipColumns[i] == colIndex)
                        {
                            found = true;
                            break;
                        }
                    if (found)
                        continue;
                }
                // get maximum width
                int maxWidth = 0;
                for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
                {
                    TableCell cell = this.Cells[rowIndex, colIndex];

                    if (cell.Value == null)
                        continue;

                    if (cell.ValueType == TableCell.CellValueType.Shape)
                    {
                        // A cell spanning two or more columns is measured only when its span
                        // reaches the last column; for example, in a 3-column table a title at
                        // column 0 with ColSpan 3 passes because 0+3 >= 3.
                        if ((colIndex + cell.ColSpan >= this.ColCount) || (cell.ColSpan < 2))
                        {
                            BaseShape shape = (BaseShape)cell.Value;
                            // Nested tables are fitted first, so their outer size is current
                            // before being measured.
                            if (shape is TableShape) ((TableShape)shape).AdjustBestFit(grapher, graphics, padding);
                            shape.UpdateBounds(null);
                            int w = (int)grapher.RealToDistX(shape.Bounds.Width);
                            maxWidth = Math.Max(w, maxWidth);
                        }
                    }
                    else if (cell.ValueType == TableCell.CellValueType.String)
                    {
                        if ((colIndex + cell.ColSpan >= this.ColCount) || (cell.ColSpan < 2))
                        {
                            float height = grapher.RealToDistY(cell.FontHeight);
                            // Fonts whose pixel height is 2 or less are not measured, so such text
                            // does not widen the column.
                            if (height > 2.0)
                            {
                                using (System.Drawing.Font font = cell.FontStyle.CreateFont(height))
                                {
                                    System.Drawing.StringFormat strFormat = new System.Drawing.StringFormat(cell.FormatFlags);
                                    // The first measurement gets the natural width of the text,
                                    // and the second one re-measures it at that width using the
                                    // cell's format flags; the trailing space adds a little room.
                                    System.Drawing.SizeF sizef = graphics.MeasureString((string)cell.Value + ' ', font);
                                    sizef = graphics.MeasureString((string)cell.Value + ' ', font, (int)sizef.Width, strFormat);

                                    // Ten extra pixels are added to the measured text width before
                                    // it is compared with the column maximum.
                                    maxWidth = Math.Max((int)Math.Round(sizef.Width + 10.0), maxWidth);
                                }
                            }
                        }
                    }
                }
                // set the ColWidth
                if (maxWidth > 0)
                {
                    // Two paddings are added in pixels before the total is converted; columns with
                    // no measurable content keep their previous width.
                    this.ColWidths[colIndex] = grapher.DistToRealX(maxWidth + padding * 2);
                    tablew += this.ColWidths[colIndex];
                }
            }
            // now of the rows
            for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
            {
                // skip excluded rows
                if (skipRows != null)
                {
                    bool found = false;
                    for (int i = 0; i < skipRows.Length; i++)
                        if (skipRows[i] == rowIndex)
                        {
                            found = true;
                            break;
                        }
                    if (found)
                        continue;
                }
                // get maximum height
                int maxHeight = 0;
                // do every col
                for (int colIndex = 0; colIndex < this.ColCount; colIndex++)
                {
                    TableCell cell = this.Cells[rowIndex, colIndex];

                    if (cell.Value == null)
                        continue;

                    if (cell.ValueType == TableCell.CellValueType.Shape)
                    {
                        if ((colIndex + cell.ColSpan >= this.ColCount) || (cell.ColSpan < 2))
                        {
                            BaseShape shape = (BaseShape)cell.Value;
                            if (shape is TableShape) ((TableShape)shape).AdjustBestFit(grapher, graphics, padding);
                            shape.UpdateBounds(null);
                            int h = (int)grapher.RealToDistY(shape.Bounds.Height);
                            maxHeight = Math.Max(h, maxHeight);
                        }
                    }
                    else if ((cell.Value != null) && (cell.ValueType == TableCell.CellValueType.String))
                    {
                        if ((colIndex + cell.ColSpan >= this.ColCount) || (cell.ColSpan < 2))
                        {
                            float height = grapher.RealToDistY(cell.FontHeight);
                            if (height > 2.0)
                            {
                                using (System.Drawing.Font font = cell.FontStyle.CreateFont(height))
                                {
                                    // Text height is measured wrapped to the column width just
                                    // computed, so long text in a narrow column produces a taller
                                    // row.
                                    int cwidth = (int)grapher.RealToDistX(this.ColWidths[colIndex]);
                                    System.Drawing.StringFormat strFormat = new System.Drawing.StringFormat(cell.FormatFlags);
                                    System.Drawing.SizeF sizef = graphics.MeasureString((string)cell.Value, font, cwidth, strFormat);
                                    maxHeight = Math.Max((int)sizef.Height, maxHeight);
                                }
                            }
                        }
                    }
                }
                // set the RowHeight
                if (maxHeight > 0)
                {
                    // As with columns, a row keeps its previous height when none of its cells can
                    // be measured.
                    this.RowHeights[rowIndex] = grapher.DistToRealY(maxHeight + padding * 2);
                    tableh += this.RowHeights[rowIndex];
                }
            }
            // Sets the far corner from the full layout size of all rows and columns, including
            // spacing, padding and borders, and the Y offset is added upward from the first point.
            double borderWidth = grapher.DistToRealY(_borderWidth);
            double cellBorderWidth = grapher.DistToRealY(_cellBorderWidth);
            // With a converted border width of 1, spacing 2, padding 1, no cell border and widths
            // [10,20], the width is 2+2 for the edges plus 14 and 24 for the columns, giving 42.
            tablew = (borderWidth * 2) + _cellSpacing;
            for (int colIndex = 0; colIndex < this.ColCount; colIndex++)
                tablew += (cellBorderWidth * 2) + (_cellPadding * 2) + this.ColWidths[colIndex] + _cellSpacing;
            tableh = (borderWidth * 2) + _cellSpacing;
            for (int rowIndex = 0; rowIndex < this.RowCount; rowIndex++)
                tableh += (cellBorderWidth * 2) + (_cellPadding * 2) + this.RowHeights[rowIndex] + _cellSpacing;
            // Only the second point moves, so the first point stays fixed as the anchor corner.
            this.Points[1] = new PointReal(this.Points[0].X + tablew, this.Points[0].Y + tableh);
            this.UpdateBounds(null);
        }

        #endregion
    }
}
