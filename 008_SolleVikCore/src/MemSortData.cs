/*
 * Pairs an integer Oid with an array of field values for one record.
 */
namespace SolleVik.Core
{
	class MemSortData
	{
		internal int Oid;
		internal object[] Data;
	}
}
