/*
 * Void event signature taking a sender and CustomShapeRenderingEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void CustomShapeRenderingEventHandler(object sender, CustomShapeRenderingEventArgs e);
}
