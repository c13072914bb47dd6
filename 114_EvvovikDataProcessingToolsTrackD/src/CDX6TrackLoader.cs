/*
 * Keeps the DX6 track loader's state across calls to Initialize. A call with start index zero
 * fetches the DX6 interpolator, derives a kV scaling factor from the program's lower and upper kV,
 * and resets the X-ray counters. Any later call only adds 100 to the accumulated X-ray duration,
 * which GetXRayDuration reports.
 */
namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    public class CDX6TrackLoader : CTrackLoaderBase
    {
        private uint m_udwIndex;
        private float m_rXRayScale;
        private uint m_udwKV;

        private uint m_udwXRayDuration;

        private float m_rFactor;

        private COPInterpolatorBase m_pInterpolator;

        public bool Initialize(CTrackData pTrackData, uint udwStartIndex)
        {
            CProgPars pProgPars;

            m_udwIndex = udwStartIndex;

            if (udwStartIndex == 0)
            {
                uint udwKVMin;
                uint udwKVMax;

                pProgPars = pTrackData.GetProgPars();

                m_pInterpolator = pTrackData.GetInterpolator(CTrackData.INTERPOLATOR.INTERPOLATOR_DX6);

                m_udwKV = pProgPars.GetKV();
                udwKVMax = pProgPars.GetKV_UPPER();
                udwKVMin = m_udwKV;

                if (udwKVMax > udwKVMin)
                {
                    // Spreads 256 steps over the kV span: KV 80 and upper 120 give 256 / 40 = 6.4.
                    m_rFactor = 256.0f / (udwKVMax - udwKVMin);
                }
                else
                {
                    // Equal or inverted bounds give a zero factor, so there is no division by zero
                    // or unsigned wrap.
                    m_rFactor = 0.0f;
                }

                // Xray count
                m_rXRayScale = 0.0f;
                m_udwXRayDuration = 0;
            }
            else
            {
                m_udwXRayDuration += 100;
            }

            return true;
        }

        public uint GetXRayDuration()
        {
            return m_udwXRayDuration;
        }

    }
}
