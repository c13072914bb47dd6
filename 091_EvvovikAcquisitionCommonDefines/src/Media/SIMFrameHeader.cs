using System;
using System.IO;
using System.Text;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// Header of one frame in a SIM file. It takes a reserved block of 128 bytes; the frame
    /// metadata (UTF-8 XML, MetaDataLength bytes) follows it, then the pixel data at DataPos,
    /// counted from the frame start.
    /// </summary>
    public class SIMFrameHeader
    {
        public const int ReservedSize = 128;

        public int FrameWidth;
        public int FrameHeight;
        public SIMFormat BitDepth;
        public int ExposureNumber;
        public int FileIndex;
        public long MetaDataLength;
        public long DataPos;
        public long DataLength;

        public SIMFrameHeader()
        {
            DataPos = ReservedSize;
        }

        public SIMFrameHeader(int width, int height) : this()
        {
            FrameWidth = width;
            FrameHeight = height;
        }

        /// <summary>
        /// Reads from the stream's current position and leaves it just past the reserved block.
        /// </summary>
        public SIMFrameHeader(Stream s) : this()
        {
            Read(s);
        }

        public void Write(Stream s)
        {
            var buffer = new byte[ReservedSize];
            using (var bw = new BinaryWriter(new MemoryStream(buffer), Encoding.UTF8))
            {
                bw.Write(FrameWidth);
                bw.Write(FrameHeight);
                bw.Write((int)BitDepth);
                bw.Write(ExposureNumber);
                bw.Write(FileIndex);
                bw.Write(MetaDataLength);
                bw.Write(DataPos);
                bw.Write(DataLength);
            }
            s.Write(buffer, 0, buffer.Length);
        }

        public void Read(Stream s)
        {
            var buffer = new byte[ReservedSize];
            if (s.Read(buffer, 0, ReservedSize) != ReservedSize)
                throw new InvalidDataException("SIM frame header: EOF");

            using (var br = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8))
            {
                FrameWidth = br.ReadInt32();
                FrameHeight = br.ReadInt32();
                BitDepth = (SIMFormat)br.ReadInt32();
                ExposureNumber = br.ReadInt32();
                FileIndex = br.ReadInt32();
                MetaDataLength = br.ReadInt64();
                DataPos = br.ReadInt64();
                DataLength = br.ReadInt64();
            }
        }
    }
}
