/*
 * Wraps an OpenCL platform handle and reads the platform's name and version through native
 * queries. GetPlatforms first asks how many platforms exist, then fetches their handles and wraps
 * each one in a Platform. The string getters likewise ask for the needed buffer size before
 * reading the text. Dispose and the finalizer only reset the stored handle and release nothing
 * native.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Evvovik.DataProcessing.Tools.OpenCL.Interop;

namespace Evvovik.DataProcessing.Tools.OpenCL
{
    public sealed class Platform : IDisposable
    {
        public Platform(IntPtr nativeHandle)
        {
            Handle = nativeHandle;
        }

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization.
        /// </summary>
        ~Platform()
        {
            Dispose(false);
        }

        private IntPtr Handle { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool isDisposing)
        {
            Handle = IntPtr.Zero;
        }

        public Version GetVersion()
        {
            try
            {
                StatusCode statusCode;

                // Passing zero size and no buffer only reports the number of bytes needed for the
                // text, including its terminating NUL.
                statusCode = NativeInterop.GetPlatformInformation(Handle, PlatformInformation.Version, UIntPtr.Zero, null, out var bufferSize);
                if (statusCode != StatusCode.Success)
                {
                    throw new OpenCLException("Unable to load opencl platform information.", statusCode);
                }
                // bufferSize is a UIntPtr; ToUInt32 narrows it to the array length.
                var buffer = new Byte[bufferSize.ToUInt32()];
                statusCode = NativeInterop.GetPlatformInformation(Handle, PlatformInformation.Version, new UIntPtr((uint) buffer.Length), buffer, out _);
                
                if (statusCode != StatusCode.Success)
                {
                    throw new OpenCLException("Unable to load opencl platform information.", statusCode);
                }
                
                // OpenCL strings end in a NUL byte, which is stripped first. Version then needs
                // "OpenCL major.minor ..." text, otherwise it throws and the catch below wraps the
                // error.
                return new Version(System.Text.Encoding.ASCII.GetString(buffer).Replace("\0", string.Empty));
            }
            catch (Exception ex)
            {
                // Every failure reaches this catch, including the OpenCLException thrown above for
                // a bad status. It is rethrown with StatusCode.Unknown, and the original exception
                // is kept as the inner exception.
                throw new OpenCLException("Unknown opencl exception in GetVersion: " + ex.Message, StatusCode.Unknown, ex);
            }
        }

        public string GetName()
        {
            try
            {
                StatusCode statusCode;

                statusCode = NativeInterop.GetPlatformInformation(Handle, PlatformInformation.Name, UIntPtr.Zero, null, out var bufferSize);
                if (statusCode != StatusCode.Success)
                {
                    throw new OpenCLException("Unable to load opencl platform information.", statusCode);
                }
                var buffer = new Byte[bufferSize.ToUInt32()];
                statusCode = NativeInterop.GetPlatformInformation(Handle, PlatformInformation.Name, new UIntPtr((uint) buffer.Length), buffer, out _);

                if (statusCode != StatusCode.Success)
                {
                    throw new OpenCLException("Unable to load opencl platform information.", statusCode);
                }

                // Trailing NUL bytes are stripped; ASCII decoding turns any byte above 127 into a
                // question mark.
                return Encoding.ASCII.GetString(buffer).Replace("\0", string.Empty);
            }
            catch (Exception ex)
            {
                // As in GetVersion, status failures are wrapped again with StatusCode.Unknown, and
                // the original is kept as the inner exception.
                throw new OpenCLException("Unknown opencl exception in GetVersion: " + ex.Message, StatusCode.Unknown, ex);
            }
        }
        
        public static IEnumerable<Platform> GetPlatforms()
        {
            try
            {
                StatusCode statusCode;
                // The first call, with count zero and no array, only reports how many platforms
                // exist.
                statusCode = NativeInterop.GetPlatformIds(0, null, out var numPlatforms);

                if (statusCode != StatusCode.Success)
                {
                    throw new OpenCLException("No valid installed OpenCL driver was found on this machine", statusCode);
                }

                // numPlatforms is unsigned; the array gets one slot for each reported platform.
                var buffer = new IntPtr[numPlatforms];

                statusCode = NativeInterop.GetPlatformIds(numPlatforms, buffer, out var numPlatformsRet);
                
                if (statusCode != StatusCode.Success)
                {
                    throw new OpenCLException("No valid OpenCL platform was found on this machine", statusCode);
                }

                // One Platform is created for each slot of the buffer; numPlatformsRet only sets
                // the list's starting capacity.
                var platforms = new List<Platform>((int) numPlatformsRet);
                foreach (var handle in buffer)
                {
                    platforms.Add(new Platform(handle));
                }

                return platforms;
            }
            catch (OpenCLException)
            {
                // Unlike the string getters, an OpenCLException from a status check keeps its own
                // status code here; only other exceptions are wrapped as Unknown.
                throw;
            }
            catch (Exception ex)
            {
                throw new OpenCLException("Unknown opencl exception in GetPlatforms: " + ex.Message, StatusCode.Unknown, ex);
            }
        }

    }
}
