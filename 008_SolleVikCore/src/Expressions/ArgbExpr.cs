/*
 * Expression function that packs three integer parameters into one ARGB colour integer, reporting
 * its result type as integer.
 */
using System;

namespace SolleVik.Core.Expressions
{
    public class ArgbExpr : Function
    {
        public ArgbExpr(ParameterCollection Parameters)
            : base(Parameters)
        {
        }

        public override Int32 AsInteger
        {
            // The three-argument FromArgb sets alpha to 255 and throws for any component outside
            // 0–255; e.g. (255, 0, 0) gives 0xFFFF0000, which is -65536.
            get { return System.Drawing.Color.FromArgb(Param(0).AsInteger, Param(1).AsInteger, Param(2).AsInteger).ToArgb(); }
        }

        public override ExpressionType ExpressionType
        {
            get { return ExpressionType.Integer; }
        }
    }
}
