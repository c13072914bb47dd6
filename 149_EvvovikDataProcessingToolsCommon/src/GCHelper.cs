using System;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    /// <summary>
    /// Helper methods to trigger full garbage collections and to manage reported memory pressure.
    /// </summary>
    public static class GCHelper
    {
        /// <summary>
        /// A semaphore with count 1 lets at most one collection run at a time. The running task
        /// releases it when done.
        /// </summary>
        private static readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);
        private static Task collectionTask;

        public static void FullCollect()
        {
            // Starts a collection if none is running. The semaphore only becomes free once any
            // running collection has finished, so a full collection has completed on return.
            TriggerAsyncFullCollect();
            semaphore.Wait();

            if (collectionTask != null)
            {
                collectionTask.Wait();
                MiscStaticTools.SafeDispose(ref collectionTask);
            }

            semaphore.Release();
        }

        public static void TriggerAsyncFullCollect()
        {
            // Wait(0) returns at once. While a collection is running, this call does nothing and
            // does not queue another.
            if (semaphore.Wait(0))
            {

                // The previous task has already released the semaphore, so this wait is short. The
                // task is disposed before it is replaced.
                if (collectionTask != null)
                {
                    collectionTask.Wait();
                    MiscStaticTools.SafeDispose(ref collectionTask);
                }
                collectionTask =
                    Task.Run(() =>
                    {
                        try
                        {
                            // CompactOnce makes the next blocking full collection also compact the
                            // large object heap, then resets itself. The second Collect reclaims
                            // objects whose finalizers ran in between.
                            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            GC.Collect();
                        }
                        finally
                        {
                            // Released in finally so a failing collection never leaves the
                            // semaphore taken, which would block FullCollect forever.
                            semaphore.Release();
                        }
                    });

            }
        }

        /// <summary>
        /// Handy utility method that will allocate a new GCMemoryPressureDisposable with the given
        /// amount of bytes and dispose of the existing one.
        /// </summary>
        /// <param name="bytesAllocated">Amount of memory allocated in bytes.</param>
        /// <param name="disposable">A reference to the GCMemoryPressureDisposable to be disposed that will be set to null.</param>
        public static void ResetMemoryPressureDisposable(long bytesAllocated, ref IDisposable disposable)
        {
            // The old amount is removed first, so old and new pressure are never counted together.
            MiscStaticTools.SafeDispose(ref disposable);

            if (bytesAllocated > 0) // Only allocate a new monitor if there's some content to be allocated.
            {
                disposable = new GCMemoryPressureDisposable(bytesAllocated);
            }
        }
    }
}
