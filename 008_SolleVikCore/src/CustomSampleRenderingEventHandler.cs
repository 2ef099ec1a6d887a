/*
 * Void event signature taking a sender and CustomSampleRenderingEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void CustomSampleRenderingEventHandler(object sender, CustomSampleRenderingEventArgs e);
}
