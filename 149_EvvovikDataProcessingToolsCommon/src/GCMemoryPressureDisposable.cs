using System;
using System.Threading;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    /// <summary>
    /// Helper structure to tell the garbage collector that you have allocted a significant amount of unmanaged
    /// memory to which it cannot see. The given amount of memory is reported to the GC will be released on
    /// dispose.
    /// </summary>
    public class GCMemoryPressureDisposable : IDisposable
    {
        /// <summary>
        /// The amount currently reported to the GC. Zero means there is nothing left to remove.
        /// </summary>
        private long _bytesAllocated;

        public GCMemoryPressureDisposable(long bytes)
        {
            try
            {
                GC.AddMemoryPressure(bytes); // Tell the .Net garbage collector that we have allocated memory it cannot see.
                // This is set only after AddMemoryPressure succeeds, so a rejected zero or
                // negative amount is never removed later.
                _bytesAllocated = bytes;
            }
            catch (ArgumentOutOfRangeException)
            {
                // An invalid amount is ignored; nothing is reported to the garbage collector then.
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing is removed. The pressure is only taken back by an explicit
        /// Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Make sure we only give notice to free the memory once, even if somebody calls us multiple times.
                var ba = Interlocked.Exchange(ref _bytesAllocated, 0);
                if (ba > 0)
                {
                    GC.RemoveMemoryPressure(ba); // Tell the .Net garbage collector that we have freed memory it cannot see.
                }
            }
        }
    }
}
