/*
 * Void event signature taking a sender and LayerPaintedEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void LayerPaintedEventHandler(object sender, LayerPaintedEventArgs e);
}
