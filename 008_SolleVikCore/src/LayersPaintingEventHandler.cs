/*
 * Void event signature whose arguments are PaintLayersEventArgs, a differently named type.
 */
namespace SolleVik.Core
{
    public delegate void LayersPaintingEventHandler(object sender, PaintLayersEventArgs e);
}
