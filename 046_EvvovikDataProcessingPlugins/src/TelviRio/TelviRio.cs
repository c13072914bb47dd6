/*
 * Turns raw byte packages into image objects and passes them down the processing pipeline.
 * FilterDataObject admits only byte arrays of at least 8 bytes whose PKGHeader reports revision 3
 * and the EVVOVIK_Theraview device. InitAction records device, revision and TicksPerSecond
 * metadata once and resets the image counter. ProcessDataObjectAction hands each package to
 * ProcessSPCS, which reads a frame header and then, for each block, checks the block header,
 * decodes the pixels with PixelConvert and forwards one image. The image counter and the first EET
 * stamp persist across packages and feed progress reports and the totalcount and MinBlockID
 * metadata written in FinishProcessing.
 */
using System;
using System.IO;
using System.Threading;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System.Xml.Linq;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.TelviRio
{
    [DPComponent(ComponentType = typeof (TelviRio), ReqVersion = 1, OverwritesInput = false)]
    public class TelviRio : BasicDPComponent<int>, ICorrector
    {
        /// <summary>
        /// Number of images forwarded so far. It is reset in InitAction, incremented with
        /// Interlocked, used as the progress numerator and stored as "totalcount" at finish.
        /// </summary>
        private int _counter;

        private EvvovikReorderParameter _parameter;


        /// <summary>
        /// Expected image total, read from the "totalcount" metadata with 5000 as the fallback; it
        /// is the progress denominator and each image's Total.
        /// </summary>
        private int _totalCount;

        /// <summary>
        /// First EET stamp seen by this component, with MaxValue meaning none yet. Block indices
        /// are rebased against it, and it is written out still as MaxValue if no block was ever
        /// read.
        /// </summary>
        private ulong _minBlockID = ulong.MaxValue;


        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            // Base setup runs before the parameters are read, and OnInitialized is raised only
            // after both have finished.
            base.Initialize(name, xmlConfig, globalMetaData);

            _parameter = DeserializeParams<EvvovikReorderParameter>(xmlConfig, true);

            OnInitialized();
        }


        public override void Release()
        {
            base.Release();

            DisposeMembers();

            OnReleased();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMembers();
            }
            base.Dispose(disposing);
        }


        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            byte[] dataBytes = dataObject as byte[];

            if (dataBytes != null)
            {
                // The first 8 bytes form the PKGHeader, so any shorter array is dropped before a
                // header is built from it.
                if (dataBytes.Length < 8)
                {
                    Logger.Warn("Length of Package < 8 bytes");
                    return FilterDataObjectResultType.OMIT_OBJECT;
                }

                var headerBytes = new byte[8];

                for (int i = 0; i < 8; i++)
                    headerBytes[i] = dataBytes[i];

                var pkgHead = new PKGHeader(headerBytes);

                if (pkgHead.Revision != 3)
                {
                    Logger.Warn("Unexpected Package Revision, expected 3, found {0}", pkgHead.Revision);
                    return FilterDataObjectResultType.OMIT_OBJECT;
                }
                if(pkgHead.VendorDevice != VendorDeviceID.EVVOVIK_Theraview)
                {
                    Logger.Warn("Unexpected VendorDeviceID encountered {0}", pkgHead.VendorDevice.ToString());
                    return FilterDataObjectResultType.OMIT_OBJECT;
                }
            }
            else
            {
                return FilterDataObjectResultType.OMIT_OBJECT;
            }
            // Only non-null byte arrays that pass the length, revision and vendor checks reach
            // processing; every other object, including null, is omitted.
            return FilterDataObjectResultType.PROCESSOBJECT;
        }


        protected override void FinishProcessing()
        {
            base.FinishProcessing();
            // The processed count goes under the same "totalcount" key that InitAction reads back
            // as its expected total.
            SetMetaData("totalcount", _counter);
            SetMetaData("MinBlockID", _minBlockID);
        }


        protected override bool InitAction(object dataObject)
        {
            var dataBytes = dataObject as byte[];

            // Indexes bytes 0 to 7 without a length check, so this relies on the input being at
            // least 8 bytes long, as FilterDataObject requires.
            var headerBytes = new byte[]
                             {dataBytes[0], dataBytes[1], dataBytes[2], dataBytes[3], dataBytes[4], dataBytes[5], dataBytes[6], dataBytes[7]};

            var pkgHead = new PKGHeader(headerBytes);

            // Device metadata is written only while VendorDeviceID is still UNKNOWN, so an earlier
            // value is never overwritten.
            if (GetMetaData("VendorDeviceID", -1, VendorDeviceID.UNKNOWN) ==
                VendorDeviceID.UNKNOWN)
            {
                SetMetaData("VendorDeviceID", pkgHead.VendorDevice);
                SetMetaData("PKGRevision", pkgHead.Revision);

                using (var br = new BinaryReader(new MemoryStream(dataBytes)))
                {
                    // Skips to byte offset 40. ReadBytes does not throw on a short stream, but the
                    // two ReadUInt32 calls throw EndOfStreamException if fewer than 48 bytes are
                    // present.
                    br.ReadBytes(40);
                    var hi = ByteSwap.Swap(br.ReadUInt32());
                    var low = ByteSwap.Swap(br.ReadUInt32());

                    // Both words go through ByteSwap.Swap before being combined, and the result is
                    // stored as TicksPerSecond.
                    ulong ticksPerSecond = (hi << 4) + low;

                    SetMetaData("TicksPerSecond", ticksPerSecond);

                }
            }

            _counter = 0;
            // Reads the same key that FinishProcessing writes, falling back to 5000.
            _totalCount = GetMetaData("totalcount", -1, 5000);

            return true;
        }


        protected override int ProcessDataObjectAction(object dataObject)
        {
            var dataBytes = dataObject as byte[];

            var headerBytes = new byte[] {dataBytes[0], dataBytes[1], dataBytes[2], dataBytes[3], dataBytes[4], dataBytes[5], dataBytes[6], dataBytes[7]};

            var pkgHead = new PKGHeader(headerBytes);
            return ProcessSPCS(dataBytes, pkgHead);
        }

        protected override void TaskComplete(int argument)
        {
            // Progress is reported only for a zero result, which ProcessSPCS returns on success.
            // 1f forces float division, so 1250 images out of 5000 gives 0.25; a stored total of 0
            // gives infinity or NaN rather than an exception.
            if (argument == 0)
                OnProgress(1f * _counter / _totalCount);
        }

        private void DisposeMembers()
        {
        }
        

        /// <summary>
        /// Reads one frame's pixel bytes from the shared reader, leaving it positioned at the next
        /// block header. Pixels for which too few bytes were read stay 0.
        /// </summary>
        private ushort[] PixelConvert(ref BinaryReader br, GigEVPixelFormat pixelFormat, int frameWidth, int frameHeight)
        {
            var retData = new ushort[frameWidth * frameHeight];

            switch (pixelFormat)
            {
                case GigEVPixelFormat.MONO12_PACKED:
                    {
                        // Packed 12-bit data stores two pixels in 3 bytes. A 4x2 frame needs 8 *
                        // 1.5 = 12 bytes, and a fractional byte count is truncated.
                        var varReadFromCam = (int) (frameWidth*frameHeight*1.5);
                        var loadedData = br.ReadBytes(varReadFromCam);

                        int j = 0;
                        for (int i = 0; i < frameWidth*frameHeight; i += 2)
                        {
                            // Stops when a full 3-byte group is no longer available, so a short
                            // read leaves the remaining pixels at 0.
                            if (j + 2 >= loadedData.Length)
                                break;

                            byte b0 = loadedData[j];
                            byte b1 = loadedData[j + 1];
                            byte b2 = loadedData[j + 2];

                            // With bytes 0xAB, 0xCD and 0xEF, the first pixel is 0xAB0 plus the
                            // low nibble 0xD, giving 0xABD. The second is 0xEF0 plus the high
                            // nibble 0xC, giving 0xEFC.
                            retData[i] = (ushort)((b0 << 4) + (b1 & 0xf));
                            retData[i + 1] = (ushort)((b2 << 4) + (b1 >> 4));
                            j += 3;
                        }

                    } break;
                case GigEVPixelFormat.MONO16:
                case GigEVPixelFormat.Mono16Box:
                case GigEVPixelFormat.Mono16Bridge:
                default:
                    {
                        var varReadFromCam = frameWidth * frameHeight * 2;
                        var loadedData = br.ReadBytes(varReadFromCam);

                        // Copies the raw bytes into the ushort array in platform byte order
                        // without ByteSwap, unlike the header words, and copies only as many bytes
                        // as were actually read.
                        Buffer.BlockCopy(loadedData, 0, retData, 0, loadedData.Length);

                    } break;
            }

            return retData;
        }

        /// <summary>
        ///     Process SPCS package containing one or more blocks into an ushort image of WIDTH * HEIGHT (volatile)
        /// </summary>
        /// <param name="dataBytes"></param>
        /// <param name="pkgHead"></param>
        /// <returns>
        ///     0 on success
        ///     1 on failure
        /// </returns>
        private int ProcessSPCS(Byte[] dataBytes, PKGHeader pkgHead)
        {
            // One reader walks the whole package: the 8-byte PKGHeader, thirteen 32-bit header
            // words, then blocks made of a 20-byte block header followed by pixel data.
            var br = new BinaryReader(new MemoryStream(dataBytes));

            int frameWidth;
            int frameHeight;

            var rev = pkgHead.Revision;

            if (rev == 3)
            {
                // Skips the 8 PKGHeader bytes, which the caller has already parsed.
                br.ReadBytes(8);
            }
            else
            {
                var dataTypeCodeException = new DataProcessingException(string.Format("Invalid Revision, expected 3, found {0}", pkgHead.Revision));
                OnError(dataTypeCodeException, LogLevel.ERROR, GetTranslator().REORDERER_INVALIDDATATYPE);
                return 1; //dropped
            }

            // special header fields
            uint vendorDevice = ByteSwap.Swap(br.ReadUInt32()); // not yet available in datatype brick

            uint detectorID = ByteSwap.Swap(br.ReadUInt32());  
            
            frameWidth = (int) ByteSwap.Swap(br.ReadUInt32());
            frameHeight = (int) ByteSwap.Swap(br.ReadUInt32());

            // The product is taken as long so that large dimensions cannot overflow. A word above
            // int.MaxValue becomes negative and is rejected. For example, 640x480 requires a
            // package of at least 307200 bytes.
            if (frameWidth <= 0 || frameHeight <= 0 || (long) frameWidth * frameHeight > dataBytes.Length)
            {
                Logger.Warn("Invalid frame size {0}x{1}, dropping input", frameWidth, frameHeight);
                return 1;
            }
            
            uint binning = ByteSwap.Swap(br.ReadUInt32());
            uint framePaddingX = ByteSwap.Swap(br.ReadUInt32());
            uint framePaddingY = ByteSwap.Swap(br.ReadUInt32());
            uint blocksPerFrame = ByteSwap.Swap(br.ReadUInt32());   // = blocks per frame
            uint frameCount = ByteSwap.Swap(br.ReadUInt32());
            ByteSwap.Swap(br.ReadUInt32());
            var pixelFormat = (GigEVPixelFormat) ByteSwap.Swap(br.ReadUInt32());
            uint exposureTime = ByteSwap.Swap(br.ReadUInt32());
            // Scales the raw word by one millionth, so 1000000 becomes 1.0. The result is used
            // below as the pixel size.
            float frameRate = (float) (ByteSwap.Swap(br.ReadUInt32()) * 0.000001);

            // SetMetaData returns an index, which each image stores under the same name instead of
            // holding its own copy of the value.
            int framePaddingXIndex = SetMetaData("FramePaddingX", (int) framePaddingX, false);
            int framePaddingYIndex = SetMetaData("FramePaddingY", (int) framePaddingY, false);

            int binningModeIndex = SetMetaData("BinningMode", binning);

            // A failure partway through returns 1, but images from earlier blocks of the same
            // package have already been forwarded and counted.
            for (int i = 0; i < blocksPerFrame; i++)
            {
                // read block b_header
                if (br.BaseStream.Length - br.BaseStream.Position < 20)
                {
                    Logger.Warn("Corrupt package file, dropping input");
                    return 1;
                }

                uint blockHeaderMarker = ByteSwap.Swap(br.ReadUInt32());

                // Validate block header marker
                if (blockHeaderMarker != 0xAFFEBAFFu)
                {
                    Logger.Warn("Corrupt package file, dropping input");
                    return 1;
                }

                // SCET time stamp
                uint part1SCET = ByteSwap.Swap(br.ReadUInt32()); // the significant part of the time stamp
                uint part2SCET = ByteSwap.Swap(br.ReadUInt32()); // the less significant part ot the time stamp
                // The first word supplies the upper 32 bits, so words 1 and 5 give 0x100000005.
                ulong scetTimeStamp = ((ulong) part1SCET << 32) + part2SCET;

                // EET time stamp
                uint part1EET = ByteSwap.Swap(br.ReadUInt32()); // the significant part of the time stamp
                uint part2EET = ByteSwap.Swap(br.ReadUInt32()); // tie less significant part ot the time stamp
                ulong eetTimeStamp = ((ulong) part1EET << 32) + part2EET;

                // The first block ever processed fixes the base for all later packages, not just
                // the current one.
                if (_minBlockID == ulong.MaxValue)
                    _minBlockID = eetTimeStamp;

                // With a base of 1000, an EET of 1003 gives index 3. The difference is truncated
                // to int.
                int rebasedBlockID = (int) (_minBlockID != ulong.MaxValue ? eetTimeStamp - _minBlockID : eetTimeStamp);
                
                // get data bytes
                ushort[] retData = PixelConvert(ref br, pixelFormat, frameWidth, frameHeight);
                
                // create new Image
                dynamic img;

                // Declared dynamic so that the same property assignments below work on both frame
                // types and are resolved at run time.
                if(pkgHead.ProtocolID == DevicePKGProtocol.PAN_480_240)
                    img = new BasicPANFrame<ushort>(frameWidth, frameHeight);
                else
                    img = new BasicProjectionImage<ushort>(frameWidth, frameHeight);
                
                // The region of interest covers the whole frame.
                img.Roi.X = 0;
                img.Roi.Width = img.Width;
                img.Roi.Y = 0;
                img.Roi.Height = img.Height;
                img.Offset = 0;

                // fill image
                img.Data = retData;
                
                // The exposure time from the header is stored in BitDepth.
                img.BitDepth = (int)exposureTime;
                img.TimeStamp = scetTimeStamp;
                img.Index = rebasedBlockID;
                img.Total = _totalCount;
                img.PartialExposureNumber = pkgHead.PartExposure;
                img.TotalPartExposures = pkgHead.TotalPartExposures;
                img.PartialImageNumber = pkgHead.PartImage;
                img.TotalPartImages = pkgHead.TotalPartImages;

                img.SetMetaDataIndex("FramePaddingX", framePaddingXIndex);
                img.SetMetaDataIndex("FramePaddingY", framePaddingYIndex);
                img.SetMetaDataIndex("BinningMode", binningModeIndex);

                // Binning 17, and any value not listed, keeps the scaled frame rate. 34, 68 and
                // 136 multiply it by 2, 4 and 8, so a rate of 1.0 at 68 gives a pixel size of 4.0.
                switch (binning)
                {
                    case 17:
                    default:
                        img.PixelSizeX = frameRate;
                        img.PixelSizeY = frameRate;
                        break;
                    case 34:
                        img.PixelSizeX = 2 * frameRate;
                        img.PixelSizeY = 2 * frameRate;
                        break;
                    case 68:
                        img.PixelSizeX = 4*frameRate;
                        img.PixelSizeY = 4*frameRate;
                        break;
                    case 136:
                        img.PixelSizeX = 8*frameRate;
                        img.PixelSizeY = 8*frameRate;
                        break;
                }

                ForwardDataObject(img);
                // Interlocked keeps the count exact if packages are processed concurrently.
                Interlocked.Increment(ref _counter);
            }
            return 0;
        }
    }
}
