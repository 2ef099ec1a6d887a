/*
 * R-tree page record: int Parent, entry count, leaf flag and raw entry bytes.
 */
namespace SolleVik.Core
{
    public interface IRTreePageStorage
    {
        int Parent
        {
			get; set;
		}

		int FullEntries
		{
			get; set;
		}

		bool IsLeaf
		{
			get; set;
		}

		byte[] Entries
		{
			get; set;
		}

	}
}
