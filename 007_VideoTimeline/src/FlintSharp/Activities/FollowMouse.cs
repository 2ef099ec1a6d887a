using VideoTimeline.FlintSharp.Emitters;

namespace VideoTimeline.FlintSharp.Activities
{
    /// <summary>Moves the emitter to the pointer position (Utils.MousePos) each frame.</summary>
    public class FollowMouse : IFrameUpdateable
    {
        public void FrameUpdate(Emitter emitter, float elapsedTime)
        {
            emitter.X = Utils.MousePos.X;
            emitter.Y = Utils.MousePos.Y;
        }
    }
}
