/*
 * Exception type that, in DEBUG builds only, appends each new exception's message and stack trace
 * to a log file. Every constructor calls LogMessage, which passes a formatted entry to the nested
 * Logger. Logger opens its writer lazily on first use, keeps it open in static state and flushes
 * after each entry. Any failure while opening or writing is caught and ignored, so logging never
 * throws into the caller.
 */
using System;
using System.Diagnostics;


namespace PrinoRia.LanguagePackage.Irony.Utilities
{
    public class IronyException : Exception {
        public IronyException() 
        {
            LogMessage(); 
        }
        public IronyException(string message) : base(message) 
        {
            LogMessage(); 
        }
        public IronyException(string message, Exception innerException) : base(message, innerException)
        {
            LogMessage(); 
        }

        /// <summary>
        /// Conditional("DEBUG") removes the calls in the constructors when DEBUG is not defined, so
        /// builds without DEBUG log nothing.
        /// </summary>
        [Conditional("DEBUG")]
        private void LogMessage()
        {
            var stackTrace = StackTrace;
            // An exception's StackTrace stays null until it is thrown, and this runs inside the
            // constructor, so the inner exception's trace is used when there is one.
            if (string.IsNullOrEmpty(stackTrace) && InnerException != null)
                stackTrace = InnerException.StackTrace;
            Logger.Write("EXCEPTION '" + Message + "'" + Environment.NewLine + stackTrace);
        }

        static class Logger
        {
            static bool _initialized;
            static System.IO.TextWriter _tw;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static void Write(string s)
            {
                // If Open failed, _initialized stays false and each later call tries again; while
                // _tw is null the write throws and the catch swallows it.
                if (!_initialized)
                    Open();
                try
                {
                    var stackTrace = new System.Diagnostics.StackTrace(true);
                    // NoInlining keeps Write as frame 0, so frame 1 is the method that called
                    // Write, and its name goes into the entry header.
                    var frame = stackTrace.GetFrame(1);
                    var fromMethod = frame.GetMethod().Name;
                    _tw.WriteLine("******* ENTRY AT " + DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                       " FROM '" + fromMethod + "' *******");
                    _tw.Write(s);
                    _tw.WriteLine();
                    _tw.Flush();
                }
                catch (Exception)
                {
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static void WritePlain(string s)
            {
                if (!_initialized)
                    Open();
                try
                {
                    _tw.WriteLine(s);
                    _tw.Flush();
                }
                catch (Exception)
                {
                }
            }
            static void Open()
            {
                try
                {
                    
										var dir = Dravotro.Common.V3sConstants.RoamingFolder;
                    System.IO.Directory.CreateDirectory(dir);
                    var now = DateTime.Now;
                    // Each run writes to a new file named from the current date and time parts,
                    // which are not zero-padded; the directory is created first if it does not
                    // exist.
                    _tw = new System.IO.StreamWriter(dir + "\\irony-logfile_" + now.Year + now.Month + now.Day + "_" +
                      now.Hour + now.Minute + now.Second + ".txt");
                    _initialized = true;
                }
                catch (Exception)
                {
                }
            }
        }//logger class
    }//class
}
