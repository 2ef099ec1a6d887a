/*
 * Holds a thematic map style: an ordered list of renderers, an enabled flag, a title and an
 * optional scale range that limits when it draws. Drawing first checks IsInZoomRange, then offers
 * each shape to the renderers in order until one handles it. SaveToStream and LoadFromStream
 * persist the whole object, renderer list included, and the file helpers and Clone reuse them, so
 * both methods must keep one shared field order. The automatic builders scan a layer's records
 * through an ExpressionSolver. They then replace the renderer list with one renderer per distinct
 * text value or per numeric band, coloured along a start-to-stop gradient.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Lorbefen.BrimeNia.Core.Expressions;
using Lorbefen.BrimeNia.StringManager;

namespace Lorbefen.BrimeNia.Core
{
    public class Thematic
    {
        /// <summary>
        /// Stays false with the parameterless constructor; while false, DrawShapeToRenderers draws
        /// nothing.
        /// </summary>
        bool _Enabled;
        string _Title;

        /// <summary>
        /// Scale gate used by IsInZoomRange; RangeMin and RangeMax are compared with the grapher's
        /// XScale only while this flag is set.
        /// </summary>
        bool _RangeEnabled;
        double _RangeMin;
        double _RangeMax;

        /// <summary>
        /// Created once with the object and never replaced, since Renderers has no setter; loading,
        /// clearing and the automatic builders all change this same instance's contents.
        /// </summary>
        Renderers _Renderers = new Renderers();

        /// <summary>
        /// Enables the thematic and stores the scale bounds, but leaves RangeEnabled false, so the
        /// bounds have no effect until that flag is set.
        /// </summary>
        public Thematic(double rangeMin, double rangeMax)
        {
            _Enabled = true;

            _RangeMin = rangeMin;
            _RangeMax = rangeMax;
        }

        /// <summary>
        /// Leaves every field at its default: disabled, no title, range off with bounds 0 and 0.
        /// </summary>
        public Thematic() { }

        [System.ComponentModel.Description("Define if the thematic is enabled.")]
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// Saved only when it has visible characters, so a blank title comes back as null after a
        /// save and load.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        [System.ComponentModel.Description("Define if the range for the thematic is enabled.")]
        public bool RangeEnabled
        {
            get { return _RangeEnabled; }
            set { _RangeEnabled = value; }
        }

        [System.ComponentModel.Description("The minimum visibility range for the thematic")]
        public double RangeMin
        {
            get { return _RangeMin; }
            set { _RangeMin = value; }
        }

        [System.ComponentModel.Description("The maximum visibility range for the thematic")]
        public double RangeMax
        {
            get { return _RangeMax; }
            set { _RangeMax = value; }
        }

        public Renderers Renderers
        {
            get
            {
                return _Renderers;
            }
        }

        /// <summary>
        /// Deep copy made by serialising this object into a memory stream and reading it back into
        /// a new instance, so the copy gets its own renderers rather than sharing this list;
        /// anything SaveToStream does not write is not carried over.
        /// </summary>
        public Thematic Clone()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            BinaryReader br = new BinaryReader(ms);
            // Statement within the try block - this way we guarantee freeing 

            Thematic res = null;
            try
            {
                SaveToStream(bw);
                // Writing leaves the position at the end; rewinding lets the reader, which shares
                // the same stream, start at the version number.
                bw.BaseStream.Seek(0, SeekOrigin.Begin);

                // LoadFromStream overwrites the enabled flag and both bounds set here, along with
                // the range flag and the title.
                res = new Thematic(0, 0);
                res.LoadFromStream(br);
            }
            finally
            {
                // Guaranteed to be executed
                bw.Close();
                br.Close();
                ms.Close();
            }

            return res;
        }

        /// <summary>
        /// Loads this object from  the given stream
        /// </summary>
        /// <param name="r">The stream to load the properties from</param>
        public void LoadFromStream(BinaryReader r)
        {
            // Reads fields in exactly the order SaveToStream writes them: version, enabled byte,
            // range byte, two doubles, the renderer block, then an optional title. The version is
            // read to keep the stream aligned, but no branch depends on it.
            short version;
            byte readValue;

            // read version number
            version = r.ReadInt16();

            readValue = r.ReadByte();
            // Any nonzero byte counts as true, matching the 0 or 1 that SaveToStream writes.
            _Enabled = (readValue != 0);

            readValue = r.ReadByte();
            _RangeEnabled = (readValue != 0);

            _RangeMin = (double)r.ReadDouble();
            _RangeMax = (double)r.ReadDouble();

            // The renderer collection reads its own block from the same reader, so it must come
            // before the title flag here just as it does when saving.
            _Renderers.LoadFromStream(r);

            //the title
            readValue = r.ReadByte();
            // A zero flag means no title was stored, so Title becomes null rather than an empty
            // string.
            if (readValue != 0)
                _Title = (string)r.ReadString();
            else
                _Title = null;
        }

        /// <summary>
        /// Saves this object from  the given stream
        /// </summary>
        /// <param name="w">The stream to save the properties in</param>
        public void SaveToStream(BinaryWriter w)
        {
            byte writeValue;
            // Always 100 for streams written by this method.
            short version = 100;

            // write version number
            w.Write(version);

            writeValue = (_Enabled ? (byte)1 : (byte)0);
            w.Write(writeValue);

            writeValue = (_RangeEnabled ? (byte)1 : (byte)0);
            w.Write(writeValue);

            w.Write((double)_RangeMin);
            w.Write((double)_RangeMax);

            _Renderers.SaveToStream(w);

            //the title
            writeValue = (_Title == null || _Title.Trim().Length <= 0 ? (byte)0 : (byte)1);
            // A null, empty or whitespace-only title writes flag 0 and nothing more, so a title of
            // three spaces comes back as null. Otherwise the string follows with BinaryWriter's
            // length prefix.
            w.Write(writeValue);
            if (writeValue != 0)
                w.Write(_Title);
        }

        /// <summary>
        /// Returns at once when the file does not exist, leaving the current settings untouched.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            if (!File.Exists(fileName))
                return;

            // Read-only access with read sharing lets other readers open the same file at the same
            // time.
            FileStream F = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader R = new BinaryReader(F);

            // Statement within the try block - this way we guarantee freeing 
            try
            {
                LoadFromStream(R);
            }
            finally
            {
                // Guaranteed to be executed
                F.Close();
                R.Close();
            }
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file or creates a new one, so the file ends up
        /// holding only this object's stream.
        /// </summary>
        public void SaveToFile(string fileName)
        {
            FileStream F = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            BinaryWriter R = new BinaryWriter(F);

            // Statement within the try block - this way we guarantee freeing 
            try
            {
                SaveToStream(R);
            }
            finally
            {
                // Guaranteed to be executed
                F.Close();
                R.Close();
            }
        }

        /// <summary>
        /// Returns true, meaning draw, when the range gate is off or RangeMax is not above
        /// RangeMin. Otherwise the grapher's current XScale must lie within both bounds inclusive:
        /// with bounds 0.5 and 2, a scale of 2 draws and 2.1 does not.
        /// </summary>
        public bool IsInZoomRange(Grapher grapher)
        {
            if (!_RangeEnabled)
                return true;

            // With bounds such as 3 and 3, or 5 and 1, no scale could pass, so the range is
            // treated as absent and the thematic always draws.
            if (_RangeMax <= _RangeMin)
                return true;

            double scale = grapher.CurrentParams.XScale;

            return (scale >= _RangeMin && scale <= _RangeMax);
        }

        /// <summary>
        /// Offers the shape to the renderers in list order and stops at the first whose Draw
        /// returns true, so an earlier renderer that handles a record hides every later one for it.
        /// Nothing is drawn while the thematic is disabled or outside its scale range.
        /// </summary>
        public void DrawShapeToRenderers(Layer layer, int recordNo, BaseShape shape, Grapher grapher, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode mode)
        {
            if (Enabled && IsInZoomRange(grapher))
            {
                for (int i = 0; i < Renderers.Count; i++)
                {
                    BaseRenderer renderer = Renderers[i];

                    if (renderer.Draw(layer, recordNo, shape, grapher, graphics, clipArea, region, mode))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Counts, for each renderer, how many non-deleted records satisfy its expression. Unlike
        /// drawing, one record can add to several renderers' counts when more than one expression
        /// is true for it.
        /// </summary>
        public void RecalculateFrequency(Layer layer)
        {
            if (layer == null) return;

            int i = 0;
            BaseRenderer renderer;
            // Each renderer is prepared with no grapher, graphics or clip area. If any Prepare
            // returns false the method ends before counting, and renderers earlier in the list
            // have already been reset to zero.
            for (; i < Renderers.Count; i++)
            {
                renderer = Renderers[i];
                if (!renderer.Prepare(layer, (Grapher)null, (Graphics)null, RectReal.Empty))
                    return;

                renderer.Frequency = 0;
            }
            // Counting runs inside try so the finally block unprepares every renderer even when
            // enumeration or evaluation throws.
            try
            {
                IShapeEnumerator enumerator = layer.GetEnumerator();
                enumerator.Reset();

                while (enumerator.MoveNext())
                {
                    if (enumerator.IsDeleted)
                        continue;

                    i = 0;
                    for (; i < Renderers.Count; i++)
                    {
                        renderer = Renderers[i];
                        // Renderers without a parsed expression keep the frequency of zero set
                        // above.
                        if (renderer.Solver != null && renderer.Solver.Expression != null)
                        {
                            // Pointing the solver at the enumerator makes the expression read the
                            // current record.
                            renderer.Solver.Enumerator = enumerator;
                            if (renderer.Solver.Expression.AsBoolean)
                            {
                                renderer.Frequency++;
                            }
                        }
                    }
                }
            }
            finally
            {
                i = 0;
				for (; i < Renderers.Count; i++)
				{
					renderer = Renderers[i];
					renderer.UnPrepare(layer, null, null, RectReal.Empty);
				}
            }
        }

        #region string fields
        /// <summary>
        /// Area renderers: fill and outline colours each run from their start to their stop colour
        /// across the distinct values.
        /// </summary>
        public void CreateAutomaticThematicRangeStrField(Layer layer, string fieldName, Color brushStartColor, Color brushStopColor, Color lineStartColor, Color lineStopColor, bool autoLineWidth)
        {
            DoCreateAutomaticThematicRangeStrField(layer, fieldName, brushStartColor, brushStopColor, lineStartColor, lineStopColor, autoLineWidth, 0, 1);
        }

        /// <summary>
        /// Line renderers: only the line gradient is used, and the black fill colours passed on
        /// have no effect for this kind.
        /// </summary>
        public void CreateAutomaticThematicRangeStrField(Layer layer, string fieldName, Color lineStartColor, Color lineStopColor, bool autoLineWidth)
        {
            DoCreateAutomaticThematicRangeStrField(layer, fieldName, Color.Black, Color.Black, lineStartColor, lineStopColor, autoLineWidth, 0, 2);
        }

        /// <summary>
        /// Symbol renderers starting at the given symbol index; an index outside Globals.Symbols
        /// makes the call do nothing.
        /// </summary>
        public void CreateAutomaticThematicRangeStrField(Layer layer, string fieldName, int startIndex)
        {
            if (startIndex < 0 || startIndex > Globals.Symbols.Count - 1) return;

            DoCreateAutomaticThematicRangeStrField(layer, fieldName, Color.Black, Color.Black, Color.Black, Color.Black, false, startIndex, 3);
        }

        /// <summary>
        /// Builds one renderer per distinct non-blank text value of the field, in sorted order,
        /// each matching records whose field equals that value. A closed layer, an empty name, a
        /// failed parse or a scan that finds no values leaves the existing renderer list as it was.
        /// </summary>
        private void DoCreateAutomaticThematicRangeStrField(Layer layer, string fieldName, Color brushStartColor, Color brushStopColor, Color lineStartColor, Color lineStopColor, bool autoLineWidth, int startIndex, byte rendererType)
        {
            // check
            if (layer == null || !layer.IsOpened)
                return;

            // values
            List<string> list;
            string expr, value;
            int numRanges, i, j;
            Color color, color_, lnColor, lnColor_, colorStart, lnColorStart;
            byte r, g, b;
            byte[] startBrushRGB = new byte[3];
            byte[] startLineRGB = new byte[3];
            int[] vectorBrushRGB = new int[3];
            int[] vectorLineRGB = new int[3];

            // expression
            ExpressionSolver solver;

            // other
            DataSource ds = layer.Layers.DataSource;

            // expression
            if (fieldName == null || fieldName.Length == 0)
            {
                Globals.GisError(Strings.Thresholds_NullExpression);
                return;
            }

            // A bare field name is qualified with the layer name, so POP on layer Cities becomes
            // Cities.POP; a name that already contains a dot is used as given.
            string expressionStr = ((fieldName.IndexOf(".") < 0) ?
                                           ((string)string.Format("{0}.{1}", (object)layer.Name, (object)fieldName))
                                           : fieldName);
            solver = new ExpressionSolver(layer);

            try
            {
                // parse the expression
                solver.ParseExpression(expressionStr);
                // A parse that yields no expression ends the call silently, while a thrown error
                // is reported through the preferences handler.
                if (solver.Expression == null)
                    return;
            }
            catch (Exception e)
            {
                Globals.Preferences.OnGeneralError(e, true);
                return;
            }

            list = new List<string>();

            // Progress runs from 1 to the row count and counts every record visited, deleted ones
            // included.
            ds.StartProgress(Strings.Thresholds_Calculating, 1, layer.GetRowCount());
            try
            {
                i = 0;
                IShapeEnumerator enumerator = layer.GetEnumerator();
                enumerator.Reset();

                while (enumerator.MoveNext())
                {
                    i++;
                    ds.UpdateProgress(i);

                    if (enumerator.IsDeleted)
                        continue;

                    solver.Enumerator = enumerator;
                    expr = solver.Expression.AsString;
                    // Blank or whitespace-only values get no renderer.
                    if (expr.Trim().Length > 0)
                        list.Add(expr);
                }

                // Returning here still ends the progress in the finally block, and the existing
                // renderers are kept because nothing has been cleared yet.
                if (list.Count == 0)
                    return;

                list.Sort();
                // Removes duplicates from the sorted list: the first entry of each run of equal
                // strings is marked -1 and every other index is removed. For a, a, b the marks are
                // -1, 1, -1, so index 1 goes and a, b remain.
                IntegerList delList = new IntegerList();
                for (i = 0; i < list.Count; i++)
                    delList.Add(i);

                j = 0;
                value = list[0];
                delList[j] = -1;
                ++j;
                for (; j < list.Count; j++)
                {
                    if (list[j] != value)
                    {
                        delList[j] = -1;
                        value = list[j];
                    }
                }

                // Removing from the end keeps the lower indices valid while entries are deleted.
                j = delList.Count - 1;
                for (; j >= 0; j--)
                    if (delList[j] != -1)
                        list.RemoveAt(j);

                // brush
                color = brushStartColor;
                color_ = brushStopColor;

                startBrushRGB[0] = color.R;
                startBrushRGB[1] = color.G;
                startBrushRGB[2] = color.B;

                // Differences can be negative: a start red of 200 and a stop red of 0 give -200.
                vectorBrushRGB[0] = color_.R - startBrushRGB[0];
                vectorBrushRGB[1] = color_.G - startBrushRGB[1];
                vectorBrushRGB[2] = color_.B - startBrushRGB[2];

                // line
                lnColor = lineStartColor;
                lnColor_ = lineStopColor;

                startLineRGB[0] = lnColor.R;
                startLineRGB[1] = lnColor.G;
                startLineRGB[2] = lnColor.B;

                vectorLineRGB[0] = lnColor_.R - startLineRGB[0];
                vectorLineRGB[1] = lnColor_.G - startLineRGB[1];
                vectorLineRGB[2] = lnColor_.B - startLineRGB[2];

                // actions
                Renderers.Clear();

                numRanges = list.Count;

                // Integer steps spread the colours from start at i = 0 to stop at the last index.
                // For example, start 0 and stop 255 with 3 values gives 0, 127, 255. A single
                // value gets the start colour.
                int colorSteps = Math.Max(numRanges - 1, 1);
                for (i = 0; i < numRanges; i++)
                {
                    // brush
                    r = (byte)(startBrushRGB[0] + (i * vectorBrushRGB[0] / colorSteps));
                    g = (byte)(startBrushRGB[1] + (i * vectorBrushRGB[1] / colorSteps));
                    b = (byte)(startBrushRGB[2] + (i * vectorBrushRGB[2] / colorSteps));

                    colorStart = System.Drawing.Color.FromArgb(r, g, b);

                    // line
                    r = (byte)(startLineRGB[0] + (i * vectorLineRGB[0] / colorSteps));
                    g = (byte)(startLineRGB[1] + (i * vectorLineRGB[1] / colorSteps));
                    b = (byte)(startLineRGB[2] + (i * vectorLineRGB[2] / colorSteps));

                    lnColorStart = System.Drawing.Color.FromArgb(r, g, b);

                    if (rendererType == 1)
                    {
                        AreaRenderer areaRenderer = new AreaRenderer();

                        // The match compares the qualified field with the value in double quotes,
                        // for example Cities.NAME="Paris"; the value text is inserted as it is.
                        areaRenderer.Expression = string.Format("{0}=\"{1}\"", expressionStr, list[i]);
                        areaRenderer.Legend = list[i];

                        areaRenderer.BrushStyle.Style = FillStyle.Solid;
                        areaRenderer.BrushStyle.Color = colorStart;

                        areaRenderer.PenStyle.Style = LineStyle.Solid;
                        areaRenderer.PenStyle.Color = lnColorStart;

                        // Automatic widths grow with the position in the sorted list: 0 for the
                        // first value, 1 for the next, and so on.
                        if (autoLineWidth)
                            areaRenderer.PenStyle.Thickness = i;
                        else
                            areaRenderer.PenStyle.Thickness = 0;

                        Renderers.Add(areaRenderer);
                    }
                    else if (rendererType == 2)
                    {
                        LineRenderer lineRenderer = new LineRenderer();

                        lineRenderer.Expression = string.Format("{0}=\"{1}\"", expressionStr, list[i]);
                        lineRenderer.Legend = list[i];

                        lineRenderer.PenStyle.Style = LineStyle.Solid;
                        lineRenderer.PenStyle.Color = lnColorStart;

                        if (autoLineWidth)
                            lineRenderer.PenStyle.Thickness = i;
                        else
                            lineRenderer.PenStyle.Thickness = 0;

                        Renderers.Add(lineRenderer);
                    }
                    else if (rendererType == 3)
                    {
                        SymbolRenderer areaRenderer = new SymbolRenderer();

                        areaRenderer.Expression = string.Format("{0}=\"{1}\"", expressionStr, list[i]);
                        areaRenderer.Legend = list[i];
                        // Symbols advance one per value and stop at the last symbol: start 5 with
                        // 10 symbols gives 5 to 9, then 9 for every further value.
                        areaRenderer.SymbolIndex = (short)Math.Min(startIndex + i, Globals.Symbols.Count - 1);
                        Renderers.Add(areaRenderer);
                    }

                }

            }
            finally
            {
                ds.EndProgress();
            }
        }
        #endregion



        /// <summary>
        /// Create a thematic ranges
        /// </summary>
        /// <param name="numRanges">Number of ranges</param>
        /// <param name="brushStartColor">Color range start bursh</param>
        /// <param name="brushStopColor">Color range end bursh</param>
        /// <param name="lineStartColor">Color range start line</param>
        /// <param name="lineStopColor">Color range end line</param>
        /// <param name="autoLineWidth">kind</param>
        public void CreateAutomaticThematicRange(Layer layer, int numRanges, string fieldName, Color brushStartColor, Color brushStopColor, Color lineStartColor, Color lineStopColor, Color[] rangesColors, bool autoLineWidth, bool calcByRange, bool ignoreZero, bool manualRange, double manualRangeValue, int decimalPos)
        {
            // Area renderers; when rangesColors is given, fills come from that list and only the
            // outlines follow the line gradient.
            DoCreateAutomaticThematicRange(layer, numRanges, fieldName, brushStartColor, brushStopColor, lineStartColor, lineStopColor, rangesColors, autoLineWidth, 0, calcByRange, ignoreZero, manualRange, manualRangeValue, decimalPos, 1);
        }


        /// <summary>
        /// Create a thematic ranges
        /// </summary>
        /// <param name="numRanges">Number of ranges</param>
        /// <param name="lineStartColor">Color range start line</param>
        /// <param name="lineStopColor">Color range end line</param>
        /// <param name="autoLineWidth">kind</param>
        public void CreateAutomaticThematicRange(Layer layer, int numRanges, string fieldName, Color lineStartColor, Color lineStopColor, bool autoLineWidth, bool calcByRange, bool ignoreZero, bool manualRange, double manualRangeValue, int decimalPos)
        {
            // Line renderers coloured by the line gradient; no colour list is passed.
            DoCreateAutomaticThematicRange(layer, numRanges, fieldName, Color.Black, Color.Black, lineStartColor, lineStopColor, null, autoLineWidth, 0, calcByRange, ignoreZero, manualRange, manualRangeValue, decimalPos, 2);
        }

        /// <summary>
        /// Symbol renderers beginning at startIndex; the builder only caps each band's index at the
        /// last symbol.
        /// </summary>
        public void CreateAutomaticThematicRange(Layer layer, int numRanges, string fieldName, int startIndex, bool calcByRange, bool ignoreZero, bool manualRange, double manualRangeValue, int decimalPos)
        {
            DoCreateAutomaticThematicRange(layer, numRanges, fieldName, Color.Black, Color.Black, Color.Black, Color.Black, null, false, startIndex, calcByRange, ignoreZero, manualRange, manualRangeValue, decimalPos, 3);
        }

        /// <summary>
        /// Splits the field's numeric values into numRanges bands and builds one renderer per band,
        /// with a range filter and a legend. With calcByRange the bands split the value span
        /// evenly, or by manualRangeValue; otherwise they split the sorted records by rank
        /// position. Renderers are cleared as soon as the expression parses, so any later early
        /// exit leaves the list empty.
        /// </summary>
        private void DoCreateAutomaticThematicRange(Layer layer, int numRanges, string fieldName, Color brushStartColor, Color brushStopColor, Color lineStartColor, Color lineStopColor, Color[] rangesColors, bool autoLineWidth, int startIndex, bool calcByRange, bool ignoreZero, bool manualRange, double manualRangeValue, int decimalPos, byte rendererType)
        {
            // check
            if (layer == null || !layer.IsOpened)
                return;

            // values
            int i, count, posdecimal;
            double value, xi, yi, minValue, maxValue, valRange;
            Color color = Color.Black, color_ = Color.Black, lnColor = Color.Black, lnColor_ = Color.Black, colorStart = Color.Black, lnColorStart = Color.Black;
            string filter;
            byte r, g, b;
            byte[] startBrushRGB = new byte[3];
            byte[] startLineRGB = new byte[3];
            int[] vectorBrushRGB = new int[3];
            int[] vectorLineRGB = new int[3];

            // expression
            if (string.IsNullOrEmpty(fieldName))
            {
                Globals.GisError(Strings.Thresholds_NullExpression);
                return;
            }

            string expressionStr = ((fieldName.IndexOf(".") < 0) ?
                                           ((string)string.Format("{0}.{1}", (object)layer.Name, (object)fieldName))
                                           : fieldName);

            DoubleList list;

            DataSource ds = layer.Layers.DataSource;
            ExpressionSolver solver = new ExpressionSolver(layer);
            try
            {
                // parse the expression
                solver.ParseExpression(expressionStr);
                if (solver.Expression == null)
                    return;
            }
            catch (Exception e)
            {
                Globals.Preferences.OnGeneralError(e, true);
                return;
            }

            // clear the renderers
            Renderers.Clear();

            // create a list of values
            list = new DoubleList();
            // Extreme starting values, so the first counted value replaces both bounds.
            maxValue = -(double)1e20;
            minValue = (double)1e20;

            ds.StartProgress(Strings.Thresholds_CalculatingRanges, 1, layer.GetRowCount());
            count = 0;
            try
            {
                IShapeEnumerator enumerator = layer.GetEnumerator();
                i = 0;
                while (enumerator.MoveNext())
                {
                    i++;
                    ds.UpdateProgress(i);

                    if (enumerator.IsDeleted)
                        continue;

                    solver.Enumerator = enumerator;
                    // Every non-deleted record's value goes into the list, zeros included;
                    // ignoreZero only keeps zeros out of the minimum, the maximum and the count.
                    value = solver.Expression.AsFloat;
                    list.Add(value);

                    if (calcByRange)
                    {
                        if (ignoreZero && value == 0)
                        {
                            layer.Next();
                            continue;
                        }

                        minValue = Math.Min(value, minValue);
                        maxValue = Math.Max(value, maxValue);
                    }

                    count++;
                }
            }
            finally
            {
                ds.EndProgress();
            }

            // Sorted ascending so that rank positions map to values in rank mode.
            list.Sort();

            // Rank mode: the bounds become positions 1 to count, and positions are whole numbers,
            // so no decimals are used.
            if (!calcByRange)
            {
                minValue = 1;
                maxValue = count;

                posdecimal = 0;
            }
            else
            {
                posdecimal = decimalPos;
            }

            // No span to split: every counted value is equal, or rank mode has a single record.
            if (minValue == maxValue)
                return;

            // calculate the range
            if (calcByRange)
                valRange = (double)(maxValue - minValue) / (double)numRanges;
            else
                valRange = ((double)(maxValue - minValue) + 1.0) / (double)numRanges + 1.0;

            // In rank mode the width is the count over numRanges plus one: 10 records in 3 bands
            // gives 10 / 3 + 1, later truncated to 4. A manual width replaces the computed one
            // only in value mode.
            if (manualRange && calcByRange)
                valRange = manualRangeValue;

            value = minValue;
            // Without decimals the start and the width are truncated toward zero, so a minimum of
            // 3.7 starts at 3 and a width of 12.9 becomes 12.
            if (posdecimal == 0)
            {
                value = (int)value;
                valRange = (int)valRange;
            }

            // brush
            color = brushStartColor;
            color_ = brushStopColor;

            startBrushRGB[0] = color.R;
            startBrushRGB[1] = color.G;
            startBrushRGB[2] = color.B;

            vectorBrushRGB[0] = color_.R - startBrushRGB[0];
            vectorBrushRGB[1] = color_.G - startBrushRGB[1];
            vectorBrushRGB[2] = color_.B - startBrushRGB[2];

            // line
            lnColor = lineStartColor;
            lnColor_ = lineStopColor;

            startLineRGB[0] = lnColor.R;
            startLineRGB[1] = lnColor.G;
            startLineRGB[2] = lnColor.B;

            vectorLineRGB[0] = lnColor_.R - startLineRGB[0];
            vectorLineRGB[1] = lnColor_.G - startLineRGB[1];
            vectorLineRGB[2] = lnColor_.B - startLineRGB[2];

            // One range gets the start colour.
            int colorSteps = Math.Max(numRanges - 1, 1);

            for (i = 0; i < numRanges; i++)
            {
                // A supplied colour list replaces the gradient for area fills or for lines. With
                // more bands than colours the last colour repeats, so 3 colours over 5 bands use
                // indexes 0, 1, 2, 2, 2.
                if ((rendererType == 1 || rendererType == 2) && rangesColors != null)
                {

                    if (rendererType == 1)
                    {
                        colorStart = rangesColors[Math.Min(rangesColors.Length - 1, i)];
                        // line - user scale
                        r = (byte)(startLineRGB[0] + (i * vectorLineRGB[0] / colorSteps));
                        g = (byte)(startLineRGB[1] + (i * vectorLineRGB[1] / colorSteps));
                        b = (byte)(startLineRGB[2] + (i * vectorLineRGB[2] / colorSteps));

                        lnColorStart = System.Drawing.Color.FromArgb(r, g, b);
                    }
                    else
                    {
                        lnColorStart = rangesColors[Math.Min(rangesColors.Length - 1, i)];
                    }
                }
                else
                {
                    // brush
                    r = (byte)(startBrushRGB[0] + (i * vectorBrushRGB[0] / colorSteps));
                    g = (byte)(startBrushRGB[1] + (i * vectorBrushRGB[1] / colorSteps));
                    b = (byte)(startBrushRGB[2] + (i * vectorBrushRGB[2] / colorSteps));

                    colorStart = System.Drawing.Color.FromArgb(r, g, b);

                    // line - user scale
                    r = (byte)(startLineRGB[0] + (i * vectorLineRGB[0] / colorSteps));
                    g = (byte)(startLineRGB[1] + (i * vectorLineRGB[1] / colorSteps));
                    b = (byte)(startLineRGB[2] + (i * vectorLineRGB[2] / colorSteps));

                    lnColorStart = System.Drawing.Color.FromArgb(r, g, b);
                }

                // With no decimals the upper bound is pulled back by one. For example, min 0 and
                // width 25 gives a first band from 0 to 24. The last band ends at the maximum.
                if (calcByRange)
                {
                    // Value mode with min 0, max 100 and 4 bands without decimals gives width 25
                    // and upper bounds 24, 48 and 72, with the maximum 100 for the last band.
                    xi = value + valRange;

                    if (posdecimal == 0)
                        xi--;

                    if (i == numRanges - 1)
                        xi = maxValue;
                }
                else
                {
                    // Rank mode: the last band ends at the final position, list.Count, so it
                    // reaches the largest value.
                    if (i == numRanges - 1)
                        xi = list.Count;
                    else
                    {
                        xi = value + valRange;

                        if (posdecimal == 0)
                            xi--;
                    }
                }

                // Every band but the last excludes its upper bound, which is where the next band
                // starts; the last band includes its bound so the maximum is matched. With the
                // value-mode numbers, the first filter is Cities.POP >= 0 and below 24, and the
                // last is >= 72 up to and including 100.
                if (i < numRanges - 1)
                    filter = "({0} >= " + "{1}" + ") and ({2}<" + "{3})";
                else
                    filter = "({0} >= " + "{1}" + ") and ({2} <= " + "{3})";

                if (calcByRange)
                {
                    yi = value;
                }
                else
                {
                    // Positions are 1-based, so the values are read at index position − 1. The
                    // next band starts at this band's end position.
                    yi = list[(int)value - 1];
                    // The rank position, not the value, carries into the next band. Tracing 10
                    // records in 3 bands with width 4 gives positions 1 to 4, 4 to 7 and 7 to 10,
                    // so the filters use list[0] to list[3], list[3] to list[6] and list[6] to
                    // list[9].
                    value = xi;
                    xi = list[(int)xi - 1];
                }

                string valusxi;
                string valusyi;

                // The filter uses the fixed-point format with posdecimal places, which keeps group
                // separators out of the expression text; with 2 places, 3.5 becomes 3.50.
                valusyi = ((string)string.Format(String.Concat("{0:F", posdecimal.ToString(), "}"), (object)yi));
                valusxi = ((string)string.Format(String.Concat("{0:F", posdecimal.ToString(), "}"), (object)xi));

                string rendererStr = string.Format(filter, new object[] { expressionStr, valusyi.Trim(), expressionStr, valusxi.Trim() });

                // The legend uses the N format, which adds group separators for display: 12345
                // with no decimals reads 12,345 under a culture that groups with commas.
                valusyi = ((string)string.Format(String.Concat("{0:N", posdecimal.ToString(), "}"), (object)yi));
                valusxi = ((string)string.Format(String.Concat("{0:N", posdecimal.ToString(), "}"), (object)xi));

                string legendStr = string.Format("{0} - {1}", valusyi, valusxi);

                if (rendererType == 1)
                {
                    AreaRenderer areaRenderer = new AreaRenderer();

                    areaRenderer.Expression = rendererStr;
                    areaRenderer.Legend = legendStr;

                    areaRenderer.BrushStyle.Style = FillStyle.Solid;
                    areaRenderer.BrushStyle.Color = colorStart;

                    areaRenderer.PenStyle.Style = LineStyle.Solid;
                    areaRenderer.PenStyle.Color = lnColorStart;

                    // As in the text builder, the automatic width equals the band index.
                    if (autoLineWidth)
                        areaRenderer.PenStyle.Thickness = i;
                    else
                        areaRenderer.PenStyle.Thickness = 0;

                    Renderers.Add(areaRenderer);
                }
                else if (rendererType == 2)
                {
                    LineRenderer lineRenderer = new LineRenderer();

                    lineRenderer.Expression = rendererStr;
                    lineRenderer.Legend = legendStr;

                    lineRenderer.PenStyle.Style = LineStyle.Solid;
                    lineRenderer.PenStyle.Color = lnColorStart;

                    if (autoLineWidth)
                        lineRenderer.PenStyle.Thickness = i;
                    else
                        lineRenderer.PenStyle.Thickness = 0;

                    Renderers.Add(lineRenderer);
                }
                else if (rendererType == 3)
                {
                    SymbolRenderer areaRenderer = new SymbolRenderer();

                    areaRenderer.Expression = rendererStr;
                    areaRenderer.Legend = legendStr;
                    // Symbols advance one per band and stop at the last available symbol.
                    areaRenderer.SymbolIndex = (short)Math.Min(Globals.Symbols.Count - 1, startIndex + i);
                    Renderers.Add(areaRenderer);
                }


                // The next value band starts at this band's upper bound.
                if (calcByRange)
                    value = xi;
            }
        }
    }
}
