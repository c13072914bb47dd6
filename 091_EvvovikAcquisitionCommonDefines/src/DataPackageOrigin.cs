/*
 * Identifies which component produced a data package: Unknown at zero, then five sources numbered
 * 1 to 5.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum DataPackageOrigin
    {
        Unknown = 0,
        NetApi = 1,
        DeviceApi = 2,
        DataProcessing = 3,
        DataProcessingEvaluation = 4,
        AcquisitionServer = 5,
    }
}
