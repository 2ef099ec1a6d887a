/*
 * Two guideline orientations; a zero-initialised value is Horizontal.
 */
namespace SolleVik.Core
{
	public enum GuidelineOrientation
	{
		Horizontal,
		Vertical
	}
}
