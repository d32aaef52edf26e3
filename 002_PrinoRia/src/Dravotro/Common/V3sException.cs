/*
 * Exception that writes itself to the V3sCore log as soon as it is constructed, whichever
 * constructor is used.
 */
using System;
using PrinoRia.Debug;

namespace Dravotro.Common
{
    public class V3sException : Exception
    {
        public V3sException()
        {
            LogMessage();
        }

        public V3sException(string message)
            : base(message)
        {
            LogMessage();
        }

        public V3sException(string message, Exception innerException)
            : base(message, innerException)
        {
            LogMessage();
        }

        private void LogMessage()
        {
            // Logged at Info priority with the inner exception's stack trace, or none. This
            // exception itself has no stack trace until it is thrown.
            V3sCore.Log.Write("EXCEPTION " + Environment.NewLine + Message + Environment.NewLine +
                              (InnerException?.StackTrace ?? "none"),
                V3sLogEventArgs.LogPriority.Info, false, true, true);
        }
    }
}
