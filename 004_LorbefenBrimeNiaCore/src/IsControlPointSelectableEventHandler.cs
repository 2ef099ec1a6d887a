/*
 * A handler signature taking a sender and IsControlPointSelectableEventArgs.
 */
namespace Lorbefen.BrimeNia.Core
{
    public delegate void IsControlPointSelectableEventHandler(object sender, IsControlPointSelectableEventArgs e);
}
