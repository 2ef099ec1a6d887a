/*
 * Names seven counters, numbered implicitly from Blast = 0 to ImageCounter = 6.
 */
using VideoTimeline.FlintSharp.Counters;

namespace VideoTimeline.MediaDraw.CustomParticles
{
    public enum CounterId
    {
        Blast,
        Pulse,
        SineCounter,
        Steady,
        TimePeriod,
        ZeroCounter,
        ImageCounter
    }
}
