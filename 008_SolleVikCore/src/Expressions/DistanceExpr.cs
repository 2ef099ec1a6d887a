/*
 * Expression function that returns the 2D distance between two points given as four float
 * parameters in the order x1, y1, x2, y2.
 */
using System;

namespace SolleVik.Core.Expressions
{
    public class DistanceExpr : Function
    {
        public DistanceExpr(ParameterCollection Parameters)
            : base(Parameters)
        {
        }

        public override Double AsFloat
        {
            // Parameters 0 and 1 form the first point and 2 and 3 the second; Globals.Dist2D
            // measures between them.
            get { return Globals.Dist2D(new PointReal(Param(0).AsFloat, Param(1).AsFloat), new PointReal(Param(2).AsFloat, Param(3).AsFloat)); }
        }

        public override ExpressionType ExpressionType
        {
            get { return ExpressionType.Float; }
        }
    }
}
