/*
 * Holds the settings for a shift-and-add image processing step, serialized to and from XML under a
 * "Params" root element. The constructor sets the defaults, and the static factories start from
 * those defaults and override only a few fields to build panoramic calibration and test presets.
 * The sensor-type factory maps each sensor to a shift value and hands off to the float overload.
 */
using System;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Plugins.ShiftAndAdd2DRCU
{
    /// <summary>
    /// XmlSerializer needs the public parameterless constructor below, so deserialized objects
    /// start from these defaults before the XML values are applied.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class ShiftAndAdd2DRCUParameter
    {
        /// <summary>
        /// With these defaults the shift is zero and no frame count is set; callers or the presets
        /// must fill them in.
        /// </summary>
        public ShiftAndAdd2DRCUParameter()
        {
            UseSequenceID = true;
            InterpolationMode = InterpolationMode.LINEAR;
            ShiftType = ShiftType.CONSTANT;
            PostProcessingType = PostProcessingType.RAW;

            ShiftValue = 0.0f;
            FramesToAdd = 0;
            RotateResultingImages = true;
        }

        public bool UseSequenceID { get; set; }

        public InterpolationMode InterpolationMode { get; set; }

        public ShiftType ShiftType { get; set; }

        public float ShiftValue { get; set; }

        public int FramesToAdd { get; set; }

        public bool RotateResultingImages { get; set; }
        
        public PostProcessingType PostProcessingType { get; set; }

        /// <summary>
        /// Only three fields change; interpolation stays LINEAR, shift CONSTANT at 0.0, and
        /// rotation stays on.
        /// </summary>
        public static ShiftAndAdd2DRCUParameter CreatePANCalibrationConfiguration()
        {
            return new ShiftAndAdd2DRCUParameter
            {
                UseSequenceID = false,
                PostProcessingType = PostProcessingType.AVERAGE,
                FramesToAdd = 5000
            };
        }

        /// <summary>
        /// Grouped cases share one shift; for example, PANORAMIC_SCHICK_HAMAMATSU yields 30.0, and
        /// any unlisted sensor type falls to 5.0.
        /// </summary>
        public static ShiftAndAdd2DRCUParameter CreatePANTestConfiguration(Acquisition.Common.Defines.P2K_SENSOR_TYPE sensorType)
        {
            switch (sensorType)
            {
                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.LINEAR_XION_5MP:
                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.PANORAMIC_SINGLE_SENSOR:
                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.PANORAMIC_XION_10MP:
                    return CreatePANTestConfiguration(24.0f);
                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.PANORAMIC_SCHICK_HAMAMATSU:
                    return CreatePANTestConfiguration(30.0f);
                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.PANORAMIC_STREAK_CAMERA:
                    return CreatePANTestConfiguration(32.0f);
                default:
                    return CreatePANTestConfiguration(5.0f);
            }
        }

        /// <summary>
        /// FramesToAdd is left at the constructor's 0 here, unlike the calibration preset's 5000.
        /// </summary>
        public static ShiftAndAdd2DRCUParameter CreatePANTestConfiguration(float shift)
        {
            return new ShiftAndAdd2DRCUParameter
            {
                UseSequenceID = false,
                PostProcessingType = PostProcessingType.AVERAGE,
                ShiftValue = shift
            };
        }
    }

    public enum ScanType
    {
        PATIENT_SCAN = 0x01,
        SERVICE_PAN_SENSOR_FINE = 0x02,
        SERVICE_PAN_SENSOR_COARSE = 0x03,
        SERVICE_PAN_DIAPHRAGM_FINE = 0x04,
        SERVICE_PAN_DIAPHRAGM_COARSE = 0x05,
        SERVICE_PAN_SYMETRIE = 0x06,
        SERVICE_SHADING_CALIB = 0x07,
        SERVICE_PAN_QUALITY = 0x08,
        SERVICE_PAN_HOMOGENITY = 0x09,
        MANUAL_SETTINGS = 0x0A
    }

    public enum ShiftType
    {
        CONSTANT = 0x01,
        TRACK_ARCHIVE = 0x02
    }

    /// <summary>
    /// RAW is the constructor default; both presets switch to AVERAGE.
    /// </summary>
    public enum PostProcessingType
    {
        AVERAGE = 0x01,
        NORMALIZE = 0x02,
        RAW = 0x03,
    }
}
