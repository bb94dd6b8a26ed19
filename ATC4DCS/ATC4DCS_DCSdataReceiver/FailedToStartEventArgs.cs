/*
 * Carries the reason the receiver could not start; doWork passes the caught exception's message.
 */
using System;

namespace ATC4DCS_DCSdataReceiver
{
    public class FailedToStartEventArgs : EventArgs
    {
        public string Reason
        {
            get;
            set;
        }

        public FailedToStartEventArgs(string reason)
        { 
            this.Reason = reason;
        }
    }
}
