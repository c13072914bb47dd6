using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;

#pragma warning disable

namespace Evvovik
{
    // Summary:
    //     A pointer to a native ImageFilterCorrectorNative instance is maintained while at
    //     the same time allowing this wrapper class to interact with managed code without
    //     requiring a special compiler such as C++/CLI.
    internal partial class NativeFilterHandle : IDisposable
    {
        // Summary:
        //     The native object.
        unsafe private Evvovik.DataProcessing.Plugins.ImageFilterCorrector.ImageFilterCorrectorNative* _ptr;

        // Summary:
        //     Initializes a new instance.
        unsafe public NativeFilterHandle()
        {
            // The native object is not created here, so the handle starts empty and
            // op_MemberSelection returns null until _ptr is assigned.
            _ptr = null;
        }

        // Summary:
        //     Returns the pointer to the native object.
        unsafe public static Evvovik.DataProcessing.Plugins.ImageFilterCorrector.ImageFilterCorrectorNative* op_MemberSelection(Evvovik.NativeFilterHandle handle)
        {
            // Returns the stored pointer unchecked, null included; the handle keeps ownership, so
            // callers must not release it.
            return handle._ptr;
        }

        #region IDisposable Members
        // Summary:
        //     Releases the unmanaged resources used by the instance, and optionally releases
        //     the managed resources.
        //
        // Parameters:
        //   disposing:
        //     True to release both managed and unmanaged resources; false to release only unmanaged
        //     resources.
        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches call Destroy, so the native object is released whether disposal is
            // explicit or comes from finalization.
            if (disposing)
            {
                Destroy();
            }
            else
            {
                Destroy();
            }
        }

        // Summary:
        //     Releases all resources used by the object.
        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so finalization is suppressed to keep Destroy from running
            // a second time.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

namespace Evvovik.DataProcessing.Plugins.ImageFilterCorrector
{
    // Summary:
    //     C++ Wrapper of ImageFilterCorrectorNative functions
    //     for calling from C# software
    public partial class ImageFilterCorrectorWrapper : IDisposable
    {
        /// <summary>
        /// The wrapper owns this handle and disposes it only from Dispose(true).
        /// </summary>
        private readonly Evvovik.NativeFilterHandle m_spImageFilterCorrectorNative;

        private void Initialize()
        {
        }

        private void Terminate()
        {
        }

        //
        // Summary:
        //     Power filter public method
        //
        // Parameters:
        //   imagein:
        //     input image
        //
        //   power:
        //     power value
        //
        //   imageOut:
        //     output image
        public void Power(Evvovik.DataProcessing.Base.Interfaces.IImage<System.UInt16> imagein, int power, Evvovik.DataProcessing.Base.Interfaces.IImage<System.UInt16> imageOut)
        {
            // Arguments go to PowerNative unchanged; null images and the range of power are not
            // checked here. The input and output are separate images.
            PowerNative(imagein, power, imageOut);
        }

        //
        // Summary:
        //     Power filter public method
        //
        // Parameters:
        //   imageIn:
        //     input image
        //
        //   power:
        //     power value
        //
        //   imageOut:
        //     output image
        public void Power(Evvovik.DataProcessing.Base.Interfaces.IImage<float> imageIn, int power, Evvovik.DataProcessing.Base.Interfaces.IImage<float> imageOut)
        {
            PowerNative(imageIn, power, imageOut);
        }

        //
        // Summary:
        //     Performs median filtering - vertically with filter size
        //
        // Parameters:
        //   imageInOut:
        //     in and out image
        //
        //   filterSize:
        //     filterSize filter size
        public void MedianFilter1DVertical(Evvovik.DataProcessing.Base.Interfaces.IImage<System.UInt16> imageInOut, int filterSize)
        {
            // Filters in place, so the original pixels of imageInOut are overwritten; filterSize
            // is passed on unchecked.
            MedianFilter1DVerticalNative(imageInOut, filterSize);
        }

        //
        // Summary:
        //     Performs median filtering - vertically with filter size
        //
        // Parameters:
        //   imageInOut:
        //     in and out image
        //
        //   filterSize:
        //     filterSize filter size
        public void MedianFilter1DVertical(Evvovik.DataProcessing.Base.Interfaces.IImage<float> imageInOut, int filterSize)
        {
            MedianFilter1DVerticalNative(imageInOut, filterSize);
        }

        //
        // Summary:
        //     Performs median filtering - horizontally with filter size
        //
        // Parameters:
        //   imageInOut:
        //     in and out image
        //
        //   filterSize:
        //     filterSize filter size
        public void MedianFilter1DHorizontal(Evvovik.DataProcessing.Base.Interfaces.IImage<System.UInt16> imageInOut, int filterSize)
        {
            // Same in-place rule as the vertical filter, running along rows instead of columns.
            MedianFilter1DHorizontalNative(imageInOut, filterSize);
        }

        //
        // Summary:
        //     Performs median filtering - horizontally with filter size
        //
        // Parameters:
        //   imageInOut:
        //     in and out image
        //
        //   filterSize:
        //     filterSize filter size
        public void MedianFilter1DHorizontal(Evvovik.DataProcessing.Base.Interfaces.IImage<float> imageInOut, int filterSize)
        {
            MedianFilter1DHorizontalNative(imageInOut, filterSize);
        }

        #region IDisposable Members
        virtual protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Only explicit disposal releases the handle; on the finalization path the handle is
            // left to its own cleanup.
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    // Disposing the handle releases the native corrector, so any call made after
                    // this reaches a released object.
                    m_spImageFilterCorrectorNative.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

#pragma warning restore
