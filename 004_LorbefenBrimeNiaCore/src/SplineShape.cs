/*
 * Draws a polyline's points as a B-spline. GetDrawPoints fills CurvePoints through GetCurvePoints,
 * which calls CreateSpline to sample BSpline2D. BSpline2D sums the control points weighted by
 * NBlend over the clamped knot sequence from Knot. CurvePoints is built lazily and dropped after
 * loading so that it is rebuilt. Order and the sample count are written after the base shape's
 * data.
 */
using System;
using System.Drawing;

namespace Lorbefen.BrimeNia.Core
{
	public class SplineShape : PolylineShape
	{
		#region Members

		/// <summary>
		/// Cache of sampled curve points; null until Initialize or the first GetCurvePoints.
		/// </summary>
		protected Vector CurvePoints;
		int _numPointsInCurve;
		byte _order = 3;


        #endregion

        #region Constructors

        public SplineShape() : this(2)
        {
        }

        public SplineShape(int numpts) : base(numpts)
		{
        }

        public SplineShape(PointReal[] Pts) : base(Pts)
        {
        }
        #endregion

        #region Structures

        public Int32 NumPointsInCurve
        {
			get { return _numPointsInCurve; }
			set
            {
				_numPointsInCurve = value;
				if (CurvePoints != null) CurvePoints.SetCount(_numPointsInCurve);
			}
        }

        public Byte Order
        {
			get { return _order; }
			set { _order = value; }
		}
        #endregion

        #region Virtual Methods


        public override void Initialize()
        {
			base.Initialize();

			// The sample count comes from the preferences.
			_numPointsInCurve = Globals.Preferences.SplineSegs;
			Order = 3;
			CurvePoints = new Vector(_numPointsInCurve);
		}

        protected override Vector GetDrawPoints()
        {
			GetCurvePoints();
			return CurvePoints;
        }
        #endregion

        #region Serialize Methods

        public override void LoadFromStream(System.IO.BinaryReader r)
        {
			base.LoadFromStream(r);
			Order = r.ReadByte();
			_numPointsInCurve = r.ReadInt32();
			// Dropping the cache makes the next GetCurvePoints rebuild it with the loaded order
			// and count.
			if (CurvePoints != null) CurvePoints = null; //make sure it will get updated
			UpdateBounds(null);
		}

        public override void SaveToStream(System.IO.BinaryWriter w)
        {
			base.SaveToStream(w);

			w.Write(Order);
			w.Write(_numPointsInCurve);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clamped uniform knots: for order K and last index N the sequence starts with K zeros and
        /// ends at N-K+2; e.g. K=3 and N=4 give 0,0,0,1,2,3,3,3.
        /// </summary>
        public static Int32 Knot(Int32 I, Int32 K, Int32 N)
        {
			if (I < K)
				return 0;
			else if (I > N)
				return (N - K + 2);
			else
				return (I - K + 1);
        }
        
        /// <summary>
        /// Cox–de Boor recursion: the order-1 basis is 1 on its half-open knot span, and higher
        /// orders blend two lower ones. A zero-length span (j = 0) adds nothing instead of dividing
        /// by zero. OK keeps the full order so every level uses the same knots.
        /// </summary>
        public static Double NBlend(Int32 I, Int32 K, Int32 OK, Int32 N, Double U)
        {
			Int32 j;
			Double val;

			if (K == 1)
			{
				val = 0.0;
				if ((Knot(I, OK, N) <= U) && (U < Knot(I + 1, OK, N))) val = 1.0;
			}
			else
			{
				val = 0.0;
				j = Knot(I + K - 1, OK, N) - Knot(I, OK, N);
				if (j != 0) val = (U - Knot(I, OK, N)) * NBlend(I, K - 1, OK, N, U) / j;
				j = Knot(I + K, OK, N) - Knot(I + 1, OK, N);
				if (j != 0) val = val + (Knot(I + K, OK, N) - U) * NBlend(I + 1, K - 1, OK, N, U) / j;
			}
			return val;
		}

        public static PointReal BSpline2D(Double U, Int32 N, Int32 K, Vector Points)
        {
			PointReal PointXY = PointReal.Empty;
			// Adds each control point 0..N weighted by its basis value at U.
			for (Int32 N1 = 0; N1 <= N; N1++)
            {
				double rslt = NBlend(N1, K, K, N, U);
				PointXY.X = PointXY.X + Points[N1].X * rslt;
				PointXY.Y = PointXY.Y + Points[N1].Y * rslt;
			}
			return PointXY;
		}

        /// <summary>No validity checking, uses knots and weights to update spline.</summary>
        public static void CreateSpline(Int32 Order, Int32 PointsInCurve, Vector ControlPoints, Vector CurvePoints)
        {
			// When no more samples than control points are requested, ten per control point are
			// used, e.g. 8 points give 80; the field holding the count is unchanged.
			if (!(PointsInCurve > ControlPoints.Count))
            {
				PointsInCurve = ControlPoints.Count * 10;
				CurvePoints.SetCount(PointsInCurve);
			}
			CurvePoints.Clear();
			// U runs from 0 towards Count-2 but never reaches it. With order 3 that end is the
			// last knot, where every half-open span test fails, so the last control point is
			// appended instead.
			for (Int32 I = 0; I < PointsInCurve; I++)
				CurvePoints.Add(BSpline2D((Convert.ToDouble(I) / Convert.ToDouble(PointsInCurve)) * (ControlPoints.Count - 2), ControlPoints.Count - 1, Order, ControlPoints));
			if (ControlPoints.Count > Order) CurvePoints.Add(ControlPoints[ControlPoints.Count - 1]);
		}

        /// <summary>Updates CurvePoints so that they hold the points along the spline curve, from the first point to the last.</summary>
		public void GetCurvePoints()
        {
			//if loaded from a serialized stream, the CurvePoints are not created yet
			if (CurvePoints == null)
            {
				// Fallbacks when loaded data holds zeros.
				if (_numPointsInCurve == 0) _numPointsInCurve = 100;
				if (Order == 0) Order = 3;
				CurvePoints = new Vector(_numPointsInCurve + 1);
			}

			// With two or fewer points the curve is the points themselves.
			if (!(Points.Count > 2))
            {
				CurvePoints.Clear();
				CurvePoints.CopyFrom(Points);
			}
			else
				CreateSpline(Order, _numPointsInCurve, Points, CurvePoints);
		}
        #endregion

        #region Others

        public override void Draw(Grapher grapher, ref Bitmap bitmap, Graphics graphics, RectReal clipArea, Region region, ShapeDrawMode mode)
		{
			BaseShape tempshape;

			// While rubber-banding, the control polygon is also drawn as a temporary polyline.
			if ((mode == ShapeDrawMode.RubberPen)  &&  (Points.Count > 2))
            {
				tempshape = new PolylineShape(Points.Count);
				tempshape.TransformMatrix = TransformMatrix;
				tempshape.Points.CopyFrom(Points);
				tempshape.UpdateBounds(null);

				tempshape.Draw(grapher, ref bitmap, graphics, clipArea, region, mode);
			}

			int oldpoints = 0;
			if (grapher.IsPrinter)
            {
				oldpoints = _numPointsInCurve;
				// For printers the sample count is scaled and the curve rebuilt, then restored
				// after drawing; e.g. 100 samples at factor 3 give 300.
				_numPointsInCurve = (int)((double)_numPointsInCurve * grapher.PrinterFactor());
				GetCurvePoints();
            }

			base.Draw(grapher, ref bitmap, graphics, clipArea, region, mode);
			if (grapher.IsPrinter)
			{
				_numPointsInCurve = oldpoints;
				GetCurvePoints();
			}
		}
		#endregion
	}
}
