namespace VideoTimeline
{
    /// <summary>
    /// Easing curves of MediaGlobals.GetPositionFromTransition; events and transitions store the value as one byte.
    /// </summary>
    public enum EasingFunction
    {
        LinearTween,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart,
        EaseInQuintic, EaseOutQuintic, EaseInOutQuintic,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc,
        Bounce, Back, Elastic, Reverse, Flicker, Wobble, Spring
    }
}
