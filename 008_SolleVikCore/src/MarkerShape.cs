using System;
using System.Drawing;
using System.IO;
using System.Xml;
using SolleVik.Core.Properties;

namespace SolleVik.Core
{
    /// <summary>
    /// Defines the shape for markers.
    /// </summary>
    public class MarkerShape : Shape
    {
        /// <summary>
        /// marker width in latitude/longitude coordinates
        /// </summary>
        public const double MARKER_WIDTH = 90e-6;

        /// <summary>
        /// marker height in latitude/longitude coordinates
        /// </summary>
        public const double MARKER_HEIGHT = 90e-6;

        /// <summary>
        /// Created on first use by GetMarkerStyle.
        /// </summary>
        private MarkerStyle _Style;

        protected override int GetTypeID()
        {
            return (int)ShapeType.Marker;
        }

        /// <summary>
        /// Contructs a new marker.
        /// </summary>
        public MarkerShape()
            : this(PointReal.Empty, (short)0)
        { }

        /// <summary>
        /// Constructs a new marker with the specified information.
        /// </summary>
        /// <param name="p">Location</param>
        /// <param name="Index">Index of the marker's symbol.</param>
        public MarkerShape(PointReal p, short Index)
            : base((int)PartType.Line, false)
        {
            MarkerStyle.Index = Index;
            // A marker holds exactly one point, its location. ContainsValidInfo checks for that.
            Points.Add(p);
        }

        public MarkerShape(PointReal p)
            : this(p, Globals.Preferences.Default.SymbolStyle.Index)
        {
        }

        protected override MarkerStyle GetMarkerStyle()
        {
            if (_Style == null)
                _Style = new MarkerStyle();
            return _Style;
        }

        protected override void SetMarkerStyle(MarkerStyle value)
        {
            _Style = value;
        }

        public override void Initialize()
        {
            // Replaces the symbol index and the other style settings with the preference defaults.
            MarkerStyle.CopyFrom(Globals.Preferences.Default.SymbolStyle);
        }

        public override bool ContainsValidInfo()
        {
            return Points.Count == 1;
        }

        #region Methods

        /// <summary>
        /// When implemented in a derived class, loads the shape's information from a binary stream.
        /// </summary>
        /// <param name="reader">BinaryReader.</param>
        public override void LoadFromStream(BinaryReader reader)
        {
            base.LoadFromStream(reader);

            //loads the marker style
            MarkerStyle.LoadFromStream(reader);

            // Reads the count byte that SaveToStream writes, which keeps the stream position in
            // step. Its value is not used.
            byte pointsCount = reader.ReadByte();
            Points.CanGrow = false;

            // Bounds depend on the point and the symbol, so they are recomputed after loading.
            UpdateBounds();
        }

        /// <summary>
        /// When implemented in a derived class, loads the shape's information from a Xml stream.
        /// </summary>
        /// <param name="reader"></param>
        public override void LoadFromXml(XmlReader reader)
        {
            base.LoadFromXml(reader);

            while (reader.Read())
            {
                // Reads until the closing MarkerInfo element that SaveToXml writes. Element names
                // are compared case-insensitively.
                if (reader.NodeType == XmlNodeType.EndElement && String.Compare("MarkerInfo", reader.LocalName, true) == 0)
                    break;
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    if (String.Compare(reader.LocalName, "MarkerStyle", true) == 0)
                    {
                        if (!reader.IsEmptyElement)
                            MarkerStyle.LoadFromXml(reader, "MarkerStyle");
                    }
                }
            }

            Points.CanGrow = false;
            UpdateBounds();
        }

        /// <summary>
        /// When implemented in a derived class, saves the shape's information to a Xml stream.
        /// </summary>
        /// <param name="writer"></param>
        public override void SaveToXml(XmlWriter writer)
        {
            base.SaveToXml(writer);

            //save marker info
            writer.WriteStartElement("MarkerInfo");
            //save marker style
            MarkerStyle.SaveToXml(writer, "MarkerStyle");
            writer.WriteEndElement();
        }

        /// <summary>
        /// When implemented in a derived class, saves the shape's information to a binary stream.
        /// </summary>
        /// <param name="writer"></param>
        public override void SaveToStream(BinaryWriter writer)
        {
            base.SaveToStream(writer);

            //save the marker style
            MarkerStyle.SaveToStream(writer);

            // Always writes a zero count byte. LoadFromStream reads this byte back, so the two
            // methods must change together.
            Byte pointsCount = 0;
            writer.Write(pointsCount);
        }

        #region Move & Line rotation auxiliary methods

        /*
        * bounding box border (closed)
        * (X0,Y1) -----> (X1,Y1)
        *          ^
        *          |
        * (X0,Y0) <----- (X1,Y0)
        * 
        */
        private RectReal CalcBoundingBox()
        {
            // A fixed-size box in map units, centred on the location. For a point (10, 20) the
            // half size is 45e-6, giving (9.999955, 19.999955)-(10.000045, 20.000045).
            PointReal p0 = Points[0];

            double DXmapUnits = MARKER_WIDTH / 2d;
            double DYmapUnits = MARKER_HEIGHT / 2d;

            return new RectReal(
                p0.X - DXmapUnits, p0.Y - DYmapUnits,
                p0.X + DXmapUnits, p0.Y + DYmapUnits);
        }

        /// <summary>
        /// Normaly returns the middle selection point, but in rotation operation this
        /// middle point is the start rotation point, this value is also used in changes of selection,
        /// after the rotation.
        /// </summary>
        /// <param name="movePt"></param>
        /// <param name="rotatePt"></param>
        private void MoveAndRotateControlPts(out PointReal movePt, out PointReal rotatePt)
        {
            RectReal bbox = CalcBoundingBox();
            // A global rotate point, when set, replaces the box centre as the move handle.
            if (Globals.Preferences.GRotatePoint.HasValue)
                movePt = Globals.Preferences.GRotatePoint.Value;
            else
            {
                movePt = new PointReal((bbox.Emin.X + bbox.Emax.X) / 2.0, (bbox.Emin.Y + bbox.Emax.Y) / 2.0);
            }

            // Puts the rotate handle two thirds of the way from the move point to the right edge.
            // With the centre as move point, dx = 45e-6 * 2/3 = 30e-6.
            double dx = (Math.Max(bbox.Emin.X, bbox.Emax.X) - movePt.X) * (2.0 / 3.0);

            rotatePt = new PointReal(movePt.X + dx, movePt.Y);
        }

        #endregion Move & Line rotation auxiliary methods

        /// <summary>
        /// Returns all points in this shape to be represented as control points when the shape is selected.
        /// </summary>
        /// <returns></returns>
        ///
        /// <remarks>
        ///
        ///   0   Bottom Left
        ///   1   Top Left
        ///   2   Move
        ///   3   Rotate
        /// </remarks>
        public override Vector GetControlPoints()
        {
            // The order matters: GetControlPointType and UpdateControlPoint identify handles by
            // index 0 to 3.
            Vector vctControlPts = new Vector(4);

            //
            //define the shape to be represented as selected
            //
            RectReal bbox = CalcBoundingBox();
            PointReal p0 = Points[0];

            vctControlPts.Add(bbox.Emin); //bottom left
            vctControlPts.Add(bbox.Emin.X, bbox.Emax.Y); //top left

            PointReal MovePt, RotatePt;
            MoveAndRotateControlPts(out MovePt, out RotatePt);
            //
            //move point control
            //
            vctControlPts.Add(MovePt);
            //
            //rotation point control
            //
            vctControlPts.Add(RotatePt);

            return vctControlPts;
        }

        public override ControlPointType GetControlPointType(int index)
        {
            ControlPointType type = ControlPointType.Node;
            if (index == 2)
                type = ControlPointType.Move;
            else if (index == 3)
                type = ControlPointType.Rotate;
            return type;
        }

        public override void UpdateControlPoint(int index, PointReal value)
        {
            // BeginUpdate runs before the try, so every path, including the early return, reaches
            // the matching EndUpdate.
            Points.BeginUpdate();
            Vector v = GetControlPoints();
            try
            {
                switch (index)
                {
                    case 1:
                        double DXmapUnits = MARKER_WIDTH / 2d;
                        double DYmapUnits = MARKER_HEIGHT / 2d;
                        Points[0] = new PointReal(v[0].X + DXmapUnits, v[0].Y + DYmapUnits);
                        break;
                    case 2: // Move All
                        Points[0] = value;    //change location														
                        break;
                    // Indexes 0 and 3 change nothing here.
                    default:
                        return;
                }
            }
            finally
            {
                Points.EndUpdate();
            }
        }

        /// <summary>
        /// Apply the transformation matrix to the shape, in this case the marker.
        /// </summary>
        public override void ApplyTransform()
        {
            int i;
            PointReal[] mapPoints = new PointReal[2];

            this.BeginUpdate();
            try
            {
                //calculate the marker center in the new position
                mapPoints[0] = Points[0];
                //calculate distance point
                mapPoints[1] = new PointReal(mapPoints[0].X + MARKER_WIDTH / 2d, mapPoints[0].Y);

                // Transforms the centre. Only the transformed centre is kept as the new location.
                if (this.HasTransform())
                {
                    MatrixReal m = this.TransformMatrix;
                    for (i = 0; i <= 1; i++)
                    {
                        mapPoints[i] = MatrixReal.TransformPoint2D(mapPoints[i], m);
                    }
                }
                //update marker`s center point
                Points[0] = mapPoints[0];
                // The transform is now part of the stored point. Leaving the matrix in place would
                // apply it a second time when drawing and computing bounds.
                TransformMatrix = MatrixReal.IDENTITY_MATRIX2D;
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public override void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode)
        {
            // Style size is in display device units and is converted to map units further down.
            System.Drawing.SizeF symbolRealSizeF = MarkerStyle.Size;

            // if we are displaying on the screen, we do nothing
            // if we are printing, we must take into account the
            // ratio between printer DPI and our representation DPI (DisplayDpiX) resolution
            if (grapher.IsPrinter)
            {
                // Scales the size up for printer resolution. For example, 16 px at 96 dpi on a 600
                // dpi printer becomes 100.
                float symbolWidth = grapher.PrinterDpiX / grapher.DpiX * symbolRealSizeF.Width;
                float symbolHeight = grapher.PrinterDpiY / grapher.DpiY * symbolRealSizeF.Height;
                symbolRealSizeF = new System.Drawing.SizeF(symbolWidth, symbolHeight);
            }

            // Measured around the marker's own point: on a tile map a pixel's real size depends on where it is.
            System.Drawing.PointF at = grapher.RealToPointF(Points[0]);
            RectReal symbolRealArea = grapher.RectToReal(new System.Drawing.RectangleF(at.X - symbolRealSizeF.Width / 2, at.Y - symbolRealSizeF.Height / 2, symbolRealSizeF.Width, symbolRealSizeF.Height));
            SizeReal symbolRealSize = new SizeReal(symbolRealArea.Width, symbolRealArea.Height);

            // A size that is zero or negative draws nothing. This also keeps RHW nonzero for the
            // division in the transform branch.
            if (symbolRealSize.Width <= 0 || symbolRealSize.Height <= 0)
                return;

            double RHW = symbolRealSize.Width / 2; // Half Width
            double RHH = symbolRealSize.Height / 2; // Half Height

            if (Globals.Symbols.Count == 0)
                return;

            // A symbol index beyond the loaded symbols falls back to symbol 0.
            short MarkerIndex = MarkerStyle.Index > Globals.Symbols.Count - 1 ? (short)0 : MarkerStyle.Index;
            Symbol symbol = Globals.Symbols[MarkerIndex];

            if (symbol.Shapes.Count == 0)
                return;

            PointReal CenterPt = Points[0];
            // A pending transform scales the drawn size. The new half width is the distance
            // between the transformed centre and the transformed point RHW to its right, and the
            // height is scaled by the same ratio. A scale of 2 doubles both.
            if (HasTransform())
            {
                double OldRHW = RHW;
                PointReal[] mapPoints = new PointReal[2];
                mapPoints[0] = Points[0];
                mapPoints[1] = new PointReal(mapPoints[0].X + RHW, mapPoints[0].Y);
                MatrixReal m = TransformMatrix;
                for (int i = 0; i <= 1; i++)
                {
                    mapPoints[i] = MatrixReal.TransformPoint2D(mapPoints[i], m);
                }

                RHW = Globals.Dist2D(mapPoints[0], mapPoints[1]);
                RHH *= RHW / OldRHW;
                CenterPt = mapPoints[0];
            }


            // setup the transform to be used in the drawing

            //calculate insertion point in map units
            PointReal InsRef = symbol.GetValidInsertionPoint();

            // Moves the symbol's insertion point onto the marker centre.
            double deltaX = -InsRef.X + CenterPt.X;
            double deltaY = -InsRef.Y + CenterPt.Y;

            // Maps the symbol's own bounds to the on-map size.
            double scaleX = symbolRealSize.Width / symbol.Bounds.Width;
            double scaleY = symbolRealSize.Height / symbol.Bounds.Height;

            MatrixReal relativeTranform =
                MatrixReal.BuildTransformationMatrix(scaleX, scaleY, 0, deltaX, deltaY, InsRef);

            // get the bounds of the 'usual' size of the symbol in the reference graphic device
            RectReal symbolRealBounds = new RectReal(
                CenterPt.X - RHW, CenterPt.Y - RHH,
                CenterPt.X + RHW, CenterPt.Y + RHH);

            // is the bounds of this symbol visible to the control?
            if (!Globals.IsRectVisibleForMarker(symbolRealBounds, clipArea))
                return;

            // The symbol is always drawn as Normal. Selection is shown by the tick image instead.
            symbol.Draw(grapher, graphics, clipArea, relativeTranform, DrawMode.Normal);

            if (mode == DrawMode.Selection && !grapher.IsPrinter)
            {
                System.Drawing.Rectangle rectDevice = grapher.RealToRect(symbolRealBounds);
				// Each access to a generated image resource returns a new Image, so it is disposed
				// after drawing.
				Image imgTick = Resources.tick;
				try
				{
					// Puts the tick in the bottom-right corner inside the marker's device
					// rectangle.
					graphics.DrawImage(imgTick, rectDevice.Right-imgTick.Width, rectDevice.Bottom-imgTick.Height);
				}
				finally
				{
					if (imgTick != null)
						imgTick.Dispose();
				}
            }

        }

        public override int PointCode(
            PointReal point,
            double aperture,
            ref double distance,
            bool selectPickingInside,
            bool useDrawPoints)
        {
            // Hit testing is a plain box test against Bounds and ignores aperture. A hit reports
            // distance 0.
            int code = (int)GEOIntersectionType.None;
            if (Globals.IsPointInBox2D(point, Bounds))
            {
                distance = 0;
                code = (int)GEOIntersectionType.InsideInterior;
            }
            return code;
        }

        public override void UpdateBounds()
        {
            // With no point or no loaded symbols, Bounds keep their previous value.
            if (Points.Count == 0 || Globals.Symbols.Count == 0)
                return;

            //Marker size is in 1:1 scale (size = size on terrain)
            double size_x = MarkerShape.MARKER_WIDTH;
            double size_y = MarkerShape.MARKER_HEIGHT;
            
            double rsize_x = size_x / 2.0;
            double rsize_y = size_y / 2.0;

            short MarkerIndex = MarkerStyle.Index > Globals.Symbols.Count - 1 ? (short)0 : MarkerStyle.Index;
            Symbol symbol = Globals.Symbols[MarkerIndex];

			// Shifts the box so the symbol centroid sits where it is drawn relative to the
			// insertion point, then grows the box to include the location. For example, with
			// symbol bounds 10x10, centroid (5, 5) and insertion (5, 0), YPos is 9e-6 and RefInsY
			// is 45e-6, so the box spans from Y up to Y + 90e-6.
			if (symbol.InsertionPoint.HasValue)
			{
				//calculate insertion point in map units
				double XPos = size_x / symbol.Bounds.Width;
				double YPos = size_y / symbol.Bounds.Height;
				double RefInsX = (symbol.Centroid.X - symbol.InsertionPoint.Value.X) * XPos;
				double RefInsY = (symbol.Centroid.Y - symbol.InsertionPoint.Value.Y) * YPos;
				PointReal MLoc = new PointReal(Points[0].X + RefInsX, Points[0].Y + RefInsY);
				Bounds = new RectReal(MLoc.X - rsize_x, MLoc.Y - rsize_y, MLoc.X + rsize_x, MLoc.Y + rsize_y);

                PointReal r1 = Bounds.Emin;
                PointReal r2 = Bounds.Emax;

                Globals.MaxBound(ref r2, Points[0]);
                Globals.MinBound(ref r1, Points[0]);

                Bounds = new RectReal(r1,r2);
			}
			else
                Bounds = new RectReal(Points[0].X - rsize_x, Points[0].Y - rsize_y, Points[0].X + rsize_x, Points[0].Y + rsize_y);

            // Considers the transformation matrix
            MatrixReal MatrixTran = TransformMatrix;
            // Bounds follow a pending transform before ApplyTransform bakes it in.
            if (MatrixTran != null)
                Bounds = MatrixReal.TransformBoundingBox2D(Bounds, MatrixTran);
        }

        public override bool FullyContains(Shape shape)
        {
            // A marker has a single point, so this branch reports that it contains nothing.
            if (Points.Count == 1)
            {
                return false;
            }
            else if (Points.Count > 1)
            {
                Shape rectShape = new RectangleShape(Bounds.Emin, Bounds.Emax);
                return rectShape.FullyContains(shape);
            }
            else
                return false;
        }

        public override bool Contains(Shape shape)
        {
            if (Points.Count == 1)
            {
                return false;
            }
            else if (Points.Count > 1)
            {
                Shape rectShape = new RectangleShape(Bounds.Emin, Bounds.Emax);
                return rectShape.Contains(shape);
            }
            else
                return false;
        }

        public override bool Intersects(Shape shape)
        {
            if (Points.Count == 1)
            {
                // A shape with no points never intersects.
                if (shape.Points.Count == 0)
                    return false;
                else if (shape.Points.Count == 1)
                    return shape.Points[0].FuzzEquals(Points[0]); //this is used when marker is placed in selection
                else
                {
                    double distance = 0;
                    //if one of its segments intersect with the marker Ok!
                    int code = shape.DrawPoints.PointOnPolyLine2D(Points[0], ref distance, 0, TransformMatrix);
                    return code != (int)GEOIntersectionType.None && code != (int)GEOIntersectionType.Outside;
                }
            }
            else if (Points.Count > 1)
            {
                Shape rectShape = new RectangleShape(Bounds.Emin, Bounds.Emax);
                return rectShape.IntersectShape(shape);
            }
            else
                return false;
        }

        public override bool ContainsCentroid(Shape shape)
        {
            PointReal c;
            shape.Centroid(out c);

            if (Points.Count == 1)
            {
                // Uses fuzzy equality with the location.
                return c.FuzzEquals(Points[0]);
            }
            else if (Points.Count > 1)
            {
                Shape rectShape = new RectangleShape(Bounds.Emin, Bounds.Emax);
                return rectShape.Bounds.IsPointInside(c);
            }
            else
                return false;
        }

        public override bool Outside(Shape shape)
        {
            if (Points.Count == 1)
            {
                // Against a point or an open line, the marker always counts as outside. Against a
                // closed shape, it is outside unless its location lies in the polygon.
                if (shape.Points.Count == 0)
                    return true;
                else if (shape.Points.Count == 1)
                    return true;
                else
                {
                    double distance = 0;
                    int code;
                    if (shape.IsClosed())
                    {
                        code = shape.DrawPoints.PointInPolygon2D(Points[0], out distance, 0, TransformMatrix);
                        return code == (int)GEOIntersectionType.None || code == (int)GEOIntersectionType.Outside;
                    }
                    else
                        return true;
                }
            }
            else if (Points.Count > 1)
            {
                Shape rectShape = new RectangleShape(Bounds.Emin, Bounds.Emax);
                return rectShape.Outside(shape);
            }
            else
                return false;
        }

        public override bool FullyOutside(Shape shape)
        {
            if (Points.Count == 1)
            {
                if (shape.Points.Count == 0)
                    return true;
                else if (shape.Points.Count == 1)
                    return shape.Points[0] != Points[0];
                else
                {
                    double distance = 0;
                    if (shape.IsClosed())
                        //is it outside?
                        return shape.DrawPoints.PointInPolygon2D(Points[0], out distance, 0, TransformMatrix) == (int)GEOIntersectionType.None;
                    else
                        //is it not in selected line?
                        return shape.DrawPoints.PointOnPolyLine2D(Points[0], ref distance, 0, TransformMatrix) == (int)GEOIntersectionType.None;
                }
            }
            else if (Points.Count > 1)
            {
                Shape rectShape = new RectangleShape(Bounds.Emin, Bounds.Emax);
                return rectShape.FullyOutside(shape);
            }
            else
                return false;
        }

        #endregion Methods
    }
}
