/*
 * Expression function that yields the Oid of the current row as an integer. The Oid comes from the
 * given enumerator when one was supplied, otherwise from the layer's current row.
 */
using Lorbefen.BrimeNia.Core.Expressions;

namespace Lorbefen.BrimeNia.Core.Expressions
{
    /// <summary>
    /// Returns the Oid of the current row of the layer or enumerator.
    /// </summary>
    public class CurrentRowOidExpr : Function
    {
        #region member variables

        private IShapeEnumerator _enumerator;
        private Layer _layer;

        #endregion

        #region properties

        public override int AsInteger
        {
            get
            {
                // A non-null enumerator takes precedence. The two-argument constructor leaves it
                // null, so the Oid is read from _layer.CurrentRow each time AsInteger is evaluated
                // and follows whichever row is current then.
                return _enumerator == null ? _layer.CurrentRow.Oid : _enumerator.Oid;
            }
        }

        public override ExpressionType ExpressionType
        {
            get { return ExpressionType.Integer; }
        }

        #endregion

        #region construction - finalization

        /// <summary>
        /// Chains with a null enumerator, which binds the expression to the layer's current row.
        /// </summary>
        public CurrentRowOidExpr(ParameterCollection Parameters, Layer layer)
            : this(Parameters, layer, null)
        {
        }

        public CurrentRowOidExpr(ParameterCollection Parameters, Layer layer, IShapeEnumerator enumerator) : base(Parameters)
        {
            _layer = layer;
            _enumerator = enumerator;
        }

        #endregion
    }
}
