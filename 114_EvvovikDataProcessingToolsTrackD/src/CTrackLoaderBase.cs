/*
 * A base for track loaders that implements the dispose pattern, so subclasses can override
 * Dispose(bool) to release their resources.
 */
using System;

namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    public class CTrackLoaderBase : IDisposable
    {
        public CTrackLoaderBase()
        {

        }
        protected virtual void Dispose(bool disposing)
        {
        }
        public void Dispose()
        {

            // Cleanup Managed ////////////////////////
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
