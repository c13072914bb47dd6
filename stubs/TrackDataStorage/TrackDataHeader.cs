// Stand-in for the absent native TrackDataHeader (header of a track-data blob, C++ half of TrackDataStorage).
using System.IO;

namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    public class TrackDataHeader
    {
        public int generation;
        public uint version;
        public uint size;

        /// <summary>
        /// Reads generation (int), track data version (uint) and the number of track cycles (uint).
        /// </summary>
        public TrackDataHeader(BinaryReader br)
        {
            generation = br.ReadInt32();
            version = br.ReadUInt32();
            size = br.ReadUInt32();
        }
    }
}
