/*
 * Stores one recorded track as time curves and derives imaging geometry and exposure values from
 * them. Each curve is a linear equidistant interpolator, indexed by INTERPOLATOR, that SetSize
 * creates with m_udwSize+1 samples one track cycle apart. InitPartimages scans the DX6 curve for
 * x-ray on/off transitions to fill the PARTIMAGE windows and their stitched image positions.
 * CalculatePositions reads that part image array, so it needs InitPartimages first; it turns the
 * actuator and circulation curves into alpha, X/Y, tube, sensor and focal curves, extrapolating
 * them linearly outside each x-ray window. The public getters then map a tick to image position,
 * kV/mA, focus and sensor points, projection matrices and tab stops, and Dispose releases the
 * interpolators.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JetBrains.Annotations;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    [PublicAPI]
    public partial class CTrackData : IDisposable
    {
        /// <summary>
        /// One interpolator per INTERPOLATOR value, indexed by the enum's integer value; null until
        /// SetSize runs and again after ReleaseInterpolators.
        /// </summary>
        private COPInterpolatorBase[] m_spInterpolators;
        private CProgPars m_spProgPars;
        private PARTIMAGE[] m_rgPartimages;
        /// <summary>
        /// Number of track cycles; each interpolator holds one more sample than this, so sample i
        /// sits at tick i * cycle time.
        /// </summary>
        private uint m_udwSize;
        private uint m_udwTrackVersion;
        /// <summary>
        /// Cache of tab stops that GetNextTabPosition builds on its first call while the list is
        /// empty and reuses afterwards.
        /// </summary>
        private List<float> m_TabPosList;
        private TrackDataHeader m_trackDataHeader;
        /// <summary>
        /// Null when no circulator log is attached; HasCircLog also requires its transition array
        /// to be non-null.
        /// </summary>
        private CIRCULATOR_LOG? m_CircLog;

        // Interpolator enum
        public enum INTERPOLATOR
        {
            INTERPOLATOR_CIRCULATION = 0,
            INTERPOLATOR_ACTUATOR1,
            INTERPOLATOR_ACTUATOR2,
            INTERPOLATOR_SENSOR,
            INTERPOLATOR_DX6,
            INTERPOLATOR_ALPHA,
            INTERPOLATOR_X,
            INTERPOLATOR_Y,
            INTERPOLATOR_TUBE_X,
            INTERPOLATOR_TUBE_Y,
            INTERPOLATOR_SENSOR_X,
            INTERPOLATOR_SENSOR_Y,
            INTERPOLATOR_FOCAL_X,
            INTERPOLATOR_FOCAL_Y,
            /// <summary>
            /// Gives the length of m_spInterpolators, so it must stay the last member; values added
            /// after it get no interpolator slot.
            /// </summary>
            INTERPOLATOR_COUNT
        }

        /// <summary>
        /// GetLBTransitionPos reads only the transition count and the entries at indexes 1 and 2
        /// from this log.
        /// </summary>
        public struct CIRCULATOR_LOG
        {
            public uint udwNrOfCircPosLogEntries;

            public Int32[] LbTransitionEntries;

            public uint udwNrOfLbTransitionEntries;

            public uint udwTimestampLbLeavePanHome;

            public uint udwMotorPosLbLeavePanHome;
        }

        /// <summary>
        /// Maps a tick to a coordinate in the stitched image: the sensor position minus the part
        /// image's track start plus that part image's offset. For example, sensor 50.0,
        /// rImageTrackPos 40.0 and rImagePos 120.0 give 130.0.
        /// </summary>
        public float GetImagePos(Single rTick)
        {
            Single lrPos;
            PARTIMAGE lPartImage;

            lrPos = GetInterpolator(INTERPOLATOR.INTERPOLATOR_SENSOR).
                Interpolate(rTick);

            lPartImage = GetPartImageFromTick(rTick);

            lrPos -= lPartImage.rImageTrackPos;
            lrPos += lPartImage.rImagePos;

            return lrPos;
        }

        /// <summary>
        /// Divides the sensor curve's derivative by the pixel size to get a line rate in pixels per
        /// tick unit. For example, a derivative of 12.0 with a pixel size of 0.1 gives 120.
        /// </summary>
        public float GetTDIFrequency(Single rTick, float pixelSizeInMM)
        {
            Single lrPos;

            lrPos = GetInterpolator(INTERPOLATOR.INTERPOLATOR_SENSOR).
                InterpolateDerivative(rTick) / pixelSizeInMM;

            return lrPos;
        }

        /// <summary>
        /// Measures the part image's extent in stitched image units between its exact x-ray start
        /// and end ticks. An out-of-range index yields the default part image, so both ticks are 0
        /// and the size is 0.
        /// </summary>
        public float GetPartImageSize(UInt32 udwIndex)
        {
            Single lrSensorPos, lrSize;
            PARTIMAGE lPartImage;

            lPartImage = GetPartImage(udwIndex);

            lrSensorPos = GetImagePos(lPartImage.rXEndTimeExact);
            lrSize = lrSensorPos
                - GetImagePos(lPartImage.rXStartTimeExact);
            return lrSize;
        }

        public Single GetTickAtImagePos(Single imagePos)
        {
            return GetInterpolator(
                    INTERPOLATOR.INTERPOLATOR_SENSOR).GetTickAtIndex(imagePos);
        }

        /// <summary>
        /// Time window and placement of one part image. Only the constructor marks fields as unset
        /// with -1; default(PARTIMAGE), which GetPartImage returns for an invalid index, leaves
        /// every field at 0.
        /// </summary>
        public struct PARTIMAGE
        {
            // variable defines
            public Single rStartTime;
            public Single rEndTime;
            public Single rSignalBeginTime;
            public Single rSignalEndTime;
            public Single rXStartTime;
            public Single rXEndTime;
            public Single rXStartTimeExact;
            public Single rXEndTimeExact;
            public Single rImageTrackPos;
            public Single rImagePos;
            public UInt32 udwPartImageIndex;
            public UInt32 udwTrackPartIndex;

            // constructor
            public PARTIMAGE(float startTime, uint partImageIdx, uint trackPartIdx)
            {
                rStartTime = startTime;
                udwPartImageIndex = partImageIdx;
                udwTrackPartIndex = trackPartIdx;

                rEndTime = -1.0f;
                rXStartTime = -1.0f;
                rXStartTimeExact = - 1.0f;
                rXEndTime = -1.0f;
                rXEndTimeExact = -1.0f;
                rImagePos = -1.0f;
                rImageTrackPos = -1.0f;
                rSignalBeginTime = -1.0f;
                rSignalEndTime = -1.0f;
            }
        }

        /// <summary>
        /// Reports whether the tick lies inside its part image's exact x-ray window, with both
        /// bounds inclusive.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsXRay(Single rTick)
        {
            CProgPars lspProgPars;
            PARTIMAGE lPartImage;
            Single lrTimeStart, lrTimeEnd;

            lspProgPars = m_spProgPars;

            lPartImage = GetPartImageFromTick(rTick);

            lrTimeStart = lPartImage.rXStartTimeExact;
            lrTimeEnd = lPartImage.rXEndTimeExact;

            if (lspProgPars.IsConeBeam() && lspProgPars.IsHD())
            {
                // For cone-beam HD programs, the end is recomputed from the pulse count rather
                // than taken from the scan. For example, 8 pulses give an end of start + 7/14 =
                // start + 0.5.
                lrTimeEnd = (lspProgPars.GetPulseCount() - 1) *
                    (1.0f / 14.0f) + lrTimeStart;
            }

            return (rTick >= lrTimeStart && rTick <= lrTimeEnd);
        }

        public Single GetKvValue_Upper()
        {
            return m_spProgPars.GetKV_UPPER() * 0.001f;
        }

        /// <summary>
        /// Returns 0 outside the x-ray window. Inside it, the value is blended between GetKV and
        /// GetKV_UPPER by the intensity weight and scaled by 0.001. For example, 60000 and 70000
        /// with weight 0.5 give 65000, which returns as 65.
        /// </summary>
        public Single GetKvValue(Single rTick)
        {
            if (!IsXRay(rTick))
            {
                return 0.0f;
            }

            CProgPars lspProgPars;
            uint ludwKVLow, ludwKVUp;
            Single lrKV, lrWeight;

            lspProgPars = m_spProgPars;

            ludwKVLow = lspProgPars.GetKV();
            ludwKVUp = lspProgPars.GetKV_UPPER();

            lrWeight = GetXRayIntensityWeight(rTick);

            lrKV = (ludwKVUp - ludwKVLow) * lrWeight + ludwKVLow;

            return lrKV * 0.001f;
        }

        public Single GetMaValue(Single rTick)
        {
            if (!IsXRay(rTick))
            {
                return 0.0f;
            }
            return m_spProgPars.GetMA() * 0.01f;
        }

        /// <summary>
        /// Maps the DX6 curve value linearly onto 0..1 and clamps the result: 256 or below gives 0,
        /// 512 or above gives 1, and 384 gives (384-256)/256 = 0.5.
        /// </summary>
        public Single GetXRayIntensityWeight(Single rTick)
        {
            Single lrValue, lrWeight;

            lrValue = GetInterpolator(INTERPOLATOR.INTERPOLATOR_DX6).Interpolate(rTick);

            lrWeight = (lrValue - 256.0f) * (1.0f / 256.0f);
            if (lrWeight >= 1.0f)
            {
                return 1.0f;
            }
            if (lrWeight <= 0.0f)
            {
                return 0.0f;
            }
            return lrWeight;
        }

        /// <summary>
        /// Returns -1 when there is no circulator log and 0.0 when the transition count differs
        /// from the expected count. Otherwise it returns the mean of entries 1 and 2 times the
        /// scale factor; for example, entries 100 and 200 give 150 * 0.020543 = 3.08145.
        /// </summary>
        public double GetLBTransitionPos()
        {
            double ldEntry = -1;

            if (!HasCircLog())
            {
                return ldEntry;
            }

            CIRCULATOR_LOG lCircLog;
            uint ludwExpectedTransitions = 3;
            int lnSensor = m_spProgPars.GetGeoCalibID();

            // Calibration IDs 30-39 and 50-59 expect four transitions; every other ID expects
            // three.
            if ((lnSensor >= 30 && lnSensor < 40) || (lnSensor >= 50 && lnSensor <= 59))
            {
                ludwExpectedTransitions = 4;
            }

            lCircLog = m_CircLog.Value;
            if (lCircLog.udwNrOfLbTransitionEntries != ludwExpectedTransitions)
            {
                return 0.0;
            }

            ldEntry = (lCircLog.LbTransitionEntries[2]
                    + lCircLog.LbTransitionEntries[1]) * 0.5 * 0.020543;

            return ldEntry;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasCircLog()
        {
            return m_CircLog != null && m_CircLog.Value.LbTransitionEntries != null;
        }

        public struct LAYERPOINT
        {
            // variable defines
            public Single rT;
            public Single rXray;
            public Single rImagePos;
            public Single rAlpha;
            public Single rXD;
            public Single rYD;
            public Single rXFocal;
            public Single rYFocal;
            public Single rXTube;
            public Single rYTube;
            public Single rXSensor;
            public Single rYSensor;
            public Single rFDD;
            public Single rDplus;
            public Single rDminus;
            public Single rScaleX;
            public Single rScaleY;
        }

        /// <summary>
        /// X and Y come from the tube curves at the tick, and Z is a fixed value for the track
        /// type. The explicit check reports the same condition that GetInterpolator would report.
        /// </summary>
        public Point3D GetFocusPoint(Single rTick)
        {
            if (m_spInterpolators == null)
            {
                throw new InvalidOperationException("GetFocusPoint called before SetSize");
            }

            Point3D lvPoint3D = new Point3D();
            CXGConstants lspConst;
            float lrXPos = GetInterpolator(INTERPOLATOR.INTERPOLATOR_TUBE_X).Interpolate(rTick);
            float lrYPos = GetInterpolator(INTERPOLATOR.INTERPOLATOR_TUBE_Y).Interpolate(rTick);

            lvPoint3D.X = lrXPos;
            lvPoint3D.Y = lrYPos;

            // Z-Position of tubewindow (bottom-side!)
            lspConst = CXGConstants.Get(m_spProgPars.GetTrackType());
            lvPoint3D.Z = lspConst.GetTubeBottomZPosition();

            return lvPoint3D;
        }

        /// <summary>
        /// Built like GetFocusPoint, but from the sensor curves with the sensor's fixed Z height.
        /// </summary>
        public Point3D GetSensorPoint(Single rTick)
        {
            Point3D lvPoint3D = new Point3D();
            CXGConstants lspConst;
            Single lrXPos = GetInterpolator(INTERPOLATOR.INTERPOLATOR_SENSOR_X).Interpolate(rTick);
            Single lrYPos = GetInterpolator(INTERPOLATOR.INTERPOLATOR_SENSOR_Y).Interpolate(rTick);

            lvPoint3D.X = lrXPos;
            lvPoint3D.Y = lrYPos;

            // Z-Position of sensor plane (x-ray sensor side!)
            lspConst = CXGConstants.Get(m_spProgPars.GetTrackType());
            lvPoint3D.Z = lspConst.GetSensorBottomZPosition();

            return lvPoint3D;
        }

        /// <summary>
        /// Return the ProjectionMatrix for given time tick
        /// </summary>
        public ProjectionMatrix GetProjectionMatrix(Single rTick,
            IPixelSize pixelSize, float sensorHeight, float sensorWidth)
        {
            var focalPoint = GetFocusPoint(rTick);

            var sensorPoint = GetSensorPoint(rTick);

            var kernelDistance = CXGConstants.Get(m_spProgPars.GetTrackType()).GetSensorFocusDist();

            return ProjectionMatrix.Create(focalPoint, sensorPoint, pixelSize.Width, pixelSize.Height,
                sensorHeight, sensorWidth, kernelDistance, 0.0f, 0.0f);
        }

        /// <summary>
        /// Return the ProjectionMatrix for given time tick in track data units (isotropic pixel size 1.0)
        /// </summary>
        public ProjectionMatrix GetProjectionMatrix(Single rTick)
        {
            var focalPoint = GetFocusPoint(rTick);

            var sensorPoint = GetSensorPoint(rTick);

            var kernelDistance = CXGConstants.Get(m_spProgPars.GetTrackType()).GetSensorFocusDist();

            return ProjectionMatrix.Create(focalPoint, sensorPoint, 1.0f, 1.0f,
                0.0f, 0.0f, kernelDistance, 0.0f, 0.0f);
        }

        public CProgPars GetProgPars()
        {
            return m_spProgPars;
        }

        public CXGConstants GetConstants()
        { 
            return CXGConstants.Get(m_spProgPars.GetTrackType());
        }

        /// <summary>
        /// Throws until SetSize has allocated the array. It does not check the range, so passing
        /// INTERPOLATOR_COUNT indexes past the array's end.
        /// </summary>
        public COPInterpolatorBase GetInterpolator(INTERPOLATOR interpolator)
        {
            if (m_spInterpolators == null)
            {
                throw new InvalidOperationException("GetInterpolator called before SetSize");
            }

            return m_spInterpolators[(int)interpolator];
        }

        public uint GetSize()
        {
            return m_udwSize;
        }

        /// <summary>
        /// Equals the end tick of the span that SetSize gives every interpolator: the cycle time
        /// times the number of cycles.
        /// </summary>
        public Single GetMaxTick()
        {
            CXGConstants lspConst;
            uint ludwSize;
            lspConst = CXGConstants.Get(m_spProgPars.GetTrackType());
            ludwSize = m_udwSize;

            return lspConst.GetTrackCycleTime() * ludwSize;
        }

        public UInt32 GetPartImageCount()
        {
            return (uint)m_rgPartimages.Length;
        }

        /// <summary>
        /// An out-of-range index returns an all-zero part image instead of throwing.
        /// </summary>
        public PARTIMAGE GetPartImage(UInt32 udwIndex)
        {
            if (udwIndex >= m_rgPartimages.Length)
            {
                PARTIMAGE emptyPartImage = default;
                return emptyPartImage;
            }
            return m_rgPartimages[udwIndex];
        }

        /// <summary>
        /// Returns the first part image whose rEndTime is at or after the tick, or the last one if
        /// none is. The array must hold at least one element because index 0 is read
        /// unconditionally. For example, with end times 1.0, 2.0 and 3.0, tick 1.5 returns index 1
        /// and tick 9 returns index 2.
        /// </summary>
        public PARTIMAGE GetPartImageFromTick(Single rTick)
        {
            var ludwIndex = 0;

            if (m_rgPartimages[0].rEndTime < rTick)
            { // if not easy to find the right one, do it the slow way
                var cnt = m_rgPartimages.Length;

                while (ludwIndex < cnt - 1)
                {
                    ludwIndex++;
                    if (m_rgPartimages[ludwIndex].rEndTime >= rTick)
                    { // found it
                        break;
                    }
                }
            }
            return m_rgPartimages[ludwIndex];
        }

        /// <summary>
        /// Takes the last part image's track-part index plus one as the count, so it assumes the
        /// indexes ascend with the array; an empty array gives 0.
        /// </summary>
        public UInt32 GetTrackPartCount()
        {
            uint count = (uint)m_rgPartimages.Length;
            return count != 0 ? GetPartImage(count - 1).udwTrackPartIndex + 1 : 0;
        }

        public Single GetNextTabPosition(Single rTick, [MarshalAs(UnmanagedType.U1)] bool fBack)
        {
            int i;

            // The list is built once: 0, then for each part image a stop just after its start
            // whenever its track-part index rises, followed by its X start, X midpoint and X end,
            // and finally the maximum tick.
            if (m_TabPosList.Count == 0)
            {
                uint lastIndex = 0;
                m_TabPosList.Add(0.0f);
                for (i = 0; i < m_rgPartimages.Length; i++)
                {
                    if (lastIndex < m_rgPartimages[i].udwTrackPartIndex)
                    {
                        m_TabPosList.Add(m_rgPartimages[i].rStartTime + 0.001f);
                    }

                    m_TabPosList.Add(m_rgPartimages[i].rXStartTime);
                    m_TabPosList.Add((m_rgPartimages[i].rXEndTime + m_rgPartimages[i].rXStartTime) * 0.5f);
                    m_TabPosList.Add(m_rgPartimages[i].rXEndTime);
                    lastIndex = m_rgPartimages[i].udwTrackPartIndex;
                }
                m_TabPosList.Add(GetMaxTick());
            }

            // Going back returns the first entry, scanning from the end, that is strictly below
            // the tick; going forward returns the first entry strictly above it. If no entry
            // matches, the tick is returned unchanged. With stops 0, 1.0, 1.5, 2.0 and 5.0, tick
            // 1.5 gives 2.0 forward and 1.0 back.
            if (fBack)
            {
                for (i = m_TabPosList.Count - 1; i >= 0; i--)
                {
                    if (rTick > m_TabPosList[i])
                    {
                        return m_TabPosList[i];
                    }
                }
            }
            else
            {
                foreach (var item in m_TabPosList)
                {
                    if (rTick < (float)item)
                    {
                        return (float)item;
                    }
                }
            }
            return rTick;
        }

        public int GetGeneration()
        {
            // Returns 0 when no header is set.
            return m_trackDataHeader == null ? 0 : m_trackDataHeader.generation;
        }

        public TrackDataHeader GetTrackDataHeader()
        {
            return m_trackDataHeader;
        }

        /// <summary>
        /// Builds the track through the byte-array constructor.
        /// </summary>
        public static CTrackData Decode(byte[] data)
        {
            return new CTrackData(data);
        }

        public CTrackData()
        {
        }

        private void ReleaseInterpolators()
        {
            // destruct all interpolators, if allocated
            if (m_spInterpolators != null)
            {
                foreach (var spInterpolator in m_spInterpolators)
                {
                    if (spInterpolator != null)
                    {
                        spInterpolator.Dispose();
                    }
                }

                // Clearing the array makes later GetInterpolator calls throw instead of reaching
                // disposed interpolators.
                m_spInterpolators = null;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool CalculatePositions()
        {
            CXGConstants lspConst;
            CProgPars lspProgPars;
            Single lrDeltaX, lrDeltaY, lrAlpha, lrCosAlpha, lrSinAlpha;
            Single lrActuatorDist, lrAxisDist, lrHalfInvActuatorDist;
            Single lrTime, lrCycleTime;
            UInt32 ludwSize, ludwIndex;

            lspConst = CXGConstants.Get(m_spProgPars.GetTrackType());
            lspProgPars = m_spProgPars;

            // Scales the program's DX and DY values by 0.001 before they are subtracted from the
            // rotated axis positions.
            lrDeltaX = (float)(lspProgPars.GetDX() * 0.001);
            lrDeltaY = (float)(lspProgPars.GetDY() * 0.001);

            // Scales DAlpha by 0.001 and multiplies by pi/180, converting to radians. For example,
            // 45000 gives 45 degrees, which is pi/4.
            lrAlpha = (float)(lspProgPars.GetDAlpha() * 0.001 * (Math.PI / 4.0) * (1.0 / 45.0));
            lrCosAlpha = (float)Math.Cos(lrAlpha);
            lrSinAlpha = (float)Math.Sin(lrAlpha);

            lrActuatorDist = lspConst.GetTurnPointActuatorDist();
            lrAxisDist = lspConst.GetTurnPointAxisDist();
            lrTime = 0.0f;
            lrCycleTime = lspConst.GetTrackCycleTime();
            ludwSize = m_udwSize;

            var lpcgiInterpolator = GetInterpolator(INTERPOLATOR.INTERPOLATOR_CIRCULATION);
            var lpciInterpolator = GetInterpolator(INTERPOLATOR.INTERPOLATOR_ACTUATOR1);
            var lpaciInterpolator = GetInterpolator(INTERPOLATOR.INTERPOLATOR_ACTUATOR2);
            var lpdxInterpolator = GetInterpolator(INTERPOLATOR.INTERPOLATOR_ALPHA);
            var lpcameraDeltaXInterpolator = GetInterpolator(INTERPOLATOR.INTERPOLATOR_X);
            var lpcameraDeltaYInterpolator = GetInterpolator(INTERPOLATOR.INTERPOLATOR_Y);

            ludwIndex = 0;
            lrHalfInvActuatorDist = 1.0f / (lrActuatorDist * 2.0f);
            // Fills the ALPHA, X and Y samples at every grid tick from 0 through ludwSize. Height
            // is the mean of the two actuators. Tilt is the arctangent of their difference over
            // twice the actuator distance. The turn-point axis offset is rotated by tilt and then
            // by alpha.
            do
            {
                var actuator1 = lpciInterpolator.Interpolate(lrTime);
                var actuator2 = lpaciInterpolator.Interpolate(lrTime);
                var bewegung = lpcgiInterpolator.Interpolate(lrTime);

                var height = (actuator2 + actuator1) * 0.5f;
                var tilt = -(float)Math.Atan((actuator2 - actuator1) * lrHalfInvActuatorDist);
                var rotation = tilt + bewegung;

                var axisX = (float)Math.Sin(tilt) * lrAxisDist;
                var axisZ = (float)Math.Cos(tilt) * lrAxisDist + height;

                var rotatedX = axisX * lrCosAlpha - axisZ * lrSinAlpha;
                var rotatedZ = axisX * lrSinAlpha + axisZ * lrCosAlpha;

                lpdxInterpolator.SetPointValue(ludwIndex, rotation - lrAlpha);
                lpcameraDeltaXInterpolator.SetPointValue(ludwIndex, rotatedX - lrDeltaX);
                lpcameraDeltaYInterpolator.SetPointValue(ludwIndex, rotatedZ - lrDeltaY);

                lrTime = lrCycleTime + lrTime;
                ludwIndex++;
            }
            while (ludwIndex <= ludwSize);

            var lpTubeXIp = GetInterpolator(INTERPOLATOR.INTERPOLATOR_TUBE_X);
            var lpTubeYIp = GetInterpolator(INTERPOLATOR.INTERPOLATOR_TUBE_Y);
            var lpSensorXIp = GetInterpolator(INTERPOLATOR.INTERPOLATOR_SENSOR_X);
            var lpSensorYIp = GetInterpolator(INTERPOLATOR.INTERPOLATOR_SENSOR_Y);
            var lpFocalXIp = GetInterpolator(INTERPOLATOR.INTERPOLATOR_FOCAL_X);
            var lpFocalYIp = GetInterpolator(INTERPOLATOR.INTERPOLATOR_FOCAL_Y);

            lrTime = 0.0f;
            ludwIndex = 0;

            // Fills the tube, sensor and focal samples on the same grid from GetLayerPoint, after
            // the first loop has written ALPHA, X and Y.
            do
            {
                var layerPoint = new LAYERPOINT();

                GetLayerPoint(lrTime, out layerPoint);

                lpTubeXIp.SetPointValue(ludwIndex, layerPoint.rXTube);
                lpTubeYIp.SetPointValue(ludwIndex, layerPoint.rYTube);
                lpSensorXIp.SetPointValue(ludwIndex, layerPoint.rXSensor);
                lpSensorYIp.SetPointValue(ludwIndex, layerPoint.rYSensor);
                lpFocalXIp.SetPointValue(ludwIndex, layerPoint.rXFocal);
                lpFocalYIp.SetPointValue(ludwIndex, layerPoint.rYFocal);

                lrTime = lrCycleTime + lrTime;
                ludwIndex++;
            }
            while (ludwIndex <= ludwSize);

            // outside of the x-ray window the positions are extrapolated linearly
            var lpExtrapolated = new[] { lpFocalXIp, lpFocalYIp, lpTubeXIp, lpTubeYIp, lpSensorXIp, lpSensorYIp };

            lrTime = 0.0f;
            ludwIndex = 0;
            // Overwrites samples that lie before a part image's X start, or after its X end, with
            // the straight line through the interpolated values at T0 and T0 + cycle. The
            // reference points sit at the window edge. Before the window they are the first two
            // samples from rXStartTime on; after it they are the cycle ending at rXEndTime. This
            // loop stops at ludwSize - 1, so the final sample keeps its value.
            if (0 < ludwSize)
            {
                do
                {
                    PARTIMAGE parImg = GetPartImageFromTick(lrTime);
                    Single? lrExtrapoStart = null;

                    if (lrTime < parImg.rXStartTime)
                    {
                        lrExtrapoStart = parImg.rXStartTime;
                    }
                    else if (lrTime > parImg.rXEndTime)
                    {
                        lrExtrapoStart = parImg.rXEndTime - lrCycleTime;
                    }

                    if (lrExtrapoStart.HasValue)
                    {
                        Single lrT0 = lrExtrapoStart.Value;
                        Single lrT1 = lrT0 + lrCycleTime;
                        Single lrInvCycleTime = 1.0f / lrCycleTime;

                        foreach (var lpInterpolator in lpExtrapolated)
                        {
                            Single lrV0 = lpInterpolator.Interpolate(lrT0);
                            Single lrV1 = lpInterpolator.Interpolate(lrT1);
                            Single lrSlope = (lrV1 - lrV0) * lrInvCycleTime;
                            // The offset makes the line pass through (T1, V1). For example, V0 =
                            // 2, V1 = 4, cycle 1 and T1 = 3 give slope 2 and offset -2, so the
                            // value at tick 5 is 8.
                            Single lrOffset = lrV1 - lrT1 * lrSlope;
                            lpInterpolator.SetPointValue(ludwIndex, lrSlope * lrTime + lrOffset);
                        }
                    }

                    lrTime = lrCycleTime + lrTime;
                    ludwIndex++;
                }
                while (ludwIndex < ludwSize);
            }
            return true;
        }


        [return: MarshalAs(UnmanagedType.U1)]
        private bool InitPartimages(CDX81TrackLoader pDX81TrackLoader)
        {
            if (pDX81TrackLoader == null)
            {
                return false;
            }

            // The loader's count caps how many windows can be recorded. Entries that no on/off
            // transition reaches keep their default zero values, apart from the index and end-time
            // passes below.
            m_rgPartimages = new PARTIMAGE[pDX81TrackLoader.GetPartImageCount()];

            Single lrTime, lrEndTime;
            Single lrXRayValue, currentSensorPos;
            COPInterpolatorBase lpdx, lpSensor;
            Single lrMaxTimeSeconds;
            UInt32 ludwIntElements;
            UInt32 j;
            int i;
            uint eventStateCur = 0;

            PARTIMAGE partImg;
            int n;
            float lrPixelPitch;
            float lrPixelBinning;

            CXGConstants lspConst = CXGConstants.Get(m_spProgPars.GetTrackType());
            lrPixelBinning = m_spProgPars.GetPixelBinning();
            lrPixelPitch = lspConst.GetPixelSize() * lrPixelBinning;

            lrTime = 0.0f;
            lpdx = GetInterpolator(INTERPOLATOR.INTERPOLATOR_DX6);
            lpSensor = GetInterpolator(INTERPOLATOR.INTERPOLATOR_SENSOR);

            ludwIntElements = m_udwSize;

            var inXslot = false;

            lrMaxTimeSeconds = lspConst.GetTrackCycleTime();

            // Zeroes the DX6 sample at the final grid point, index ludwIntElements. The scan below
            // reads only ticks before that point.
            lpdx.SetPointValue(ludwIntElements, 0.0f);

            eventStateCur = 0;
            n = 0;
            m_rgPartimages[0] = pDX81TrackLoader.GetPartImage(0);

            // A simple on/off state machine over the grid ticks. A DX6 value above 1 opens a
            // window, a value below 1 closes it, and exactly 1 changes nothing. Each close
            // advances to the next part image taken from the loader.
            for (j = 0; j < ludwIntElements; lrTime = lrMaxTimeSeconds + lrTime, j++)
            {
                lrXRayValue = lpdx.Interpolate(lrTime);
                if (inXslot)
                {
                    if (lrXRayValue < 1.0f)
                    {
                        // The padded X end lies 1.5 cycles before the exact off tick. For example,
                        // with a cycle of 0.01 and an exact end of 2.00, rXEndTime is 1.985.
                        m_rgPartimages[n].rXEndTime = lrTime - lrMaxTimeSeconds * 1.5f;
                        m_rgPartimages[n].rXEndTimeExact = lrTime;

                        inXslot = false;
                        n++;
                        if (n == m_rgPartimages.Length)
                        { // security measure: Do not exceed the maximum number of partimages!
                            break;
                        }
                        eventStateCur = (uint)(eventStateCur + 1);
                        partImg = pDX81TrackLoader.GetPartImage(eventStateCur);
                        m_rgPartimages[n] = partImg;
                    }
                }
                else if (lrXRayValue > 1.0f)
                {
                    // The padded X start lies 1.5 cycles after the exact on tick, so rXStartTime
                    // to rXEndTime is narrower than the exact window.
                    m_rgPartimages[n].rXStartTime = lrMaxTimeSeconds * 1.5f + lrTime;
                    m_rgPartimages[n].rXStartTimeExact = lrTime;
                    currentSensorPos = lpSensor.Interpolate(lrTime - lrMaxTimeSeconds);
                    // Takes the sensor position one cycle earlier and snaps it to the pixel grid
                    // two pixels ahead by truncation. For example, 10.3 with a pitch of 0.5 gives
                    // 20.6 + 2 = 22.6, which truncates to 22 and yields 11.0.
                    m_rgPartimages[n].rImageTrackPos = (UInt32)(currentSensorPos /
                        lrPixelPitch + 2.0f) * lrPixelPitch;
                    inXslot = true;
                }
            }

            lrEndTime = ludwIntElements * lrMaxTimeSeconds;

            // Walking backwards, each part image ends where the next one starts, and the last one
            // ends at the track end.
            for (i = m_rgPartimages.Length - 1; i >= 0; i = i - 1)
            {
                m_rgPartimages[i].rEndTime = lrEndTime;
                lrEndTime = m_rgPartimages[i].rStartTime;
            }

            // init the partimages
            for (i = 0; i < m_rgPartimages.Length; i++)
            {
                m_rgPartimages[i].udwPartImageIndex = (uint)i;
            }

            // now calc the image position in X
            Single imagePosInMM = 0.0f;
            // After the renumbering above, index i sits at array position i. Each part image's
            // rImagePos is the sum of the sensor travel of all earlier part images, measured from
            // rImageTrackPos to the sensor position one cycle before rEndTime. GetImagePos relies
            // on this to stitch part images end to end.
            for (eventStateCur = 0; eventStateCur < m_rgPartimages.Length; eventStateCur++)
            {
                for (j = 0; j < m_rgPartimages.Length; j++)
                {
                    if (m_rgPartimages[j].udwPartImageIndex == eventStateCur)
                    {
                        break;
                    }
                }
                if (j < m_rgPartimages.Length)
                {
                    m_rgPartimages[j].rImagePos = imagePosInMM;
                    imagePosInMM += lpSensor.Interpolate(
                        m_rgPartimages[j].rEndTime - lrMaxTimeSeconds) -
                        m_rgPartimages[j].rImageTrackPos;
                }
            }

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool SetSize(uint udwSize)
        {
            Single lrTime;
            COPInterpolatorBase lspInterpolator1;
            uint ludwPoints;
            INTERPOLATOR lnInterpolator;
            // Every interpolator spans ticks 0 to cycle time * udwSize with udwSize+1 equidistant
            // points, so point i corresponds to tick i * cycle.
            lrTime = CXGConstants.Get(m_spProgPars.GetTrackType()).GetTrackCycleTime() * udwSize;

            // if interpolators are not allocated already, create new
            if (m_spInterpolators == null)
            {
                m_spInterpolators = new COPInterpolatorBase[(int)INTERPOLATOR.INTERPOLATOR_COUNT];
            }

            // create all interpolators
            for (lnInterpolator = INTERPOLATOR.INTERPOLATOR_CIRCULATION, ludwPoints = udwSize + 1;
                lnInterpolator < INTERPOLATOR.INTERPOLATOR_COUNT; lnInterpolator += 1)
            {
                // Each new interpolator replaces the one in its slot, and the old one is disposed.
                // If Create returns null, the method returns false: slots already replaced keep
                // their new interpolators and m_udwSize stays unchanged.
                lspInterpolator1 = COPInterpolatorBase.Create(
                    COPInterpolatorBase.INTERPOLATOR_TYPE.LINEAR_EQUIDISTANT,
                    ludwPoints,
                    0.0f,
                    lrTime
                    );
                if (lspInterpolator1 == null)
                {
                    return false;
                }

                var found = m_spInterpolators[(int)lnInterpolator];
                if (found != null)
                {
                    found.Dispose();
                }
                m_spInterpolators[(int)lnInterpolator] = lspInterpolator1;
            }
            m_udwSize = udwSize;
            return true;
        }

        /// <summary>
        /// Returns the value at tExtrapol on the line with slope (v1 - v0) / dx that passes through
        /// (t, v1). For example, v0 = 2, v1 = 4, dx = 1 and t = 3 give 8 at tExtrapol = 5.
        /// </summary>
        private Single linearValueExtrapolation(Single v0, Single v1,
           Single dx, Single t, Single tExtrapol)
        {
            Single m;
            Single c;
            Single result;

            m = (v1 - v0) / dx;

            c = v1 - m * t;

            result = m * tExtrapol + c;

            return result;
        }

        /// <summary>
        /// The interpolators are released only when disposing is true.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                ReleaseInterpolators();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
