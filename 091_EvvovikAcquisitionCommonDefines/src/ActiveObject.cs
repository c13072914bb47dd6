/*
 * Queues work items from any thread and handles them one at a time, in the subclass's
 * HandleObject, on a dedicated worker thread. Add enqueues under the queue's SyncRoot lock and
 * sets a manual-reset event. DoWork waits on that event, resets it and then drains the queue. A
 * one-shot watchdog timer is armed for Timeout milliseconds around each HandleObject call; if it
 * fires, OperationFailed starts a fresh worker, signals it and aborts the old one. Nothing is
 * processed until Start is called, and Stop discards pending items and disposes the timer, which
 * Start then recreates.
 */
#pragma warning disable 1591 // mute missing api documentation warning
#pragma warning restore 1591

using System.Collections;
using System.Threading;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Provides queueing mechanism for workItems.
    /// Uses a dedicated worker thread waiting for work items to appear in the queue.
    /// DoWork() removes the work items from the queue one by one and processes them.
    /// </summary>
    public abstract class ActiveObject
    {
        /// <summary>
        /// Shared by callers of Add and by the worker; every enqueue, dequeue and clear takes its
        /// SyncRoot lock.
        /// </summary>
        protected readonly System.Collections.Queue ObjectQueue = new Queue();
        private readonly System.Threading.ManualResetEvent _workEvent = new ManualResetEvent(false);
        private Thread _workerThread;
        /// <summary>
        /// Starts true, so IsRunning reports false until Start is called.
        /// </summary>
        protected bool StopRequested = true;
        /// <summary>
        /// Watchdog period in milliseconds; -1 equals Timeout.Infinite, so by default the timer is
        /// never armed and a hanging HandleObject is never replaced.
        /// </summary>
        protected int Timeout = -1;
        protected string Name = "ActiveObjectthread";

        private Timer _watchDogTimer;
        private bool _requestReset;

        protected ActiveObject()
        {
            // Created disarmed, with infinite due time and period; DoWork arms it for each item.
            _watchDogTimer = new Timer(OperationFailed, this, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            Timeout = -1;
        }

        protected abstract void HandleObject(object workItem);

        protected void Add(object workItem)
        {
            lock (
                ObjectQueue.SyncRoot)
            {
                ObjectQueue.Enqueue(workItem);
                // The event is manual-reset, so it stays signaled until the worker resets it and
                // no Add is lost while the worker is busy.
                _workEvent.Set();
            }
        }

        private void DoWork()
        {
            StopRequested = false;
            _requestReset = false;

            while (!StopRequested)
            {
                _workEvent.WaitOne();
                // Resetting before draining means an Add that arrives during the drain sets the
                // event again, so the next WaitOne returns at once.
                _workEvent.Reset();

                while (ObjectQueue.Count != 0)
                {
                    object workItem = new object();
                    lock (ObjectQueue.SyncRoot)
                    {
                        try //uh. There might be a race condition (before 11.9.12)
                        {
                            workItem = ObjectQueue.Dequeue();
                        }
                        catch
                        {
                        }
                    }
                    // After Stop the timer is null, so any item dequeued later is skipped rather
                    // than handled.
                    if (workItem != null && _watchDogTimer != null) //Bugfix for Proj 0025, 03.09.2012. Bug maybe fixed.
                    {
                        try
                        {
                            // The timer is one-shot, with due time Timeout and no period;
                            // exceptions from HandleObject are swallowed so the loop keeps
                            // running.
                            _watchDogTimer.Change(Timeout, System.Threading.Timeout.Infinite);
                            HandleObject(workItem);
                            _watchDogTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite); //Stop Timer
                        }
                        catch { }
                    }

                    // Set by OperationFailed; this makes the draining loop stop and go back to
                    // waiting on the event.
                    if (_requestReset)
                    {
                        _requestReset = false;
                        break;
                    }

                }
            }
        }


        public void Start()
        {
            // Does nothing while running; recreates the watchdog if Stop disposed it.
            if (IsRunning()) return;
            if (_watchDogTimer == null) //Bugfix for Proj 0025, 03.09.2012. Bug maybe fixed.
            {
                _watchDogTimer = new Timer(OperationFailed, this, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);            
            }
            StopRequested = false;
            Run();
        }


        public virtual void Stop() //Proj0025_05.09.2012.
        {
            lock (ObjectQueue.SyncRoot)
            {
                // Setting the event wakes a waiting worker so it sees StopRequested and leaves its
                // loop.
                StopRequested = true;
                _workEvent.Set();
                ObjectQueue.Clear();
            }
            if (_watchDogTimer != null)
            {
                _watchDogTimer.Dispose();
                _watchDogTimer = null;
            }
            // Gives the worker a moment to notice the stop; the thread is not joined.
            Thread.Sleep(50);
        }


        private void Run()
        {
            _workerThread = new Thread(DoWork);
            _workerThread.Name = Name;
            StopRequested = false;
            // Clears any leftover signal so the new worker waits for the next Add.
            _workEvent.Reset();
            _workerThread.Start();
            Thread.Sleep(0);
        }

        /// <summary>
        /// Returns true if no stop has been requested.
        /// </summary>
        /// <returns></returns>
        public bool IsRunning()
        {
            // Reflects only the flag, not whether the worker thread is alive.
            return !StopRequested;
        }

        public int DataObjectsInQueue()
        {
            return ObjectQueue.Count;
        }

        /// <summary>
        /// Runs on a thread-pool thread when an item outlasts Timeout; the item being handled is
        /// not re-queued, and the new worker is signaled so it picks up whatever is still queued.
        /// </summary>
        private void OperationFailed(object stateInfo)
        {
            _requestReset = true;
            Thread old = _workerThread;
            _workerThread = new Thread(DoWork);
            _workerThread.Name = Name;
            StopRequested = false;
            _workerThread.Start();
            Thread.Sleep(0);
            _workEvent.Set();
            old.Abort();
        }
    }
}
