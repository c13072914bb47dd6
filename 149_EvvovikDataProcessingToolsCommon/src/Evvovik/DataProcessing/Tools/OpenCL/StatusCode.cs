namespace Evvovik.DataProcessing.Tools.OpenCL
{
    /// <summary>
    /// cl_int return codes of the platform calls; Unknown is no OpenCL code and marks managed failures.
    /// </summary>
    public enum StatusCode
    {
        Success = 0,
        OutOfHostMemory = -6,
        InvalidValue = -30,
        InvalidPlatform = -32,
        PlatformNotFoundKhr = -1001,
        Unknown = -9999
    }
}
