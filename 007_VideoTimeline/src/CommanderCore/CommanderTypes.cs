using System;
using VideoTimeline.TrackItems;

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

    public delegate void TextEventHandler(object sender, TextEventArgs e);
    public delegate void StatusMessageEventHandler(object sender, StatusMessageEventArgs e);
    public delegate void ExecCommandEventHandler(object sender, ExecCommandEventArgs e);
    public delegate void BeforeCommandEventHandler(object sender, BeforeCommandEventArgs e);
    public delegate void EditVertexEventHandler(object sender, EditVertexEventArgs e);

    /// <summary>A text of the command line; a handler of a Get event sets Text.</summary>
    public class TextEventArgs : EventArgs
    {
        public TextEventArgs(string text) { Text = text; }
        public string Text { get; set; }
    }

    public class StatusMessageEventArgs : EventArgs
    {
        public StatusMessageEventArgs(string message) { Message = message; }
        public string Message { get; private set; }
    }

    /// <summary>A command the commander does not know; a handler that runs it sets Handled.</summary>
    public class ExecCommandEventArgs : EventArgs
    {
        public ExecCommandEventArgs(string command, string actionID) { Command = command; ActionID = actionID; }
        public string Command { get; private set; }
        public string ActionID { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>A command about to run; a handler vetoes it by clearing Accept, with an ErrorMessage.</summary>
    public class BeforeCommandEventArgs : EventArgs
    {
        public BeforeCommandEventArgs(string command, string actionID, string errorMessage)
        {
            Command = command; ActionID = actionID; ErrorMessage = errorMessage; Accept = true;
        }
        public string Command { get; private set; }
        public string ActionID { get; private set; }
        public string ErrorMessage { get; set; }
        public bool Accept { get; set; }
    }

    /// <summary>A vertex of an item to edit; a handler that changes it sets Changed.</summary>
    public class EditVertexEventArgs : EventArgs
    {
        public EditVertexEventArgs(TrackItem trackItem, int index) { TrackItem = trackItem; Index = index; }
        public TrackItem TrackItem { get; private set; }
        public int Index { get; private set; }
        public bool Changed { get; set; }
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
