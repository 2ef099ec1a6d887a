/*
 * Converts between a projected coordinate system and geographic coordinates; both methods order
 * longitude before latitude.
 */
namespace SolleVik.Core
{
    public interface IProjector
    {
        StringList Params
        {
			get; set;
		}

		bool HasProjection
		{
			get;
		}

		void CoordSysFromLatLong(double lng, double lat, out double x, out double y);
		
		void CoordSysToLatLong(double x, double y, out double lng, out double lat);
		
	}
}
