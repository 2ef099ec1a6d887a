/*
 * Void event signature taking a sender and IsControlPointSelectableEventArgs.
 */
namespace SolleVik.Core
{
    public delegate void IsControlPointSelectableEventHandler(object sender, IsControlPointSelectableEventArgs e);
}
