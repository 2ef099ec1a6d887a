/*
 * Declares the delegate type for handlers taking a sender and ConvertPointEventArgs.
 */
namespace Lorbefen.BrimeNia.Core
{
    public delegate void ConvertPointEventHandler(object sender, ConvertPointEventArgs e);
}
