namespace SolleVik.Core.GMap
{
    /// <summary>
    /// The tile source a map is drawn over; Default means plain world coordinates with no tiles.
    /// </summary>
    public enum MapType
    {
        Default, NoTile, GoogleMap, GoogleSatellite, GoogleHybrid, GoogleTerrain, BingMap, BingHybrid,
        OpenStreetMap, OpenStreetMapRender, ArcGIS_StreetMap_World_2D, ArcGIS_Imagery_World_2D,
        ArcGIS_ShadedRelief_World_2D, ArcGIS_Topo_US_2D, MapsLT_Map, MapsLT_OrtoFoto, MapsLT_Map_Labels,
        MapsLT_Map_Hybrid, PergoTurkeyMap, CustomMap, Roads, DeamHeartAndAssocs
    }
}

namespace SolleVik.Core.GMap
{
    /// <summary>Raised when the tiles of a view finished loading.</summary>
    public delegate void TileLoadComplete(object sender, TileLoadCompleteEventArgs e);

    /// <summary>Raised when a view's tile source changes.</summary>
    public delegate void MapTypeChanged(MapType mapType);
}
