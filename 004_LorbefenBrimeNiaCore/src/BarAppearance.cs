/*
 * Declares three bar appearances; Blockalternate, being zero, is the default value.
 */
namespace Lorbefen.BrimeNia.Core
{
    public enum BarAppearance
    {
		Blockalternate,
		Block,
		Ruler
	}
}
