// Stand-in for the absent native half of CTrackData (track-data blob decoding and pan layer geometry, C++ half of TrackDataStorage).
using System;
using System.Collections.Generic;
using System.IO;

namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    public partial class CTrackData
    {
        /// <summary>
        /// Decodes a track blob: TrackDataHeader, CProgPars, then size + 1 samples (float) per
        /// recorded channel in the order circulation, actuator 1, actuator 2, sensor, DX6, then
        /// the part image count (uint) with start time (float) and track part index (uint) of
        /// each, and optionally the light barrier transitions of the circulator log (uint count,
        /// int entries).
        /// </summary>
        public CTrackData(byte[] data)
        {
            using (var br = new BinaryReader(new MemoryStream(data)))
            {
                m_trackDataHeader = new TrackDataHeader(br);
                m_udwTrackVersion = m_trackDataHeader.version;
                m_spProgPars = new CProgPars(br);
                m_TabPosList = new List<float>();
                if (!SetSize(m_trackDataHeader.size))
                {
                    throw new InvalidDataException("Invalid track size " + m_trackDataHeader.size);
                }

                var channels = new[]
                {
                    INTERPOLATOR.INTERPOLATOR_CIRCULATION, INTERPOLATOR.INTERPOLATOR_ACTUATOR1,
                    INTERPOLATOR.INTERPOLATOR_ACTUATOR2, INTERPOLATOR.INTERPOLATOR_SENSOR, INTERPOLATOR.INTERPOLATOR_DX6
                };
                foreach (var channel in channels)
                {
                    var interpolator = GetInterpolator(channel);
                    for (uint i = 0; i <= m_udwSize; i++)
                    {
                        interpolator.SetPointValue(i, br.ReadSingle());
                    }
                }

                var dx81Loader = new CDX81TrackLoader();
                dx81Loader.Initialize(this, null, 0);
                uint partImageCount = br.ReadUInt32();
                for (uint i = 0; i < partImageCount; i++)
                {
                    dx81Loader.AddPartImage(new PARTIMAGE(br.ReadSingle(), i, br.ReadUInt32()));
                }
                if (partImageCount == 0 || !InitPartimages(dx81Loader) || !CalculatePositions())
                {
                    throw new InvalidDataException("Track data without part images");
                }

                if (br.BaseStream.Position < br.BaseStream.Length)
                {
                    var circLog = new CIRCULATOR_LOG();
                    circLog.udwNrOfLbTransitionEntries = br.ReadUInt32();
                    circLog.LbTransitionEntries = new int[circLog.udwNrOfLbTransitionEntries];
                    for (int i = 0; i < circLog.LbTransitionEntries.Length; i++)
                    {
                        circLog.LbTransitionEntries[i] = br.ReadInt32();
                    }
                    m_CircLog = circLog;
                }
            }
        }

        public bool CheckTrackDataVersion(uint udwVersion)
        {
            return m_udwTrackVersion >= udwVersion;
        }

        /// <summary>
        /// Tube and sensor sit on a line through the rotation centre (camera delta X/Y) at angle
        /// alpha: the tube at the focus-axis distance behind it, the sensor at the sensor-focus
        /// distance from the tube. The focal point is the rotation centre.
        /// </summary>
        public void GetLayerPoint(float rTick, out LAYERPOINT layerPoint)
        {
            CXGConstants lspConst = CXGConstants.Get(m_spProgPars.GetTrackType());
            layerPoint = new LAYERPOINT();
            layerPoint.rT = rTick;
            layerPoint.rAlpha = GetInterpolator(INTERPOLATOR.INTERPOLATOR_ALPHA).Interpolate(rTick);
            layerPoint.rXD = GetInterpolator(INTERPOLATOR.INTERPOLATOR_X).Interpolate(rTick);
            layerPoint.rYD = GetInterpolator(INTERPOLATOR.INTERPOLATOR_Y).Interpolate(rTick);
            layerPoint.rFDD = lspConst.GetSensorFocusDist();

            float lrCos = (float)Math.Cos(layerPoint.rAlpha);
            float lrSin = (float)Math.Sin(layerPoint.rAlpha);
            layerPoint.rXFocal = layerPoint.rXD;
            layerPoint.rYFocal = layerPoint.rYD;
            layerPoint.rXTube = layerPoint.rXD - lrCos * lspConst.GetFocusAxisDist();
            layerPoint.rYTube = layerPoint.rYD - lrSin * lspConst.GetFocusAxisDist();
            layerPoint.rXSensor = layerPoint.rXTube + lrCos * layerPoint.rFDD;
            layerPoint.rYSensor = layerPoint.rYTube + lrSin * layerPoint.rFDD;
            layerPoint.rDplus = layerPoint.rFDD - lspConst.GetFocusAxisDist();
            layerPoint.rDminus = lspConst.GetFocusAxisDist();
            layerPoint.rScaleX = layerPoint.rFDD / layerPoint.rDminus;
            layerPoint.rScaleY = layerPoint.rScaleX;
        }
    }
}
