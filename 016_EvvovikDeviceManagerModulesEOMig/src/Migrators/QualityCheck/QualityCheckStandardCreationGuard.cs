/*
 * Lets one caller per quality check standard Guid perform the creation while other callers for
 * that Guid wait. Check hands the first caller a disposable whose disposal records the Guid as
 * finished, removes its pending entry and completes the task that other callers await. Every other
 * caller gets QualityCheckStandardCreation.Finished, whose disposal does nothing. It gets it at
 * once if the Guid is already finished, or after awaiting the pending task. Waiters stay suspended
 * until the first caller disposes its object, so that caller must dispose it after creating the
 * standard. Reset forgets all finished and pending Guids.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck
{
    /// <summary>
    /// Guards multiple quality check standard migrations from happening concurrently.
    /// Ensures that the quality check standard is created only once.
    /// </summary>
    internal class QualityCheckStandardCreationGuard
    {
        private readonly ILogger<QualityCheckStandardCreationGuard> _logger;
        /// <summary>
        /// Contains on this bag is the LINQ extension, which scans the bag's entries on each call.
        /// </summary>
        private readonly ConcurrentBag<Guid> _finishedCreations = new();
        /// <summary>
        /// Maps a Guid to the task that completes when its creator disposes its
        /// QualityCheckStandardCreation.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, Task> _pendingCreations = new();
        
        public QualityCheckStandardCreationGuard(ILogger<QualityCheckStandardCreationGuard> logger)
        {
            _logger = logger;
        }

        public async Task<IDisposable> Check(QualityCheckStandard qualityCheckStandard)
        {
            // This check and the TryGetValue below only take a fast path. GetOrAdd further down is
            // the step that decides which caller creates.
            if (_finishedCreations.Contains(qualityCheckStandard.Guid))
            {
                return QualityCheckStandardCreation.Finished;
            }

            if (_pendingCreations.TryGetValue(qualityCheckStandard.Guid, out var pendingCreation))
            {
                _logger.Info("Key {guid} is already present in dictionary. Waiting for it to complete", qualityCheckStandard.Guid);

                await pendingCreation;

                _logger.Info("Key {guid} finished. Continuing.", qualityCheckStandard.Guid);
                return QualityCheckStandardCreation.Finished;
            }

            // Its task is what later callers await; only the dispose action below completes it.
            var creationCompletionSource = new TaskCompletionSource<object>();

            var resultCreation = _pendingCreations.GetOrAdd(qualityCheckStandard.Guid, creationCompletionSource.Task);
            // Another caller may have added a task between TryGetValue and GetOrAdd. In that case
            // GetOrAdd returns that caller's task, and the reference comparison shows that this
            // call's task was not stored.
            var containsCreation = !ReferenceEquals(resultCreation, creationCompletionSource.Task);
            
            if (containsCreation)
            {
                _logger.Info("Key was already present in dictionary during add. Waiting for it to complete");
                
                await resultCreation;
                return QualityCheckStandardCreation.Finished;
            }
            
            // Marking finished comes before removal, so a caller between the two steps still
            // finds one of the entries and does not start a second creation.
            return new QualityCheckStandardCreation(() =>
            {
                _finishedCreations.Add(qualityCheckStandard.Guid);
                _pendingCreations.TryRemove(qualityCheckStandard.Guid, out _);
                
                // Runs after both collections are updated, so a resumed waiter sees the Guid as
                // finished rather than pending.
                creationCompletionSource.SetResult("Ok");

                _logger.Info("Quality check standard {guid} creation finished.", qualityCheckStandard.Guid);
            });
        }

        /// <summary>
        /// Clears both collections. Tasks already handed to waiters are left as they are.
        /// </summary>
        public void Reset()
        {
            ClearFinished();
            _pendingCreations.Clear();
        }

        private void ClearFinished()
        {
            // A ConcurrentBag has no Clear here, so it is emptied by taking items until it reports
            // empty.
            while (!_finishedCreations.IsEmpty)
            {
                _finishedCreations.TryTake(out _);
            }
        }
    }
}
