/*
 * Declares a per-frame hook that receives the emitter and the elapsed time.
 */
using VideoTimeline.FlintSharp.Emitters;

namespace VideoTimeline.FlintSharp.Activities
{
    public interface IFrameUpdateable
    {
        void FrameUpdate(Emitter emitter, float elapsedTime);
    }
}
