using System;
using System.IO;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    /// <summary>
    /// Parses an in-memory raw buffer. It holds a header of HeaderLength * 4 bytes, followed by
    /// NumOfFrames frames of FrameSize bytes each. Every frame starts with a 20-byte frame header,
    /// and pixel data follows it.
    /// </summary>
    public class EO2RawHandler
    {
        // ReSharper disable once InconsistentNaming
        private byte[] _data;

        // Header data
        private Header _header;
        private ExtendedHeader _extendedheader;

        /// <summary>
        /// Header e.q. Definition which identifies and determine the format of the image rawdata.
        /// Listed in wiki: "Communication protocol"
        /// </summary>
        public class Header
        {
            /// <summary>
            /// Vendorpart: VendorDeviceID
            /// Devicepart: VendorDeviceID
            /// </summary>
            public byte VendorDeviceByte;
            
            /// <summary>
            /// Headerlength / 4 = NumberOfHeaderBytes
            /// Old protocol: VendorDeviceID.AVS only: Length = 1, otherwise: Length = 9.
            /// New protocol: Length >= 9.  Will contain more information
            /// </summary>
            public byte HeaderLength;

            /// <summary>
            /// Pkgprotocol
            /// //Old protocol: StandardDevice or VendorDeviceID.AVS.
            /// //New protocol: SwitchingMessage (see DevicePKGProtocol)
            /// </summary>
            public byte ProtocolIDByte;

            /// <summary>
            /// Contains 8bit-Version byte of the protocol.
            /// Only for wiki protocol defined HeaderLength >= 9 available
            /// </summary>
            public byte Revision;

            /// <summary>
            /// Exposurcounter as byte which represents a actual single exposure.
            /// This value will increment whereas the original value of a exposure was splitted over more images.
            /// see also GigE: 5.3.6 The Frame Extension Chunk
            /// </summary>
            public byte PartExposure;

            /// <summary>
            /// Total number of PartExposures. see also PartExposure
            /// </summary>
            public byte TotalPartExposures;

            /// <summary>
            /// Image counter as byte which represents a actual single image of a full image
            /// (means the count of images which a exposure was splitted to).
            /// 
            /// e.g. Intraoral warmup images, which was packed by one large image.
            /// </summary>
            public byte PartImage;

            /// <summary>
            /// Total number of PartImages see PartImage.
            /// </summary>
            public byte TotalPartImages;

            /// <summary>
            /// Vendor identification of the image
            /// </summary>
            public VendorDeviceID Vendor
            {
                get
                {
                    // The vendor is the high nibble of the device byte. For example, 0x5A gives
                    // vendor 0x50, and VendorDevice keeps the full byte.
                    return (VendorDeviceID)(this.VendorDeviceByte & 0xF0);
                }
            }

            /// <summary>
            /// Device identification of the image
            /// </summary>
            public VendorDeviceID VendorDevice
            {
                get
                {
                    return (VendorDeviceID)this.VendorDeviceByte;
                }
            }

            /// package protocol id
            public DevicePKGProtocol ProtocolID
            {
                get
                {
                    return (DevicePKGProtocol)ProtocolIDByte;
                }
            }

            /// <summary>
            /// Gets NumberOfHeaderBytes as number of bytes defined by HeaderLength.
            /// </summary>
            public int HeaderByteCount
            {
                // HeaderLength counts 4-byte words, e.g. 9 gives 36 bytes.
                get { return (HeaderLength * 4); }
            }
        }

        public class ExtendedHeader
        {
            public int FileSize;
            public int FrameSize;
            public int FrameWidth;
            public int FrameHeight;
            public UInt32 Binning;
            public int OffsetX;
            public int OffsetY;
            public int NumOfFrames;
            public ulong TimestampTickFrequency;
            public int PixelFormat;
            public int EffectiveBitsPerPixel;
            public int PixelWidth;

            public ExtendedHeader()
            {
                // Mono16 stays the format whenever the header revision is below 3 and carries no
                // pixel format field.
                PixelFormat = (int)GigEVPixelFormat.MONO16;
            }
        }

        /// <summary>
        /// Contains special parameter information each frame.
        /// </summary>
        /// <remarks>This header is stored in raw/tmp file to enable reloading frames from tmp file!</remarks>
        public class FrameHeader
        {
            /// <summary>
            /// Magic tag for safety checks if needed.
            /// This may for example be done during reload of stream frames from tmp file.
            /// </summary>
            public const int HeaderByteCount = 20; //Gigabit specific Information

            /// <summary>
            /// The 20 bytes of HeaderByteCount are this 4-byte tag plus the two 8-byte fields
            /// below, all big-endian.
            /// </summary>
            public UInt32 MagicTag;

            public UInt64 TimeStamp;

            public UInt64 BlockID;
        }

        #region Constructors etc

        private EO2RawHandler() { ; }

        /// <summary>
        /// Returns null for null data, for fewer than 4 bytes, or when the declared header is
        /// longer than the data. With AjatDataWithoutHeader no bytes are read, and every header
        /// field except the device byte stays zero.
        /// </summary>
        public static EO2RawHandler Create(byte[] data, bool AjatDataWithoutHeader = false)
        {
            if (data == null)
            {
                return null;
            }
            EO2RawHandler eo2RawHandler = new EO2RawHandler();
            eo2RawHandler._data = data;

            Header header = new Header();
            if (AjatDataWithoutHeader)
            {
                header.VendorDeviceByte = (byte)VendorDeviceID.AJAT;
            }
            else
            {
                int dataLength = data.Length;
                if (dataLength < 4)
                {
                    return null;
                }
                header.VendorDeviceByte = data[0];
                header.HeaderLength = data[1];
                header.ProtocolIDByte = data[2];
                header.Revision = data[3];
                // Revision 0 and 1 headers have no part counters. Their length byte is replaced: 1
                // word (4 bytes) for MEDIRAY, otherwise 9 words (36 bytes).
                if (header.Revision <= 1)
                {
                    if ((VendorDeviceID)header.Vendor == VendorDeviceID.AJAT)
                    {
                        header.HeaderLength = 1;
                    }
                    else
                    {
                        header.HeaderLength = 9;
                    }                    
                }
                else
                {
                    // From revision 2 on, bytes 4 to 7 hold the part counters, so the fixed header
                    // is 8 bytes.
                    if (dataLength < 8)
                    {
                        return null;
                    }
                    header.PartExposure = data[4];
                    header.TotalPartExposures = data[5];
                    header.PartImage = data[6];
                    header.TotalPartImages = data[7];
                }

                // Guarantees that the whole declared header is present before the extended header
                // or any frame is read.
                if (dataLength < header.HeaderByteCount)
                {
                    return null;
                }
            }
            eo2RawHandler._header = header;

            return eo2RawHandler;
        }
        #endregion
                
        #region private static

        private ExtendedHeader ReadExtendedHeader()
        {
            // The extended header is what remains after the fixed part. For example, revision 3
            // with HeaderLength 15 gives 60 - 8 = 52 bytes.
            var headerTotalSize = _header.Revision >= 2 
                                ? 8 
                                : 4; 
            var extendedHeaderSize = _header.HeaderByteCount - headerTotalSize;
            // Now looking for the minimum set of required data
            if (extendedHeaderSize < 32)
            {
                return null;
            }
            
            var extendedHeader = new ExtendedHeader();
            using (var reader = new BinaryReader(new MemoryStream(_data, headerTotalSize, extendedHeaderSize, false)))
            {
                extendedHeader.FileSize = reader.ReadBigEndianInt32();
                extendedHeader.FrameSize = reader.ReadBigEndianInt32();
                extendedHeader.FrameWidth = reader.ReadBigEndianInt32();
                extendedHeader.FrameHeight = reader.ReadBigEndianInt32();
                extendedHeader.Binning = reader.ReadBigEndianUInt32();
                extendedHeader.OffsetX = reader.ReadBigEndianInt32();
                extendedHeader.OffsetY = reader.ReadBigEndianInt32();
                extendedHeader.NumOfFrames = reader.ReadBigEndianInt32();
                if (_header.Revision >= 3)
                {
                    // Also require new fields in the extended header
                    if (extendedHeaderSize < 52)
                    {
                        return null;
                    }
                    extendedHeader.TimestampTickFrequency = reader.ReadBigEndianUInt64();
                    extendedHeader.PixelFormat = reader.ReadBigEndianInt32();
                    extendedHeader.EffectiveBitsPerPixel = reader.ReadBigEndianInt32();
                    extendedHeader.PixelWidth = reader.ReadBigEndianInt32();
                }
            }
            return extendedHeader;
        }

        /// <summary>
        /// Copies the first sizeof(T) * Length bytes of the segment and ignores any extra bytes.
        /// Unlike header fields, the pixel bytes are not reversed, so they land in host byte order.
        /// For example, 1000 UInt16 pixels need 2000 bytes.
        /// </summary>
        private static bool ExtractArray<T>(ArraySegment<byte> segment, T[] imageData)
        {
            //[.....Array..................]    read data from array    
            //    [....segment.....]    starting at offset data in segment
            //    [...data?...]    number of bytes in the segment       
            //[*************************]        
            var toCopy = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T)) * imageData.Length;
            if (segment.Count < toCopy)
                return false;

            Buffer.BlockCopy(segment.Array, segment.Offset, imageData, 0, toCopy);
            return true;
        }

        /// <summary>
        /// Mono12Packed stores two 12-bit pixels in every 3 bytes, and an odd last pixel takes 2
        /// more bytes. For example, 5 pixels need 3 * 4 / 2 = 6 bytes plus 2, so 8 bytes.
        /// </summary>
        private static bool ExtractMono12Packed(ArraySegment<byte> segment, UInt16[] imageData)
        {
            var twelveBitFramePayload = 3 * (imageData.Length - imageData.Length % 2) / 2;
            var twelveBitFrameRest = 2 * (imageData.Length % 2);
            if (twelveBitFramePayload + twelveBitFrameRest > segment.Count)
                return false;

            // 12bit segment layout , 2 images:  [.......1....][.......2....][...1...][..2..] 

            int outPos = 0;
            var inArray = segment.Array;
            var segmentEnd = segment.Offset + twelveBitFramePayload;

            for (var inPos = segment.Offset; inPos < segmentEnd; inPos += 3)
            {
                // The first pixel uses byte 0 as its high 8 bits and the low nibble of byte 1. The
                // second uses byte 2 and the high nibble of byte 1. For example, bytes AB CD EF
                // give 0xABD and 0xEFC.
                imageData[outPos++] = (UInt16)(inArray[inPos] << 4 | (inArray[inPos + 1] & 0x0f));
                imageData[outPos++] = (UInt16)(inArray[inPos + 2] << 4 | inArray[inPos + 1] >> 4);
            }
            if (twelveBitFrameRest > 0)
            {
                // The odd trailing pixel uses the same layout as the first pixel of a pair.
                imageData[outPos] = (UInt16)(inArray[segmentEnd] << 4 | (inArray[segmentEnd + 1] & 0x0f));
            }
            return true;
        }
        #endregion

        #region private


        /// <summary>
        /// Reads a FrameHeader for the given frame index
        /// </summary>
        /// <param name="frameIndex">Index of the frame for which a header should be read</param>
        /// <returns>On success the FrameHeader otherwise null</returns>
        public FrameHeader ReadFrameHeader(int frameIndex)
        {
            // Without a usable extended header, frames have no headers to read, so null is
            // returned.
            ExtendedHeader ehdr = GetExtendedHeader();
            if (ehdr == null || frameIndex >= ehdr.NumOfFrames)
            {
                return null;
            }

            // Read the header
            int frameHeaderOffset = _header.HeaderByteCount + frameIndex * ehdr.FrameSize;
            const int frameHeaderSize = FrameHeader.HeaderByteCount;

            // Each frame header sits at the start of its frame, e.g. a 60-byte header, FrameSize
            // 1000 and frame 2 give offset 60 + 2 * 1000 = 2060. A frame cut short by the buffer
            // end yields null.
            if (_data.Length < frameHeaderOffset + frameHeaderSize)
            {
                return null;
            }

            FrameHeader fhdr = new FrameHeader();
            using (var reader = new BinaryReader(new MemoryStream(_data, frameHeaderOffset, frameHeaderSize, false)))
            {
                fhdr.MagicTag = reader.ReadBigEndianUInt32();

                // Check if this feature is supported
                if (fhdr.MagicTag != 0xAFFEBAFF)
                {
                    // Invalid header, probably a old file
                    return null;

                }
                // Fields must be read in stored order (tag, timestamp, block id) to match the
                // 20-byte layout.
                fhdr.TimeStamp = reader.ReadBigEndianUInt64();
                fhdr.BlockID = reader.ReadBigEndianUInt64();

            }
            return fhdr;
        }



        public Header GetHeader()
        {
            return _header;
        }


        /// <summary>
        /// A successful parse is cached. A null result is not cached, so a missing extended header
        /// is parsed again on every call.
        /// </summary>
        public ExtendedHeader GetExtendedHeader()
        {
            if (_extendedheader == null)
            {
                _extendedheader = ReadExtendedHeader();
            }
            return _extendedheader;
        }
        

        /// <summary>
        /// Reads the header again from the buffer on each call. Nothing is cached.
        /// </summary>
        public FrameHeader GetFrameHeader(int frameIndex)
        {
            return ReadFrameHeader(frameIndex);
        }


        /// <summary>
        /// Pixel data follows the 20-byte frame header and is FrameSize - 20 bytes long. For
        /// example, a 60-byte header, FrameSize 1000 and frame 2 give data at 2080, 980 bytes long.
        /// On failure the segment is a 1-byte placeholder over the buffer start, so callers must
        /// check the return value.
        /// </summary>
        public bool GetFrameDataSegment(int frameIndex, out ArraySegment<byte> segment)
        {
            var extendedHeader = GetExtendedHeader();
            int dataOffset = 0;
            int dataSize = 0;
            if (extendedHeader == null)
            {
                // No extended header, assume 1 frame and no header for the image
                // This is a special case for Ajat because AVS protocol isn't finished.
                if (_header.Vendor == VendorDeviceID.AJAT && frameIndex == 0)
                {
                    // In this case only frame 0 exists, and everything after the header is pixel
                    // data.
                    dataOffset = this._header.HeaderByteCount;
                    dataSize = _data.Length - this._header.HeaderByteCount;
                }
            }
            else
            {
                // Figure out the starting point and size of the actual frame
                dataOffset = _header.HeaderByteCount + FrameHeader.HeaderByteCount + frameIndex * extendedHeader.FrameSize;
                dataSize = extendedHeader.FrameSize - FrameHeader.HeaderByteCount;
            }

            // A size of zero, as left when neither branch applied, or a FrameSize of 20 or less,
            // reports failure.
            if (dataSize > 0 && dataOffset + dataSize <= _data.Length)
            {
                segment = new ArraySegment<byte>(_data, dataOffset, dataSize);
                return true;
            }

            segment = new ArraySegment<byte>(_data, 0, 1);
            return false;
        }

        public bool CopyFrameDataToUInt16Array(int frameIndex, UInt16[] imageData)
        {
            if (!GetFrameDataSegment(frameIndex, out var segment))
                return false;

            var pixelFormat = (GigEVPixelFormat) (GetExtendedHeader() ?? new ExtendedHeader()).PixelFormat;

            switch (pixelFormat)
            {
                case GigEVPixelFormat.MONO12_PACKED:
                    return ExtractMono12Packed(segment, imageData);

                // These formats are stored in 16-bit containers, so a plain 2-byte copy per pixel
                // works.
                case GigEVPixelFormat.MONO12:
                case GigEVPixelFormat.MONO14:
                case GigEVPixelFormat.MONO16:
                    return ExtractArray(segment, imageData);

                // Any other format returns false and leaves imageData untouched.
                default:
                    break;
            }

            return false;
        }
        #endregion
    }
}
