/*
 * Declares the delegate type for handlers taking a sender and ControlPointChangedEventArgs.
 */
namespace Lorbefen.BrimeNia.Core
{
    public delegate void ControlPointChangedEventHandler(object sender, ControlPointChangedEventArgs e);
}
