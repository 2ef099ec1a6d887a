/*
 * Holds its own Vector copy together with a vector type and buffer width. It evaluates as a
 * Boolean that is true when the copy's Count is above zero.
 */
namespace Lorbefen.BrimeNia.Core.Expressions
{
	public class VectorExpr : Function
	{
		public VectorType VectorType;
		public double BufferWidth;
		public Vector Vector;
        public override bool AsBoolean { get { return this.Vector.Count > 0; } }
        public override ExpressionType ExpressionType { get { return Lorbefen.BrimeNia.Core.Expressions.ExpressionType.Boolean; } }

		public VectorExpr(ParameterCollection Parameters,Vector vector,VectorType vectorType, double bufferWidth) : base (Parameters)
		{
			// The new vector is sized from the source's Count; a null source throws
			// NullReferenceException here.
			this.Vector = new Vector(vector.Count);
			this.Vector.CopyFrom(vector);
			this.VectorType = vectorType;
			BufferWidth = bufferWidth;
		}
	}
}
