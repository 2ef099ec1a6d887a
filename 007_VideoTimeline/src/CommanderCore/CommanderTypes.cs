using System;

namespace VideoTimeline.CommanderCore
{
    /// <summary>What the control draws for the mouse while an action runs (flags).</summary>
    [Flags]
    public enum MouseDrawElements
    {
        None = 0,
        FullScreenCursor = 1,
        Line = 2,
        PolyLineConstantFirstPoint = 4,
        /// <summary>The action's own cursor is shown instead of the draw cross.</summary>
        ActionCursor = 8
    }

    /// <summary>What a track item is created with before a stored item is loaded into it.</summary>
    public static class TrackItemPhases
    {
        /// <summary>The point count of a new item: its start and end.</summary>
        public const int Points = 2;
    }

    /// <summary>
    /// The commands a TrackCommander runs itself: each name maps to the action pushed for it.
    /// </summary>
    public static class CommandExecutorDef
    {
        public static bool QueryCanExecute(string command)
        {
            return command == "RESHAPE";
        }

        public static bool Execute(TrackCommander commander, string command, string actionID)
        {
            if (commander == null || commander.TrackControl == null) return false;
            if (!QueryCanExecute(command)) return false;
            commander.Push(new ReshapeTrackItemAction(), true, command, actionID);
            return true;
        }
    }
}
