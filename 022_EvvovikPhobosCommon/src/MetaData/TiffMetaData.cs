/*
 * Immutable set of numeric exposure and device values from one image's metadata, each null when
 * its element is absent or not a number. TiffMetaDataParser fills the firmware properties from the
 * DeviceSoftwareVersion and DeviceSoftwareRevision keys.
 */
namespace Evvovik.Phobos.Common.MetaData
{
    public sealed class TiffMetaData
    {
        public TiffMetaData(double? deviceFirmwareVersion, double? deviceFirmwareRevision, double? exposureTime,
                            double? imageAreaDoseProduct, double? xRayTubCurrent, double? xRayTubeVoltage)
        {
            DeviceFirmwareVersion = deviceFirmwareVersion;
            DeviceFirmwareRevision = deviceFirmwareRevision;
            ExposureTime = exposureTime;
            ImageAreaDoseProduct = imageAreaDoseProduct;
            XRayTubeCurrent = xRayTubCurrent;
            XRayTubeVoltage = xRayTubeVoltage;
        }

        public double? DeviceFirmwareVersion { get; }
        public double? DeviceFirmwareRevision { get; }
        public double? ExposureTime { get; }
        public double? ImageAreaDoseProduct { get; }
        public double? XRayTubeCurrent { get; }
        public double? XRayTubeVoltage { get; }
    }
}
