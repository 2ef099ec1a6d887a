/*
 * Easing functions map start, end, duration and elapsed time to a double; EaseCategory names curve
 * families and EaseType picks None, In, Out or InOut.
 */
namespace VideoTimeline.FlintSharp.Easing
{
    public delegate double EasingDelegate(double start, double end, double duration, double elapsedTime);

    public enum EaseCategory
    {
        Linear,
        Quadratic,
        Cubic,
        Quartic,
        Quintic,
        Sine,
        Exponential,
        Circular,
        Elastic,
        Back,
        Bounce
    }

    public enum EaseType
    {
        None,
        In,
        Out,
        InOut
    }
}
