/*
 * Void event signature taking a sender and CustomLayerRenderEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void CustomLayerRenderEventHandler(object sender, CustomLayerRenderEventArgs e);
}
