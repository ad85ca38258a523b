using System;

namespace DradeNor.RiderLib
{
    /// <summary>
    /// Carries the combined report messages of an event; empty for events without reports.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }
    }
}
