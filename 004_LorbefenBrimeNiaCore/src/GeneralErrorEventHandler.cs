/*
 * Declares the handler signature for general error notifications: the sender plus a
 * GeneralErrorEventArgs.
 */
namespace Lorbefen.BrimeNia.Core
{
    public delegate void GeneralErrorEventHandler(object sender, GeneralErrorEventArgs e);
}
