/*
 * Carries one step's derived timing, built by EventZoomSequence.BeforeStart from a SequenceItem:
 * the absolute start offset, the transition and hold durations, and the transition's span as
 * fractions of the whole sequence.
 */
using System;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.Interfaces;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.EventsDef
{
    /// <summary>
    /// Calculated item only executed when performed in the sequence
    /// </summary>
    internal class SequenceWorkable
    {
        private SequenceTargetZoom _Effect;
        public SequenceTargetZoom Effect { get { return _Effect; } set { _Effect = value; } }

        private string _ShapeName;
        public string ShapeName { get { return _ShapeName; } set { _ShapeName = value; } }

        /// <summary>
        /// The sum of the transitions and holds of all earlier steps, in ms from the sequence
        /// start.
        /// </summary>
        private TimeSpan _Start;
        public TimeSpan Start { get { return _Start; } set { _Start = value; } }

        private TimeSpan _Duration;
        public TimeSpan Duration { get { return _Duration; } set { _Duration = value; } }

        private TimeSpan _KeepDuration;
        public TimeSpan KeepDuration { get { return _KeepDuration; } set { _KeepDuration = value; } }

        /// <summary>
        /// PercentStart to PercentEnd covers the transition only; the hold lies after PercentEnd.
        /// </summary>
        private double _PercentStart;
        public double PercentStart { get { return _PercentStart; } set { _PercentStart = value; } }

        private double _PercentEnd;
        public double PercentEnd { get { return _PercentEnd; } set { _PercentEnd = value; } }
    }
}
