/*
 * Declares a callback that computes a double from an age and a lifetime.
 */
namespace VideoTimeline.FlintSharp.EnergyEasing
{
    public delegate double EnergyEasingDelegate(double age, double lifetime);
}
