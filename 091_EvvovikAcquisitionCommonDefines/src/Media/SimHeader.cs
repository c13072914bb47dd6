/*
 * Fixed-size binary image-file header holding storage mode, frame count and the table, frame and
 * metadata positions. Write emits these fields as a 128-byte block, and Read parses the same
 * layout from a stream. The block is 56 bytes of fields plus padding whose length comes from the
 * digit chars at positions 4 and 5 of the magic, so 56 + 72 = 128. Structs built from a stream or
 * buffer leave _magic and _padding null, and Write then falls back to the static arrays.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SIMHeader
    {
        private readonly char[] _magic;
        public ImageStorageMode ImageStorageFormat;
        public int NumberOfFramesInFile;
        public long TablePos;
        public long TableByteSize;
        public long FirstFramePos;

        public long MetaDataOffset;
        public long MetaDataLen;

        private readonly byte[] _padding;

        private static readonly char[] _staticMagic = {'S', 'I', '2', '0', '7', '2', '0', '0'};
        /// <summary>
        /// Convert.ToInt32("72") gives 72 padding bytes, which completes the 128-byte header.
        /// </summary>
        private static readonly byte[] _staticPadding = new byte[Convert.ToInt32(new string(new[] {_staticMagic[4], _staticMagic[5]}))];

        public SIMHeader(ImageStorageMode storeMode)
        {
            _magic = _staticMagic;

            ImageStorageFormat = storeMode;
            NumberOfFramesInFile = 1;
            TablePos = 128;
            TableByteSize = 8;
            // Frames and metadata both start right after the 8-byte table: 128 + 8 = 136, with a
            // metadata length of 0.
            FirstFramePos = 128 + TableByteSize;
            MetaDataOffset = 128 + TableByteSize;
            MetaDataLen = 0;

            _padding = _staticPadding;
        }

        public SIMHeader(Stream s)
                : this()
        {
            Read(s);
        }

        public SIMHeader(byte[] buffer)
                : this()
        {
            using (var ms = new MemoryStream(buffer))
                Read(ms);
        }

        public void Write(Stream s)
        {
            // Capacity 128 matches the bytes written, so GetBuffer returns exactly the header.
            // Growing any field would enlarge the buffer and shift every offset that follows.
            var did = new MemoryStream(128);
            using (var bw = new BinaryWriter(did, Encoding.UTF8))
            {
                bw.Write(_magic ?? _staticMagic);
                bw.Write((int)ImageStorageFormat);
                bw.Write(NumberOfFramesInFile);
                bw.Write(TablePos);
                bw.Write(TableByteSize);
                bw.Write(FirstFramePos);
                bw.Write(MetaDataOffset);
                bw.Write(MetaDataLen);
                bw.Write(_padding ?? _staticPadding);
                bw.Flush();

                var buffer = did.GetBuffer();
                s.Write(buffer, 0, buffer.Length);
            }
        }

        public void Read(Stream s)
        {
            const int headerLen = 56;

            var buffer = new byte[headerLen];
            // A short read throws before any field changes.
            if (s.Read(buffer, 0, headerLen) != headerLen)
                throw new InvalidDataException("Not a Evvovik Image File: EOF");

            using (var br = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8))
            {
                var magic = br.ReadChars(8);
                if (magic[0] == 'S' && magic[1] == 'I')
                {
                    ImageStorageFormat = (ImageStorageMode)br.ReadInt32();
                    NumberOfFramesInFile = br.ReadInt32();
                    TablePos = br.ReadInt64();
                    TableByteSize = br.ReadInt64();
                    FirstFramePos = br.ReadInt64();
                    MetaDataOffset = br.ReadInt64();
                    MetaDataLen = br.ReadInt64();

                    // Skips the padding length given by the file's own magic digits. For a default
                    // header read from position 0, this leaves the stream at byte 128, where
                    // TablePos points.
                    var padding = Convert.ToInt32(new string(new[] {magic[4], magic[5]}));
                    s.Seek(padding, SeekOrigin.Current);
                }
                else
                    throw new InvalidDataException("Not a Evvovik Image File");
            }
        }
    }
}
