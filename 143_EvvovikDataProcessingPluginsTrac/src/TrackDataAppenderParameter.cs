using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.TrackDataAppender
{
    /// <summary>
    /// TrackDataAppender parameter.
    /// </summary>
    [Serializable, XmlRoot(ElementName = "Params")]
    public class TrackDataAppenderParameter : IGeoFileSource
    {
        // Constructor to allow deserialization
        public TrackDataAppenderParameter()
            : this(VendorDeviceID.LaborDetector) // make LBF4 legacy default
        {
        }

        /// <summary>
        /// Normal resolution is assumed. The parameterless constructor passes LaborDetector through
        /// here, so XML deserialization starts from those values, and any element missing from the
        /// file keeps them.
        /// </summary>
        public TrackDataAppenderParameter(VendorDeviceID device)
            : this(device.ConvertVendorDeviceIDToSensorType(), P2K_EO_FCTID_TYPE.P2K_EO_FCTID_NORMALRESOLUTION)
        {
        }

        /// <summary>
        /// Same as the sensor-first overload, but with the resolution given by the caller.
        /// </summary>
        public TrackDataAppenderParameter(P2K_EO_FCTID_TYPE resolution, VendorDeviceID device)
            : this(device.ConvertVendorDeviceIDToSensorType(), resolution)
        {
        }

        /// <summary>
        /// Default  TimeOffset based on sensor
        /// </summary>
        /// <param name="sensorType"></param>
        public TrackDataAppenderParameter(P2K_SENSOR_TYPE sensorType, P2K_EO_FCTID_TYPE resolution)
        {
            // Every resolution other than super resolution, including unknown ones, is treated as
            // normal.
            var isSuperResolution = resolution == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SUPERRESOLUTION;

            // Max angle correction is 1.5 deg for all sensors by default now
            MaxLBCorrectionAngle = 1.5f;

            switch (sensorType)
            {
                case P2K_SENSOR_TYPE.P2K_SENSOR_LBF3:
                case P2K_SENSOR_TYPE.P2K_SENSOR_VEO_LB3:
                case P2K_SENSOR_TYPE.P2K_SENSOR_LBF4:
                case P2K_SENSOR_TYPE.P2K_SENSOR_VEO_LB4:
                case P2K_SENSOR_TYPE.P2K_SENSOR_VEO_LB5:
                case P2K_SENSOR_TYPE.P2K_SENSOR_VEO_LB6:
                    TimeOffset = isSuperResolution
                            ? -0.170 : /* Evvovik.DataProcessing.Sim.Tools.LBLookUpTableManager.ClockOffsetLBXHighResolution */
                            -0.100; /* Evvovik.DataProcessing.Sim.Tools.LBLookUpTableManager.ClockOffsetLBXNormalResolution */

                    // One tick is 0.48 µs, so one second is about 2,083,333 ticks and -0.100 s is
                    // about -208,333 ticks.
                    ToSecConversionFactor = 0.00000048;
                    break;

                case P2K_SENSOR_TYPE.P2K_SENSOR_LB2:
                    TimeOffset = 0f; /* Evvovik.DataProcessing.Sim.Tools.LBLookUpTableManager.ClockOffsetLB2 */

                    // One tick is about 15 ns, which gives about 66,666,666 ticks per second.
                    ToSecConversionFactor = 0.00000001500000015;
                    break;

                // This catches every sensor type not listed above, including any new ones.
                default:    // LBF2, LBS2
                    TimeOffset = 0.215187; /* Evvovik.DataProcessing.Sim.Tools.LBLookUpTableManager.ClockOffsetLBF2 */

                    // One tick is 1 µs, so 0.215187 s equals 215,187 ticks.
                    ToSecConversionFactor = 0.000001;
                    break;
            }
        }

        /// <summary>
        /// Additional Constructor for iOS
        ///  
        /// With RecordingBeginV2.Image.ResolutionMode fix during iOS over relase packaging
        /// overloaded ctor added to avoid applying RecordingBeginV2.Image.ResolutionMode
        /// to build offset with (SUPER)NormalResolution!
        /// </summary>
        public TrackDataAppenderParameter(RecordingBeginV2 recordingBegin) :
            this(recordingBegin.Device.SensorType, recordingBegin.Image.ResolutionMode)
        {
            // For NRDM1/2 and IME without USE_NEWERSBPROGRAMHEADER
            var progNrToEval = recordingBegin.Image.ProgramNr.IsGeneric()
                ? recordingBegin.Image.PreselProgramNr
                : recordingBegin.Image.ProgramNr;

            // The base constructor has already set the offsets by sensor and resolution, so this
            // switch only overrides them. For these sensors, any recording kind other than 30 Hz
            // generic fluoroscopy gets -0.050 whatever the resolution. 30 Hz fluoroscopy keeps the
            // -0.170 or -0.100 set before.
            switch (recordingBegin.Device.SensorType)
            {
                case P2K_SENSOR_TYPE.P2K_SENSOR_LBF3:      // --> different time offsets for some prostps
                case P2K_SENSOR_TYPE.P2K_SENSOR_VEO_LB3:
                case P2K_SENSOR_TYPE.P2K_SENSOR_LBF4:
                case P2K_SENSOR_TYPE.P2K_SENSOR_VEO_LB4:
                case P2K_SENSOR_TYPE.P2K_SENSOR_VEO_LB5:
                case P2K_SENSOR_TYPE.P2K_SENSOR_VEO_LB6:
                    if (recordingBegin.Image.RecordingKind != P2K_EO_RECORDINGTYPE.P2K_EO_RECORDINGTYPE_GENERICFLUOROSCOPY_30HZ)
                    {
                        TimeOffset = -0.050; /* Evvovik.DataProcessing.DiagsDurchsicht.Tools.LBLookUpTableManager.ClockOffsetLBXHighResolution */
                    }

                    break;
                default:
                    //doNothing
                    break;
            }

            // --> different time offsets for some prosteps
            switch (progNrToEval)
            {
                case P2K_EO_PROTOCOLSTEP_NUMBER.P2K_EO_PS_G_XR__CERV:
                    TimeOffset = -0.06; /* Evvovik.DataProcessing.DiagsDurchsicht.Tools.LBLookUpTableManager.ClockOffsetLBXNormalResolution */
                    break;
                case P2K_EO_PROTOCOLSTEP_NUMBER.P2K_EO_PS_G_XR__LS:
                case P2K_EO_PROTOCOLSTEP_NUMBER.P2K_EO_PS_G_XR__LAT:
                case P2K_EO_PROTOCOLSTEP_NUMBER.P2K_EO_PS_R_XR__LAT:
                case P2K_EO_PROTOCOLSTEP_NUMBER.P2K_EO_PS_G_XR__LAT_SUPERLAT:
                case P2K_EO_PROTOCOLSTEP_NUMBER.P2K_EO_PS_G_XR__LAT_2_LAT_SUPERLAT:
                    // This is only ever set to true here and never reset, so other protocol steps
                    // keep the default false.
                    UseCustomGeoFile = true;
                    break;
            }
        }

        /// <summary>
        /// Unique Time Offset
        ///  LBF2/LBS2: TimeOffset / ToSecConversionFactor = 215187
        ///  LB2:       TimeOffset / ToSecConversionFactor = 0
        ///  LBF3/LBF4: TimeOffset / ToSecConversionFactor = -100000 / -100000 
        ///  LBX:       TimeOffset / ToSecConversionFactor = -100000 / -170000 / -50000 / -60000 
        /// </summary>
        public double TimeOffset { get; set; }

        /// <summary>
        /// Conversion from time ticks to seconds
        ///  LBF2/LBS2: ToSecConversionFactor = 0.000001
        ///  LB2:       ToSecConversionFactor = 0.00000001500000015
        ///  LBF3/LBF4: ToSecConversionFactor = 0.00000048 
        ///  LBX:       ToSecConversionFactor = 0.00000048 (encoder clock based)
        /// </summary>
        public double ToSecConversionFactor { get; set; }

        /// <summary>
        /// False unless the RecordingBeginV2 constructor matches a lateral or LS protocol step, or
        /// the value is set from outside or from XML.
        /// </summary>
        public bool UseCustomGeoFile { get; set; }

        /// <summary>
        /// No constructor assigns this, so it stays null unless set later or read from XML.
        /// </summary>
        public string CustomGeoFileString { get; set; }

        /// <summary>
        /// Meta data key of the geometry file: the custom one when UseCustomGeoFile is set, else the one of the recording's GeoCalibId.
        /// </summary>
        public string GetGeoFileString(RecordingBeginV2 recordingBegin)
        {
            return UseCustomGeoFile ? CustomGeoFileString : CheckPreRequisites.GetGeoFileString((int)recordingBegin.Image.GeoCalibId);
        }

        /// <summary>
        /// Set max allowed lateral bending motion 
        /// for bending motion correction (due to measurement system error)
        /// </summary>
        public double MaxLBCorrectionAngle { get; set; }
    }
}
