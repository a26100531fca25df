using System;
using System.Threading;
using UnityEngine;

namespace Gravity.Network
{
    /// <summary>
    /// Runs one piece of work on its own thread each time DoWork asks for it; requests made while
    /// the work runs are folded into one more run. Stop lets a requested run finish, then ends the
    /// thread.
    /// </summary>
    public class WorkerThread
    {
        private readonly Action work;
        private readonly AutoResetEvent signal = new AutoResetEvent(false);
        private Thread thread;
        private volatile bool workRequested;
        private volatile bool stopping;

        public WorkerThread(Action work)
        {
            this.work = work;
        }

        public void Start()
        {
            stopping = false;
            thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public void DoWork()
        {
            workRequested = true;
            signal.Set();
        }

        public void Stop()
        {
            stopping = true;
            signal.Set();
            thread.Join();
        }

        private void Run()
        {
            bool stop = false;
            while (!stop)
            {
                signal.WaitOne();
                // Read before the work, so a Stop seen here comes after every DoWork it must run.
                stop = stopping;
                while (workRequested)
                {
                    workRequested = false;
                    try
                    {
                        work();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }
}
