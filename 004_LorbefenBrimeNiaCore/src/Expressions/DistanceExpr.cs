using Lorbefen.BrimeNia.Core.Expressions;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    /// <summary>
    /// Use this function to obtain Euclidean distance between two points
    /// given as X1, Y1, X2, Y2
    /// </summary>
    public class DistanceExpr : Function
    {
        public DistanceExpr(ParameterCollection Parameters) : base(Parameters) { }

        #region Overrides
        
        public override double AsFloat
        {
            get 
            {
                // The parameters are read in the order X1, Y1, X2, Y2.
                return Globals.Dist2D(Globals.Point2D(Param(0).AsFloat, Param(1).AsFloat), Globals.Point2D(Param(2).AsFloat, Param(3).AsFloat));
            }
        }
        public override ExpressionType ExpressionType
        {
            get { return ExpressionType.Float; }
        }
        #endregion
    }
}
