/*
 * Turns three control points (start, a point on the arc, end) into a sampled polyline that the
 * closed-shape base class draws, bounds and hit-tests. CalcCenterRadius finds the circle through
 * the three points, and MakeCurvePoints samples that circle from the first point to the third in
 * the direction the points turn. UpdateBounds rebuilds the sample and the bounds, so it has to run
 * again whenever the points or the segment count change. Draw and PointCode briefly swap the
 * sample for a copy that is closed through the center (pie) or back to its first point (chord),
 * and restore it in a finally block. Two extra handles, one to move and one to rotate, let the
 * whole arc be dragged or turned.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace Lorbefen.BrimeNia.Core
{
	//=========================================================================================
	/// <summary>
	/// Circular arc shape
	/// </summary>
	//=========================================================================================
      
	public class ArcShape : ClosedShape 
	{  
		/// <summary>
		/// Count of sampled points along the curve; MakeCurvePoints divides the sweep by this value
		/// minus one, so the sample spans that many segments.
		/// </summary>
		private int _NumPointsInCurve;
		/// <summary>
		/// Curve sample returned by GetDrawPoints; Draw and PointCode replace it for the duration
		/// of one call and then put it back.
		/// </summary>
		private Vector _CurvePoints;
		/// <summary>
		/// Center and radius are cached by CalcCenterRadius and are all zero when there aren't
		/// exactly three points or the points are colinear.
		/// </summary>
		private double _CenterX;
		private double _CenterY;
		private double _Radius;
		private ArcStyle _ArcStyle;
		public double CenterX {get{return _CenterX;} set{_CenterX = value;}}
		public double CenterY {get{return _CenterY;} set{_CenterY = value;}}
		public double Radius {get{return _Radius;} set{_Radius = value;}}
		public ArcStyle ArcStyle { get { return _ArcStyle; } set { _ArcStyle = value; } }

		//-----------------------------------------------------------------------------------------
		public ArcShape(int numPoints) : base(numPoints, false)
		{
		}

		//-----------------------------------------------------------------------------------------
		public ArcShape(int numPoints, bool canGrow) : base(numPoints, canGrow)
		{
		}

		//-----------------------------------------------------------------------------------------
		public ArcShape() : this(PointReal.Empty, PointReal.Empty, PointReal.Empty)
		{
		}

		//-----------------------------------------------------------------------------------------
		public ArcShape(PointReal p1, PointReal p2, PointReal p3) : 
			base( new PointReal[] { p1, p2, p3 }, false)
		{
			// Style comes from the global preferences when the arc is created; LoadFromStream
			// overwrites it.
			ArcStyle = Globals.Preferences.ArcStyle;
		}

		//-----------------------------------------------------------------------------------------
		public int NumPointsInCurve
		{
			get
			{
				return _NumPointsInCurve;
			}

			set
			{
				// Regenerates only on a real change, since UpdateBounds rebuilds the whole sample
				// and the bounds.
				if(value != _NumPointsInCurve)
				{
					_NumPointsInCurve = value;
					UpdateBounds(null);
				}
			}
		}

		//-----------------------------------------------------------------------------------------
		private void MoveAndRotateControlPts(out PointReal MovePt, out PointReal RotatePt)
		{
             // The move handle is the global rotate point when that point is valid, otherwise the
             // arc center.
             if (!Globals.Preferences.GRotatePoint.IsInvalid() )
                MovePt = Globals.Preferences.GRotatePoint;
            else
            {
                CalcCenterRadius();
                MovePt = Globals.Point2D(CenterX, CenterY);
            }
             // The rotate handle sits three quarters of a radius to the right of the move handle;
             // for example, center (0,0) and radius 4 put it at (3,0).
             RotatePt = Globals.Point2D(MovePt.X + Radius * .75, MovePt.Y);
        }

		//-----------------------------------------------------------------------------------------
		public static double NormalizeAngle(double angle)
		{
			// Adds one full turn to negative angles only; for example, -0.5 becomes Deg360 - 0.5.
			// An angle below minus one turn stays negative.
			double result = angle;
			if (result < 0)
				result += Globals.Deg360;
			return result;
		}

		//-----------------------------------------------------------------------------------------
		protected override Vector GetDrawPoints()
		{
			return _CurvePoints;
		}

		//-----------------------------------------------------------------------------------------
		public override void Initialize()
		{
			base.Initialize();
			// The segment count comes from preferences and is raised to at least 3, and the curve
			// vector is allocated with that capacity.
			_NumPointsInCurve = Globals.Preferences.ArcSegs;
			if(_NumPointsInCurve < 3)
			{
				_NumPointsInCurve = 3;
			}
			_CurvePoints = new Vector(_NumPointsInCurve);
		}

		//-----------------------------------------------------------------------------------------
		public override void LoadFromStream(BinaryReader r)
		{
			base.LoadFromStream(r);
			// Read order must match SaveToStream: base data, then an Int32 segment count, then one
			// byte for the style.
			_NumPointsInCurve = r.ReadInt32();
			ArcStyle = (ArcStyle)r.ReadByte();
			// Keeps any vector that Initialize already allocated.
			if(_CurvePoints == null)
            {
				_CurvePoints = new Vector(_NumPointsInCurve);
            }
			// An arc is held at exactly its three control points.
			Points.CanGrow = false;
			// Curve points are not stored, so the sample and bounds are rebuilt from the loaded
			// control points.
			UpdateBounds(null); // THIS LINE CORRECTS THE DRAW ISSUES
		}
		//-----------------------------------------------------------------------------------------
		public override void SaveToStream(BinaryWriter w)
		{
			base.SaveToStream(w);
			w.Write(_NumPointsInCurve);
			byte ArcS = (byte)ArcStyle;
			w.Write(ArcS);
		}

		//-----------------------------------------------------------------------------------------
		public void MakeCurvePoints()
		{
			// The center is recomputed on each call so the sample follows the current points.
			CalcCenterRadius();
            int i;
            // With colinear points there is no circle, so the sample is just the control points,
            // which gives a straight line.
            if (IsColinear())
            {
                _CurvePoints.Clear();
                for (i = 0; i < Points.Count; i++)
                    _CurvePoints.Add(Points[i]);
            }
            else
            {
                double spanAng;
                double pointAng, nextAng, startAngle, endAngle;
                PointReal center = Globals.Point2D(CenterX, CenterY);
                // Angles from the center to the first and third points are taken into the
                // nonnegative range so the comparisons below work on a single turn.
                startAngle = NormalizeAngle(Globals.Angle2D(center, Points[0]));
                endAngle = NormalizeAngle(Globals.Angle2D(center, Points[2]));
                // For clockwise points the step is negative. If end > start, the sweep goes the
                // long way round: Deg360 - (end - start). For example, start 0.5 and end 1.5 with
                // 5 points gives a step of -(Deg360 - 1)/4.
                if (Points.RotatesClockWise())
                {
                    spanAng = (endAngle > startAngle) ?
                            (Globals.Deg360 - (endAngle - startAngle)) / (_NumPointsInCurve - 1) :
                            (startAngle - endAngle) / (_NumPointsInCurve - 1);
                    spanAng = -spanAng;
                }
                else
                {
                    // For counterclockwise points with start 1.0, end 2.0 and 5 points, the step
                    // is 0.25, giving samples at 1.0, 1.25, 1.5, 1.75 and 2.0.
                    spanAng = (endAngle > startAngle) ?
                          (endAngle - startAngle) / (_NumPointsInCurve - 1) :
                          (Globals.Deg360 - (startAngle - endAngle)) / (_NumPointsInCurve - 1);
                }

                _CurvePoints.Clear();
                nextAng = startAngle;
                // The first sample is at the start angle, and after count minus one steps the last
                // sample lands on the end angle.
                for (i = 0; i < _NumPointsInCurve; i++)
                {
                    pointAng = nextAng;
                    // Wraps the angle back into one turn; because cos and sin are periodic, this
                    // changes the stored value but not the point's position.
                    if (pointAng > Globals.Deg360)
                        pointAng -= Globals.Deg360;
                    else if (pointAng < 0)
                        pointAng += Globals.Deg360;
                    _CurvePoints.Add(Globals.Point2D(CenterX + Radius * Math.Cos(pointAng), CenterY + Radius * Math.Sin(pointAng)));
                    nextAng += spanAng;
                }
            }
		}
		
		//-----------------------------------------------------------------------------------------
		public override void UpdateBounds(Grapher grapher)
		{
			// Any point count other than three leaves the bounds as they were.
			if (Points.Count != 3) return;
			if (_CurvePoints == null)
			{
				// Allocates the vector lazily, falling back to the preference segment count when
				// none has been set.
				if(_NumPointsInCurve <= 0)
					_NumPointsInCurve = Globals.Preferences.ArcSegs;
				_CurvePoints = new Vector(_NumPointsInCurve);
			}
			MakeCurvePoints();
			// The sample's bounds are widened to include the center so pie wedges fit. For
			// example, points at 60°, 90° and 120° on a radius of 2 around the origin span Y from
			// about 1.73 to 2, and the center pulls Ymin down to 0.
			Bounds = _CurvePoints.Bounds;
			RectReal rc = Bounds;
			if (CenterX > rc.Xmax) rc.Xmax = CenterX;
			if (CenterX < rc.Xmin) rc.Xmin = CenterX;
			if (CenterY > rc.Ymax) rc.Ymax = CenterY;
			if (CenterY < rc.Ymin) rc.Ymin = CenterY;
			Bounds = rc; 
			// Transform Bounds
			if (TransformMatrix != null) 
				Bounds = Globals.TransformBoundingBox2D(Bounds, TransformMatrix);
		}

		//-----------------------------------------------------------------------------------------
		private void ArcAddPoint(double CX, double CY, double R, double ang)
		{
			// Converts polar coordinates around the given center to a Cartesian point.
			Points.Add(Globals.Point2D(CX + R * Math.Cos(ang), CY + R * Math.Sin(ang)));
		}

		//-----------------------------------------------------------------------------------------
		public void SetArc(double centerX, double centerY, double radius,
			double startAngle, double numberOfRadians, bool isCounterClockWise)
		{
			// BeginUpdate and EndUpdate bracket the three additions, and finally makes sure
			// EndUpdate runs even if an addition throws.
			Points.BeginUpdate();
			try
			{
				Points.Clear();
				// The middle point sits at half the sweep, so the three points fix both the circle
				// and the direction. For example, start 0 with a counterclockwise sweep of π gives
				// points at 0, π/2 and π.
				if (isCounterClockWise)
				{
					ArcAddPoint(centerX, centerY, radius, startAngle);
					ArcAddPoint(centerX, centerY, radius, startAngle + numberOfRadians / 2);
					ArcAddPoint(centerX, centerY, radius, startAngle + numberOfRadians);
				}
				else
				{
					ArcAddPoint(centerX, centerY, radius, startAngle);
					ArcAddPoint(centerX, centerY, radius, startAngle - numberOfRadians / 2);
					ArcAddPoint(centerX, centerY, radius, startAngle - numberOfRadians);
				}
			}
			finally
			{
				Points.EndUpdate();
			}
			UpdateBounds(null);
		}

		//-----------------------------------------------------------------------------------------
		public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, 
			RectReal clipArea, Region region, ShapeDrawMode drawMode)
		{
			// The angles are measured from the first point to the second and to the third, in
			// degrees. When they differ by less than .1 degree, the points are nearly in line and
			// the control points are drawn as an open line instead.
			double startAngle = 0, endAngle = 0;
			if (Points.Count == 3)
			{
				startAngle = Globals.Rad2Deg * Globals.Angle2D(Points[0], Points[1]);
				endAngle = Globals.Rad2Deg * Globals.Angle2D(Points[0], Points[2]);
			}
            // While rubber-banding, two radius lines are drawn from the center to the first and
            // last points. They form a four-point polyline whose parts start at 0 and 2, so the
            // two lines stay separate.
            if (drawMode == ShapeDrawMode.RubberPen)
                if (Points.Count == 3 && Math.Abs(startAngle - endAngle) >= .1)
                {
                    PointReal p = Globals.Point2D(0, 0);
                    BaseShape shape = new PolylineShape(new PointReal[] { p, p, p, p });
 
                    shape.BeginUpdate();
                    {
                        shape.Points[0] = Globals.Point2D(CenterX, CenterY);
                        shape.Points[1] = Points[0];
                        shape.Points[2] = Globals.Point2D(CenterX, CenterY);
                        shape.Points[3] = Points[2];
                        shape.Points.Parts.Add(0);
                        shape.Points.Parts.Add(2);
                    }
 
                    shape.EndUpdate();
 
                    shape.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
                
                }
            
            if (Points.Count == 3 &&
				Math.Abs(startAngle - endAngle) >= .1 )
			{	
				int saveNumPointsInCurve = 0;
				// For a printer, the sample count is scaled by PrinterFactor and the curve
				// rebuilt, then restored after drawing; for example, 36 segments with a factor of
				// 2 become 72.
				if (grapher.IsPrinter)
				{
					saveNumPointsInCurve = _NumPointsInCurve;
					_NumPointsInCurve = (int)(_NumPointsInCurve * grapher.PrinterFactor());
					MakeCurvePoints();
				}
				// Opened and unrecognised styles draw the sample as an open line.
				switch (ArcStyle)
				{
					case ArcStyle.Opened:
						DrawPoints.DrawOpened(grapher, graphics, clipArea, Bounds, PenStyle, TransformMatrix, drawMode);
						break;

					case ArcStyle.Pie:
					{
						// The pie closes the sample through the center and back to its first
						// point. The base draw reads this through GetDrawPoints, and finally
						// restores the original sample.
						Vector savedPoints = _CurvePoints;
						try
						{
							Vector arrow = new Vector(_CurvePoints.Count + 2);
							arrow.CopyFrom(_CurvePoints);
							arrow.Add(CenterX, CenterY);
							arrow.Add(_CurvePoints[0]);
							_CurvePoints = arrow;
							base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
						}
						finally
						{
							_CurvePoints = savedPoints;
						}
						break;
					}
					// The chord closes the sample straight back to its first point.
					case ArcStyle.Chord:
					{
						Vector savedPoints = _CurvePoints;
						try
						{
							Vector arrow = new Vector(_CurvePoints.Count + 2);
							arrow.CopyFrom(_CurvePoints);
							arrow.Add(_CurvePoints[0]);
							_CurvePoints = arrow;
							base.Draw(grapher, ref bitmap, graphics, clipArea, region, drawMode);
						}
						finally
						{
							_CurvePoints = savedPoints;
						}
						break;
					}
					default:
						DrawPoints.DrawOpened(grapher, graphics, clipArea, Bounds, PenStyle, TransformMatrix, drawMode);
						break;
				}
				if (grapher.IsPrinter)
				{
					_NumPointsInCurve = saveNumPointsInCurve;
					MakeCurvePoints();
				}
			}
			else
			{
				// Degenerate arcs fall back to the raw control points.
				Points.DrawOpened(grapher, graphics, clipArea, Bounds, PenStyle, TransformMatrix, drawMode);
			}
		}
        
		//-----------------------------------------------------------------------------------------
		public override void Centroid(out double cx, out double cy)
		{
			// The centroid reported is the circle center, not the center of area.
			CalcCenterRadius();
			cx = CenterX;
			cy = CenterY;
		}

		//-----------------------------------------------------------------------------------------
		public void CalcCenterRadius()
		{
			// The fields are reset first, so degenerate input leaves them at zero.
			CenterX = 0;
			CenterY = 0;
			Radius = 0;
			if (Points.Count != 3) return;
			double x1 = Points[0].X;
			double y1 = Points[0].Y;
			double x2 = Points[1].X;
			double y2 = Points[1].Y;
			double x3 = Points[2].X;
			double y3 = Points[2].Y;

			// Get the edges.
			double A12 = x2 - x1;
			double B12 = y2 - y1;
			double A13 = x3 - x1;
			double B13 = y3 - y1;

			// Calculate the product of the points.
			double C12 = A12 * (x1 + x2) + B12 * (y1 + y2);
			double C13 = A13 * (x1 + x3) + B13 * (y1 + y3);

			// Calculate D.
			double D = (2 * ( A12 * (y3 - y2) - B12 * (x3 - x2)));

			// If D is 0 then the three points are colinear.
			if (D == 0) return;

			// Find the center.
			CenterX = (B13 * C12 - B12 * C13) / D;
			CenterY = (A12 * C13 - A13 * C12) / D;
			Radius =  Math.Sqrt((x1-CenterX)*(x1-CenterX)+(y1-CenterY)*(y1-CenterY));
		}

		//-----------------------------------------------------------------------------------------
		public bool IsColinear()
		{
			// Uses the same D as CalcCenterRadius; any point count other than three counts as
			// colinear.
			if (Points.Count != 3) return true;
			double A12, B12, D;
			double x1 = Points[0].X;
			double y1 = Points[0].Y;
			double x2 = Points[1].X;
			double y2 = Points[1].Y;
			double x3 = Points[2].X;
			double y3 = Points[2].Y;

			// Get the edges
			A12 = x2 - x1;
			B12 = y2 - y1;

			// Calculate D
			D = 2 * (A12 * (y3 - y2) - B12 * (x3 - x2));
			return D == 0;
		}

		//-----------------------------------------------------------------------------------------
		public double StartAngle()
		{
			CalcCenterRadius();
			// The start is chosen by rotation direction so that start to end always runs
			// counterclockwise; for clockwise points the third point becomes the start.
			return NormalizeAngle(!Points.RotatesClockWise() ? 
				Globals.Angle2D(Globals.Point2D(CenterX, CenterY), Points[0]):
				Globals.Angle2D(Globals.Point2D(CenterX, CenterY), Points[2]));
		}
        
		//-----------------------------------------------------------------------------------------
		public double EndAngle()
		{
			CalcCenterRadius();
			return NormalizeAngle(!Points.RotatesClockWise() ? 
				Globals.Angle2D(Globals.Point2D(CenterX, CenterY), Points[2]) :
				Globals.Angle2D(Globals.Point2D(CenterX, CenterY), Points[0]));
		}

		//-----------------------------------------------------------------------------------------
		public double SweepAngle()
		{
			// This is a plain difference, so it is negative when the end wraps past zero; for
			// example, start 5.5 and end 0.5 give -5.0.
			return EndAngle() - StartAngle();
		}

		//-----------------------------------------------------------------------------------------
		public override Vector GetControlPoints(Grapher grapher)
		{
			// Indices 0 to 2 are the arc points, 3 is the move handle and 4 is the rotate handle;
			// UpdateControlPoint relies on this order.
			Vector controlPoints = new Vector(Points.Count+2);
			controlPoints.CopyFrom(Points);
			PointReal MovePt, RotatePt;
			MoveAndRotateControlPts(out MovePt, out RotatePt);
			controlPoints.Add(MovePt);
			controlPoints.Add(RotatePt);
			return controlPoints;
		}

		//-----------------------------------------------------------------------------------------
		public override void UpdateControlPoint(Grapher grapher, int index, PointReal value)
		{ 
			// Indices 0 to 2 edit the arc points through the base class.
			if ( index <= 2) 
				base.UpdateControlPoint(grapher, index, value);
			else
			{ 
				PointReal MovePt, RotatePt;
				MoveAndRotateControlPts(out MovePt, out RotatePt);
				if(index == 3) //moving
				{
					// All three points are shifted by the offset from the current move handle to
					// the dragged position.
					MatrixReal matTranslate = Globals.Translate2D
						(value.X - MovePt.X, value.Y - MovePt.Y );

					for (int i = 0; i < Points.Count; i++)
						Points[i] = Globals.TransformPoint2D(Points[i], matTranslate);
				}
				else if(index == 4) //rotating
				{
					// The points turn about the move handle by the difference between the angles
					// of the dragged position and of the current rotate handle.
					double angX = Globals.Angle2D(RotatePt, MovePt);
					double angY = Globals.Angle2D(value, MovePt);

					MatrixReal r = Globals.Rotate2D(angY - angX, MovePt);
					for (int i = 0; i < Points.Count; i++)
						Points[i] = Globals.TransformPoint2D(Points[i], r);
				}
			}
        }
        
		//-----------------------------------------------------------------------------------------
		public override bool ContainsValidInfo()
		{ 
			// Valid only when the three points define a circle.
			return Points.Count == 3 && !IsColinear();
        }

		//-----------------------------------------------------------------------------------------
		public override bool IsClosed()
		{
			// Pie and chord arcs count as closed, as does any other style except Opened.
			return _ArcStyle != ArcStyle.Opened;
		}

		//-----------------------------------------------------------------------------------------
		public override int PointCode(PointReal point, double aperture,
			ref double distance, bool selectPickingInside, bool useDrawPoints)
		{
			// Hit testing closes the sample the same way Draw does, so picking matches what is
			// drawn.
			switch (_ArcStyle)
			{
				case ArcStyle.Opened:
					return base.PointCode(point, aperture, ref distance,
						selectPickingInside, useDrawPoints);

				case ArcStyle.Pie:
				{
					Vector savedPoints = _CurvePoints;
					try
					{
						Vector arrow = new Vector(_CurvePoints.Count + 2);
						arrow.CopyFrom(_CurvePoints);
						arrow.Add(CenterX, CenterY);
						arrow.Add(_CurvePoints[0]);
						_CurvePoints = arrow;
						return base.PointCode(point, aperture, ref distance,
							selectPickingInside, useDrawPoints);
					}
					finally
					{
						_CurvePoints = savedPoints;
					}
				}
				case ArcStyle.Chord:
				{
					Vector savedPoints = _CurvePoints;
					try
					{
						Vector arrow = new Vector(_CurvePoints.Count + 2);
						arrow.CopyFrom(_CurvePoints);
						arrow.Add(_CurvePoints[0]);
						_CurvePoints = arrow;
						return base.PointCode(point, aperture, ref distance,
							selectPickingInside, useDrawPoints);
					}
					finally
					{
						_CurvePoints = savedPoints;
					}
				}
				default:
					return base.PointCode(point, aperture, ref distance,
						selectPickingInside, useDrawPoints);
			}
		}
	} // End ArcShape

}
