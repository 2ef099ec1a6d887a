namespace SolleVik.Core
{
    /// <summary>
    /// Cartesian comes first, so it is the default value for headers.
    /// </summary>
    public enum CoordSystem
    {
        Cartesian,
        LatLon,
        Projection,
        /// <summary>No coordinate system given.</summary>
        None
    }
}
