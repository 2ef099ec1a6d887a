using System;
using Lorbefen.BrimeNia.Core;
using VideoTimeline.CommanderCore;
using VideoTimeline.TracksCore;

namespace VideoTimeline.Engine
{
    /// <summary>A template expression to solve; a handler sets Result to give its value.</summary>
    public class SolveExpressionEventArgs : EventArgs
    {
        public SolveExpressionEventArgs(string expression) { Expression = expression; }
        public string Expression { get; private set; }
        public string Result { get; set; }
    }

    /// <summary>An item (by its track and storage oid).</summary>
    public class TrackItemEventArgs : EventArgs
    {
        public TrackItemEventArgs(Track track, int oid) { Track = track; Oid = oid; }
        public Track Track { get; private set; }
        public int Oid { get; private set; }
    }

    /// <summary>The item the pointer entered, and where.</summary>
    public class TrackItemEnterEventArgs : TrackItemEventArgs
    {
        public TrackItemEnterEventArgs(Track track, int oid, PointReal point) : base(track, oid) { Point = point; }
        public PointReal Point { get; private set; }
    }

    /// <summary>The action that finished and its id.</summary>
    public class AfterCommandEventArgs : EventArgs
    {
        public AfterCommandEventArgs(TrackAction action, string actionID) { Action = action; ActionID = actionID; }
        public TrackAction Action { get; private set; }
        public string ActionID { get; private set; }
    }

    public class TrackEventArgs : EventArgs { }
    public class TrackNameEventArgs : EventArgs { }
    public class TrackItemDragDropEventArgs : EventArgs { }
    public class TrackedItemDrawnEventArgs : EventArgs { }
}
