/*
 * Void event signature taking a sender and InsertingEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void InsertingEventHandler(object sender, InsertingEventArgs e);
}
