using System;
using System.Drawing;
using SolleVik.Core.Expressions;
using SolleVik.Core;

namespace SolleVik.Core
{
	/// <summary>
	/// Summary description for TooltipRenderer.
	/// </summary>
	public class TooltipRenderer
	{
		private	Layer			_Layer;

		private BrushStyle		_BrushStyle = new BrushStyle();
		private PenStyle		_PenStyle = new PenStyle();
		private FontStyle		_FontStyle = new FontStyle();
		Unit					_FontHeight = new Unit(9, UnitType.Points);
        double                  _TextSeparation = 0.1;
		private TextShape		_TextShape;
		private ExpressionSolver _Solver;
		private string			_TooltipExpression;		
		private TextPosition	_TextPosition;		
		private bool			_Enabled = false;

		//------------------------------------------------------------

		#region Construction / Destruction

		public TooltipRenderer(Layer layer)
		{
			_Layer = layer;
			// These restate the initialiser's 9 points. Together with the other defaults, they
			// give bold black text on a solid white fill with a zero-weight black pen.
			_FontHeight.UnitType = UnitType.Points;
			_FontHeight.Value = 9;
			_FontStyle.Name = "Verdana";
			_FontStyle.Style = System.Drawing.FontStyle.Bold;
			_FontStyle.Color = Color.Black;

			_BrushStyle.Style = FillStyle.Solid;
			_BrushStyle.Color = Color.White;

			_PenStyle.Style = LineStyle.Solid;
			_PenStyle.Color = Color.Black;
			_PenStyle.Weight = 0.0f;
		}

		#endregion	// Construction/Destruction

		//------------------------------------------------------------

		#region Properties

		public BrushStyle BrushStyle
		{
			get{ return _BrushStyle; }
		}

		public PenStyle PenStyle
		{
			get{ return _PenStyle; }
		}

		public string TooltipExpression
		{
			get{ return _TooltipExpression; }
			set{ _TooltipExpression = value; }
		}

		public TextPosition TextPosition
		{
			get{ return _TextPosition; }
			set{ _TextPosition = value; }
		}

		public FontStyle FontStyle
		{
			get{ return _FontStyle; }
		}

		public Unit FontHeight
		{
			get{ return _FontHeight; }
			set{ _FontHeight = value; }
		}

		public double TextSeparation
		{
			get { return _TextSeparation; }
			set { _TextSeparation = value; }
		}

		public bool HasTooltip
		{
			// This getter can build and parse the solver as a side effect, and a parse error is
			// reported through OnGeneralError.
			get
			{ 
				if (!_Enabled || String.IsNullOrEmpty(_TooltipExpression))
					return false;
	
				if(_Solver == null)
					if(!Prepare())
						return false;

				return true;
			}
		}

		public bool Enabled
		{
			get{ return _Enabled; }
			set{ _Enabled = value; }
		}



		#endregion Properties

		//------------------------------------------------------------

		public void LoadFromStream(System.IO.BinaryReader reader /* Reader */)
		{
			// The stream layout must match SaveToStream field for field: enabled byte, separation
			// double, expression flag byte and optional string, font style, font height, position
			// byte, pen, brush. Reordering this breaks files that are already saved.
			_Enabled = !(reader.ReadByte() == 0);
			_TextSeparation = reader.ReadDouble();
			
			byte descr_field = reader.ReadByte();
			if(descr_field != 0)
				_TooltipExpression = reader.ReadString();
			else
				_TooltipExpression = null;


			_FontStyle.LoadFromStream(reader);
			_FontHeight.LoadFromStream(reader);
			_TextPosition = (TextPosition)reader.ReadByte();

			_PenStyle.LoadFromStream(reader);
			_BrushStyle.LoadFromStream(reader);
		}

		//------------------------------------------------------------

		public void SaveToStream(System.IO.BinaryWriter writer /* Writer */)
		{
			byte descr_field;
			descr_field = _Enabled ? (byte)1 : (byte)0;
			writer.Write(descr_field);
			writer.Write(_TextSeparation);
			
			// An empty expression is written as absent, so it loads back as null rather than as an
			// empty string.
			descr_field = !String.IsNullOrEmpty(_TooltipExpression) ? (byte)1 : (byte)0;
			writer.Write(descr_field);
			if(descr_field != 0)
				writer.Write(_TooltipExpression);

			_FontStyle.SaveToStream(writer);
			_FontHeight.SaveToStream(writer);
			descr_field = (byte)_TextPosition;
			writer.Write(descr_field);

			_PenStyle.SaveToStream(writer);
			_BrushStyle.SaveToStream(writer);
		}



		//------------------------------------------------------------

		public void LoadFromFile(string fileName /* Full path + file name */)
		{
            // A missing file leaves the current settings unchanged without raising an error.
            if (!System.IO.File.Exists(fileName))
                return;

			// FileShare.ReadWrite lets the file be read while another handle has it open for
			// writing.
			using(System.IO.Stream stream = 
				new System.IO.FileStream(fileName, 
					System.IO.FileMode.Open, 
					System.IO.FileAccess.Read, 
					System.IO.FileShare.ReadWrite))
			using(System.IO.BinaryReader reader = 
				new System.IO.BinaryReader(stream))
			{
				LoadFromStream(reader);
			}
		}

		//------------------------------------------------------------

		public void SaveToFile(string fileName /* File name (full path) */)
		{
			// FileMode.Create replaces any existing file of that name.
			using(System.IO.Stream stream = 
				new System.IO.FileStream(fileName, 
				System.IO.FileMode.Create, 
				System.IO.FileAccess.ReadWrite, 
				System.IO.FileShare.ReadWrite))
			using(System.IO.BinaryWriter writer = 
				new System.IO.BinaryWriter(stream))
			{
				SaveToStream(writer);
			}
		}

		#region Shared Processing and Run Support
		//------------------------------------------------------------

		public bool Prepare()
		{
			// The old solver is dropped first, so a disabled renderer or an empty expression
			// leaves no solver behind.
			if(_Solver != null)
				_Solver = null;

			if (!_Enabled || String.IsNullOrEmpty(_TooltipExpression))
				return false;

			_Solver = new ExpressionSolver(_Layer);

			try
			{
				_Solver.ParseExpression(_TooltipExpression);
			}
			catch (Exception ex)
			{
				Globals.Preferences.OnGeneralError(ex, true);
				return false;
			}
			return true;			
		}

        public void UnPrepare()
		{
			// The next HasTooltip call parses the expression again.
			_Solver = null;
		}

        //------------------------------------------------------------
        /// <summary>
        /// Create an optimized TextShape for this drawing object. Note that given a text shape
        /// we attempt to reuse it as we change it object by object to make it more efficient.
        /// </summary>
        /// <param name="sourceShape">Original shape to offset text from</param>
        /// <param name="grapher">Current grapher to use</param>
        /// <param name="clipArea">Clip area, also required for positioning</param>
        /// <param name="item">Shape item the expression is evaluated against</param>
        /// <returns>Updated TextShape or null if no expression/text</returns>
        public TextShape CreateTooltipShape(Shape sourceShape, Grapher grapher, RectReal clipArea, ShapeItem item)
        {
            if (_Solver == null || _Solver.Expression == null)
                return null;

            // ShapeItem must be set before AsString is read, so that the expression is evaluated
            // for this item.
            _Solver.ShapeItem = item;
            // The font height is converted from its unit into world units for the current grapher.
            double fontHeight = grapher.GetRealSize(_FontHeight);
            string labelText = _Solver.Expression.AsString;
            if (String.IsNullOrEmpty(labelText))
                return null;

            // If single or multi line, do a smart layout on it
            if (sourceShape is OpenedShape && sourceShape.Points.Count > 1 && 
                (_TextPosition == TextPosition.Smart || _TextPosition == TextPosition.SmartTop ||
                _TextPosition == TextPosition.SmartCenter || _TextPosition == TextPosition.SmartBottom))
            {
                // First clip the points to the clip rectangle...
                Vector clippedPoints;
                if (sourceShape.Bounds.IsFullInsideRect(clipArea))
                    clippedPoints = sourceShape.DrawPoints.Clone();
                else
                {
                    // Clipping may leave no points, for example when the line lies wholly outside
                    // clipArea.
                    clippedPoints = new Vector(sourceShape.DrawPoints.Count);
                    sourceShape.DrawPoints.ClipLiangBarsky(clipArea, clippedPoints);
                    if (clippedPoints.Count < 1)
                        return null;
                }
                // Parts are cleared so that Perimeter and TravelDistance treat the clipped points
                // as one continuous run.
                clippedPoints.Parts.Clear();

                // We assume the line vertices go in increasing X in the world coordinate system (as all roads, and the like do)
                if (clippedPoints.Count < 2)
                    return null;

                double xlen = clippedPoints[clippedPoints.Count - 1].X - clippedPoints[0].X;
                // Labels cannot go upside down, so the direction is reverted when X does not decrease
                if (xlen >= 0.0)
                    clippedPoints.RevertDirection();

                // Now we will actually build a text shape here - if we do not have one
                if (_TextShape == null)
                    _TextShape = new TextShape(clippedPoints[0], labelText, fontHeight, 0);
                else
                {
                    _TextShape.BeginUpdate();
                    _TextShape.BasePoint = clippedPoints[0];
                    _TextShape.Text = labelText;
                    _TextShape.FontHeight = fontHeight;
                    _TextShape.Angle = 0;
                    _TextShape.EndUpdate();
                }
                // The font is copied before UpdateBounds so that Width measures this renderer's
                // font.
                _TextShape.FontStyle.CopyFrom(this.FontStyle);
                // The height and base point for textshape should be applied to the 0 angle, and the angle changed to whatever after that
                _TextShape.UpdateBounds();

                // Get the TEXT width
                double labelWidth = _TextShape.Width;

                // Get the midpoint of the visible part - enough for half the length of the label from driving point
                double travelDistance = Math.Max(0.0, clippedPoints.Perimeter() / 2.0 - labelWidth / 2.0);

                PointReal basePoint = PointReal.Empty;
                int startIndex = 0, endIndex = 0;
                if (travelDistance > 0.0)
                {
                    if (!clippedPoints.TravelDistance(travelDistance, ref basePoint, ref startIndex, ref endIndex))
                        return null;		// Value too large

                    // This reuses travelDistance as the length of the segment that holds the
                    // midpoint. The label is then centred on that segment rather than on the exact
                    // midpoint. For example, with a segment 50 long and a label 30 wide, the base
                    // point goes 10 along the segment from its start.
                    travelDistance = Globals.Dist2D(clippedPoints[startIndex], clippedPoints[endIndex]);		// May be changed below
                    if (travelDistance > labelWidth)
                    {
                        // Set the basePoint to be the point the requisite distance from the current start, heading towards end, well within range
                        double segmentAngle = Globals.Angle2D(clippedPoints[startIndex], clippedPoints[endIndex]);
                        travelDistance = (travelDistance - labelWidth) / 2.0;
                        basePoint = new PointReal(clippedPoints[startIndex].X + Math.Cos(segmentAngle) * travelDistance,
                            clippedPoints[startIndex].Y + Math.Sin(segmentAngle) * travelDistance);
                    }
                    else
                    {
                        // Give up if the rest of the polyline is too short for the label
                        if(Globals.Dist2D(clippedPoints[startIndex], clippedPoints[clippedPoints.Count-1]) < labelWidth)
                            return null;

                        basePoint = clippedPoints[startIndex];
                    }
                }
                else
                {
                    // We ignore this as unsafe
                    return null;
                }
                // Now basePoint holds the point the correct distance along the polyline, start and end index, etc.
                _TextShape.BeginUpdate();
                double angle = 0.0;
                // SmartTop, SmartCenter and SmartBottom follow the segment direction, while Smart
                // keeps a fixed angle.
                if(!(_TextPosition == TextPosition.Smart))
                    angle = Globals.Angle2D(clippedPoints[startIndex], clippedPoints[endIndex]);
                else
                {
                    angle = Math.PI;       // We smart label this always as left, unlike the straight down process
                }
                _TextShape.Angle = angle;

                PointReal workPoint = basePoint;
                PointReal newPoint = new PointReal(0, 0);
                // Now we check for an inside or outside label after adjusting the basepoint for offsets; newPoints holds an offset point
                double labelHeight = _TextShape.TextHeight();
                double offsetAngle = 0.0;
                switch (_TextPosition)
                {
                    case TextPosition.Smart:
                    case TextPosition.SmartTop:
                        labelHeight *= (1.0 + _TextSeparation);
                        newPoint = new PointReal(workPoint.X + labelHeight * Math.Cos(angle), workPoint.Y + labelHeight * Math.Sin(angle));
                        offsetAngle = Math.PI / 2;
                        break;
                    case TextPosition.SmartCenter:
                        labelHeight /= 2;
                        newPoint = new PointReal(workPoint.X + labelHeight * Math.Cos(angle), workPoint.Y + labelHeight * Math.Sin(angle));
                        offsetAngle = Math.PI / 2;
                        break;
                    case TextPosition.SmartBottom:
                        labelHeight *= _TextSeparation;
                        newPoint = new PointReal(workPoint.X + labelHeight * Math.Cos(angle), workPoint.Y + labelHeight * Math.Sin(angle));
                        offsetAngle = -Math.PI / 2;
                        break;
                }

                // If this still needs adjusting we rotate the point 90 degrees around the base point
                if (offsetAngle != 0.0)
                {
                    // newPoint lies labelHeight along the text direction. Rotating it by plus or
                    // minus 90 degrees about basePoint turns that into a perpendicular offset from
                    // the line. With a height of 10 and a separation of 0.1, SmartTop moves the
                    // base point 11 to one side, SmartCenter moves it 5, and SmartBottom moves it
                    // 1 to the other side.
                    workPoint = MatrixReal.TransformPoint2D(newPoint, MatrixReal.Rotate2D(offsetAngle, basePoint));
                }
                // We set the base point to our previous work point
                basePoint = workPoint;

                _TextShape.BasePoint = basePoint;
                _TextShape.EndUpdate();
            }

            else
            {
                PointReal minPoint;
                PointReal maxPoint;
                if (sourceShape is MarkerShape && _Layer.MarkerSize.Width > 0.0f && _Layer.MarkerSize.Height > 0.0f)
                {
                    PointReal centroid;
                    sourceShape.Centroid(out centroid);

                    // The layer's marker size gives a box around the centroid, so that positions
                    // clear the symbol rather than a point.
                    double w = grapher.PixelsToRealX(_Layer.MarkerSize.Width) / 2.0;
                    double h = grapher.PointsToRealY(_Layer.MarkerSize.Height) / 2.0;
                    minPoint = new PointReal(centroid.X - w, centroid.Y - h);
                    maxPoint = new PointReal(centroid.X + w, centroid.Y + h);
                }
                else
                {
                    // Two points across for non-markers, i.e. do not use centroids
                    minPoint = sourceShape.Bounds.Emin;
                    maxPoint = sourceShape.Bounds.Emax;
                }

                // Markers are handled above, lines use the Smart branch, and every other shape is
                // placed by its bounding box.
                _TextShape = CreateText(grapher, _TextShape, labelText, _TextPosition, minPoint, maxPoint, this.FontStyle, fontHeight);
            }

            // Apply the brush 
            _TextShape.BrushStyle.CopyFrom(_BrushStyle);
            _TextShape.PenStyle.CopyFrom(_PenStyle);
            // This always returns the same reused instance, so a caller must finish with it before
            // the next call overwrites it.
            return _TextShape;
        }

        /// <summary>
        /// Create a text shape positioned relative to the bounding box of the source object being tool tipped
        /// </summary>
        /// <param name="grapher">The current grapher to use</param>
        /// <param name="textShape">An existing text shape to update or null if the shape should be created</param>
        /// <param name="text">The text of the label</param>
        /// <param name="textPos">How it should be positioned: center, up, down, left, right, etc.</param>
        /// <param name="pt1">First point of the bbox</param>
        /// <param name="pt2">Second point of the bbox</param>
        /// <param name="fontStyle">The font style of the label created</param>
        /// <param name="fontHeight">The font height in WC units</param>
        /// <returns>The created text shape or null</returns>
        public static TextShape CreateText(Grapher grapher, TextShape textShape, string text, TextPosition textPos, PointReal pt1, PointReal pt2, FontStyle fontStyle, double fontHeight)
        {
            // This sets a 10% gap between the box and the label. For example, with a label 8 wide,
            // CenterLeft puts its left edge 8.8 left of the box, leaving 0.8 of clearance.
            double offsetFactor = 0.1;		// Not a variable per se; always 10%

            // The points are ordered so that pt1 is on the left, since the left cases use pt1.X
            // and the right cases use pt2.X. Y order does not matter because only the centre and
            // the absolute height are used.
            if (pt1.X >= pt2.X)
            {
                PointReal t = pt1;
                pt1 = pt2;
                pt2 = t;
            }

            double x_center = (pt1.X + pt2.X) / 2.0;
            double y_center = (pt1.Y + pt2.Y) / 2.0;
            double width = Math.Abs(pt2.X - pt1.X);
            double height = Math.Abs(pt2.Y - pt1.Y);

            PointReal basePoint;
            if (textShape == null)
            {
                textShape = new TextShape(pt1, text, fontHeight, 0);
            }
            else
            {
                // A reused shape is changed within one update batch, so its intermediate states
                // are not applied one by one.
                textShape.BeginUpdate();
                textShape.BasePoint = pt1;
                textShape.Text = text;
                textShape.FontHeight = fontHeight;
                textShape.Angle = 0;
                textShape.EndUpdate();
            }

            // Measures are calculated and the font copied before UpdateBounds, so label_width and
            // label_height match the new text.
            textShape.CalcMeasures(grapher);
            textShape.DrawAsPath = true;                // Require text measures

            textShape.FontStyle.CopyFrom(fontStyle);
            textShape.UpdateBounds();
            double label_width = textShape.Bounds.Width;
            double label_height = textShape.Bounds.Height;

            switch (textPos)
            {
                case TextPosition.Center:
                case TextPosition.Smart:
                case TextPosition.SmartCenter:
                    basePoint = new PointReal(x_center - label_width / 2, y_center + (label_height / 2));
                    break;

                case TextPosition.CenterUp:
                case TextPosition.SmartTop:
                    basePoint = new PointReal(x_center - label_width / 2, y_center + height / 2 + label_height * (1 + offsetFactor));
                    break;

                case TextPosition.CenterDown:
                case TextPosition.SmartBottom:
                    basePoint = new PointReal(x_center - label_width / 2, y_center - height / 2 * (1 + offsetFactor));
                    break;

                case TextPosition.CenterLeft:
                    basePoint = new PointReal(pt1.X - label_width * (1 + offsetFactor), y_center + (label_height / 2));
                    break;

                case TextPosition.CenterRight:
                    basePoint = new PointReal(pt2.X, y_center + (label_height / 2));
                    break;

                case TextPosition.UpperLeft:
                    basePoint = new PointReal(pt1.X - label_width * (1 + offsetFactor), y_center + height / 2 + label_height * (1 + offsetFactor));
                    break;

                case TextPosition.UpperRight:
                    basePoint = new PointReal(pt2.X, y_center + height / 2 + label_height * (1 + offsetFactor));
                    break;

                case TextPosition.LowerLeft:
                    basePoint = new PointReal(pt1.X - label_width * (1 + offsetFactor), y_center - height / 2 * (1 + offsetFactor));
                    break;

                case TextPosition.LowerRight:
                    basePoint = new PointReal(pt2.X, y_center - height / 2 * (1 + offsetFactor));
                    break;

                // Any position not listed here yields null.
                default:
                    return null;
            }

            // The bounds are updated again so that they follow the moved base point.
            textShape.Points[0] = basePoint;
            textShape.UpdateBounds();

            return textShape;
        }

		#endregion	// Shared Processing
    }
}
