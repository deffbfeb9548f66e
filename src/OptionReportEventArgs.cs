/*
 * Event data for Option<T>.TraceInfo: Trace holds a step's method name, or "Exception: " followed
 * by the message when a step throws.
 */
using System;

namespace GenTools
{
    public class OptionReportEventArgs : EventArgs
    {
        string _trace;

        public string Trace
        {
            get { return _trace; }
            set { _trace = value; }
        }

    }
}
