/*
 * Declares the delegate type for handlers that receive a sender and a LayerNameEventArgs.
 */
namespace Lorbefen.BrimeNia.Core
{
    public delegate void LayerNameEventHandler(object sender, LayerNameEventArgs e);
}
