using System;
using System.IO;
using System.Drawing;
using System.Xml;

namespace SolleVik.Core
{
	/// <summary>
	/// 圆弧
	/// </summary>
	public class ArcShape : ClosedShape
	{
		/// <summary>
		/// Number of points generated along the arc when drawing; the three stored Points only
		/// define the arc.
		/// </summary>
		private int _NumPointsInCurve;
		/// <summary>
		/// Drawn polyline of the arc, rebuilt by MakeCurvePoints from Points, NumPointsInCurve,
		/// centre and radius.
		/// </summary>
		private Vector _CurvePoints;

		private double _CenterX;
		private double _CenterY;
		private double _Radius;

		private ArcStyle _ArcStyle;

		#region Type
		protected override int GetTypeID()
		{
			return (int) ShapeType.Arc;
		}
		#endregion

		/// <summary>
		/// 圆心的X
		/// </summary>
		public double CenterX
		{
			get
			{
				return _CenterX;
			}
			set
			{
				_CenterX = value;
			}
		}
		/// <summary>
		/// 圆心的Y
		/// </summary>
		public double CenterY
		{
			get
			{
				return _CenterY;
			}
			set
			{
				_CenterY = value;
			}
		}
		/// <summary>
		/// 半径
		/// </summary>
		public double Radius
		{
			get
			{
				return _Radius;
			}
			set
			{
				_Radius = value;
			}
		}

		/// <summary>
		/// 圆弧的显示方式
		/// </summary>
		public ArcStyle ArcStyle
		{
			get
			{
				return _ArcStyle;
			}
			set
			{
				_ArcStyle = value;
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="numPoints">点数</param>
		public ArcShape(int numPoints) : base(numPoints, false)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="numPoints">点数</param>
		/// <param name="canGrow">点集是否自动增长</param>
		public ArcShape(int numPoints, bool canGrow) : base(numPoints, canGrow)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public ArcShape() : this(PointReal.Empty, PointReal.Empty, PointReal.Empty)
		{
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <param name="p3"></param>
		public ArcShape(PointReal p1, PointReal p2, PointReal p3) : base(new PointReal[] { p1, p2, p3 }, false)
		{
			ArcStyle = Globals.Preferences.ArcStyle;
		}

		/// <summary>
		/// Usually called only by the file format drivers, sets the number of points that will be added for the curve
		/// </summary>
		public int NumPointsInCurve
		{
			get
			{
				return _NumPointsInCurve;
			}
			set
			{
				if (value != _NumPointsInCurve)
				{
					_NumPointsInCurve = value;
					UpdateBounds();
				}
			}
		}

		/// <summary>
		/// Get the 4th - 5th control points
		/// </summary>
		/// <param name="MovePt"></param>
		/// <param name="RotatePt"></param>
		private void MoveAndRotateControlPts(out PointReal MovePt, out PointReal RotatePt)
		{
			// A global rotate point, when set, takes the place of the circle centre as the move
			// handle for every arc.
			if (Globals.Preferences.GRotatePoint.HasValue)
				MovePt = (PointReal) Globals.Preferences.GRotatePoint;
			else
			{
				CalcCenterRadius();
				MovePt = new PointReal(CenterX, CenterY);
			}
			// The rotate handle sits on the horizontal through the move handle, three quarters of
			// a radius to the right; with radius 8 it lies 6 units right.
			RotatePt = new PointReal(MovePt.X + (Radius * 0.75), MovePt.Y);
		}

        /// <summary>
        /// 规划角度为0～2π
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
		public static double NormalizeAngle(double angle)
		{
		    // Only one turn is added, so inputs below -2π stay negative; -π/2 becomes 3π/2.
		    double previous = angle;
			if (previous < 0)
				previous += (2 * Math.PI);
			return previous;
		}

		protected override Vector GetDrawPoints()
		{
			return _CurvePoints;
		}

		/// <summary>
		/// Initializes the shape to use default properties based on the preferences object
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			_NumPointsInCurve = Globals.Preferences.ArcSegs;
			// Fewer than three curve points cannot show a bend, and NumPointsInCurve - 1 is used
			// as a divisor in MakeCurvePoints.
			if (_NumPointsInCurve < 3)
				_NumPointsInCurve = 3;
			_CurvePoints = new Vector(_NumPointsInCurve);
		}

        /// <summary>
        /// 从流中读取数据
        /// </summary>
        /// <param name="r"></param>
		public override void LoadFromStream(BinaryReader r)
		{
			base.LoadFromStream(r);

			// Read order must match SaveToStream: the point count as Int32, then the style as one
			// byte.
			_NumPointsInCurve = r.ReadInt32();
			ArcStyle = (ArcStyle)r.ReadByte();

			if (_CurvePoints == null)
				_CurvePoints = new Vector(_NumPointsInCurve);
			// A loaded arc always keeps exactly three defining points.
			Points.CanGrow = false;

			UpdateBounds();
		}

        /// <summary>
        /// 从XML文件中加载数据
        /// </summary>
        /// <param name="reader"></param>
		public override void LoadFromXml(XmlReader reader)
		{
			base.LoadFromXml(reader);

			// Reads until the closing ArcInfo element written by SaveToXml; tags are matched
			// ignoring case and unknown elements are skipped.
			while (reader.Read())
				if (reader.NodeType == XmlNodeType.EndElement && string.Compare("ArcInfo", reader.LocalName, true) == 0)
					break;
				else if (reader.NodeType == XmlNodeType.Element)
					if (string.Compare(reader.LocalName, "NumPointsInCurve", true) == 0)
						_NumPointsInCurve = XmlConvert.ToInt32(reader.ReadString());
					else if (string.Compare(reader.LocalName, "ArcStyle", true) == 0)
						ArcStyle = (ArcStyle)System.Enum.Parse(typeof(ArcStyle), reader.ReadString(), true);
			UpdateBounds();
		}

        /// <summary>
        /// 保存到XMl文件中
        /// </summary>
        /// <param name="writer"></param>
		public override void SaveToXml(XmlWriter writer)
		{
			base.SaveToXml(writer);
			writer.WriteStartElement("ArcInfo");

			writer.WriteElementString("NumPointsInCurve", XmlConvert.ToString(_NumPointsInCurve));
			writer.WriteElementString("ArcStyle", ArcStyle.ToString());

			writer.WriteEndElement();
		}

		public override void SaveToStream(BinaryWriter w)
		{
			base.SaveToStream(w);

			// Written after the base data, in the order LoadFromStream reads it back.
			w.Write(_NumPointsInCurve);
			byte pen = (byte)ArcStyle;
			w.Write(pen);
		}

		#region Drawing
		/// <summary>
		/// Calculates the points along the arc using the value of NumPointsInCurve, the radius and centerpoint
		/// </summary>
		public void MakeCurvePoints()
		{
            PointReal p3;
			CalcCenterRadius();
			// Three colinear points define no circle, so the points themselves are used as the
			// drawn line.
			if (IsColinear())
			{
				_CurvePoints.Clear();
				for (int t = 0; t < Points.Count; t++)
					_CurvePoints.Add(Points[t]);
			}
			else
			{
				double addAngle, angle;
				double sa, se;
				p3 = new PointReal(CenterX, CenterY);
				sa = NormalizeAngle(Globals.Angle2D(p3, Points[0]));
				se = NormalizeAngle(Globals.Angle2D(p3, Points[2]));
				// The sweep from sa to se is split into NumPointsInCurve - 1 steps, wrapping
				// across zero when the end angle is on the other side. Counter-clockwise with sa =
				// 3π/2, se = π/2 and 5 points gives steps of (2π - π)/4 = π/4.
				if (Points.RotatesClockWise())
				{
					if (se > sa)
						addAngle = (((2 * Math.PI) - (se - sa)) / (NumPointsInCurve - 1));
					else
						addAngle = (sa - se) / (NumPointsInCurve - 1);
					// A clockwise sweep walks backwards through the angles.
					addAngle = -addAngle;
				}
				else
				{
					if (se > sa)
						addAngle = (se - sa) / (NumPointsInCurve - 1);
					else
						addAngle = (((2 * Math.PI) - (sa - se)) / (NumPointsInCurve - 1));
				}
				_CurvePoints.Clear();
				angle = sa;
				for (int t = 0; t < NumPointsInCurve; t++)
				{
					double newAngle;
					newAngle = angle;
					// Keeps the angle within one turn before taking cosine and sine.
					if (newAngle > (2 * Math.PI))
						newAngle -= (2 * Math.PI);
					else if (newAngle < 0)
						newAngle += (2 * Math.PI);
					_CurvePoints.Add(new PointReal(CenterX + (Radius * Math.Cos(newAngle)), CenterY + (Radius * Math.Sin(newAngle))));
					angle += addAngle;
				}
			}
		}

        /// <summary>
        /// 更新外包矩形
        /// </summary>
		public override void UpdateBounds()
		{
            RectReal r;

			// A centre and curve can only be computed from exactly three points.
			if (Points.Count != 3)
				return;

			if (_CurvePoints == null)
			{
				if (_NumPointsInCurve <= 0)
					_NumPointsInCurve = Globals.Preferences.ArcSegs;
				_CurvePoints = new Vector(_NumPointsInCurve);
			}


			// Bounds come from the curve points, not the three defining points, because the arc
			// can bulge past them.
			MakeCurvePoints();

			// I have to take into account the center point of the circle too.
			Bounds = _CurvePoints.Bounds;
			// The centre is added to the box because pie slices draw edges to it.
			r = Bounds;
			if (CenterX > r.Xmax)
				r.Xmax = CenterX;
			if (CenterX < r.Xmin)
				r.Xmin = CenterX;
			if (CenterY > r.Ymax)
				r.Ymax = CenterY;
			if (CenterY < r.Ymin)
				r.Ymin = CenterY;
			Bounds = r;
			// Applies any transform last, so the box covers the shape as displayed.
			if (TransformMatrix != null)
				Bounds = MatrixReal.TransformBoundingBox2D(Bounds, TransformMatrix);
		}

		private void ArcAddPoint(double CX, double CY, double R, double ang)
		{
			Points.Add(new PointReal(CX + (R * Math.Cos(ang)), CY + (R * Math.Sin(ang))));
		}

		/// <summary>
		/// Stores start, middle and end points on the circle; the middle point sets the side the
		/// arc bends toward. Angles are in radians.
		/// </summary>
		public void SetArc(double centerX, double centerY, double radius, double startAngle, double numberOfRadians, bool isCounterClockWise)
		{
			Points.BeginUpdate();
			try
			{
				Points.Clear();
				if (isCounterClockWise)
				{
					ArcAddPoint(centerX, centerY, radius, startAngle);
					ArcAddPoint(centerX, centerY, radius, startAngle + (numberOfRadians / 2));
					ArcAddPoint(centerX, centerY, radius, startAngle + numberOfRadians);
				}
				else
				{
					ArcAddPoint(centerX, centerY, radius, startAngle);
					ArcAddPoint(centerX, centerY, radius, startAngle - (numberOfRadians / 2));
					ArcAddPoint(centerX, centerY, radius, startAngle - numberOfRadians);
				}
			}
			finally
			{
				Points.EndUpdate();
			}
			UpdateBounds();
		}

		/// <summary>
		/// Draws the shape
		/// </summary>
		/// <param name="grapher"></param>
		/// <param name="graphics"></param>
		/// <param name="clipArea"></param>
		/// <param name="mode"></param>
		public override void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode mode)
		{
			double startAngle = 0;
			double endAngle = 0;
			// First check to see if the Points are colinear, as the draw function blows up.
			if (Points.Count == 3)
			{
				// Angles in degrees from the first point to the second and to the third; a
				// difference under 0.1 degree is treated as a straight line.
				startAngle = (180.0 * Globals.Angle2D(Points[0], Points[1])) / Math.PI;
				endAngle = (180.0 * Globals.Angle2D(Points[0], Points[2])) / Math.PI;
			}
			// While rubber-banding, two dashed radii from the centre to both end points are drawn
			// as a two-part polyline beginning at indices 0 and 2.
			if (mode == DrawMode.RubberPen && Points.Count == 3)
			{
				// construct a new shape that goes from the first point to the center, to the other point
				// also drawn with a dashed pen
				if (Math.Abs(startAngle - endAngle) >= 0.1)
				{
					PointReal r = new PointReal(0, 0);
					Shape line = new PolylineShape(new PointReal[4] { r, r, r, r });
					line.BeginUpdate();
					line.Points[0] = new PointReal(CenterX, CenterY);
					line.Points[1] = Points[0];
					line.Points[2] = new PointReal(CenterX, CenterY);
					line.Points[3] = Points[2];
					line.Points.Parts.Add(0);
					line.Points.Parts.Add(2);
					line.EndUpdate();
					line.Draw(grapher, graphics, clipArea, mode);
				}
			}
			if (Points.Count == 3 && (Math.Abs(startAngle - endAngle) >= 0.1))
			{
                Vector points;
                int prev = 0;
				// make more curve points if drawing to a printer
				if (grapher.IsPrinter)
				{
					prev = _NumPointsInCurve;
					// A printer gets more curve points in proportion to its resolution ratio; the
					// count is restored after drawing.
					_NumPointsInCurve = (int)(_NumPointsInCurve * grapher.PrinterRatio);
					MakeCurvePoints();
				}
                Vector vector;
			    switch (ArcStyle)
				{
					case ArcStyle.Opened:
						DrawPoints.DrawAsOpened(grapher, graphics, clipArea, Bounds, PenStyle, TransformMatrix, mode);
						break;
					case ArcStyle.Pie:
						// A pie is drawn as the curve, then the centre, then the first curve point
						// again, closing the slice. The swapped vector is always restored so the
						// stored curve stays the plain arc.
						vector = new Vector(_CurvePoints.Count + 2);
						points = _CurvePoints;
						try
						{
							vector.CopyFrom(_CurvePoints);
							vector.Add(CenterX, CenterY);
							vector.Add(_CurvePoints[0]);
							_CurvePoints = vector;
							base.Draw(grapher, graphics, clipArea, mode);
						}
						finally
						{
							_CurvePoints = points;
						}
						break;
					case ArcStyle.Chord:
						// A chord closes the curve straight back to its first point.
						vector = new Vector(_CurvePoints.Count + 2);
						points = _CurvePoints;
						try
						{
							vector.CopyFrom(_CurvePoints);
							vector.Add(_CurvePoints[0]);
							_CurvePoints = vector;
							base.Draw(grapher, graphics, clipArea, mode);
						}
						finally
						{
							_CurvePoints = points;
						}
						break;
					default:
						DrawPoints.DrawAsOpened(grapher, graphics, clipArea, this.Bounds, this.PenStyle, TransformMatrix, mode);
						break;
				}
				// restore the normal amount of curve points after drawing to a printer
				if (grapher.IsPrinter)
				{
					_NumPointsInCurve = prev;
					MakeCurvePoints();
				}
			}
			else
			{
				// don't bother trying to draw a curve if all the points are colinear
				Points.DrawAsOpened(grapher, graphics, clipArea, this.Bounds, this.PenStyle, TransformMatrix, mode);
			}

		}

        
		#endregion
		#region Point Oriented
		public override void Centroid(out PointReal c)
		{
			CalcCenterRadius();
			c = new PointReal(CenterX, CenterY);
		}

		public void CalcCenterRadius()
		{
			double x1;
            double y1;
            double a;
            double b;
            double c;
            double d;
            double e;
            double f;
            double g;
            double numerator;

			// Zero centre and radius mean there is no circle: fewer than three points, or colinear
			// points.
			CenterX = 0;
			CenterY = 0;
			Radius = 0;

			if (Points.Count != 3)
				return;

			x1 = Points[0].X;
			y1 = Points[0].Y;
			double x2 = Points[1].X;
			double y2 = Points[1].Y;
			double x3 = Points[2].X;
			double y3 = Points[2].Y;
			a = x2 - x1;
			b = y2 - y1;
			c = x3 - x1;
			d = y3 - y1;
			e = a * (x1 + x2) + b * (y1 + y2);
			f = c * (x1 + x3) + d * (y1 + y3);
			// g is twice the cross product of the two chords and is zero exactly when the three
			// points are colinear; the centre follows from the two perpendicular-bisector
			// equations.
			g = 2 * (a * (y3 - y2) - b * (x3 - x2));

			numerator = (d * e - b * f);
			if (g == 0)
				return;
			CenterX = (numerator) / g;
			numerator = (a * f - c * e);
			CenterY = (numerator) / g;
			Radius = Math.Sqrt((x1 - CenterX) * (x1 - CenterX) + (y1 - CenterY) * (y1 - CenterY));
		}

		public bool IsColinear()
		{
			double x1;
            double y1;
            double a;
            double b;
			double c;

			if (Points.Count != 3)
				return true;

			x1 = Points[0].X;
			y1 = Points[0].Y;
			double x2 = Points[1].X;
			double y2 = Points[1].Y;
			double x3 = Points[2].X;
			double y3 = Points[2].Y;
			a = x2 - x1;
			b = y2 - y1;
			// Uses the same determinant as g in CalcCenterRadius, so this test agrees with when no
			// centre is computed.
			c = 2 * (a * (y3 - y2) - b * (x3 - x2));
			return (c == 0);
		}


		/// <summary>
		/// Returns the starting angle in radians between 0 and 2π
		/// </summary>
		/// <returns></returns>
		public double StartAngle()
		{
			CalcCenterRadius();
			// A clockwise arc is reported counter-clockwise, beginning at the third point.
			if (Points.RotatesClockWise())
				return NormalizeAngle(Globals.Angle2D(new PointReal(CenterX, CenterY), Points[2]));
			else
				return NormalizeAngle(Globals.Angle2D(new PointReal(CenterX, CenterY), Points[0]));
		}

		/// <summary>
		/// Returns the ending angle in radians between 0 and 2π
		/// </summary>
		/// <returns></returns>
		public double EndAngle()
		{
			CalcCenterRadius();
			if (Points.RotatesClockWise())
				return NormalizeAngle(Globals.Angle2D(new PointReal(CenterX, CenterY), Points[0]));
			else
				return NormalizeAngle(Globals.Angle2D(new PointReal(CenterX, CenterY), Points[2]));
		}

		/// <summary>
		/// Returns the sweep angle in radians
		/// </summary>
		/// <returns></returns>
		public double SweepAngle()
		{
			// The result can be negative when the arc crosses angle zero; it is not wrapped into 0
			// to 2π.
			double angle = EndAngle() - StartAngle();
			return angle;
		}
		#endregion

		#region Control Points
		/// <summary>
		/// Retrieve the points that will be used to display selection points
		/// </summary>
		/// <returns></returns>
		public override Vector GetControlPoints()
		{
			PointReal p3, p4;
			// Control points: indices 0 to 2 are the defining points, 3 is the move handle, 4 is
			// the rotate handle.
			Vector temp = new Vector(Points.Count + 2);
			temp.CopyFrom(Points);
			MoveAndRotateControlPts(out p3, out p4);
			temp.Add(p3);
			temp.Add(p4);
			return temp;
		}

		/// <summary>
		/// Changes a control point
		/// </summary>
		/// <param name="Index"></param>
		/// <param name="Value"></param>
		public override void UpdateControlPoint(int Index, PointReal Value)
		{
			if (Index <= 2)
			{
				// if just modifying one of the end points, update both the points and the curve points
				// to reflect the new location of this point.  DONT update the actual points.
				base.UpdateControlPoint(Index, Value);
			}
			else
			{
				PointReal p1, p2;
				// The handles are recalculated from the current points so deltas are taken from
				// where the handles are now.
				MoveAndRotateControlPts(out p1, out p2);
				if (Index == 3)
				{
					// the center point of the circle was moved, so just translate the shape
					MatrixReal m = MatrixReal.Translate2D(Value.X - p1.X, Value.Y - p1.Y);
					for (int t = 0; t < Points.Count; t++)
						Points[t] = MatrixReal.TransformPoint2D(Points[t], m);
				}
				else if (Index == 4)
				{
					// the "rotate" point was changed.  Figure out the angle change, and rotate the shape
					// by this amount, around the center point.
					double angle = Globals.Angle2D(p2, p1);
					double newAngle = Globals.Angle2D(Value, p1);
					MatrixReal m = MatrixReal.Rotate2D(newAngle - angle, p1);
					for (int t = 0; t < Points.Count; t++)
						Points[t] = MatrixReal.TransformPoint2D(Points[t], m);
				}
			}
		}
		#endregion

		#region Miscellaneous
		public override bool ContainsValidInfo()
		{
			return Points.Count == 3 && !IsColinear();
		}

		public override bool IsClosed()
		{
			return _ArcStyle != ArcStyle.Opened;
		}
		#endregion

		/// <summary>
		/// Determines if a point is near the shape
		/// </summary>
		/// <param name="point"></param>
		/// <param name="aperture"></param>
		/// <param name="distance"></param>
		/// <param name="selectPickingInside"></param>
		/// <param name="useDrawPoints"></param>
		/// <returns></returns>
		public override int PointCode(PointReal point, double aperture, ref double distance, bool selectPickingInside, bool useDrawPoints)
		{
			// Hit testing uses the same closed outlines as drawing, so Pie and Chord are tested
			// against the closed polygon.
			Vector temp, save;
			switch (this.ArcStyle)
			{
				case ArcStyle.Opened:
					return base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
				case ArcStyle.Pie:
					temp = new Vector(_CurvePoints.Count + 2);
					save = _CurvePoints;
					try
					{
						temp.CopyFrom(_CurvePoints);
						temp.Add(CenterX, CenterY);
						temp.Add(_CurvePoints[0]);
						_CurvePoints = temp;
						return base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
					}
					finally
					{
						_CurvePoints = save;
					}
				case ArcStyle.Chord:
					temp = new Vector(_CurvePoints.Count + 2);
					save = _CurvePoints;
					try
					{
						temp.CopyFrom(_CurvePoints);
						temp.Add(_CurvePoints[0]);
						_CurvePoints = temp;
						return base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
					}
					finally
					{
						_CurvePoints = save;
					}
				default:
					return base.PointCode(point, aperture, ref distance, selectPickingInside, useDrawPoints);
			}
		}
	}

}
