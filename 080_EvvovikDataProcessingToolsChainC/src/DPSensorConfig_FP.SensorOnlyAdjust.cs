using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    public partial class DPSensorConfig_FP
    {
        /// <summary>
        /// Service functions (adjustment, calibration, blemish) and the two pan sensor adjust programs are
        /// processed by the sensor steps only.
        /// </summary>
        private bool IsSensorOnlyAdjust(P2K_EO_FCTID_TYPE programNr)
        {
            return (programNr >= P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_FIRST && programNr <= P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_LAST)
                || programNr == P2K_EO_FCTID_TYPE.EO_FCT_PAN_SENSORADJUST
                || programNr == P2K_EO_FCTID_TYPE.EO_FCT_PAN_SENSORADJUST_003;
        }
    }
}
