using System;
using System.Runtime.InteropServices;

namespace Evvovik.DataProcessing.Tools.OpenCL.Interop
{
    /// <summary>
    /// Calls into the OpenCL ICD loader: OpenCL.dll on Windows, libOpenCL.so on Linux (.NET and Mono alike).
    /// </summary>
    public static class NativeInterop
    {
        private const string LibraryName = "OpenCL";

        [DllImport(LibraryName, EntryPoint = "clGetPlatformIDs")]
        public static extern StatusCode GetPlatformIds(uint numEntries, [Out] IntPtr[] platforms, out uint numPlatforms);

        [DllImport(LibraryName, EntryPoint = "clGetPlatformInfo")]
        public static extern StatusCode GetPlatformInformation(IntPtr platform, PlatformInformation parameterName, UIntPtr parameterValueSize, [Out] byte[] parameterValue, out UIntPtr parameterValueSizeReturned);
    }
}
