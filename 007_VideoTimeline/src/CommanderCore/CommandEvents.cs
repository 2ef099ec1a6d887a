using System;
using VideoTimeline.TrackItems;

namespace VideoTimeline.CommanderCore
{
    public delegate void TextEventHandler(object sender, TextEventArgs e);
    public delegate void StatusMessageEventHandler(object sender, StatusMessageEventArgs e);
    public delegate void ExecCommandEventHandler(object sender, ExecCommandEventArgs e);
    public delegate void BeforeCommandEventHandler(object sender, BeforeCommandEventArgs e);
    public delegate void EditVertexEventHandler(object sender, EditVertexEventArgs e);

    /// <summary>A caption or command-line text asked for or given; handlers may replace Text.</summary>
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

    /// <summary>A typed command; a handler that runs it sets Handled.</summary>
    public class ExecCommandEventArgs : EventArgs
    {
        public ExecCommandEventArgs(string command, string actionID) { Command = command; ActionID = actionID; }
        public string Command { get; private set; }
        public string ActionID { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>A command about to start; a handler refuses it by clearing Accept and saying why in ErrorMessage.</summary>
    public class BeforeCommandEventArgs : EventArgs
    {
        public BeforeCommandEventArgs(string command, string actionID, string errorMessage) { Command = command; ActionID = actionID; ErrorMessage = errorMessage; }
        public string Command { get; private set; }
        public string ActionID { get; private set; }
        public string ErrorMessage { get; set; }
        public bool Accept { get; set; } = true;
    }

    /// <summary>A vertex of an item picked for editing; a handler that changes the item sets Changed.</summary>
    public class EditVertexEventArgs : EventArgs
    {
        public EditVertexEventArgs(TrackItem trackItem, int vertex) { TrackItem = trackItem; Vertex = vertex; }
        public TrackItem TrackItem { get; private set; }
        public int Vertex { get; private set; }
        public bool Changed { get; set; }
    }
}
