/*
 * Both counter calls take an emitter and return a uint; only the update also takes the elapsed
 * time.
 */
using VideoTimeline.FlintSharp.Emitters;

namespace VideoTimeline.FlintSharp.Counters
{
    public interface ICounter
    {
        uint StartEmitter(Emitter emitter);
        uint UpdateEmitter(Emitter emitter, float elapsedTime);
    }
}
