/*
 * Declares the delegate type for handlers taking a sender and ConvertMeasureEventArgs.
 */
namespace Lorbefen.BrimeNia.Core
{
    public delegate void ConvertMeasureEventHandler(object sender, ConvertMeasureEventArgs e);
}
