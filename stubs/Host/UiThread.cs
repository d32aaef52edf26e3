// Stand-in for the IDE's main thread: a thread that runs posted work in order and pumps the
// windows the package opens.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace V3sHost
{
    public sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();

        public Thread Thread { get; }

        public UiThread()
        {
            Thread = new Thread(Run) { IsBackground = true, Name = "IDE main thread" };
            Thread.SetApartmentState(ApartmentState.STA);
            Thread.Start();
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                if (_queue.TryTake(out Action action, 10))
                {
                    action();
                }
                else
                {
                    // Window messages, and the calls that WinForms controls marshal to this thread.
                    Application.DoEvents();
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });

        /// <summary>
        /// Runs the function on the main thread and waits for it; its exception is rethrown here.
        /// </summary>
        public T Invoke<T>(Func<T> func)
        {
            if (Thread.CurrentThread == Thread)
                return func();
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                _queue.Add(() =>
                {
                    try { result = func(); }
                    catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });
    }
}
