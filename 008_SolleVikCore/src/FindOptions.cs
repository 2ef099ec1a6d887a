/*
 * Three find options as plain values 0 to 2, with None as zero.
 */
namespace SolleVik.Core
{
    public enum FindOptions
    {
		None,
		IncludeNonSelectables,
		HasTooltipRenderer
	}
}
