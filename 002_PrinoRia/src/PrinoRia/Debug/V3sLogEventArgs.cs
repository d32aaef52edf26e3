/*
 * Holds one message, its priority level and three flags for how a sink prints it. All five values
 * are set once in the constructor and are only read afterwards.
 */
using System;
using System.ComponentModel;

namespace PrinoRia.Debug
{
    /// <summary>
    /// Carries one log line from V3sLogger to its ILogOutput sinks.
    /// </summary>
    public class V3sLogEventArgs : EventArgs
    {
        /// <summary>
        /// The Description text of each level is the same as its member name, so code that reads
        /// the attribute prints the plain level name.
        /// </summary>
        public enum LogPriority
        {
            [Description("Debug")]
            Debug,
            [Description("Info")]
            Info,
            [Description("Warning")]
            Warning,
            [Description("Error")]
            Error,
            [Description("Fatal")]
            Fatal
        }

        public string Message { get; }
        public LogPriority Priority { get; }
        public bool PrintDate { get; }
        public bool PrintPriority { get; }
        public bool PlainOutput { get; }

        public V3sLogEventArgs(string msg, LogPriority prio, bool printDate, bool printPriority, bool plain)
        {
            Message = msg;
            Priority = prio;
            PrintDate = printDate;
            PrintPriority = printPriority;
            PlainOutput = plain;
        }
    }
}
