/*
 * Element names used in serialized image metadata XML. TiffMetaDataParser compares them with
 * element local names, so changing a value changes which element is read. The constant names
 * differ from the stored text; DeviceSoftwareVersion, for instance, holds
 * "Device_SWVersionDevice".
 */
namespace Evvovik.Phobos.Common.MetaData
{
    public static class MetaDataKey
    {
        public const string ZStructureElement = "QualityCheck3D_ZPosMM_StructureElement";
#pragma warning disable SA1310
        public const string AcquisitionDateTime = "TakeTime";
        public const string ImageProcessingSoftwareVersion = "ImageProcessingSoftwareVersion";
        public const string XRayTubeVoltage = "ExposureKV";
        public const string XRayTubeCurrent = "ExposuremA";
        public const string ExposureTime = "XRayDuration";
        public const string ImageAreaDoseProduct = "DoseAreaProduct";
        public const string DeviceSoftwareVersion = "Device_SWVersionDevice";
        public const string DeviceSoftwareRevision = "Device_SWRevisionDevice";
#pragma warning restore SA1310
    }
}
