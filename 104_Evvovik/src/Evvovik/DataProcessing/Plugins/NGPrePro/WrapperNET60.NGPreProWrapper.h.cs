/*
 * Gives managed code a disposable entry to native image preprocessing: ProcessImage passes a
 * ushort image, two XML strings and two flags to PrePro and returns its result, and disposal
 * releases the owned native handle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.NGPrePro
{
    public partial class NGPreProWrapper : IDisposable
    {
        private readonly NativeHandle m_spNGPreProNative;

        public NGPreProWrapperResult ProcessImage(IImage<ushort> image, string xmlImageInfo, string xmlConfig, [MarshalAs(UnmanagedType.U1)] bool useBasePreprocessingMode, [MarshalAs(UnmanagedType.U1)] bool isPanImage)
        {
            return PrePro(image, xmlImageInfo, xmlConfig, useBasePreprocessingMode, isPanImage);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only explicit disposal frees the handle here; NativeHandle's own finalizer covers
            // the other path.
            if (disposing)
            {
                ((IDisposable)m_spNGPreProNative).Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
