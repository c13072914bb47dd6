// Stand-in for the absent native CProgPars (program parameters of a track-data blob, C++ half of TrackDataStorage).
using System.IO;

namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    public class CProgPars
    {
        public enum TRACKTYPE
        {
            STANDARD,
            trackType_Pano,
            FFPAN,
            FFPAN_2015,
            Cephalometric,
            RoboticCeph,
            RoboticCephSlipRingScan,
            InOutCeph,
            TRACKTYPE_23cm,
            TRACKTYPE_30cm,
            TRACKTYPE_Stitching,
            TRACK_CASSETTE_ROENTGEN,
            TRACK_CASSETTE_FLUROSCOPIC,
            TRACK_DIGROENTGEN_FLUROSCOPIC,
            TRACK_MOBILE_LONGTIME_DIGROENTGEN
        }

        private TRACKTYPE m_trackType;
        private uint m_udwKV, m_udwKVUpper, m_udwMA, m_udwPulseCount;
        private bool m_fConeBeam, m_fHD;
        private int m_nDX, m_nDY, m_nDAlpha, m_nGeoCalibID;
        private int m_nAct1Offset, m_nAct2Offset, m_nCirculationOffset, m_nSensorTUOffset;
        private float m_rPixelBinning;

        /// <summary>
        /// Reads the parameter block: track type, kV, upper kV, mA, pulse count (each 4 bytes),
        /// cone-beam and HD flags (1 byte each), dX, dY, dAlpha, geometry calibration ID, the four
        /// drive offsets (ints) and the pixel binning (float).
        /// </summary>
        public CProgPars(BinaryReader br)
        {
            m_trackType = (TRACKTYPE)br.ReadInt32();
            m_udwKV = br.ReadUInt32();
            m_udwKVUpper = br.ReadUInt32();
            m_udwMA = br.ReadUInt32();
            m_udwPulseCount = br.ReadUInt32();
            m_fConeBeam = br.ReadBoolean();
            m_fHD = br.ReadBoolean();
            m_nDX = br.ReadInt32();
            m_nDY = br.ReadInt32();
            m_nDAlpha = br.ReadInt32();
            m_nGeoCalibID = br.ReadInt32();
            m_nAct1Offset = br.ReadInt32();
            m_nAct2Offset = br.ReadInt32();
            m_nCirculationOffset = br.ReadInt32();
            m_nSensorTUOffset = br.ReadInt32();
            m_rPixelBinning = br.ReadSingle();
        }

        public TRACKTYPE GetTrackType() { return m_trackType; }
        public uint GetKV() { return m_udwKV; }
        public uint GetKV_UPPER() { return m_udwKVUpper; }
        public uint GetMA() { return m_udwMA; }
        public uint GetPulseCount() { return m_udwPulseCount; }
        public bool IsConeBeam() { return m_fConeBeam; }
        public bool IsHD() { return m_fHD; }
        public int GetDX() { return m_nDX; }
        public int GetDY() { return m_nDY; }
        public int GetDAlpha() { return m_nDAlpha; }
        public int GetGeoCalibID() { return m_nGeoCalibID; }
        public int GetAct1Offset() { return m_nAct1Offset; }
        public int GetAct2Offset() { return m_nAct2Offset; }
        public int GetCirculationOffset() { return m_nCirculationOffset; }
        public int GetSensorTUOffset() { return m_nSensorTUOffset; }
        public float GetPixelBinning() { return m_rPixelBinning; }
    }
}
