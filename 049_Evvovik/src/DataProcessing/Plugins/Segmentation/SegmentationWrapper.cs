/*
 * Sends pixel data from an accessor to a segmentation routine chosen by element type, and owns a
 * native segmentation handle for its lifetime. Both ProcessData overloads pass the cluster count
 * and method straight through. Calling Dispose releases the handle and then turns off
 * finalization.
 */
using System;
using System.Runtime.InteropServices;
using Evvovik;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Base.DataTypes;

namespace Evvovik.DataProcessing.Plugins.Segmentation
{
    public unsafe partial class SegmentationWrapper : IDisposable
    {
        /// <summary>
        /// Disposed only by Dispose(true), so the wrapper controls when this handle ends.
        /// </summary>
        private readonly NativeSegmentationHandle m_spSegmentationNative;

        /// <summary>
        /// 16-bit pixel data goes through SegmentUShortData and float data through SegmentFloatData; both overloads return
        /// floats.
        /// </summary>
        public float[] ProcessData(IPixelAccessor<ushort> accessor, int cluster, SegmentationMethod method)
        {
            return this.SegmentUShortData(accessor, cluster, method);
        }

        public float[] ProcessData(IPixelAccessor<float> accessor, int cluster, SegmentationMethod method)
        {
            return this.SegmentFloatData(accessor, cluster, method);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is false, the handle is left untouched.
            if (disposing)
            {
                this.m_spSegmentationNative.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is skipped because the handle was already released above.
            GC.SuppressFinalize(this);
        }
    }
}
