using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Prace na vedlejsim vlakne.
    /// <para>InvokeAsync jobs run one after another, in the order they were queued, on one background
    /// thread started by <see cref="StartAsyncThread"/>. InvokeMain callbacks run on the main thread
    /// in the next Update. When the component is destroyed the thread finishes the jobs already
    /// queued and stops.</para>
    /// </summary>
    public class CThreadController : MonoBehaviour
    {
        private struct SAsyncJob
        {
            public WaitCallback job;
            public object state;
        }

        private readonly Queue<SAsyncJob> asyncJobs = new Queue<SAsyncJob>();
        private readonly Queue<Action> mainJobs = new Queue<Action>();

        private Thread asyncThread;
        private bool stopping;

        /// <summary>
        /// Spusti vedlejsi vlakno
        /// </summary>
        /// <returns>this</returns>
        public CThreadController StartAsyncThread()
        {
            if (asyncThread == null)
            {
                asyncThread = new Thread(RunAsyncJobs);
                asyncThread.Name = "CThreadController";
                // A background thread does not keep the process alive.
                asyncThread.IsBackground = true;
                asyncThread.Start();
            }
            return this;
        }

        /// <summary>
        /// Zaradi praci do fronty vedlejsiho vlakna
        /// </summary>
        /// <param name="pJob">Prace</param>
        /// <param name="pState">Parametr prace</param>
        public void InvokeAsync(WaitCallback pJob, object pState)
        {
            lock (asyncJobs)
            {
                asyncJobs.Enqueue(new SAsyncJob { job = pJob, state = pState });
                Monitor.Pulse(asyncJobs);
            }
        }

        /// <summary>
        /// Zaradi akci pro hlavni vlakno; callable from any thread.
        /// </summary>
        public void InvokeMain(Action pAction)
        {
            lock (mainJobs)
            {
                mainJobs.Enqueue(pAction);
            }
        }

        /// <summary>
        /// Runs the callbacks queued before this frame, in order; ones they queue wait for the next
        /// frame.
        /// </summary>
        private void Update()
        {
            int count;
            lock (mainJobs)
            {
                count = mainJobs.Count;
            }

            for (int i = 0; i < count; i++)
            {
                Action action;
                lock (mainJobs)
                {
                    action = mainJobs.Dequeue();
                }
                action();
            }
        }

        /// <summary>
        /// Waits until the thread has finished the queued jobs (e.g. pending saves).
        /// </summary>
        private void OnDestroy()
        {
            if (asyncThread == null)
                return;

            lock (asyncJobs)
            {
                stopping = true;
                Monitor.Pulse(asyncJobs);
            }
            asyncThread.Join();
            asyncThread = null;
        }

        private void RunAsyncJobs()
        {
            while (true)
            {
                SAsyncJob asyncJob;
                lock (asyncJobs)
                {
                    while (asyncJobs.Count == 0)
                    {
                        if (stopping)
                            return;
                        Monitor.Wait(asyncJobs);
                    }
                    asyncJob = asyncJobs.Dequeue();
                }

                // A failing job is logged, as Unity does for worker threads, and the next one runs.
                try
                {
                    asyncJob.job(asyncJob.state);
                }
                catch (Exception e)
                {
                    CDebug.LogException(e, null);
                }
            }
        }
    }
}
