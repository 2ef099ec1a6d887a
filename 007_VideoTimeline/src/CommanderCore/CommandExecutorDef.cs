namespace VideoTimeline.CommanderCore
{
    /// <summary>Maps command names to track actions and starts them on a commander.</summary>
    public static class CommandExecutorDef
    {
        /// <summary>Whether the command names an action this table starts.</summary>
        public static bool QueryCanExecute(string command)
        {
            return command == "RESHAPE";
        }

        /// <summary>Pushes the command's action onto the commander; false when the command is not known or there is no control.</summary>
        public static bool Execute(TrackCommander commander, string command, string actionID)
        {
            if (commander == null || commander.TrackControl == null || !QueryCanExecute(command))
                return false;
            commander.Push(new ReshapeTrackItemAction(), true, command, actionID);
            return true;
        }
    }
}
