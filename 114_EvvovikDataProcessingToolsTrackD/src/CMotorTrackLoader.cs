/*
 * Prepares one motor or sensor track for loading. Initialize maps the interpolator kind to a motor
 * type and a program offset. It turns the track cycle time and the motor's driving factor into a
 * per-step factor, then sets the start position. On a continuing call it first writes the previous
 * position into the interpolator. The sensor keeps its position across calls.
 */
namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    public class CMotorTrackLoader : CTrackLoaderBase
    {
        private short m_swFreq1;
        private short m_swFreq2;
        private uint m_udwIndex;
        private float m_rPos;
        private float m_rFactor;
        private bool m_fIsConnected;

        private COPInterpolatorBase m_pInterpolator;

        public bool Initialize(
            CTrackData pTrackData, CTrackData.INTERPOLATOR interpolatortype, uint udwStartIndex)
        {
            CXGConstants.MOTOR type;
            int iOffset;

            CProgPars pProgPars = pTrackData.GetProgPars();

            CXGConstants pConstants = pTrackData.GetConstants();
            float rInc = pConstants.GetTrackCycleTime();
            float rInv;
            bool fSet = true;
            float rFac;

            m_udwIndex = udwStartIndex;

            m_pInterpolator = pTrackData.GetInterpolator(interpolatortype);

            // An unsupported kind returns false, but the index and interpolator have already been
            // stored.
            switch (interpolatortype)
            {
                case CTrackData.INTERPOLATOR.INTERPOLATOR_CIRCULATION:
                    type = CXGConstants.MOTOR.MOTOR_CIRCULATION;
                    iOffset = pProgPars.GetCirculationOffset();
                    break;
                case CTrackData.INTERPOLATOR.INTERPOLATOR_ACTUATOR1:
                    type = CXGConstants.MOTOR.MOTOR_ACTUATOR1;
                    iOffset = pProgPars.GetAct1Offset();
                    break;
                case CTrackData.INTERPOLATOR.INTERPOLATOR_ACTUATOR2:
                    type = CXGConstants.MOTOR.MOTOR_ACTUATOR2;
                    iOffset = pProgPars.GetAct2Offset();
                    break;
                case CTrackData.INTERPOLATOR.INTERPOLATOR_SENSOR:
                    type = CXGConstants.MOTOR.MOTOR_SENSOR;
                    iOffset = 0;
                    fSet = false;
                    break;
                default:
                    return false;
            }

            rFac = pConstants.GetDrivingFactor(type);
            rInv = 1.0f / rFac;

            // Cycle time 0.01 and driving factor 2 give 0.01 * 0.5 * 0.5 = 0.0025.
            m_rFactor = rInc * 0.5f * rInv;

            // This must run before the start position is set below, so the interpolator receives
            // the position carried over from the previous call.
            if (udwStartIndex > 0)
            {
                // Drive current starting position
                m_pInterpolator.SetPointValue(m_udwIndex, m_rPos);
            }

            // For the sensor on a continuing call, fSet is false, so its last position is kept
            // instead of being reset.
            if ((udwStartIndex == 0) || (fSet))
            {
                // The raw offset is divided by the driving factor: start 3 with offset 10 and
                // factor 2 gives 3 + 5 = 8.
                m_rPos = pConstants.GetStartPos(type) + iOffset * rInv;
            }

            m_swFreq1 = 0;
            m_swFreq2 = 0;
            return true;
        }

        public void SetConnection(bool fIsConnected)
        {
            m_fIsConnected = fIsConnected;
        }
    }
}
