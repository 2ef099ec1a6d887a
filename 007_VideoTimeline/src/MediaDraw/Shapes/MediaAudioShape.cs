using System;
using System.Drawing;
using Lorbefen.BrimeNia.Core;

namespace VideoTimeline.MediaDraw.Shapes
{
    /// <summary>A span of project time, from Start to End.</summary>
    public class TimeInterval
    {
        public TimeSpan Start { get; set; } = TimeSpan.Zero;
        public TimeSpan End { get; set; } = TimeSpan.MaxValue;

        /// <summary>Whether the time lies outside the span.</summary>
        public bool Offlimits(TimeSpan t)
        {
            return t < Start || t > End;
        }
    }

    /// <summary>
    /// A sound shown on the media canvas by its spectrum picture, which the audio reader updates
    /// while playing (under SpectrumBmpLock).
    /// </summary>
    public class MediaAudioShape : MediaVideoShape
    {
        public MediaAudioShape() { }

        public MediaAudioShape(PointReal p1, PointReal p2, string fileName) : base(p1, p2, fileName) { }

        public Image SpectrumBmp { get; set; }

        public object SpectrumBmpLock { get; } = new object();
    }
}
