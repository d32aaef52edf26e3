/*
 * Runs worker delegates on the thread pool and reports each result through a global event and a
 * per-call callback. ExecuteAsync counts a job in, numbers it and queues a ThreadInfo.
 * ExecuteMethod runs the worker, raises ExecutionFinished and then the caller's callback, and
 * counts the job out. WaitAllFinished blocks until that shared counter drops back to zero.
 */
using PrinoRia;
using System;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Threading;
using Dravotro.Common;

namespace Dravotro.Core.Types
    {
    public class V3sDispatcher
        {
        #region Data types

        /// <summary>
        /// Passed through to both notifications unchanged, so handlers can tell which file and
        /// language service a result belongs to.
        /// </summary>
        public struct UserData
            {
            
            public UserData(string file, V3sLanguageService service)
                {
                Filename = file;
                LanguageService = service;
                }
            public string Filename;
            public V3sLanguageService LanguageService;
            }

        private struct ThreadInfo
            {
            public WorkerMethod Func;
            public Callback UserCallback;
            public long Id;
            public UserData UserData;
            }

        public delegate bool WorkerMethod();

        /// <summary>
        /// Receives the worker's return value, the id that ExecuteAsync returned and the caller's
        /// UserData.
        /// </summary>
        public delegate void Callback(bool result, long id, UserData userData);

        #endregion

        #region events

        public static event Callback ExecutionFinished;

        #endregion

        #region Static Construction

        static V3sDispatcher()
            {
            _jobCount = 0;
            _watch.Start();
            }

        #endregion

        #region Asynchronous Execution

        public static long ExecuteAsync(WorkerMethod func, Callback userCallback, UserData userData)
            {
            // Counted before queuing, so a WaitAllFinished call made right afterwards cannot see
            // zero while the job is still pending.
            Interlocked.Increment(ref _jobCount);
            // Ids start at 0 and are returned before the job runs, which lets the caller match the
            // later callback by id.
            long jobId = _jobId++;
            V3sCore.Log.WriteDebug("V3sDispatcher.ExecuteAsync+)" + userData.Filename);
            ThreadPool.QueueUserWorkItem(ExecuteMethod, new ThreadInfo { Func = func, UserData = userData, UserCallback = userCallback, Id = jobId });
            return jobId;
            }

        public static void WaitAllFinished()
            {
            // Polls every 5 ms and returns only once every queued job has passed through its
            // finally block.
            while (Interlocked.Read(ref _jobCount) != 0)
                {
                Thread.Sleep(5);
                }
            }

        #endregion

        static long _jobId = 0;
        static long _jobCount = 0;
        static Stopwatch _watch = new Stopwatch();

        private static void ExecuteMethod(object parameter)
            {
            Stopwatch w = new Stopwatch();
            w.Start();
            ThreadInfo info = (ThreadInfo)parameter;
            bool result = false;
            try
                {
                V3sCore.Log.WriteDebug("V3sDispatcher.ExecuteMethod(+)" + info.UserData.Filename);
                // If the worker throws, neither the event nor the callback runs, but the finally
                // block still decrements the counter.
                result = info.Func();
                // Both notifications run on the pool thread: the event first, then the per-call
                // callback.
                if (ExecutionFinished != null)
                    ExecutionFinished(result, info.Id, info.UserData);
                if (info.UserCallback != null)
                    info.UserCallback(result, info.Id, info.UserData);
                }
            finally
                {
                V3sCore.Log.WriteDebug("V3sDispatcher.ExecuteMethod(-)" + info.UserData.Filename);
                Interlocked.Decrement(ref _jobCount);
                }
            }
        }
    }
