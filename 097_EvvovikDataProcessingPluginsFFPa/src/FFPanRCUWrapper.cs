/*
 * Exposes a managed string and a projection matrix as raw pointers for native calls. Each struct
 * owns one allocation that its Dispose releases: StringConvA holds an ANSI copy in unmanaged
 * memory, and MatrixConvNet holds a GCHandle to an accessor over the row-wise matrix data.
 */
#pragma warning disable CS1591
using System;
using System.Runtime.InteropServices;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.FFPanRCU
{
    internal unsafe struct StringConvA : IDisposable
    {
        private IntPtr buffer;

        public StringConvA(string s) {
            buffer = Marshal.StringToHGlobalAnsi(s);
        }

        public sbyte* Pointer {
            get {
                return (sbyte*)buffer.ToPointer();
            }
        }

        public void Dispose() {
            // Pointer is invalid after this call, and struct copies share the buffer, so only one
            // copy should be disposed.
            Marshal.FreeHGlobal(buffer);
        }
    }
}

namespace Evvovik
{
    internal unsafe struct MatrixConvNet : IDisposable
    {
        private IntPtr handle;

        public MatrixConvNet(IProjectionMatrix mat) {
            // Only the handle's IntPtr is stored, and the handle keeps the accessor reachable
            // until Dispose.
            handle = GCHandle.ToIntPtr(GCHandle.Alloc(new PixelAccessor<double>(0, 12, 1, 1, mat.MatrixDataRowWise())));
        }

        private PixelAccessor<double> Accessor {
            get {
                return (PixelAccessor<double>)GCHandle.FromIntPtr(handle).Target;
            }
        }

        public double* Data {
            get {
                PixelAccessor<double> accessor = Accessor;
                if (accessor != null)
                {
                    IntPtr data = accessor.DataPointer;
                    return (double*)data.ToPointer();
                }
                return null;
            }
        }

        public void Dispose() {
            GCHandle.FromIntPtr(handle).Free();
            // Later Data access on this copy will throw, because FromIntPtr rejects a zero handle.
            handle = IntPtr.Zero;
        }
    }
}
#pragma warning restore CS1591
