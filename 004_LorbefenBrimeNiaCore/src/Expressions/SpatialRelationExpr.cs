/*
 * Stores a SpatialRelation chosen at construction next to the shape parameters kept by Function.
 * It presents itself as an Integer expression.
 */
namespace Lorbefen.BrimeNia.Core.Expressions
{
    /// <summary>
    /// Built-in function for spatial relations between two shapes.
    /// </summary>
    public class SpatialRelationExpr : Function
    {
        private SpatialRelation fRelation;

        public override int AsInteger
        {
            // The cast yields the enum member's underlying numeric value.
            get { return (int)fRelation; }
        }

        public override ExpressionType ExpressionType
        {
            get { return ExpressionType.Integer; }
        }

        public SpatialRelationExpr(ParameterCollection Parameters,
            SpatialRelation relation) :
            base(Parameters)
        {
            fRelation = relation;
        }
    }
}
