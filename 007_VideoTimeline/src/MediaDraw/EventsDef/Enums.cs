namespace VideoTimeline.MediaDraw.EventsDef
{
    /// <summary>State of an event while the timeline plays it.</summary>
    public enum EffectState { Idle, Running, Finished }

    /// <summary>Whether EventMove's X,Y are an offset or a target position.</summary>
    public enum PositionMode { Relative, Absolute }

    /// <summary>Direction of spark particles' start velocity.</summary>
    public enum VelocityDirection { Radial, Linear }

    /// <summary>What each particle draws; stored as one byte.</summary>
    public enum ParticleType { Dot, Star, Image }

    /// <summary>Target of one zoom sequence step: the whole frame, or a named shape.</summary>
    public enum SequenceTargetZoom { ZoomToFrame, ZoomToShape }
}
