/*
 * Wraps a native blemish corrector in a disposable managed class and gives it one entry point per
 * pixel type. Each overload of the image and pixel-accessor methods passes its input to a helper
 * matched to that type (float or 16-bit unsigned) and returns that helper's result as a one-byte
 * boolean.
 */
using System;
using System.Runtime.InteropServices;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.BlemishCorrector.Interop;

namespace Evvovik.DataProcessing.Plugins.BlemishCorrector
{
    public partial class BlemishCorrectorWrapper : IDisposable
    {
        /// <summary>
        /// Native corrector owned by this wrapper; it is released only through Dispose(true).
        /// </summary>
        readonly NativeBlemishCorrector m_spBlemishCorrectorNative;
        bool m_bBlemishesExist;
        
        void copyBlemishesToBlemishCorrector()
        {
        }

        void loadXRayBlemishes()
        {
        }

        /// <summary>
        /// Process an image passed as IImage{float}
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool ProcessDataObject(IImage<float> imageIn)
        {
            // The overload is picked at compile time from the image's element type, so float input
            // never goes through the ushort path.
            return processImageFloat(imageIn);
        }

        /// <summary>
        /// Process a native (16-bit unsigned) image
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool ProcessDataObject(IImage<ushort> imageIn)
        {
            return processImageUShort(imageIn);
        }

        /// <summary>
        /// Process a native (16-bit unsigned) pixel accessor
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool ProcessPixelAccessor(IPixelAccessor<ushort> pixelAccessor)
        {
            return processPixelAccessorUShort(pixelAccessor);
        }

        /// <summary>
        /// Process a floating-point pixel accessor
        /// </summary>
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public bool ProcessPixelAccessor(IPixelAccessor<float> pixelAccessor)
        {
            return processPixelAccessorFloat(pixelAccessor);
        }

        /// <summary>
        /// Only when disposing is true is the native corrector released; with false, nothing is
        /// freed here.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                m_spBlemishCorrectorNative.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Called after the native corrector is released, so no later finalizer pass runs
            // cleanup on this object.
            GC.SuppressFinalize(this);
        }
    }
}
