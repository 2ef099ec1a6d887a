namespace Lorbefen.BrimeNia.Core
{
    /// <summary>
    /// Member order sets the underlying values, starting at zero.
    /// </summary>
    public enum CompareOperator
    {
		BT,
		EQ,
		GT,
		GE,
		LT,
		LE
	}
}
