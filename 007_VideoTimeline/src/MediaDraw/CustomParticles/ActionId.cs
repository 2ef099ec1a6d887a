/*
 * Names 43 particle actions in alphabetical order, numbered implicitly from Accelerate = 0 to
 * ZonedAction = 42. Adding a value anywhere but at the end shifts the numbers of all those after
 * it. That changes the meaning of any value that has been kept as an integer.
 */
namespace VideoTimeline.MediaDraw.CustomParticles
{
    public enum ActionId
    {
        Accelerate,
        Age,
        AntiGravity,
        ApproachNeighbours,
        BoundingBox,
        Collide,
        ColorChange,
        ColorRotate,
        DeathOffScreen,
        DeathSpeed,
        DeathZone,
        Explosion,
        Fade,
        Friction,
        GravityWell,
        Jet,
        LinearDrag,
        MatchRotateVelocity,
        MatchVelocity,
        MinimumDistance,
        MouseAntiGravity,
        MouseGravity,
        Move,
        MutualGravity,
        QuadraticDrag,
        RandomDrift,
        Rotate,
        RotateToDirection,
        RotationalFriction,
        RotationalLinearDrag,
        RotationalQuadraticDrag,
        Scale,
        SpeedLimit,
        TargetColor,
        TargetRotateVelocity,
        TargetScale,
        TargetVelocity,
        TurnAwayFromMouse,
        TurnTowardsMouse,
        TurnTowardsPoint,
        TweenPosition,
        TweenToZone,
        ZonedAction
    }
}
