/*
 * Names three activities, numbered implicitly from 0 to 2.
 */
namespace VideoTimeline.MediaDraw.CustomParticles
{
    public enum ActivityId
    {
        MoveEmitter,
        RotateEmitter,
        FollowAnimationPath
    }
}
