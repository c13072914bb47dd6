using System;
using System.IO;

namespace Evvovik.Tests.Shared
{
    /// <summary>
    /// Track data in the track-data stand-in's layout: header (generation, version, cycles), track type, program
    /// parameters (kV, upper kV, mA, pulses, two flags, dX, dY, dAlpha, geo id, offsets, pixel binning), the five drive
    /// channels per cycle (the sensor moving 0.1 mm per cycle on channel 3, the X-ray signal on channel 4), one part
    /// image starting at 0.
    /// </summary>
    public static class TrackBlob
    {
        public static byte[] Write(uint cycles, int trackType, Func<uint, float> xray)
        {
            var ms = new MemoryStream();
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write(1); bw.Write(3u); bw.Write(cycles);
                bw.Write(trackType);
                bw.Write(60000u); bw.Write(90000u); bw.Write(1000u); bw.Write(0u);
                bw.Write(false); bw.Write(false);
                for (int i = 0; i < 8; i++) bw.Write(0);
                bw.Write(1.0f);
                for (int channel = 0; channel < 5; channel++)
                    for (uint i = 0; i <= cycles; i++)
                        bw.Write(channel == 3 ? i * 0.1f : channel == 4 ? xray(i) : 0f);
                bw.Write(1u); bw.Write(0.0f); bw.Write(0u);
            }
            return ms.ToArray();
        }
    }
}
