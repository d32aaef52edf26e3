// Stands in for Visual Studio's managed project framework (MPF for projects), which can't be had.
using System;
using System.Threading;

namespace Dravotro.Common.MPF
{
    /// <summary>
    /// Runs work on the thread that created the instance (the shell's UI thread), e.g. the end of
    /// a background build.
    /// </summary>
    internal sealed class UIThread : IDisposable
    {
        private static UIThread instance;
        private readonly SynchronizationContext context;
        private readonly int threadId;

        private UIThread()
        {
            context = SynchronizationContext.Current;
            threadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Made on first use; that should happen on the UI thread.
        /// </summary>
        public static UIThread Instance => instance ?? (instance = new UIThread());

        /// <summary>
        /// Runs the action at once on the UI thread, else posts it there; without a
        /// synchronization context it runs on the calling thread.
        /// </summary>
        public void Run(Action action)
        {
            if (context == null || Thread.CurrentThread.ManagedThreadId == threadId)
            {
                action();
            }
            else
            {
                context.Post(_ => action(), null);
            }
        }

        public void Dispose()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
