/*
 * Defines the transition effects as a plain enum whose members take the default values 0, 1, 2 and
 * onward in the order written, so None is 0.
 */
namespace VideoTimeline.Transitions
{
    /// <summary>
    /// Image transition effects drawn by ImageTransitionEffects; None draws no transition.
    /// </summary>
    public enum TransEffects
    {
        /// <summary>
        /// Values follow position, so inserting or reordering a member renumbers every member after
        /// it wherever a value is kept or compared as an int.
        /// </summary>
        None, WipeRight, WipeLeft, Fade, HorizontalBars, VerticalBars, HorizontalSweep, VerticalSweep, CircleOut, CircleIn,
        GrowCenter, GrowLowerRight, GrowLowerLeft, GrowUpperRight, GrowUpperLeft,
        StretchCenter, StretchLowerRight, StretchLowerLeft, StretchUpperRight, StretchUpperLeft, Diagonal,
        SplitHorizontalClose, SplitHorizontalOpen, SplitVerticalClose, SplitVerticalOpen,
        SlideDown, SlideUp, SlideRight, SlideDiagonalLowerRight, SlideDiagonalLowerLeft, SlideDiagonalUpperRight, SlideDiagonalUpperLeft, SlideLeft,
        TurnFromCenter, TurnSpiralDown, TurnSpiralUp, BlindHorizDown, BlindHorizUp, BlindVertRight, BlindVertLeft,
        ClockWise, CounterClockWise, SymmetricIn, SymmetricOut, SymmetricRight, SymmetricLeft,
        Wheel2Axis, Wheel3Axis, Wheel4Axis, Wheel8Axis, SlideSplitHorizontal, SlideSplitVertical,
        RollLowerRight, RollUpperRight, RollLowerDown, RollLowerUp, Iris, Spin, Blinds, BarnDoor, CheckerBoard, Spiral, Pixelate, Swirl
    }
}
