namespace Evvovik.DataProcessing.Tools.OpenCL.Interop
{
    /// <summary>
    /// cl_platform_info names passed to clGetPlatformInfo.
    /// </summary>
    public enum PlatformInformation : uint
    {
        Version = 0x0901,
        Name = 0x0902
    }
}
