using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Tools.TaskQueue
{
    /// <summary>
    /// Runs queued jobs on a fixed number of workers. The workers start with the first Add, after the
    /// init action; errors of jobs go to the onError callback. After CompleteAdding, when all jobs are
    /// done and the queue was not cancelled, the finish action runs. A failed init drops all jobs but
    /// the finish action still runs after CompleteAdding.
    /// With a lock object every job runs while holding that lock (e.g. one GPU shared by components).
    /// </summary>
    public class TaskQueue : IDisposable
    {
        private readonly BlockingCollection<Action> _jobs = new BlockingCollection<Action>();
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private readonly ConcurrentQueue<Exception> _exceptions = new ConcurrentQueue<Exception>();
        private readonly Action<Exception> _onError;
        private readonly object _lockObject;
        private readonly int _workerCount;

        private Func<Task<bool>> _initAction;
        private Action _finishAction;
        private Task _runner;
        private int _jobsAdded;
        private int _jobsProcessed;
        private volatile bool _finishRequested;
        private int _finishThreadId = -1;
        private Logger _logger;

        /// <summary>Stopwatch ticks spent in the init action.</summary>
        public long initTicks;

        /// <summary>Stopwatch ticks spent in jobs (summed over all workers).</summary>
        public long processingTicks;

        public TaskQueue(Action<Exception> onError, int workerCount = 1, object lockObject = null)
        {
            if (workerCount <= 0)
                throw new ArgumentOutOfRangeException("workerCount", workerCount, "WorkerThreads != 0 required. Passed: " + workerCount);

            _onError = onError;
            _workerCount = workerCount;
            _lockObject = lockObject;
        }

        public bool Cancelled { get { return _cts.IsCancellationRequested; } }

        public bool JobAdded { get { return _jobsAdded > 0; } }

        public int JobCount { get { return _jobs.Count; } }

        public int JobsProcessed { get { return _jobsProcessed; } }

        /// <summary>
        /// True when no more jobs are accepted and the workers (and the finish action) have ended.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                var runner = _runner;
                return runner == null ? _jobs.IsAddingCompleted : runner.IsCompleted;
            }
        }

        private Logger Logger
        {
            get
            {
                if (_logger == null)
                    _logger = new Logger(GetType().Name);

                return _logger;
            }
        }

        public void Add(Action job)
        {
            if (job == null)
                throw new ArgumentNullException("job");

            // Only the first Add starts the workers, even when Add is called concurrently.
            if (Interlocked.Increment(ref _jobsAdded) == 1)
                StartWorkers();

            _jobs.Add(job);
        }

        public void SetInitAction(Func<Task<bool>> initAction)
        {
            Interlocked.Exchange(ref _initAction, initAction);
        }

        public void SetFinishAction(Action finishAction)
        {
            Interlocked.Exchange(ref _finishAction, finishAction);
        }

        /// <summary>
        /// No more jobs; the finish action runs once the queued jobs are done.
        /// </summary>
        public void CompleteAdding()
        {
            _finishRequested = true;
            _jobs.CompleteAdding();
        }

        /// <summary>
        /// Queued jobs are dropped; a running job ends normally. The finish action is not run.
        /// </summary>
        public void Cancel()
        {
            try
            {
                _cts.Cancel();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message);
            }
        }

        public void WaitForFinish()
        {
            WaitForFinish(-1);
        }

        /// <summary>
        /// Closes the queue for new jobs and waits for the workers.
        /// </summary>
        /// <param name="millisecondsTimeout">time to wait, -1 waits without limit</param>
        /// <exception cref="AggregateException">workers still running after the timeout, or job errors when no onError callback is set</exception>
        public void WaitForFinish(int millisecondsTimeout)
        {
            try
            {
                _jobs.CompleteAdding();
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Warn(ex.Message);
            }

            var runner = _runner;
            // Called from the finish action itself (e.g. a Release triggered by the completion): nothing to wait for.
            if (runner != null && _finishThreadId != Environment.CurrentManagedThreadId && !runner.Wait(millisecondsTimeout))
            {
                _exceptions.Enqueue(new TaskQueueException(string.Format("Workers still running! Premature abortion (jobsLeft={0} millisecondsTimeout={1})", JobCount, millisecondsTimeout)));
            }

            if (!_exceptions.IsEmpty)
            {
                var exceptions = _exceptions.ToArray();
                while (_exceptions.TryDequeue(out _))
                {
                }
                throw new AggregateException(exceptions);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _jobs.Dispose();
                _cts.Dispose();
            }
        }

        private void StartWorkers()
        {
            _runner = Task.Run(async () =>
            {
                var stopwatch = Stopwatch.StartNew();
                bool init = true;
                var initAction = _initAction;
                if (initAction != null)
                {
                    try
                    {
                        init = await initAction().ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        init = false;
                        ReportError(ex);
                    }
                }
                initTicks = stopwatch.ElapsedTicks;

                // A failed init drops all jobs.
                if (!init)
                    Cancel();

                var workers = new Task[_workerCount];
                for (int i = 0; i < _workerCount; i++)
                    workers[i] = Task.Factory.StartNew(Consume, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
                await Task.WhenAll(workers).ConfigureAwait(false);

                // After a failed init the dropped jobs are drained until CompleteAdding or Release.
                if (!init)
                {
                    foreach (var job in _jobs.GetConsumingEnumerable())
                        Interlocked.Increment(ref _jobsProcessed);
                }

                var finishAction = _finishAction;
                if (_finishRequested && (!Cancelled || !init) && finishAction != null)
                {
                    _finishThreadId = Environment.CurrentManagedThreadId;
                    try
                    {
                        finishAction();
                    }
                    catch (Exception ex)
                    {
                        ReportError(ex);
                    }
                    finally
                    {
                        _finishThreadId = -1;
                    }
                }
            });
        }

        private void Consume()
        {
            try
            {
                foreach (var job in _jobs.GetConsumingEnumerable(_cts.Token))
                {
                    if (!Cancelled)
                    {
                        long start = Stopwatch.GetTimestamp();
                        try
                        {
                            if (_lockObject != null)
                            {
                                // Not a lock statement: the job may give the lock up early (ReleaseGPULock).
                                Monitor.Enter(_lockObject);
                                try
                                {
                                    job();
                                }
                                finally
                                {
                                    if (Monitor.IsEntered(_lockObject))
                                        Monitor.Exit(_lockObject);
                                }
                            }
                            else
                            {
                                job();
                            }
                        }
                        catch (Exception ex)
                        {
                            ReportError(ex);
                        }
                        Interlocked.Add(ref processingTicks, Stopwatch.GetTimestamp() - start);
                    }
                    Interlocked.Increment(ref _jobsProcessed);
                }
            }
            catch (OperationCanceledException)
            {
                // cancelled: the remaining jobs are dropped
            }
        }

        private void ReportError(Exception ex)
        {
            if (ex is OperationCanceledException)
                return;

            if (_onError != null)
                _onError(ex);
            else
                _exceptions.Enqueue(ex);
        }
    }
}
