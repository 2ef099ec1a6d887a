/*
 * Five layer shape kinds; a zero-initialised LayerShapeType is AnyShape.
 */
namespace SolleVik.Core
{
    public enum LayerShapeType
    {
        AnyShape,
        MARKER_SHAPE,
        Polygon,
        Polyline,
        Text
    }
}
