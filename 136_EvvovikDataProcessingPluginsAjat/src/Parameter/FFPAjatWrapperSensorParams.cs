/*
 * Holds sensor geometry, packet layout and identification values. GetNumGaps derives a gap count
 * from the frame, hybrid and gap heights.
 */
using System;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Definitions;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [XmlRoot(ElementName = "FFPAjatWrapperSensorParams")]
    [Serializable]
    public class FFPAjatWrapperSensorParams
    {
        public int BlocksPerLine { get; set; }
        public int BlocksPerPacket { get; set; }
        public int FrameHeight { get; set; }
        public float FrameRate { get; set; }
        public int FrameWidth { get; set; }
        public int GapHeight { get; set; }
        public int HybridHeight { get; set; }
        public int PacketBufferSize { get; set; }
        public int PacketsPerFrame { get; set; }
        public int PitchInBytes { get; set; }
        public int PixelDepth { get; set; }
        public int PixelsPerBlock { get; set; }
        public FFPAjatWrapperDefinitions.AjatSensorTypeWrapper Sensortype { get; set; }
        public string SerialNumber { get; set; }
        public string TestDate { get; set; }
        public int VersionMajor { get; set; }
        public int VersionMinor { get; set; }

        public int GetNumGaps()
        {
            int iNumGaps = 0;

            // Only the division by GapHeight is guarded; a zero or negative GapHeight returns 0.
            if (GapHeight > 0)
            {
                // The leftover rows after whole hybrids are divided by the gap height. For
                // example, FrameHeight 1000, HybridHeight 128 and GapHeight 4 give 1000 % 128 =
                // 104, then 104 / 4 = 26. Integer division drops partial gaps, and a zero
                // HybridHeight throws DivideByZeroException.
                iNumGaps = (FrameHeight % HybridHeight) / GapHeight;
            }

            return iNumGaps;
        }
    }
}
