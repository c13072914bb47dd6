/*
 * Holds a raw pointer to a native segmentation object that starts out null. The member-selection
 * operator exposes the pointer, and disposal calls Destroy.
 */
using System;
using System.Runtime.InteropServices;
using Evvovik.DataProcessing.Plugins.Segmentation;

namespace Evvovik
{
    internal partial class NativeSegmentationHandle : IDisposable
    {
        private unsafe SegmentationNative *_ptr;
        
        public unsafe NativeSegmentationHandle()
        {
            // Because the pointer starts null, op_MemberSelection returns null until it is
            // assigned, and it does no check.
            this._ptr = (SegmentationNative *) 0;
        }
        
        [global::System.Runtime.CompilerServices.SpecialName]
        public static unsafe SegmentationNative* op_MemberSelection(NativeSegmentationHandle handle)
        {
        	return handle._ptr;
        }
        
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Destroy runs whether disposing is true or false.
            this.Destroy();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
