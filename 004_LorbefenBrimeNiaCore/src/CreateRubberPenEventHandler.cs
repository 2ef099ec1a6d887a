/*
 * Declares the delegate type for handlers taking a sender and CreateRubberPenEventArgs.
 */
namespace Lorbefen.BrimeNia.Core
{
    public delegate void CreateRubberPenEventHandler(object sender, CreateRubberPenEventArgs e);
}
