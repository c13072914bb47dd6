/*
 * Owns a raw NGPreProNative pointer that starts null, hands it out through an implicit conversion
 * and op_MemberSelection, and calls Destroy both on explicit Dispose and from the finalizer.
 */
using System;
using Evvovik.DataProcessing.Plugins.NGPrePro;

namespace Evvovik
{
    internal partial class NativeHandle : IDisposable
    {
        private unsafe NGPreProNative* _ptr;

        public unsafe NativeHandle()
        {
            _ptr = null;
        }

        public static unsafe NGPreProNative* op_MemberSelection(NativeHandle handle)
        {
            return handle._ptr;
        }

        public static unsafe implicit operator NGPreProNative*(NativeHandle handle)
        {
            return handle._ptr;
        }

        ~NativeHandle()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both branches run Destroy, so finalization frees native memory too.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                Destroy();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running Destroy a second time.
            GC.SuppressFinalize(this);
        }
    }
}
