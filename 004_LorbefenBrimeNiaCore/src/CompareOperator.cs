/*
 * Six comparison operators, each with a longer alias of equal value.
 */
namespace Lorbefen.BrimeNia.Core
{
    public enum CompareOperator
    {
		BT,
		EQ,
		GT,
		GE,
		LT,
		LE,
		BETWEEN = BT, EQUAL = EQ, HIGHER = GT, HIGHER_OR_EQUAL = GE, LOWER = LT, LOWER_OR_EQUAL = LE
	}
}
