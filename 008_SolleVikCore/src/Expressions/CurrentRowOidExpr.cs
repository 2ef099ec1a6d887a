/*
 * Expression function that yields the Oid of the shape item it was built with, or -1 when none was
 * supplied.
 */
using System;

namespace SolleVik.Core.Expressions
{
    public class CurrentRowOidExpr : Function
    {
        private ShapeItem _ShapeItem;
		private Layer _Layer;

        public override Int32 AsInteger
        {
            get
            {
                // The null check lets the expression be evaluated without a current row; it then
                // returns -1 instead of throwing.
                return _ShapeItem != null ? _ShapeItem.Oid : -1;
            }
        }

        public override ExpressionType ExpressionType
        {
            get
            {
                return ExpressionType.Integer;
            }
        }

        public CurrentRowOidExpr(ParameterCollection Parameters, Layer layer, ShapeItem shapeItem)
            : base(Parameters)
        {
			_Layer = layer;
            _ShapeItem = shapeItem;
        }
    }
}
