/*
 * Void event signature taking a sender and LayerPaintingEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void LayerPaintingEventHandler(object sender, LayerPaintingEventArgs e);
}
