/*
 * Internal three-value enum; a zero-initialised HorizontalState is NH.
 */
namespace SolleVik.Core
{
	internal enum HorizontalState
	{
		NH,
		BH,
		TH
	}
}
