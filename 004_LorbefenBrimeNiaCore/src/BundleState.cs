/*
 * Internal enum with the values UNBUNDLED, BUNDLE_HEAD and BUNDLE_TAIL, numbered 0 to 2.
 */
namespace Lorbefen.BrimeNia.Core
{
	internal enum BundleState
	{
		UNBUNDLED,
		BUNDLE_HEAD,
		BUNDLE_TAIL
	}
}
