/*
 * Picks the reconstruction and sensor configuration objects for a recording. One static method
 * switches on the recording kind and the other on the sensor type. Each passes the same
 * recording-begin record, processing configuration and system options to the constructor of the
 * class it picks. Both return null for any value they do not list, so callers have to handle a
 * missing configuration.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Plugins.LogMinMaxRowCorrector;
using Evvovik.DataProcessing.Plugins.SIMWriterDataSink;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using DefsName = Evvovik.Acquisition.Common.Defines.RecordingBeginV2.GeneralType;
using DefsImType = Evvovik.Acquisition.Common.Defines.RecordingBeginV2.ImageType;
using DefsImPos = Evvovik.Acquisition.Common.Defines.RecordingBeginV2.PositionType;
using DefsDevType = Evvovik.Acquisition.Common.Defines.RecordingBeginV2.DeviceType;
using Evvovik.DataProcessing.Plugins.TiffWriterDataSink;
using SirDPDefs = Evvovik.Acquisition.Common.Defines.DataProcessing;
using EvvovikDtConstants = Evvovik.Acquisition.Common.Defines.P2K_EO_FCTID_TYPE;
using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    /// <summary>
    /// Has only static methods and holds no state.
    /// </summary>
    public class DPConfigCreatorFactory
    {
        /// <summary>
        /// OP volume recordings get the 3D config, PAN the 2D one and CEPH its own.
        /// XRAY_CEPHSCAN_PREPROCESS shares the default branch and yields null, like any unlisted
        /// kind.
        /// </summary>
        public static IDPRecoConfig CreateRecoConfiguration(RecordingBeginV2 recordingBeginV2, SirDPDefs.DataProcessingConfiguration dpconfig, SystemOptions systemOptions)
        {
            switch (recordingBeginV2.Image.RecordingKind)
            {
                case EvvovikDtConstants.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME:
                    return new DPRecoConfig_3D(recordingBeginV2, dpconfig, systemOptions);
                case EvvovikDtConstants.P2K_EO_FCTID_RECORD_KIND_PAN:
                    return new DPRecoConfig_2D(recordingBeginV2, dpconfig, systemOptions);
                case EvvovikDtConstants.P2K_EO_FCTID_RECORD_KIND_CEPH:
                    return new DPRecoConfig_CEPH(recordingBeginV2, dpconfig, systemOptions);
                case EvvovikDtConstants.XRAY_CEPHSCAN_PREPROCESS:
                default:
                    return null;
            }
        }

        /// <summary>
        /// BLACKBIRD, Fairchild_NN and Hamamatsu_New share DPSensorConfig_FP. CEPH, DCS_IMEC and
        /// PCS_IMEC each get their own class, and any other sensor type gives null.
        /// </summary>
        public static IDPSensorConfig CreateSensorConfiguration(RecordingBeginV2 recordingBeginV2, SirDPDefs.DataProcessingConfiguration dpconfig, SystemOptions systemOptions)
        {
            switch (recordingBeginV2.Device.SensorType)
            {
                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.CEPH:
                    return new DPSensorConfig_CEPH(recordingBeginV2, dpconfig, systemOptions);

                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.BLACKBIRD:
                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.Fairchild_NN:
                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.Hamamatsu_New:
                    return new DPSensorConfig_FP(recordingBeginV2, dpconfig, systemOptions);

                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.DCS_IMEC:
                    return new DPSensorConfig_DCS(recordingBeginV2, dpconfig, systemOptions);

                case Acquisition.Common.Defines.P2K_SENSOR_TYPE.PCS_IMEC:
                    return new DPSensorConfig_PCS(recordingBeginV2, dpconfig, systemOptions);

                default:
                    return null;
            }
        }
    }
}
