using System;

namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    /// <summary>
    /// Piecewise linear interpolation over equidistant points between a start and an end tick.
    /// </summary>
    public class COPInterpolatorBase : IDisposable
    {
        public enum INTERPOLATOR_TYPE
        {
            LINEAR_EQUIDISTANT
        }

        private float[] m_rgPoints;
        private readonly float m_rStart;
        private readonly float m_rStep;

        private COPInterpolatorBase(uint udwPoints, float rStart, float rEnd)
        {
            m_rgPoints = new float[udwPoints];
            m_rStart = rStart;
            m_rStep = udwPoints > 1 ? (rEnd - rStart) / (udwPoints - 1) : 1.0f;
        }

        public static COPInterpolatorBase Create(INTERPOLATOR_TYPE type, uint udwPoints, float rStart, float rEnd)
        {
            if (type != INTERPOLATOR_TYPE.LINEAR_EQUIDISTANT || udwPoints < 2 || rEnd <= rStart)
            {
                return null;
            }
            return new COPInterpolatorBase(udwPoints, rStart, rEnd);
        }

        public void SetPointValue(uint udwIndex, float rValue)
        {
            m_rgPoints[udwIndex] = rValue;
        }

        public float Interpolate(float rTick)
        {
            int i = GetSegment(rTick, out float rFrac);
            return m_rgPoints[i] + (m_rgPoints[i + 1] - m_rgPoints[i]) * rFrac;
        }

        public float InterpolateDerivative(float rTick)
        {
            int i = GetSegment(rTick, out float _);
            return (m_rgPoints[i + 1] - m_rgPoints[i]) / m_rStep;
        }

        /// <summary>
        /// Tick at which the interpolated values first reach rValue; the start or end tick when
        /// rValue lies outside the values.
        /// </summary>
        public float GetTickAtIndex(float rValue)
        {
            for (int i = 0; i < m_rgPoints.Length - 1; i++)
            {
                float v0 = m_rgPoints[i], v1 = m_rgPoints[i + 1];
                if ((rValue >= v0 && rValue <= v1) || (rValue <= v0 && rValue >= v1))
                {
                    float rFrac = v1 == v0 ? 0.0f : (rValue - v0) / (v1 - v0);
                    return m_rStart + (i + rFrac) * m_rStep;
                }
            }
            bool rising = m_rgPoints[m_rgPoints.Length - 1] >= m_rgPoints[0];
            return (rValue < m_rgPoints[0]) == rising ? m_rStart : m_rStart + (m_rgPoints.Length - 1) * m_rStep;
        }

        private int GetSegment(float rTick, out float rFrac)
        {
            float rPos = (rTick - m_rStart) / m_rStep;
            int last = m_rgPoints.Length - 2;
            if (rPos <= 0.0f)
            {
                rFrac = 0.0f;
                return 0;
            }
            if (rPos >= last + 1)
            {
                rFrac = 1.0f;
                return last;
            }
            int i = (int)rPos;
            rFrac = rPos - i;
            return i;
        }

        public void Dispose()
        {
            m_rgPoints = null;
        }
    }
}
