/*
 * Maps particle-system description objects to enum ids. Each method tests the runtime type of its
 * argument against a fixed chain of `is` checks and returns the id of the first type that matches.
 * Because `is` also succeeds for derived types, a subclass listed after its base in a chain would
 * receive the base's id, so the order of the checks decides the result. A null or unlisted
 * argument fails every check and gets the method's preset default. In each method that default is
 * also the id of one of the listed types, so the returned id alone can't tell a match from a miss.
 * The methods keep no state and don't call each other.
 */
using VideoTimeline.MediaDraw.CustomParticles;

namespace VideoTimeline.MediaDraw.EventsDef
{
    public class CustomParticleUtils
    {
        /// <summary>
        /// Returns the ActionId for an action description by walking the type checks in order; the
        /// first match wins and later branches are never evaluated.
        /// </summary>
        public static ActionId GetActionId(ActionInfo action)
        {
            // Default for null or an action of an unlisted type; it is the same id an
            // AccelerateInfo gets, so callers can't use the result to detect an unknown action.
            ActionId res = ActionId.Accelerate;
            // A new action type needs its own branch here, otherwise it silently maps to the
            // default above.
            if (action is AccelerateInfo)
            {
                res = ActionId.Accelerate;
            }
            else if (action is AgeInfo)
            {
                res = ActionId.Age;
            }
            else if (action is AntiGravityInfo)
            {
                res = ActionId.AntiGravity;
            }
            else if (action is ApproachNeighboursInfo)
            {
                res = ActionId.ApproachNeighbours;
            }
            else if (action is BoundingBoxInfo)
            {
                res = ActionId.BoundingBox;
            }
            else if (action is CollideInfo)
            {
                res = ActionId.Collide;
            }
            else if (action is ColorChangeInfo)
            {
                res = ActionId.ColorChange;
            }
            else if (action is ColorRotateInfo)
            {
                res = ActionId.ColorRotate;
            }
            else if (action is DeathOffScreenInfo)
            {
                res = ActionId.DeathOffScreen;
            }
            else if (action is DeathSpeedInfo)
            {
                res = ActionId.DeathSpeed;
            }
            else if (action is DeathZoneInfo)
            {
                res = ActionId.DeathZone;
            }
            else if (action is ExplosionInfo)
            {
                res = ActionId.Explosion;
            }
            else if (action is FadeInfo)
            {
                res = ActionId.Fade;
            }
            else if (action is FrictionInfo)
            {
                res = ActionId.Friction;
            }
            else if (action is GravityWellInfo)
            {
                res = ActionId.GravityWell;
            }
            else if (action is JetInfo)
            {
                res = ActionId.Jet;
            }
            else if (action is LinearDragInfo)
            {
                res = ActionId.LinearDrag;
            }
            else if (action is MatchRotateVelocityInfo)
            {
                res = ActionId.MatchRotateVelocity;
            }
            else if (action is MatchVelocityInfo)
            {
                res = ActionId.MatchVelocity;
            }
            else if (action is MinimumDistanceInfo)
            {
                res = ActionId.MinimumDistance;
            }
            else if (action is MouseAntiGravityInfo)
            {
                res = ActionId.MouseAntiGravity;
            }
            else if (action is MouseGravityInfo)
            {
                res = ActionId.MouseGravity;
            }
            else if (action is MoveInfo)
            {
                res = ActionId.Move;
            }
            else if (action is MutualGravityInfo)
            {
                res = ActionId.MutualGravity;
            }
            else if (action is QuadraticDragInfo)
            {
                res = ActionId.QuadraticDrag;
            }
            else if (action is RandomDriftInfo)
            {
                res = ActionId.RandomDrift;
            }
            else if (action is RotateInfo)
            {
                res = ActionId.Rotate;
            }
            else if (action is RotateToDirectionInfo)
            {
                res = ActionId.RotateToDirection;
            }
            else if (action is RotationalFrictionInfo)
            {
                res = ActionId.RotationalFriction;
            }
            else if (action is RotationalLinearDragInfo)
            {
                res = ActionId.RotationalLinearDrag;
            }
            else if (action is RotationalQuadraticDragInfo)
            {
                res = ActionId.RotationalQuadraticDrag;
            }
            else if (action is ScaleInfo)
            {
                res = ActionId.Scale;
            }
            else if (action is SpeedLimitInfo)
            {
                res = ActionId.SpeedLimit;
            }
            else if (action is TargetColorInfo)
            {
                res = ActionId.TargetColor;
            }
            else if (action is TargetRotateVelocityInfo)
            {
                res = ActionId.TargetRotateVelocity;
            }
            else if (action is TargetScaleInfo)
            {
                res = ActionId.TargetScale;
            }
            else if (action is TargetVelocityInfo)
            {
                res = ActionId.TargetVelocity;
            }
            else if (action is TurnAwayFromAnimationPathInfo)
            {
                res = ActionId.TurnAwayFromMouse;
            }
            else if (action is TurnTowardsAnimationPathInfo)
            {
                res = ActionId.TurnTowardsMouse;
            }
            else if (action is TurnTowardsPointInfo)
            {
                res = ActionId.TurnTowardsPoint;
            }
            else if (action is TweenPositionInfo)
            {
                res = ActionId.TweenPosition;
            }
            else if (action is TweenToZoneInfo)
            {
                res = ActionId.TweenToZone;
            }
            else if (action is ZonedActionInfo)
            {
                res = ActionId.ZonedAction;
            }



            // Still holds the default when no branch matched, which includes a null argument,
            // since `is` is false for null.
            return res;
        }

        /// <summary>
        /// Same first-match type test for initializer descriptions, covering eleven types.
        /// </summary>
        public static InitializerId GetInitializerId(InitializerInfo initializer)
        {
            // Null or an unlisted initializer yields AlphaInit, which is the same id a real
            // AlphaInitInfo gets.
            InitializerId res = InitializerId.AlphaInit;

            if (initializer is AlphaInitInfo)
            {
                res = InitializerId.AlphaInit;
            }
            else if (initializer is ColorInitInfo)
            {
                res = InitializerId.ColorInit;
            }
            else if (initializer is ColorRotateInitInfo)
            {
                res = InitializerId.ColorRotateInit;
            }
            else if (initializer is LifetimeInfo)
            {
                res = InitializerId.Lifetime;
            }
            else if (initializer is PositionInfo)
            {
                res = InitializerId.Position;
            }
            else if (initializer is PositionAbsoluteInfo)
            {
                res = InitializerId.PositionAbsolute;
            }
            else if (initializer is RotateVelocityInfo)
            {
                res = InitializerId.RotateVelocity;
            }
            else if (initializer is RotationInfo)
            {
                res = InitializerId.Rotation;
            }
            else if (initializer is RotationAbsoluteInfo)
            {
                res = InitializerId.RotationAbsolute;
            }
            else if (initializer is ScaleInitInfo)
            {
                res = InitializerId.ScaleInit;
            }
            else if (initializer is VelocityInfo)
            {
                res = InitializerId.Velocity;
            }

            return res;
        }

        /// <summary>
        /// First-match type test over three activity types.
        /// </summary>
        public static ActivityId GetActivityId(ActivityInfo activity)
        {
            // Null or an unlisted activity gets MoveEmitter, the same id a MoveEmitterInfo gets.
            ActivityId res = ActivityId.MoveEmitter;
            
            if (activity is FollowAnimationPathInfo)
                res = ActivityId.FollowAnimationPath;
            else if (activity is MoveEmitterInfo)
                res = ActivityId.MoveEmitter;
            else if (activity is RotateEmitterInfo)
                res = ActivityId.RotateEmitter;



            return res;
        }

        /// <summary>
        /// First-match type test over seven counter types.
        /// </summary>
        public static CounterId GetCounterId(CounterInfo counter)
        {
            // The default equals the id that ZeroCounterInfo maps to, so a null or unknown counter
            // reads as a zero counter.
            CounterId res = CounterId.ZeroCounter;

            // ImageCounterInfo is tested after every other counter type, so it maps to
            // ImageCounter only when it is none of the earlier types.
            if (counter is BlastInfo)
                res = CounterId.Blast;
            else if(counter is PulseInfo)
                res = CounterId.Pulse;
            else if(counter is SineCounterInfo)
                res = CounterId.SineCounter;
            else if(counter is SteadyInfo)
                res = CounterId.Steady;
            else if(counter is TimePeriodInfo)
                res = CounterId.TimePeriod;
            else if(counter is ZeroCounterInfo)
                res = CounterId.ZeroCounter;
            else if(counter is ImageCounterInfo)
                res = CounterId.ImageCounter;



            return res;
        }

        /// <summary>
        /// First-match type test over seven zone types.
        /// </summary>
        public static ZoneId GetZoneId(ZoneInfo zone)
        {
            // Null or an unlisted zone gets Point, the same id a PointZoneInfo gets.
            ZoneId res = ZoneId.Point;

            // MultiZoneInfo is tested last, so a type that also passes an earlier check never
            // reaches it.
            if (zone is PointZoneInfo)
                res = ZoneId.Point;
            else if (zone is DiscZoneInfo)
                res = ZoneId.Disc;
            else if (zone is DiscSectorZoneInfo)
                res = ZoneId.DiscSector;
            else if (zone is LineZoneInfo)
                res = ZoneId.Line;
            else if (zone is LinearRectangleZoneInfo)
                res = ZoneId.LinearRectangle;
            else if (zone is RectangleZoneInfo)
                res = ZoneId.Rectangle;
            else if (zone is MultiZoneInfo)
                res = ZoneId.MultiZone;



            return res;
        }

    }
}
