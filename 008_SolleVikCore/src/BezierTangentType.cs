/*
 * Two Bezier tangent kinds; a zero-initialised value means Tangent.
 */
namespace SolleVik.Core
{
    public enum BezierTangentType
    {
		Tangent,
		Broken
	}
}
