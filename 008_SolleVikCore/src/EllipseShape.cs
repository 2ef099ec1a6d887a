/*
 * Models an ellipse as two opposite corners of its unrotated bounding box in Points, plus a
 * rotation angle about the box centre. The outline drawn is the polygon in curvePoints, which
 * MakeCurvePoints rebuilds whenever the corners, the angle or the segment count change.
 * GetControlPoints, UpdateControlPoint and GetControlPointType share one handle order: eight box
 * handles, then move (8) and rotate (9). Editing a handle rebuilds the rotated box, changes it,
 * and derives new corners and a new angle from it. The segment count and angle are stored after
 * the base shape data.
 */
using System;
using System.IO;
using System.Drawing;

namespace SolleVik.Core {
	
	public
	class EllipseShape : ClosedShape
	{
		protected override int GetTypeID()
		{
			return (int)ShapeType.Ellipse;
		}

		/// <summary>
		/// This is the number of samples around the outline. Initialize raises it to at least 80,
		/// and UpdateBounds raises it to at least 50 when it creates curvePoints.
		/// </summary>
		private int _numPointsInCurve;
		protected Vector curvePoints;
		private double _RotationAngle;

		public EllipseShape() : this(PointReal.Empty, PointReal.Empty)
		{
		}

		public EllipseShape(PointReal p1, PointReal p2) : base(new PointReal[]{p1 , p2}, false)
		{
		}

		public double RotationAngle 
		{ 
			get { return _RotationAngle; }
			set 
			{
				_RotationAngle = value;
				// Setting the angle rebuilds the outline and bounds at once.
				UpdateBounds();
			}
		}

		public int NumPointsInCurve 
		{ 
			get { return _numPointsInCurve; }
			set { 
					if (_numPointsInCurve != value)
					{
						_numPointsInCurve = value;
						// The existing vector is trimmed or padded before UpdateBounds resamples
						// it.
						if (curvePoints != null && curvePoints.Count != _numPointsInCurve)
							curvePoints.SetCount(_numPointsInCurve);
						UpdateBounds();
					}
				}  
		}

		private void MoveAndRotateControlPts(out PointReal MovePt, out PointReal RotatePt)
		{
			// The move handle is the preference point when one is set, and otherwise the box
			// centre. The rotate handle lies level with it, two thirds of the half-width to the
			// right. For corners at x 0 and 6, the move point is at x 3 and the rotate point at x
			// 5.
			if (Globals.Preferences.GRotatePoint.HasValue)
				MovePt = Globals.Preferences.GRotatePoint.Value;
			else
			{
				MovePt.X = (Points[0].X + Points[1].X) / 2;
				MovePt.Y = (Points[0].Y + Points[1].Y) / 2;
			}
			RotatePt.Y = MovePt.Y;
			RotatePt.X = MovePt.X + (Math.Max(Points[0].X, Points[1].X) - MovePt.X) / 1.5;
		}

		protected 
		override Vector GetDrawPoints()  
		{
			// The base class draws these sampled points rather than the two corners.
			return curvePoints;
		}

		public
		override void Initialize()
		{
			base.Initialize();
			_numPointsInCurve = Globals.Preferences.EllipseSegs;
			if (_numPointsInCurve < 80)
				_numPointsInCurve = 80;
			curvePoints = new Vector(_numPointsInCurve);
			curvePoints.SetCount(_numPointsInCurve);
		}

		public
		override void LoadFromStream(System.IO.BinaryReader r)
		{
			base.LoadFromStream(r);
			// Fields are read in the same order SaveToStream writes them: base data, then the
			// count, then the angle.
			_numPointsInCurve = r.ReadInt32();
			_RotationAngle = r.ReadDouble();
			if (curvePoints == null)
				curvePoints = new Vector(_numPointsInCurve);
			Points.CanGrow = false;
			UpdateBounds();										 
		}		
		
		public
		override void SaveToStream(System.IO.BinaryWriter w)
		{
			base.SaveToStream(w);
			w.Write(_numPointsInCurve);
			w.Write(_RotationAngle);
		}		
		
		public 
		override void UpdateBounds()  
		{
			// Bounds are only recomputed when both corners exist; otherwise they are left as they
			// were.
			if (Points.Count == 2)
			{           
				if (curvePoints == null)
				{
					if (_numPointsInCurve < 50)
						_numPointsInCurve = 50;
					curvePoints = new Vector(_numPointsInCurve);
				}
				MakeCurvePoints();				
				// These are the bounds of the rotated outline, transformed by TransformMatrix when
				// one is set.
				Bounds = (TransformMatrix == null) ? curvePoints.Bounds : MatrixReal.TransformBoundingBox2D(curvePoints.Bounds, TransformMatrix); 
			}
		}

		public 
		override void UpdateControlPoint(int index, PointReal value)  
		{
			Points.BeginUpdate();
			try
			{
				// Builds a closed ring of box corners: 0 is the min corner, 1 is (maxX, minY), 2
				// is the max corner, 3 is (minX, maxY), and 4 repeats 0. The ring is then rotated
				// about the centre so it matches the handles on screen.
				Vector CtrPoints = new Vector(5);
				RectReal Rect;
				Rect.Emin = Points[0];
				Rect.Emax = Points[1];
				Rect = Globals.ReorderRect2D(Rect);

				CtrPoints.Add(Rect.Emin);
				CtrPoints.Add(new PointReal(Rect.Emax.X, Rect.Emin.Y));
				CtrPoints.Add(Rect.Emax);
				CtrPoints.Add(new PointReal(Rect.Emin.X, Rect.Emax.Y));
				CtrPoints.Add(Rect.Emin);

				double midX, midY;
				if (_RotationAngle != 0)
				{
					MatrixReal R;

					midX = (Rect.Emin.X + Rect.Emax.X) / 2;
					midY = (Rect.Emin.Y + Rect.Emax.Y) / 2;
					R = MatrixReal.Rotate2D(_RotationAngle, new PointReal(midX, midY));
					
					for (int i = 0; i < CtrPoints.Count; i++)
						CtrPoints[i] = MatrixReal.TransformPoint2D(CtrPoints[i], R);
				}

				MatrixReal T;
                PointReal MovePt, RotatePt;

				// Even handles 0, 2, 4 and 6 are corners and set ring points 0, 1, 2 and 3
				// directly; odd handles are edge midpoints and move the corners of their side
				// through Globals.Perpend. Ring point 4 is kept equal to point 0 so the ring stays
				// closed.
				switch (index) 
				{
					case 0 :
						CtrPoints[0] = value;
						CtrPoints[4] = value;
						CtrPoints[3] = Globals.Perpend(value, CtrPoints[2], CtrPoints[3]);
						CtrPoints[1] = Globals.Perpend(value, CtrPoints[1], CtrPoints[2]);
						break;

					case 1 :
						CtrPoints[0] = Globals.Perpend(value, CtrPoints[0], CtrPoints[3]);
						CtrPoints[4] = CtrPoints[0];
						CtrPoints[1] = Globals.Perpend(value, CtrPoints[1], CtrPoints[2]);
						break;

					case 2 :
						CtrPoints[1] = value;
						CtrPoints[2] = Globals.Perpend(value, CtrPoints[2], CtrPoints[3]);
						CtrPoints[0] = Globals.Perpend(value, CtrPoints[0], CtrPoints[3]);
						CtrPoints[4] = CtrPoints[0];
						break;

					case 3 :
						CtrPoints[1] = Globals.Perpend(value, CtrPoints[0], CtrPoints[1]);
						CtrPoints[2] = Globals.Perpend(value, CtrPoints[2], CtrPoints[3]);
						break;

					case 4 :
						CtrPoints[2] = value;
						CtrPoints[1] = Globals.Perpend(value, CtrPoints[0], CtrPoints[1]);
						CtrPoints[3] = Globals.Perpend(value, CtrPoints[0], CtrPoints[3]);
						break;

					case 5 :
						CtrPoints[2] = Globals.Perpend(value, CtrPoints[1], CtrPoints[2]);
						CtrPoints[3] = Globals.Perpend(value, CtrPoints[0], CtrPoints[3]);
						break;

					case 6 :
						CtrPoints[3] = value;
						CtrPoints[0] = Globals.Perpend(value, CtrPoints[0], CtrPoints[1]);
						CtrPoints[4] = CtrPoints[0];
						CtrPoints[2] = Globals.Perpend(value, CtrPoints[1], CtrPoints[2]);
						break;

					case 7 :
						CtrPoints[3] = Globals.Perpend(value, CtrPoints[2], CtrPoints[3]);
						CtrPoints[0] = Globals.Perpend(value, CtrPoints[0], CtrPoints[1]);
						CtrPoints[4] = CtrPoints[0];
						break;

					case 8 :
						MoveAndRotateControlPts(out MovePt, out RotatePt);
						// The move handle shifts the whole ring by the offset from the current
						// move point to the new position.
						T = MatrixReal.Translate2D(value.X - MovePt.X, value.Y - MovePt.Y);
						
						for (int i = 0; i < CtrPoints.Count; i++)
							CtrPoints[i] = MatrixReal.TransformPoint2D(CtrPoints[i], T);
						break;

					case 9 :
						double CurrentAngle, NewAngle;
						MoveAndRotateControlPts(out MovePt, out RotatePt);
						// The rotate handle is first placed where it appears on screen, rotated by
						// the current angle about the move point. The ring then turns about the
						// move point by the angle between that position and the new one.
						T = MatrixReal.Rotate2D(_RotationAngle, MovePt);
						RotatePt = MatrixReal.TransformPoint2D(RotatePt, T);
						CurrentAngle = Globals.Angle2D(RotatePt, MovePt);
						NewAngle = Globals.Angle2D(value, MovePt);
						T = MatrixReal.Rotate2D(NewAngle - CurrentAngle, MovePt);
						
						for (int i = 0; i < CtrPoints.Count; i++)
							CtrPoints[i] = MatrixReal.TransformPoint2D(CtrPoints[i], T);
						break;
				}

				// The new angle comes from the direction of edge 0→1. Width and height are the
				// lengths of edges 0→1 and 0→3, and the centre is the centre of the ring's bounds.
				// The corners are stored unrotated around that centre: width 4, height 2 and
				// centre (5,5) give corners (3,4) and (7,6).
				_RotationAngle = Globals.Angle2D(CtrPoints[0], CtrPoints[1]);
				Rect = CtrPoints.Bounds;
				midX = (Rect.Emin.X + Rect.Emax.X) / 2;
				midY = (Rect.Emin.Y + Rect.Emax.Y) / 2;
				double DistX = Globals.Dist2D(CtrPoints[0], CtrPoints[1]);
				double DistY = Globals.Dist2D(CtrPoints[0], CtrPoints[3]);
				Points[0] = new PointReal(midX - DistX / 2, midY - DistY / 2);
				Points[1] = new PointReal(midX + DistX / 2, midY + DistY / 2);

				MakeCurvePoints();
			}
			finally
			{
				// Closing the update in finally keeps BeginUpdate and EndUpdate paired even when
				// an edit throws.
				Points.EndUpdate();
			}
		}
 
		/// <summary>
		/// Gives handles in the order UpdateControlPoint and GetControlPointType expect: eight box
		/// points rotated about the box centre, then move (8) and rotate (9) rotated about the move point.
		/// </summary>
		public 
		override Vector GetControlPoints()  
		{
			RectReal Rect;
			MatrixReal R;

			Rect.Emin = Points[0];
			Rect.Emax = Points[1];
			Rect = Globals.ReorderRect2D(Rect);

			Vector ControlPoints = new Vector(10);
			// Handles run around the box: min corner, bottom middle, corner, right middle, max
			// corner, top middle, corner, left middle.
			ControlPoints.Add(Rect.Emin);
			ControlPoints.Add((Rect.Emin.X + Rect.Emax.X) / 2, Rect.Emin.Y);
			ControlPoints.Add(Rect.Emax.X, Rect.Emin.Y);
			ControlPoints.Add(Rect.Emax.X, (Rect.Emin.Y + Rect.Emax.Y) / 2);

			ControlPoints.Add(Rect.Emax);
			ControlPoints.Add((Rect.Emin.X + Rect.Emax.X) / 2, Rect.Emax.Y);
			ControlPoints.Add(Rect.Emin.X, Rect.Emax.Y);
			ControlPoints.Add(Rect.Emin.X, (Rect.Emin.Y + Rect.Emax.Y) / 2);

			PointReal MovePt, RotatePt;
			MoveAndRotateControlPts(out MovePt, out RotatePt);
			ControlPoints.Add(MovePt);
			ControlPoints.Add(RotatePt);

			if (_RotationAngle != 0)
			{
				R = MatrixReal.Rotate2D(_RotationAngle, new PointReal((Rect.Emin.X + Rect.Emax.X) / 2, (Rect.Emin.Y + Rect.Emax.Y) / 2));
				for (int i = 0; i < 8; i++)
					ControlPoints[i] = MatrixReal.TransformPoint2D(ControlPoints[i], R);

				// The move and rotate handles turn about the move point instead of the box centre.
				R = MatrixReal.Rotate2D(_RotationAngle, MovePt);
				for (int i = 8; i < ControlPoints.Count; i++)
					ControlPoints[i] = MatrixReal.TransformPoint2D(ControlPoints[i], R);
			}

			return ControlPoints;
		}

		public 
		override ControlPointType GetControlPointType(int index)  
		{
			ControlPointType Result = ControlPointType.Node;
			if (index == 8)
				Result = ControlPointType.Move;
			else if (index == 9)
				Result = ControlPointType.Rotate;
			return Result;
		}

		public
		override void ApplyTransform()
		{
			double CtrX, CtrY, Dx, Dy;

			Vector ControlPoints = GetControlPoints();
			for (int i = 0; i < ControlPoints.Count; i++)
				ControlPoints[i] = MatrixReal.TransformPoint2D(ControlPoints[i], TransformMatrix);
			// The centre is taken from opposite corners 0 and 4. Dx and Dy are distances from a
			// corner to the adjacent edge midpoints, so they are half-sizes: a width of 4 gives Dx
			// = 2 and corners at the centre ± 2.
			CtrX = (ControlPoints[0].X + ControlPoints[4].X) / 2;
			CtrY = (ControlPoints[0].Y + ControlPoints[4].Y) / 2;
			Dx = Globals.Dist2D(ControlPoints[0], ControlPoints[1]);
			Dy = Globals.Dist2D(ControlPoints[0], ControlPoints[7]);
			_RotationAngle = Globals.Angle2D(ControlPoints[0], ControlPoints[1]);

			BeginUpdate();
			Points[0] = new PointReal(CtrX - Dx, CtrY - Dy);
			Points[1] = new PointReal(CtrX + Dx, CtrY + Dy);
			// Resetting to identity stops the transform, now folded into the corners and angle,
			// from being applied a second time.
			TransformMatrix = MatrixReal.IDENTITY_MATRIX2D;
			EndUpdate();
		}

		public 
		override void Draw(Grapher grapher, Graphics graphics, RectReal clipArea, DrawMode drawMode)
		{
			// While dragging, a cross of the two axes through the centre is drawn. Its parts start
			// at points 0 and 2, and it is rotated about the centre when the angle is not zero.
			if (drawMode == DrawMode.RubberPen && Points.Count > 1)
			{
				PointReal zero = new PointReal(0, 0);
				Shape DragShape = new PolylineShape(new PointReal[]{zero, zero, zero, zero});
				double DistX = Math.Abs(Points[1].X - Points[0].X) / 2;
				double DistY = Math.Abs(Points[1].Y - Points[0].Y) / 2;
				double CtrX = (Points[1].X + Points[0].X) / 2;
				double CtrY = (Points[1].Y + Points[0].Y) / 2;
				DragShape.BeginUpdate();
				DragShape.Points[0] = new PointReal(CtrX - DistX, CtrY);
				DragShape.Points[1] = new PointReal(CtrX + DistX, CtrY);
				DragShape.Points[2] = new PointReal(CtrX, CtrY - DistY);
				DragShape.Points[3] = new PointReal(CtrX, CtrY + DistY);
				DragShape.Points.Parts.Add(0);
				DragShape.Points.Parts.Add(2);
				if (_RotationAngle != 0)
				{
					MatrixReal R;

					R = MatrixReal.Rotate2D(_RotationAngle, new PointReal(CtrX, CtrY));
					MatrixReal.Matrix3x3PreMultiply(TransformMatrix, R);
					DragShape.TransformMatrix = R;
				}
				else
					DragShape.TransformMatrix = TransformMatrix;
				DragShape.EndUpdate();
				DragShape.Draw(grapher, graphics, clipArea, drawMode);
			}

			int CurrentSegs = 0;
			// On a printer, the segment count is scaled by PrinterRatio (80 × 2.5 gives 200), then
			// restored after drawing and the outline rebuilt.
			if (grapher.IsPrinter)
			{
				CurrentSegs = _numPointsInCurve;
				_numPointsInCurve = (int)(_numPointsInCurve * grapher.PrinterRatio);
				MakeCurvePoints();
			}
			// The outline is always drawn in Normal mode, and drawn again in the requested mode
			// when that mode differs.
			base.Draw(grapher, graphics, clipArea, DrawMode.Normal);
			if (drawMode != DrawMode.Normal)
				base.Draw(grapher, graphics, clipArea, drawMode);
			if (grapher.IsPrinter)
			{
				_numPointsInCurve = CurrentSegs;
				MakeCurvePoints();
			}
		}

		public
		void MakeCurvePoints()
		{
			double Segment = (2 * Math.PI) / _numPointsInCurve;
			double Angle = 0;
			double DistX = Math.Abs(Points[1].X - Points[0].X) / 2;
			double DistY = Math.Abs(Points[1].Y - Points[0].Y) / 2;
			double CtrX = (Points[1].X + Points[0].X) / 2;
			double CtrY = (Points[1].Y + Points[0].Y) / 2;
			double Xk, Yk;

			curvePoints.Clear();
			// N is the number of steps in one quadrant, so 80 segments give 20 steps and a ring of
			// 81 points whose last point equals its first. Each first-quadrant sample is mirrored
			// into the other three quadrants.
			int N = (int)(2*Math.PI / (4 * Segment));
            curvePoints.SetCount(4 * N + 1);

			for (int i = 0; i <= N; i++)
			{
				Xk = DistX * Math.Cos(Angle);
				Yk = DistY * Math.Sin(Angle);
				curvePoints[i] = new PointReal(CtrX + Xk, CtrY + Yk);
				curvePoints[2 * N - i] = new PointReal(CtrX - Xk, CtrY + Yk);
				curvePoints[i + 2 * N] = new PointReal(CtrX - Xk, CtrY - Yk);
				curvePoints[4 * N - i] = new PointReal(CtrX + Xk, CtrY - Yk);
				Angle += Segment;
			}
                    // These unrotated bounds are overwritten by UpdateBounds with the bounds of
                    // the rotated points.
                    Bounds = new RectReal(CtrX - DistX, CtrY - DistY, CtrX + DistX, CtrY + DistY);
                    if (_RotationAngle != 0)
                    {       
                        MatrixReal R = MatrixReal.Rotate2D(_RotationAngle, new PointReal(CtrX, CtrY));
                        for (int i = 0; i < curvePoints.Count; i++)
                            curvePoints[i] = MatrixReal.TransformPoint2D(curvePoints[i], R);
                    }
		}

		public
		override bool ContainsValidInfo()
		{
			// An ellipse needs exactly its two corners to be valid.
			return Points.Count == 2;
		}

	} // class EllipseShape
}
