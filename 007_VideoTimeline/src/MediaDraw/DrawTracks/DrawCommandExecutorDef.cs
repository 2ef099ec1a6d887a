/*
 * A static command dispatcher in which QueryCanExecute and Execute share DoExecute, differing only
 * in the test flag and in whether a commander is supplied. An action built for a command is pushed
 * onto the commander, and the return value reports whether that happened.
 */
using System;
using System.Windows.Forms;



using VideoTimeline.WinForms;
using VideoTimeline.MediaDraw.Nodes;
using VideoTimeline.Engine;

using Lorbefen.BrimeNia.Core;
using Lorbefen.BrimeNia.WinForms;

using VideoTimeline.FlintSharp.Particles;
using VideoTimeline.FlintSharp.Zones;
using VideoTimeline;
using VideoTimeline.FlintSharp.Initializers;


namespace VideoTimeline.MediaDraw.DrawTracks
{
    public static class DrawCommandExecutorDef
    {
        public static bool QueryCanExecute(string command)
        {
            // A null commander is allowed here because test mode skips the commander check.
            return DoExecute(null, command, null, true); 
        }

        private static bool CanRun(DrawTrackCommander commander)
        {
            return true;
           
        }

        private static bool DoExecute(DrawTrackCommander commander, string command, String actionID, bool test)
        {
            if (!test)
            {
                // Outside test mode, a commander with a track control is required, otherwise the
                // result is false.
                if (commander == null || commander.TrackControl == null) return false;
            }

            DrawTrackAction trackAction = null;


            if (command.Equals("SCROLL"))
            {
            }

            if (command.Equals("RESHAPE"))
            {
            }

            else                
            {
                if (test) return false;
            }

            // Only a non-null action reaches the commander, together with the command name and
            // action ID.
            if (trackAction != null)
            {
                commander.Push(trackAction, true, command, actionID);
                return true;
            }

            return false;
        }

        public static bool Execute(DrawTrackCommander commander, string command, string actionID)
        {
            return DoExecute(commander, command, actionID, false);

        }
    }
}
