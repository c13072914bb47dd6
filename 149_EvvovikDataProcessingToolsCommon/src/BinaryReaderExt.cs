/*
 * Extension methods on BinaryReader that read big-endian integers of 2, 4 or 8 bytes. Each reads
 * that many bytes, reverses them and converts them with BitConverter, which gives correct values
 * on little-endian hosts, where BitConverter reads the lowest byte first.
 */
using System;
using System.IO;
using System.Linq;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public static class BinaryReaderExt
    {
        /// <summary>
        /// Read a 16-bit big endian signed integer.
        /// </summary>
        public static Int16 ReadBigEndianInt16(this BinaryReader br)
        {
            // Example: bytes 0x01 0x02 are reversed to 0x02 0x01 and give 258. If the stream ends
            // early, ReadBytes returns fewer bytes and BitConverter throws.
            return BitConverter.ToInt16(br.ReadBytes(2).Reverse().ToArray(), 0);
        }
        
        public static UInt16 ReadBigEndianUInt16(this BinaryReader br)
        {
            return BitConverter.ToUInt16(br.ReadBytes(2).Reverse().ToArray(), 0);
        }

        public static Int32 ReadBigEndianInt32(this BinaryReader br)
        {
            return BitConverter.ToInt32(br.ReadBytes(4).Reverse().ToArray(), 0);
        }

        public static UInt32 ReadBigEndianUInt32(this BinaryReader br)
        {
            return BitConverter.ToUInt32(br.ReadBytes(4).Reverse().ToArray(), 0);
        }

        public static Int64 ReadBigEndianInt64(this BinaryReader br)
        {
            return BitConverter.ToInt64(br.ReadBytes(8).Reverse().ToArray(), 0);
        }

        public static UInt64 ReadBigEndianUInt64(this BinaryReader br)
        {
            return BitConverter.ToUInt64(br.ReadBytes(8).Reverse().ToArray(), 0);
        }
    }
}
