using System;
using Dravotro.Common;
using System.IO;
using System.Globalization;

namespace PrinoRia.Debug
{
    /// <summary>
    /// Process-wide logger with a single instance; Write packs each message into V3sLogEventArgs
    /// and raises the Logger event, so output goes only to the handlers subscribed to it.
    /// </summary>
    public class V3sLogger : IDisposable
    {
        public event EventHandler<V3sLogEventArgs> Logger;

        static readonly V3sLogger _Singleton = new V3sLogger();

        /// <summary>
        /// The constructor is private, so _Singleton is the only instance and callers reach it
        /// through Singleton.
        /// </summary>
        V3sLogger()
        {
        }

        public static V3sLogger Singleton
        {
            get
            {
                return _Singleton;
            }
        }

        public void Write(string msg, V3sLogEventArgs.LogPriority prio = V3sLogEventArgs.LogPriority.Info, bool plain = false,
                    bool printDate = true, bool printPrio = true)
        {
            // Any exception thrown by a handler is swallowed here, and handlers later in the
            // invocation list are not called for that message.
            try
            {
                // Copying the delegate to a local means a Close running between the null check and
                // the call cannot leave a null delegate to invoke.
                EventHandler<V3sLogEventArgs> logger = Logger;
                if (logger != null) 
                    logger(this, new V3sLogEventArgs(msg, prio, printDate, printPrio, plain));
            }
            catch
            {
                // ignore
            }
        }

        public void WriteInfo(string msg)
        {
            Write(msg, V3sLogEventArgs.LogPriority.Info, false, true, true);
        }

        public void WriteDebug(string msg)
        {
            // Debug messages are raised only while V3sCore.DebugEnabled is true; otherwise they
            // are dropped before any handler sees them.
            if (V3sCore.DebugEnabled)
                Write(msg, V3sLogEventArgs.LogPriority.Debug, false, true, true);
        }

        public void WriteError(string msg)
        {
            Write(msg, V3sLogEventArgs.LogPriority.Error, false, true, true);
        }

        public void WriteFatal(string msg)
        {
            Write(msg, V3sLogEventArgs.LogPriority.Fatal, false, true, true);
        }

        public void WritePlain(string msg)
        {
            // With plain set, GetFormattedTextMessage ignores the date and priority flags and
            // writes the message exactly as given, with no newline appended.
            Write(msg, V3sLogEventArgs.LogPriority.Info, true, true, true);
        }

        public void Close()
        {
            // Clearing the event removes every subscriber at once, so later Write calls do nothing
            // until handlers are added again.
            Logger = null;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Its OnPrintMessage matches the Logger event's handler type, so it can be subscribed there;
    /// the constructor opens the file with append false, replacing any earlier contents.
    /// </summary>
    public class V3sTextFileLogger : ILogOutput, IDisposable
    {
        private readonly string _filename;
        /// <summary>
        /// Counts messages since the last size check.
        /// </summary>
        private int _checkCnt;
        private TextWriter _tw;
        private bool _disposed;

        public V3sTextFileLogger(string filename)
        {
            _filename = filename;

            _tw = new StreamWriter(filename, false);
            _tw = TextWriter.Synchronized(_tw);
            _tw.WriteLine("V3S Text Logfile created on " + DateTime.Now.ToString(CultureInfo.InvariantCulture));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public void OnPrintMessage(object sender, V3sLogEventArgs args)
        {
            if (_disposed)
                return;

            try
            {
                try
                {
                    // The counter is checked before it is incremented, so a size check runs on the
                    // 102nd message and then once every 101 messages.
                    if (_checkCnt > 100)
                    {
                        _checkCnt = 0;
                        FileInfo f = new FileInfo(_filename);
                        // 52428800 is 50 × 1024 × 1024 bytes.
                        if (f.Length > 52428800)  // 50MB max
                        {
                            _tw.Close();

                            // Reopening with append false truncates the file, so everything logged
                            // before the reset is lost.
                            _tw = new StreamWriter(_filename, false);
                            _tw = TextWriter.Synchronized(_tw);
                            _tw.WriteLine("V3S Text Logfile cleared after oversize on " + DateTime.Now.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }
                catch
                {
                    //ignore
                }
                _checkCnt++;
                _tw.Write(GetFormattedTextMessage(args));
                // Flushing after each message keeps the length that FileInfo reads in the next
                // size check current.
                _tw.Flush();
            }
            catch
            {
                //ignore errors
            }
        }

        public virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            // Setting the flag before closing the writer makes a second Dispose return at once and
            // makes OnPrintMessage stop writing.
            _disposed = true;

            if (disposing)
            {
                _tw.WriteLine("</body></html>");
                _tw.Close();
                _tw.Dispose();
            }
        }

        /// <summary>
        /// For example, with both flags set and plain off, the result is "&lt;date&gt;
        /// [&lt;priority description&gt;]: msg" followed by a newline; with neither flag it is just
        /// "msg" followed by a newline.
        /// </summary>
        public static string GetFormattedTextMessage(V3sLogEventArgs args)
        {
            string outTxt = "";
            if (args.PlainOutput)
            {
                outTxt = args.Message;
            }
            else
            {
                string outPriority = "";
                if (args.PrintDate)
                    outPriority += DateTime.Now.ToString(CultureInfo.InvariantCulture) + " ";
                if (args.PrintPriority)
                    outPriority += "[" + args.Priority.ToDescription() + "]";
                if (outPriority.Length > 0)
                    outPriority = outPriority + ": ";

                outTxt = outPriority + args.Message + Environment.NewLine;
            }
            return outTxt;
        }
    }

    public class V3sVsDebugLogger : ILogOutput
    {
        /// <summary>
        /// The handler body is empty, so messages sent to this output are discarded.
        /// </summary>
        public void OnPrintMessage(object sender, V3sLogEventArgs args)
        {
        }
    }
}
