using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Base.Interfaces
{
    /// <summary>
    /// Calibration data of a device with its XML description (implemented by DataTypes.DeviceCalibrationFile).
    /// </summary>
    public interface IDeviceCalibrationFile
    {
        byte[] CalibData { get; set; }

        XMLInfo Info { get; set; }

        byte[] ConvertToByteArray();

        string GetMetadataKey();
    }
}
