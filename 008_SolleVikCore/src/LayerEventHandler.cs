/*
 * Void event signature taking a sender and LayerEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void LayerEventHandler(object sender, LayerEventArgs e);
}
