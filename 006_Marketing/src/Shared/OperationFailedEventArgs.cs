/*
 * Event data for a failed operation: its exception, an on/off context and start and end times.
 * Only code inside this assembly can create or fill it, through internal members.
 */
namespace Shared
{
    using System;

    internal class OperationFailedEventArgs : EventArgs
    {
        internal Exception exception;
        internal OnOffState context;
        internal DateTime StartTime;
        internal DateTime EndTime;

        internal OperationFailedEventArgs()
        {
        }

        public OnOffState Context
        {
            get
            {
                return context;
            }
        }

        public Exception Exception
        {
            get
            {
                return exception;
            }
        }
	}
}
