/*
 * Builds text labels for a layer's shapes from a label expression. Prepare parses the expression
 * into a fresh ExpressionSolver, and CreateLabelShape is then called once per shape. For paths
 * with a Smart position it either places a label along the line or, when LinkMultiSegments is on,
 * queues the shape's oid. Unprepare joins queued segments that carry the same label end to end,
 * draws one label per joined path, and drops the solver and the queue. CreateText places labels
 * around a box for every other shape.
 */
using System;
using SolleVik.Core.Expressions;
using SolleVik.StringManager;
using System.Drawing;
using System.IO;

namespace SolleVik.Core
{
    public class LabelCreator
    {
        #region Public properties

        /// <summary>
        /// The expression is parsed only in Prepare, so a new value takes effect at the next
        /// Prepare.
        /// </summary>
        public string LabelExpression
        {
            get { return _LabelExpression; }
            set 
            {
                _LabelExpression = value;
            }
        }

        /// <summary>
        /// Label value for which segments are not joined together.
        /// </summary>
        public string IgnoreLabel
        {
            get { return _IgnoreLabel; }
            set { _IgnoreLabel = value; }
        }

        public FontStyle FontStyle
        {
            get { return _FontStyle; }
        }

        /// <summary>
        /// Created on first access with FillStyle.None, so labels have no fill until a style is
        /// set; CreateLabelShape copies it onto each label.
        /// </summary>
        public BrushStyle BrushStyle
        {
            get 
            {
                if (_BrushStyle == null)
                {
                    _BrushStyle = new BrushStyle();
                    _BrushStyle.Style = FillStyle.None;
                }
                return _BrushStyle; 
            }
        }

        /// <summary>
        /// Created lazily with LineStyle.None, so labels have no outline by default.
        /// </summary>
        public PenStyle PenStyle
        {
            get 
            {
                if (_PenStyle == null)
                {
                    _PenStyle = new PenStyle();
                    _PenStyle.Style = LineStyle.None;
                }
                return _PenStyle; 
            }
        }

        /// <summary>
        /// Converted to real units through grapher.GetRealSize for each label, so the label's
        /// on-screen size follows this unit rather than the map scale.
        /// </summary>
        public Unit FontHeight
        {
            get { return _FontHeight; }
            set { _FontHeight = value; }
        }

        public TextPosition TextPosition
        {
            get { return _TextPosition; }
            set { _TextPosition = value; }
        }

        public bool LinkMultiSegments
        {
            get { return _LinkMultiSegments; }
            set { _LinkMultiSegments = value; }
        }

        /// <summary>
        /// True turns each path so its last point's X is at least its first point's X; false turns
        /// it the other way, and with TextPosition.Smart the text angle becomes π.
        /// </summary>
        public bool IsLeftRight
        {
            get { return _IsLeftRight; }
            set { _IsLeftRight = value; }
        }

        /// <summary>
        /// A fraction of the text height used as the gap from the line: SmartTop offsets by height
        /// times (1 + value) and SmartBottom by height times value.
        /// </summary>
        public double TextSeparation
        {
            get { return _TextSeparation; }
            set { _TextSeparation = value; }
        }
        /// <summary>
        /// Maximum distance between the ends of two segments with the same label
        /// for them to be joined into one labelled path on the Unprepare phase.
        /// </summary>
        public double ToleranceForJoining
        {
            get { return _ToleranceForJoining; }
            set { _ToleranceForJoining = value; }
        }
        #endregion

        #region Consturctor.

        /// <summary>
        /// Only the font style is seeded from the global defaults; the brush and pen styles stay
        /// lazy.
        /// </summary>
        public LabelCreator()
        {
            FontStyle.CopyFrom(Globals.Preferences.Default.FontStyle);
        }

        #endregion

        #region Streaming operations

        /// <summary>
        /// Field order must match SaveToStream byte for byte; IgnoreLabel, BrushStyle and PenStyle
        /// are not part of the stream.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            byte b = reader.ReadByte();
            // A flag byte of 0 means no expression was written, so an empty expression reloads as
            // null.
            _LabelExpression = (b == 0) ? null : reader.ReadString();
            _FontStyle.LoadFromStream(reader);
            _FontHeight.LoadFromStream(reader);
            b = reader.ReadByte();
            _LinkMultiSegments = b == 0 ? false : true;
            b = reader.ReadByte();
            _IsLeftRight = b == 0 ? false : true;
            _TextSeparation = reader.ReadDouble();
            _ToleranceForJoining = reader.ReadDouble();
            // TextPosition is stored as one byte, so its values must stay within 0 to 255.
            _TextPosition = (TextPosition)reader.ReadByte();
        }

        public void SaveToStream(BinaryWriter writer)
        {
            // Both null and empty expressions write flag 0 and no string.
            byte b = (_LabelExpression != null && _LabelExpression.Length > 0) ? (byte)1 : (byte)0;
            writer.Write(b);
            if (b != 0)
                writer.Write(_LabelExpression);
            _FontStyle.SaveToStream(writer);
            _FontHeight.SaveToStream(writer);
            b = _LinkMultiSegments ? (byte)1 : (byte)0;
            writer.Write(b);
            b = _IsLeftRight ? (byte)1 : (byte)0;
            writer.Write(b);
            writer.Write(_TextSeparation);
            writer.Write(_ToleranceForJoining);
            b = (byte)_TextPosition;
            writer.Write(b);
        }
        #endregion

        #region Public methods.
        
        /// <summary>
        /// Returns false without a solver when the expression is empty. A parse failure is reported
        /// to OnGeneralError and also returns false, and later calls test _Solver.Expression before
        /// use.
        /// </summary>
        public bool Prepare(Layer layer, Grapher grapher, RectReal clipArea)
        {
            if (_Solver != null)
                _Solver = null;
            if (string.IsNullOrEmpty(LabelExpression)) return false;
            _ShowList.Clear();
            _Solver = new ExpressionSolver(layer);
            try 
            {
                _Solver.ParseExpression(LabelExpression);
            }
            catch (Exception E)
            {
                Globals.Preferences.OnGeneralError(E,true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Joining and drawing run only when a parsed expression exists, LinkMultiSegments is on
        /// and oids were queued. The solver and queue are cleared on every call, so Prepare must
        /// run again before further labelling.
        /// </summary>
        public void Unprepare(Layer layer, Grapher grapher, Graphics graphics, RectReal clipArea)
        {
            #region Merging many elements of the same kind, and use the vector joing operations to join them.

            if (_Solver != null && _Solver.Expression != null && LinkMultiSegments && _ShowList.Count > 0)
            {
                // A single TextShape is reset and reused for every joined label drawn below.
                TextShape Text = new TextShape(new PointReal(0, 0), "text", 1, 0);
                // Oids already labelled or merged into a path; checking it keeps each segment in
                // at most one label.
                IntegerList DrawnList = new IntegerList();
                ShapeItems Items = layer.GetShapeItems(_ShowList);
                foreach (ShapeItem item in Items)
                {
                    int Oid = item.Oid;
                    if (item.IsDeleted || DrawnList.IndexOfValue(Oid) >= 0)
                        continue;
                    Shape shp = item.LoadShape();
                    if (shp == null) continue;
                    _Solver.ShapeItem = item;
                    // The solver is pointed at this item so the expression reads its fields;
                    // labels that are blank after trimming are skipped.
                    string label = _Solver.Expression.AsString;
                    // For the case of void labeling.
                    if (label.Trim().Length == 0) continue;
                        
                    Vector Road;
                    // A path fully inside the clip area is copied whole; otherwise it is clipped
                    // with Liang-Barsky, and a path with nothing left inside is skipped. Parts are
                    // cleared so the points count as one continuous line.
                    if (shp.Bounds.IsFullInsideRect(clipArea))
                        Road = shp.DrawPoints.Clone();
                    else
                    {
                        Road = new Vector(shp.DrawPoints.Count);
                        shp.DrawPoints.ClipLiangBarsky(clipArea, Road);
                        if (Road.Count < 1) continue;
                    }
                    Road.Parts.Clear();
                    DrawnList.Add(Oid);
                    int P = 0;
                    PointReal Point;

                    // A 3-pixel half-size converted to real units gives the box searched around
                    // each path end for neighbours.
                    double w = grapher.PixelsToRealX(3);
                    double h = grapher.PixelsToRealY(3);

                    // Greedily extends the path: each pass tries the tail (EndIndex Count-1) and
                    // then the head (0), and the loop stops when neither end finds a match.
                    while (true)
                    {
                        bool IsFound = false;
                        Shape TargetShape = null;
                        int EndIndex = 0;
                        for (int I = 0; I < 2; I++)
                        {
                            EndIndex = I == 0 ? Road.Count - 1 : 0;
                            Point = Road[EndIndex];
                            RectReal Rect = new RectReal(Point.X - w, Point.Y - h, Point.X + w, Point.Y + h);
                            ShapeItems Items2 = layer.GetShapeItems(Rect);
                            try
                            {
                                foreach (ShapeItem item2 in Items2)
                                {
                                    if (!item2.IsDeleted && DrawnList.IndexOfValue(item2.Oid) < 0)
                                    {
                                        _Solver.ShapeItem = item2;
                                        string label2 = _Solver.Expression.AsString;
                                        // A neighbour qualifies if it is not deleted, not yet
                                        // used, has an equal label that is not IgnoreLabel
                                        // (compared ignoring case), and has bounds inside the clip
                                        // area.
                                        bool Stop = label2.Equals(label);
                                        if (Stop && _IgnoreLabel != null && string.Compare(label2, _IgnoreLabel,true) == 0)
                                            Stop = false; // don't join if same as _IgnoreLabel.
                                        if (Stop)
                                        {
                                            TargetShape = item2.LoadShape();
                                            if (TargetShape != null && TargetShape.Bounds.IsInsideRect(clipArea))
                                            {
                                                IsFound = true;
                                                P = item2.Oid;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // The search result is disposed in finally, so the break on a
                                // match still releases it.
                                Items2.Dispose();
                            }
                            if (IsFound)
                                break;
                        }

                        if (!IsFound)
                            break;
                        // The neighbour's points are copied and clipped the same way; if clipping
                        // leaves nothing, extension ends.
                        Vector EndRoad = TargetShape.DrawPoints.Clone();
                        // Should we clip?
                        if (!EndRoad.Bounds.IsFullInsideRect(clipArea))
                        {
                            Vector EndRoadClipped = new Vector(EndRoad.Count);
                            EndRoad.ClipLiangBarsky(clipArea, EndRoadClipped);
                            if (EndRoadClipped.Count < 1) break;
                            EndRoad = EndRoadClipped;
                        }
                        EndRoad.Parts.Clear();
                        // Whichever neighbour end lies nearer the path end becomes EndRoad[0]. For
                        // a path end at (10,0) and a neighbour from (20,0) to (10,0), Dist2 is 0
                        // and Dist1 is 10, so the neighbour is reversed.
                        double Dist1 = Globals.Dist2D(EndRoad[0], Road[EndIndex]);
                        double Dist2 = Globals.Dist2D(EndRoad[EndRoad.Count - 1], Road[EndIndex]);
                        // Should we flip?
                        if (Dist2 < Dist1) EndRoad.RevertDirection();
                        // Final check to allow adding.
                        if (Globals.Dist2D(Road[EndIndex], EndRoad[0])  <= _ToleranceForJoining)
                        {
                            // AddVector always appends at the tail, so for a match found at the
                            // road's start (EndIndex 0) the road is reversed first.
                            if (EndIndex == 0) Road.RevertDirection();
                            Road.AddVector(EndRoad);
                            // The neighbour is marked used only after it is actually appended.
                            DrawnList.Add(P);
                        }
                        else
                            break;
                    }

                    // At least two points are needed to measure a direction and a length.
                    if (Road.Count < 2) continue;
                    // Turns the joined path to match IsLeftRight, using only the X difference
                    // between its two ends.
                    double X = Road[Road.Count - 1].X - Road[0].X;
                    bool IsLeftToRight = X >= 0;
                    if (_IsLeftRight)
                    {
                        if (!IsLeftToRight) Road.RevertDirection();
                    }
                    else
                    {
                        if (IsLeftToRight) Road.RevertDirection();
                    }
                    double TextH = grapher.GetRealSize(_FontHeight);

                    // The text is first set at angle 0 at the path start so that UpdateBounds can
                    // measure its width.
                    Text.BeginUpdate();
                    Text.BasePoint = Road[0];
                    Text.Text = label;
                    Text.FontHeight = TextH;
                    Text.Angle = 0;
                    Text.EndUpdate();
                    Text.FontStyle.CopyFrom(_FontStyle);

                    Text.UpdateBounds();
                    double TextWidth = Text.Width;

                    // Half of the length left over after the text. With a 100-unit path and
                    // 30-unit text this gives 35, and TravelDistance finds the segment Index1 to
                    // Index2 that contains that distance.
                    double midWidth = Math.Max(0, Road.Perimeter() - TextWidth) / 2;
                    Point = PointReal.Empty;
                    int Index1 = 0, Index2 = 0;
                    if (!Road.TravelDistance(midWidth, ref Point, ref Index1, ref Index2))
                        continue;
                    
                    // Adjust the Road..
                    midWidth = Globals.Dist2D(Road[Index1], Road[Index2]);
                    if (midWidth > TextWidth)
                    {
                        double angle = Globals.Angle2D(Road[Index1], Road[Index2]);
                        midWidth = (midWidth - TextWidth) / 2;
                        Point = new PointReal(Road[Index1].X + Math.Cos(angle) * midWidth,
                            Road[Index1].Y + Math.Sin(angle) * midWidth);
                    }
                    else
                    {
                        double dd = Globals.Dist2D(Road[Index1], Road[Road.Count - 1]);
                        if (dd <= 0) continue;
                        Point = Road[Index1];
                    }

                    Text.BeginUpdate();

                    // Smart keeps the text horizontal (0 or π according to IsLeftRight); the other
                    // positions follow the segment's direction.
                    double Angle = 0;
                    if (_TextPosition != TextPosition.Smart)
                        Angle = Globals.Angle2D(Road[Index1], Road[Index2]);
                    else
                    {
                        Angle = _IsLeftRight ? 0 : Math.PI;
                    }
                    Text.Angle = Angle;
                    // Dv lies IH along the text direction from the anchor, and rotating it by rA
                    // about Point moves it off the line. With text height 10 and separation 0.1
                    // the offset is 11 for Smart and SmartTop, 5 for SmartCenter, and 1 for
                    // SmartBottom rotated the other way; for any other position rA stays 0 and the
                    // anchor is used unchanged.
                    PointReal Df = Point, Dv = PointReal.Empty;
                    double IH = Text.TextHeight();
                    double rA = 0;
                    switch (_TextPosition)
                    {
                        case TextPosition.Smart:
                        case TextPosition.SmartTop:
                            IH *= 1 + _TextSeparation;
                            Dv = new PointReal(Df.X + IH * Math.Cos(Angle), Df.Y + IH * Math.Sin(Angle));
                            rA = Math.PI / 2;
                            break;
                        case TextPosition.SmartCenter:
                            IH /= 2;
                            Dv = new PointReal(Df.X + IH * Math.Cos(Angle), Df.Y + IH * Math.Sin(Angle));
                            rA = Math.PI / 2;
                            break;
                        case TextPosition.SmartBottom:
                            IH *= _TextSeparation;
                            Dv = new PointReal(Df.X + IH * Math.Cos(Angle), Df.Y + IH * Math.Sin(Angle));
                            rA = -Math.PI / 2;
                            break;
                    }
                    if (rA != 0)
                        Df = MatrixReal.TransformPoint2D(Dv,
                            MatrixReal.Rotate2D(rA,Point));
                    Point = Df;
                    Text.BasePoint = Point;
                    Text.EndUpdate();
                    // Joined labels are drawn here directly instead of being returned to the
                    // caller.
                    Text.Draw(grapher, graphics, clipArea, DrawMode.Normal);
                }
                Items.Dispose();
            }
            // Reset on every call, including when nothing was joined.
            _Solver = null;
            _ShowList.Clear();
            #endregion
        }

        /// <summary>
        /// Returns null when there is no parsed expression, when the text is empty, when the text
        /// does not fit, or when the shape is queued for Unprepare. Otherwise it fills textShape,
        /// or a new shape when none is given. The solver's ShapeItem is set first so the expression
        /// reads this item.
        /// </summary>
        public TextShape CreateLabelShape(TextShape textShape, Layer layer, int oid, Shape shape, 
            Grapher grapher, RectReal clipRect, ShapeItem item)
        {
            if (_Solver == null || _Solver.Expression == null) return null;
            _Solver.ShapeItem = item;
            double textHeight = grapher.GetRealSize(_FontHeight);
            // The along-the-line branch handles only opened shapes with at least two points and a
            // Smart position; all other shapes go to the box placement in the else branch.
            if (shape is OpenedShape && shape.Points.Count > 1 &&
                (TextPosition == TextPosition.Smart ||
                TextPosition == TextPosition.SmartTop ||
                TextPosition == TextPosition.SmartCenter ||
                TextPosition == TextPosition.SmartBottom))
            {
                if (LinkMultiSegments)
                {
                    // Deferred to Unprepare, which joins and draws these segments itself.
                    _ShowList.Add(oid);
                    return null;
                }
                string text = _Solver.Expression.AsString;
                // Text that is only whitespace is dropped here, whereas the box branch below drops
                // only null or empty text.
                if (string.IsNullOrEmpty(text.Trim())) return null;

                Vector drawPoints;
                if (shape.Bounds.IsFullInsideRect(clipRect))
                    drawPoints = shape.DrawPoints.Clone();
                else
                {
                    drawPoints = new Vector(shape.DrawPoints.Count);
                    shape.DrawPoints.ClipLiangBarsky(clipRect, drawPoints);
                    if (drawPoints.Count < 1) return null;
                }
                drawPoints.Parts.Clear();
                if (drawPoints.Count < 2) return null;

                double X = drawPoints[drawPoints.Count - 1].X - drawPoints[0].X;
                bool IsLeftToRight = X >= 0;
                if (IsLeftRight)
                {
                    if (!IsLeftToRight) drawPoints.RevertDirection();
                }
                else
                {
                    if (IsLeftToRight) drawPoints.RevertDirection();
                }

                if (textShape == null)
                    textShape = new TextShape(drawPoints[0], text, textHeight, 0);
                else
                {
                    textShape.BeginUpdate();
                    textShape.BasePoint = drawPoints[0];
                    textShape.Text = text;
                    textShape.FontHeight = textHeight;
                    textShape.Angle = 0;
                    textShape.EndUpdate();
                }
                // CalcMeasures runs before the width is read so that the measurement reflects this
                // text and height.
                textShape.CalcMeasures(grapher);
                textShape.FontStyle.CopyFrom(FontStyle);
                textShape.BrushStyle.CopyFrom(BrushStyle);
                textShape.PenStyle.CopyFrom(PenStyle);
                textShape.UpdateBounds();
                double textWidth = textShape.Width;

                // The distance from the path start to where the text begins if centred. With a
                // 40-unit path and 50-unit text this is clamped to 0 and the label is dropped at
                // 819.
                double midWidth = Math.Max(0, drawPoints.Perimeter() / 2 - textWidth / 2);
                PointReal Point = PointReal.Empty;
                int Index1 = 0, Index2 = 0;
                if (midWidth > 0)
                {
                    if (!drawPoints.TravelDistance(midWidth, ref Point, ref Index1, ref Index2))
                        return null;

                    // Adjust the drawPoints..
                    midWidth = Globals.Dist2D(drawPoints[Index1], drawPoints[Index2]);
                    // On a 50-unit segment with 30-unit text the label starts 10 units along from
                    // drawPoints[Index1].
                    if (midWidth > textWidth)
                    {
                        double angle = Globals.Angle2D(drawPoints[Index1], drawPoints[Index2]);
                        midWidth = (midWidth - textWidth) / 2;
                        Point = new PointReal(drawPoints[Index1].X + Math.Cos(angle) * midWidth,
                            drawPoints[Index1].Y + Math.Sin(angle) * midWidth);
                    }
                    else
                    {
                        // If the containing segment is shorter than the text, the label is placed
                        // only when the straight distance from Index1 to the path's end is at
                        // least the text width.
                        if (Globals.Dist2D(drawPoints[Index1], drawPoints[drawPoints.Count - 1]) < textWidth)
                            return null;
                        Point = drawPoints[Index1];
                    }
                }
                else
                {
                    return null; // text does not fit, don't display.
                }

                textShape.BeginUpdate();

                double Angle = 0;
                // Uses the same angle rule and perpendicular offsets as the joined labels in
                // Unprepare.
                if (TextPosition != TextPosition.Smart)
                    Angle = Globals.Angle2D(drawPoints[Index1], drawPoints[Index2]);
                else
                {
                    if (IsLeftRight)
                        Angle = 0;
                    else
                        Angle = Math.PI;
                }
                textShape.Angle = Angle;
                PointReal Df = Point, Dv = new PointReal(0, 0);
                double IH = textShape.TextHeight();
                double rA = 0;
                switch (TextPosition)
                {
                    case TextPosition.Smart:
                    case TextPosition.SmartTop:
                        IH *= 1 + TextSeparation;
                        Dv = new PointReal(Df.X + IH * Math.Cos(Angle), Df.Y + IH * Math.Sin(Angle));
                        rA = Math.PI / 2;
                        break;
                    case TextPosition.SmartCenter:
                        IH /= 2;
                        Dv = new PointReal(Df.X + IH * Math.Cos(Angle), Df.Y + IH * Math.Sin(Angle));
                        rA = Math.PI / 2;
                        break;
                    case TextPosition.SmartBottom:
                        IH *= TextSeparation;
                        Dv = new PointReal(Df.X + IH * Math.Cos(Angle), Df.Y + IH * Math.Sin(Angle));
                        rA = -Math.PI / 2;
                        break;
                }
                if (rA != 0)
                    Df = MatrixReal.TransformPoint2D(Dv,
                        MatrixReal.Rotate2D(rA,Point));
                Point = Df;
                textShape.BasePoint = Point;
                textShape.EndUpdate();
            }
            else
            {
                string text = _Solver.Expression.AsString;
                if (string.IsNullOrEmpty(text)) return null;
                PointReal Pt1, Pt2;
                // Markers are boxed by the layer's marker size in pixels around their centroid; a
                // 10 by 6 pixel marker gives half-sizes of 5 and 3 pixels, converted to real
                // units.
                if (shape is MarkerShape && layer.MarkerSize.Width > 0 && layer.MarkerSize.Height > 0)
                {
                    shape.Centroid(out Pt2);
                    double W = grapher.PixelsToRealX(layer.MarkerSize.Width) / 2;
                    double H = grapher.PixelsToRealY(layer.MarkerSize.Height) / 2;
                    
                    Pt1 = new PointReal(Pt2.X - W, Pt2.Y - H);
                    Pt2 = new PointReal(Pt2.X + W, Pt2.Y + H);
                }
                else
                {
                    // Other shapes use their bounding box corners as the box.
                    Pt1 = shape.Bounds.Emin;
                    Pt2 = shape.Bounds.Emax;
                }
                textShape = CreateText(grapher, textShape, text,TextPosition, Pt1, Pt2,FontStyle, textHeight);
                textShape.BrushStyle.CopyFrom(BrushStyle);
                textShape.PenStyle.CopyFrom(PenStyle);
            }
            return textShape;
        }

        /// <summary>
        /// Places text around the box pt1-pt2 using a fixed separation of 0.1, which is independent
        /// of the TextSeparation property; returns null for positions not handled below.
        /// </summary>
        public static TextShape CreateText(Grapher grapher, TextShape textShape, string text, TextPosition textPos,
            PointReal pt1, PointReal pt2, FontStyle fontStyle, double fontHeight)
        {
            double TextSeparation = 0.1;
            PointReal From, To;
            // Only X is sorted so From is the left corner; the Y values keep their order, and H is
            // taken as an absolute value.
            if (pt1.X < pt2.X)
            {
                From = pt1;
                To = pt2;
            }
            else
            {
                From = pt2;
                To = pt1;
            }

            PointReal Point;
            double cX = (From.X + To.X) / 2;
            double cY = (From.Y + To.Y) / 2;
            double W = Math.Abs(To.X - From.X);
            double H = Math.Abs(To.Y - From.Y);

            if (textShape == null)
                textShape = new TextShape(From, text, fontHeight, 0);
            else
            {
                textShape.BeginUpdate();
                textShape.BasePoint = From;
                textShape.Text = text;
                textShape.FontHeight = fontHeight;
                textShape.Angle = 0;
                textShape.EndUpdate();
            }
            textShape.FontStyle.CopyFrom(fontStyle);
            textShape.CalcMeasures(grapher);
            textShape.UpdateBounds();
            // The width and height come from the bounds after measuring, so the offsets below use
            // the real text size.
            double tW = textShape.Bounds.Width;
            double tH = textShape.Bounds.Height;

            // For a box from (0,0) to (10,4) with 6 by 2 text: Center gives (2,3), CenterUp gives
            // (2,6.2), CenterDown gives (2,-0.2), CenterLeft starts at X -6.6 and CenterRight at X
            // 10.
            switch (textPos)
            {
                case TextPosition.Center:
                case TextPosition.Smart:
                case TextPosition.SmartCenter:
                    Point = new PointReal(cX - tW / 2, cY + tH / 2);
                    break;
                case TextPosition.CenterUp:
                case TextPosition.SmartTop:
                    Point = new PointReal(cX - tW / 2, cY + H / 2 + tH * (1 + TextSeparation));
                    break;
                case TextPosition.CenterDown:
                case TextPosition.SmartBottom:
                    Point = new PointReal(cX - tW / 2, cY - H / 2 * (1 + TextSeparation));
                    break;
                case TextPosition.CenterLeft:
                    Point = new PointReal(From.X - tW * (1 + TextSeparation), cY + tH / 2);
                    break;
                case TextPosition.CenterRight:
                    Point = new PointReal(To.X, cY + tH / 2);
                    break;
                case TextPosition.UpperLeft:
                    Point = new PointReal(From.X - tW * (1 + TextSeparation), cY + H / 2 + tH * (1 + TextSeparation));
                    break;
                case TextPosition.UpperRight:
                    Point = new PointReal(To.X, cY + H / 2 + tH * (1 + TextSeparation));
                    break;
                case TextPosition.LowerLeft:
                    Point = new PointReal(From.X - tW * (1 + TextSeparation), cY - H / 2 * (1 + TextSeparation));
                    break;
                case TextPosition.LowerRight:
                    Point = new PointReal(To.X, cY - H / 2 * (1 + TextSeparation));
                    break;
                default:
                    return null;
            }
            // The base point is written straight into Points[0], so UpdateBounds must follow to
            // keep the bounds in step.
            textShape.Points[0] = Point;
            textShape.UpdateBounds();
            return textShape;
        }
        #endregion

        #region Private.

        /// <summary>
        /// Oids queued by CreateLabelShape for joining in Unprepare.
        /// </summary>
        private IntegerList _ShowList = new IntegerList();
        /// <summary>
        /// Exists only between Prepare and Unprepare; CreateLabelShape returns null while it is
        /// missing.
        /// </summary>
        private ExpressionSolver _Solver;
        private string _LabelExpression;
        private string _IgnoreLabel;

        private BrushStyle _BrushStyle;
        private PenStyle _PenStyle;
        private FontStyle _FontStyle = new FontStyle();
        private Unit _FontHeight = new Unit(9, UnitType.Points);
        private TextPosition _TextPosition;
        private bool _LinkMultiSegments = false;
        private bool _IsLeftRight = true;
        private double _TextSeparation = 0.1;
        /// <summary>
        /// In real units; a gap larger than this between two segment ends keeps them from being
        /// joined.
        /// </summary>
        private double _ToleranceForJoining = 0.00001;
        #endregion
    }
}
