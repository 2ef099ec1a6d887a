/*
 * One stored shape record: type id, deleted flag, bounding box, point and part counts, and
 * geometry as a raw byte array.
 */
namespace SolleVik.Core
{
    public interface IShapeStorage
    {
        int TypeID
        {
			get; set;
		}

		bool Deleted
		{
			get; set;
		}

		double Xmin
		{
			get; set;
		}

		double Ymin
		{
			get; set;
		}

		double Xmax
		{
			get; set;
		}

		double Ymax
		{
			get; set;
		}

		int NumPoints
		{
			get; set;
		}

		int NumParts
		{
			get; set;
		}

		byte[] Geometry
		{
			get; set;
		}

	}
}
