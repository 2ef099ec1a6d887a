#region File Comments
// CLASSES:      MatrixReal
// DESCRIPTION:	 Matrix class with algebraic operations for 2D Maps tranformations.
#endregion

using System;
using System.IO;

#region MatrixReal

namespace Lorbefen.BrimeNia.Core
{
	/// <summary>
	/// A 3x3 homogeneous matrix applied to column vectors: TransformPoint2D computes x' = m00·x +
	/// m01·y + m02 and y' = m10·x + m11·y + m12, and the builders below leave the third row at 0 0
	/// 1.
	/// </summary>
	public class MatrixReal
	{

	#region Public Members

		/// <summary>
		/// One instance shared by every user of the field.
		/// </summary>
		public static readonly MatrixReal IDENTITY_MATRIX2D = new MatrixReal(true);
		public double[,] Matrix {get {return _matrix;} set{_matrix = value;} }
		public		double this[int row, int col] {get {return _matrix[row,col];} set {_matrix[row,col] = value;}}

	#endregion

	#region Private Members
	
		private double[,]	_matrix = new double[3,3];
	  
	#endregion

	#region Public Methods
		
		/// <summary>
		/// With false, every entry stays at the array's default of zero.
		/// </summary>
		public MatrixReal(bool identity)
		{
			if (identity) SetToIdentity();
		}

		public MatrixReal(MatrixReal m)
		{
			CopyFrom(m);
		}
		
		public void SetToIdentity()
		{				
			for (int row=0; row<3; row++)
				for (int col=0; col<3; col++)
					_matrix[row,col] = (row == col ? 1 : 0);
		}

		public bool IsEqualTo(MatrixReal m)
		{	
			for (int row=0; row<3; row++)
				for (int col=0; col<3; col++)
					if (_matrix[row,col] != m._matrix[row,col]) return false;
			return true;
		}

		/// <summary>
		/// Layout: one format byte, written as 100 and not checked on load, then the nine entries
		/// row by row as doubles, 73 bytes in all.
		/// </summary>
		public void LoadFromStream(BinaryReader r)
		{
			// 1. Read Format Number
			byte fmNumber = r.ReadByte();
			// 2. Read Members
			for (int row=0; row<3; row++)
				for (int col=0; col<3; col++)
					_matrix[row,col] = r.ReadDouble();
		}

		public void SaveToStream(BinaryWriter w)
		{
			// 1. Write Format Number		
			byte fmNumber = 100;
			w.Write(fmNumber);
			// 2. Write Members
			for (int row=0; row<3; row++)
				for (int col=0; col<3; col++)
					w.Write(_matrix[row,col]);
		}
		
		public void CopyFrom(MatrixReal m)
		{	
			for (int row=0; row<3; row++)
				for (int col=0; col<3; col++)
					_matrix[row,col] = m[row,col];
		}

	#endregion
	
	#region Public Static Methods

		/// <summary>
		/// Returns m·t, which applied to a point does t first and then m; a null t returns m
		/// itself, not a copy.
		/// </summary>
		public static MatrixReal MultiplyMatrix2D(MatrixReal m, MatrixReal t)
		{
			if (t == null) return m;
			MatrixReal r = new MatrixReal(false);
			// Careful with the order ...
			for (int row=0; row<3; row++)
				for (int col=0; col<3; col++)
					r[row,col] = m[row,0] * t[0,col] + m[row,1] * t[1,col] + m[row,2] * t[2,col];
			return r;
		}
		
		/// <summary>
		/// Replaces m2 with m1·m2, so m1's transform acts after whatever m2 already held; a null
		/// argument leaves m2 as it was.
		/// </summary>
		public static void Matrix3x3PreMultiply(MatrixReal m1, MatrixReal m2)
		{
			if (m1 == null || m2 == null) return;
			MatrixReal r = new MatrixReal(false);
			for (int row=0; row<3; row++)
				for (int col=0;col<3; col++)
					r[row,col] = m1[row,0] * m2[0,col] + m1[row,1] * m2[1,col] + m1[row,2] * m2[2,col];
			m2.CopyFrom(r);
		}

		public static MatrixReal MirrorAroundX()
		{		
			MatrixReal m = new MatrixReal(true);
			m[1,1] = -1;
			return m;
		}
		
		public static MatrixReal Translate2D(double tx, double ty)
		{
			MatrixReal m = new MatrixReal(true);
			m[0,2] = tx;
			m[1,2] = ty;
			return m;
		}

		/// <summary>
		/// Rotation by phi radians about refPt: phi = π/2 with refPt (1, 0) gives offsets (1, -1),
		/// so (2, 0) maps to (1, 1).
		/// </summary>
		public static MatrixReal Rotate2D(double phi, PointReal refPt)
		{
			MatrixReal m = new MatrixReal(true);
			m[0,0] = Math.Cos(phi);
			m[0,1] = -Math.Sin(phi);
			m[0,2] = refPt.X * (1 - Math.Cos(phi)) + refPt.Y * Math.Sin(phi);
			m[1,0] = Math.Sin(phi);
			m[1,1] = Math.Cos(phi);
			m[1,2] = refPt.Y * (1 - Math.Cos(phi)) - refPt.X * Math.Sin(phi);
			return m;
		}

		public static MatrixReal Skew2D(double phix, double phiy)
		{	
			MatrixReal m = new MatrixReal(true);
			if (phix != 0)
				m[0,1] = Math.Tan(phix);
			if (phiy != 0)
				m[1,0] = Math.Tan(phiy);
			return m;
		}

		/// <summary>
		/// Scales about refPt, which stays fixed: sx = 2 and refPt.X = 1 give m02 = -1, so x = 1
		/// maps to 2·1 - 1 = 1.
		/// </summary>
		public static MatrixReal Scale2D(double sx, double sy, PointReal refPt)
		{
			MatrixReal m = new MatrixReal(true);
			m[0,0] = sx;
			m[0,2] = (1 - sx) * refPt.X;
			m[1,1] = sy;
			m[1,2] = (1 - sy) * refPt.Y;
			return m;
		}

		/// <summary>
		/// Each step pre-multiplies, so a point is scaled first, then rotated, then translated; a
		/// step whose values change nothing is skipped.
		/// </summary>
		public static MatrixReal BuildTransformationMatrix(double sx, double sy, double phi, double tx, double ty, PointReal refPt)
		{
			MatrixReal m = new MatrixReal(true);
			// Careful with the order ...
			if (sx != 1 || sy != 1)
				Matrix3x3PreMultiply(Scale2D(sx, sy, refPt), m);
			if (phi != 0)
				Matrix3x3PreMultiply(Rotate2D(phi, refPt), m);
			if (tx != 0 || ty != 0)
				Matrix3x3PreMultiply(Translate2D(tx, ty), m);
			return m;
		}
		
		/// <summary>
		/// Same entries as Scale2D; sx = -1 mirrors about refPt.X, giving x' = 2·refPt.X - x.
		/// </summary>
		public static MatrixReal Reflection2D(double sx, double sy, PointReal refPt)
		{
			MatrixReal m = new MatrixReal(true);
			m[0,0] = sx;
			m[0,2] = (1 - sx) * refPt.X;
			m[1,1] = sy;
			m[1,2] = (1 - sy) * refPt.Y;
			return m;
		}
				
		public static PointReal TransformPoint2D(PointReal p, MatrixReal t)
		{
			if (t == null) return p;
			return new PointReal(t.Matrix[0,0]*p.X + t.Matrix[0,1]*p.Y + t.Matrix[0,2],
				t.Matrix[1,0]*p.X + t.Matrix[1,1]*p.Y + t.Matrix[1,2]);
		}

		/// <summary>
		/// Only the two stored corners are moved, so after a rotation or mirror Emin can end up
		/// above Emax on an axis.
		/// </summary>
		public static RectReal TransformRect2D(RectReal r, MatrixReal t)
		{
			if (t == null) return r;
			RectReal tr;
			tr.Emin = TransformPoint2D(r.Emin, t);
			tr.Emax = TransformPoint2D(r.Emax, t);
			return tr;
		}

		/// <summary>
		/// Carries all four corners by also moving the other diagonal, from (Xmin, Ymax) to (Xmax,
		/// Ymin), then hands both rectangles to Globals.BoxOutBox2D for the result.
		/// </summary>
		public static RectReal TransformBoundingBox2D(RectReal box, MatrixReal m)
		{
			RectReal box1 = box;
			RectReal box2 = new RectReal(box.Xmin, box.Ymax, box.Xmax, box.Ymin);
			if (m != null) 
				{
				box1 = TransformRect2D(box1, m);
				box2 = TransformRect2D(box2, m);
				}
			return Globals.BoxOutBox2D(box1, box2);
		}
				
	#endregion
	}
}

#endregion
