/*
 * Holds one authored zoom step: whether to zoom to a named shape or to the full track area, how
 * long the transition lasts, and how long the result is held. It reads and writes this step in a
 * small versioned binary layout used by EventZoomSequence.
 */
using System;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.Engine;
using VideoTimeline.MediaDraw.Interfaces;
using System.IO;
using VideoTimeline.MediaDraw.Shapes;

namespace VideoTimeline.MediaDraw.EventsDef
{
    // ---------------------------------------------------------------------------------
    /// <summary>
    /// Stores the target to zoom.
    /// You can zoom to a shape, zoom to the initial view.
    /// </summary>
    // ---------------------------------------------------------------------------------
    public class SequenceItem
    {
        private SequenceTargetZoom _Effect;
        public SequenceTargetZoom Effect { get { return _Effect; } set { _Effect = value; } }

        /// <summary>
        /// Looked up only when Effect is ZoomToShape; it is stored as empty when absent.
        /// </summary>
        private string _ShapeName;
        public string ShapeName { get { return _ShapeName; } set { _ShapeName = value; } }
        //
        private TimeSpan _TransitionDuration;
        public TimeSpan TransitionDuration { get { return _TransitionDuration; } set { _TransitionDuration = value; } }
        /// <summary>
        /// Read-only millisecond views of the durations.
        /// </summary>
        public double TransitionDurationMs { get { return _TransitionDuration.TotalMilliseconds; } }
        //
        private TimeSpan _KeepDuration;
        public TimeSpan KeepDuration { get { return _KeepDuration; } set { _KeepDuration = value; } }
        public double KeepDurationMs { get { return _KeepDuration.TotalMilliseconds; } }

        #region Load / Save

        /// <summary>
        /// Layout: Int16 version, an effect byte, a flag byte with an optional shape name, then the
        /// transition and hold as millisecond doubles.
        /// </summary>
        public void LoadFromStream(BinaryReader reader)
        {
            System.Int16 ver = reader.ReadInt16();
            _Effect = (SequenceTargetZoom)reader.ReadByte();
            _ShapeName = (reader.ReadByte() != 0) ? reader.ReadString() : string.Empty;
            // Durations are read as millisecond doubles, matching the TotalMilliseconds values
            // that SaveToStream writes.
            _TransitionDuration = TimeSpan.FromMilliseconds(reader.ReadDouble());
            _KeepDuration = TimeSpan.FromMilliseconds(reader.ReadDouble());
        }

        public void SaveToStream(BinaryWriter writer)
        {
            System.Int16 ver = 100;
            writer.Write(ver);
            byte b = (byte)_Effect;
            writer.Write(b);
            // The flag is 1 only when a name follows, matching the flag test when reading.
            b = (byte)((string.IsNullOrEmpty(_ShapeName)) ? 0 : 1);
            writer.Write(b);
            if (b == 1) writer.Write(_ShapeName);
            writer.Write(_TransitionDuration.TotalMilliseconds);
            writer.Write(_KeepDuration.TotalMilliseconds);
        }
        #endregion

    }
}
