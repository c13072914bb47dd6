/*
 * Runs queued jobs in parallel on a fixed number of background consumers and passes each
 * successful result to a follow-up callback. The first Add starts an initializer task. It runs an
 * optional init function and, if that returns true, starts the extra consumers. A continuation of
 * the initializer is itself one consumer. Each job becomes an unstarted task in a blocking
 * collection, and consumers run these tasks synchronously while failures gather in a shared bag.
 * WaitForFinish closes the queue, waits for the initializer and then the consumers, and throws
 * every collected exception together.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Tools.TaskQueue
{
    public class TaskQueue<TaskResult> : IDisposable
    {
        /// <summary>
        /// nextStep may be null, in which case results are discarded; workerCount must be at least
        /// 1.
        /// </summary>
        public TaskQueue(Action<TaskResult> nextStep, int workerCount = 10, string name = null)
        {
            if (workerCount <= 0)
                throw new ArgumentOutOfRangeException("workerCount", workerCount, "WorkerThreads != 0 required. Passed: " + workerCount);

            _name = name;
            _exceptions = new ConcurrentBag<Exception>();
            _workers = new List<Task>(workerCount);
            _workerCount = workerCount;
            _jobsAdded = 0;
            _jobsProcessed = 0;
            _workersPendingInit = new ManualResetEvent(false);

            _initAction = null;

            _nextFunc = nextStep;
        }

        #region Attributes

        /// <summary>
        /// Holds jobs as unstarted tasks; consumers start them themselves, so no job runs until a
        /// worker takes it.
        /// </summary>
        private readonly BlockingCollection<Task<TaskResult>> _taskQ = new BlockingCollection<Task<TaskResult>>();

        /// <summary>
        /// Shared by all consumers and WaitForFinish, and never cleared, so a later WaitForFinish
        /// call reports the same exceptions again.
        /// </summary>
        private ConcurrentBag<Exception> _exceptions;

        private Func<bool> _initAction;

        private int _jobsAdded;

        private int _jobsProcessed;

        private Logger _logger;

        private string _name;

        private Action<TaskResult> _nextFunc;

        private CancellationTokenSource _cts = new CancellationTokenSource();

        private Task _startWorkersTask;

        private int _workerCount;

        private List<Task> _workers;

        private ManualResetEvent _workersPendingInit;

        #endregion

        #region Properties

        public bool Cancelled { get { return _cts.IsCancellationRequested; } }

        public bool Closed { get { return _taskQ.IsAddingCompleted; } }

        public bool JobAdded { get { return _jobsAdded > 0; } }

        /// <summary>
        /// Counts only jobs still waiting in the queue, not ones a worker is running.
        /// </summary>
        public int JobCount { get { return _taskQ.Count; } }

        public Logger Logger
        {
            get
            {
                // Created lazily on first use and named after the runtime type, so subclasses log
                // under their own name.
                if (_logger == null)
                    _logger = new Logger(GetType().Name);

                return _logger;
            }
        }

        #endregion

        #region Methods

        public void Add(Func<TaskResult> func)
        {
            // The atomic counter lets exactly one caller see 1, so workers start once even when
            // the first Adds race.
            int c = Interlocked.Increment(ref _jobsAdded);

            if (c == 1)
                StartWorkers();

            Enqueue(func, _cts.Token);
        }

        public void Cancel()
        {
            try
            {
                // Throws if the source is already disposed or a registered callback fails; such
                // errors are only logged.
                _cts.Cancel();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void SetInitAction(Func<bool> initAction)
        {
            // Takes effect only if set before the first Add, because the initializer reads the
            // field once when it runs.
            Interlocked.Exchange(ref _initAction, initAction);
        }

        public void WaitForFinish()
        {
            WaitForFinish(-1);
        }

        public void WaitForFinish(int millisecondsTimeout)
        {
            try
            {
                // After this, consumers leave their loop once the queue is empty, and further Add
                // calls fail.
                _taskQ.CompleteAdding();
            }
            catch (Exception ex)
            {
                Logger.Warn(ex.Message);
            }

            // The initializer is awaited first so that the extra workers it adds to _workers are
            // in the list before it is copied below.
            if (_startWorkersTask != null)
            {
                bool init = false;
                try
                {
                    // Wait returns false on timeout, so the flag is true when init did not finish;
                    // cancelling then makes the consumers skip the remaining jobs.
                    init = !_startWorkersTask.Wait(millisecondsTimeout);
                }
                catch (AggregateException ae)
                {
                    // Exceptions thrown by the init function surface here because the initializer
                    // task faulted.
                    foreach (Exception ex in ae.InnerExceptions)
                    {
                        if (ex is OperationCanceledException)
                            continue;

                        _exceptions.Add(ex);
                    }
                }

                if (init && !_cts.IsCancellationRequested)
                    Cancel();
            }

            // wait until all queued jobs are finished
            bool workersComplete = false;
            try
            {
                Task[] tasks = _workers.ToArray();
                if (tasks.Length > 0)
                    workersComplete = Task.WaitAll(tasks, millisecondsTimeout);
                else
                    workersComplete = true;
            }
            catch (AggregateException ae)
            {
                foreach (Exception ex in ae.InnerExceptions)
                {
                    if (ex is OperationCanceledException)
                        continue;

                    _exceptions.Add(ex);
                }
            }


            // Die verbliebenen Worker, die netiht aufgeräumt wurden, setzen einen Dummy-Fehler
            foreach (Task worker in _workers)
            {
                // A worker still running after the wait is reported with whether jobs remain
                // queued, whether WaitAll finished, and the timeout used.
                if (worker.Status == TaskStatus.Running)
                    _exceptions.Add(new TaskQueueException(string.Format("Task {0} Still Running! Premature Abortion (taskQAllCompleted={1} workersAllCompleted={2} millisecondsTimeout={3})", worker.Id, JobCount > 0, workersComplete, millisecondsTimeout)));
            }

            if (_exceptions.Count > 0)
                throw new AggregateException(_exceptions);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _taskQ.Dispose();
                _cts.Dispose();
            }
        }

        /// <summary>
        /// Methode der Worker
        /// </summary>
        private void Consume()
        {
            // Only unnamed threads are renamed, so a thread that already has a name keeps it.
            if(_name != null && Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = _name;

            foreach (Task<TaskResult> task in _taskQ.GetConsumingEnumerable())
            {
                try
                {
                    if (!task.IsCanceled && !Cancelled)
                    {
                        // Runs the job on this worker's own thread; Wait then rethrows a job's
                        // failure wrapped in an AggregateException.
                        task.RunSynchronously();
                        try
                        {
                            task.Wait();

                            if (task.Status == TaskStatus.RanToCompletion)
                                Continue(task.Result, _cts.Token);
                        }
                        catch (AggregateException ae)
                        {
                            foreach (Exception ex in ae.InnerExceptions)
                            {
                                _exceptions.Add(ex);
                            }
                        }
                        catch (Exception ex)
                        {
                            _exceptions.Add(ex);
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // cancelled cancellationToken
                }

                // Counted for every dequeued job, including skipped and failed ones.
                Interlocked.Increment(ref _jobsProcessed);
            }
        }

        private void Continue(TaskResult tr, CancellationToken cancelToken)
        {
            // Results of jobs that finish after Cancel are dropped instead of passed on.
            if (!cancelToken.IsCancellationRequested)
            {
                if (_nextFunc != null)
                    _nextFunc(tr);
            }
        }

        private void Enqueue(Func<TaskResult> func, CancellationToken cancelToken)
        {
            // The token ties every queued job to Cancel, so Consume can see a job that was
            // cancelled before it ran.
            Task<TaskResult> task = new Task<TaskResult>(func, cancelToken);
            _taskQ.Add(task);
        }

        private void StartWorkers()
        {
            TaskCreationOptions options = TaskCreationOptions.PreferFairness | TaskCreationOptions.LongRunning;
            Task initializer = new Task(() =>
            {
                try
                {
                    bool init = true;

                    Func<bool> act = _initAction;
                    if (act != null)
                        init = act();

                    if (init && !Cancelled)
                    {
                        // Starts at 1 because the continuation below is the first worker: with
                        // workerCount 10 this loop adds 9 tasks, giving 10 consumers.
                        for (int i = 1; i < _workerCount; i++)
                            _workers.Add( Task.Factory.StartNew(Consume, _cts.Token, options, TaskScheduler.Default));
                        
                        _workersPendingInit.Set();
                    }
                }
                finally
                {
                    // Setting the event in finally means it is signalled even when init returns
                    // false or throws.
                    _workersPendingInit.Set();
                }
            }, _cts.Token, options);

            // ContinueWith runs whether the initializer completed, faulted or was cancelled, so at
            // least this one consumer always drains the queue.
            Task consumer = initializer.ContinueWith(x =>
            {
                Consume();
            });

            // Added before Start so WaitForFinish has a worker to wait on even if the initializer
            // has not run yet.
            _workers.Add(consumer);

            initializer.Start();

            _startWorkersTask = initializer;
        }

        #endregion
    }
}
