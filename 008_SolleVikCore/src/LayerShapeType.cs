namespace SolleVik.Core
{
    /// <summary>
    /// AnyShape comes first, so it is the default value.
    /// </summary>
    public enum LayerShapeType
    {
        AnyShape,
        Marker,
        Polygon,
        Polyline,
        Text
    }
}
