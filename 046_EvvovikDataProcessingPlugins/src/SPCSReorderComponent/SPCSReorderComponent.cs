/*
 * Checks raw byte packages and turns each accepted package into one stack of 16-bit projection
 * frames. FilterDataObject keeps only packages with revision 3, device OC_CONUS_TWIN and protocol
 * SPCS. InitAction stores device metadata when none is stored yet. ProcessDataObjectAction then
 * unpacks every frame and forwards them together as a single image stack. Initialize must run
 * before processing, because frames take their DC offset from the parsed parameters. The first
 * block ID seen is kept across packages and numbers every later frame.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Plugins.SPCSReorderComponent
{
    [DPComponent(ComponentType = typeof(SPCSReorderComponent),
                OverwritesInput = false,
                ReqVersion = 1)]
    public class SPCSReorderComponent : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Stays null until Initialize runs; ExtractFrame reads DCOffset from it for every frame.
        /// </summary>
        private SPCSReorderParameter _parameter = null;
        /// <summary>
        /// ulong.MaxValue means no block ID has been seen yet. It is set from the first valid frame
        /// header and not reset in this class, so frames in later packages are numbered from that
        /// first block.
        /// </summary>
        private ulong _minBlockID = ulong.MaxValue;

        public SPCSReorderComponent() : base()
        {
        }

        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            this._parameter = DeserializeParams<SPCSReorderParameter>(xmlConfig, true);
            this.OnInitialized();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisposeMembers();
            }

            base.Dispose(disposing);
        }

        protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // A non-byte input gives null here; the null-conditional call below then yields a null
            // header, and the package is omitted.
            Byte[] dataObjectAsBytes = dataObject as Byte[];

            EO2RawHandler rawHandler = EO2RawHandler.Create(dataObjectAsBytes, false);
            EO2RawHandler.Header header = rawHandler?.GetHeader();
            if (header == null) { return BasicDPComponent.FilterDataObjectResultType.OMIT_OBJECT; }
            // The checks run in order, and the first mismatch logs a warning and omits the
            // package.
            if (header.Revision != 3)
            {
                Logger.Warn("Unexpected Package Revision, expected 3, found {0}"
                    , header.Revision);
                return BasicDPComponent.FilterDataObjectResultType.OMIT_OBJECT;
            }
            if (header.VendorDevice != VendorDeviceID.OC_CONUS_TWIN)
            {
                Logger.Warn("Unexpected VendorDeviceID encountered {0}"
                    , header.VendorDevice.ToString());
                return BasicDPComponent.FilterDataObjectResultType.OMIT_OBJECT;
            }
            if (header.ProtocolID != DevicePKGProtocol.SPCS)
            {
                Logger.Warn("Unexpected ProtocolID encountered {0}"
                    , header.ProtocolID.ToString());
                return BasicDPComponent.FilterDataObjectResultType.OMIT_OBJECT;
            }

            return BasicDPComponent.FilterDataObjectResultType.PROCESSOBJECT;
        }

        protected override void FinishAction()
        {
            DisposeMembers();
        }

        protected override bool InitAction(Object dataObject)
        {
            Byte[] dataObjectAsBytes = dataObject as Byte[];
            EO2RawHandler rawHandler = EO2RawHandler.Create(dataObjectAsBytes, false);

            EO2RawHandler.Header header = rawHandler.GetHeader();
            // 0xffff is the fallback when no VendorDeviceID is stored, so the block below writes
            // the metadata once and leaves it unchanged for later packages.
            VendorDeviceID vendorID = this.GetMetaData<VendorDeviceID>("VendorDeviceID", -1, (VendorDeviceID)0xffff);
            // Set the Meta-Data, i.e. in case this is the first call of PKG Handling
            if (((int)vendorID) == 0xffff)
            {
                SetMetaData("VendorDeviceID", header.VendorDevice, false);
                SetMetaData("PKGRevision", header.Revision, false);
                // The tick frequency comes from the extended header, not from the basic header
                // used for the other two values.
                ulong ticksPerSecond = rawHandler.GetExtendedHeader().TimestampTickFrequency;
                SetMetaData("TicksPerSecond", ticksPerSecond, false);
            }

            return true;
        }

        protected override void ProcessDataObjectAction(Object dataObject)
        {
            Byte[] dataObjectAsBytes = dataObject as Byte[];
            EO2RawHandler rawHandler = EO2RawHandler.Create(dataObjectAsBytes, false);

            ProcessSPCS(rawHandler);
        }

        private void DisposeMembers()
        {
        }

        /// <summary>
        /// Returns 1 if any frame failed to extract and 0 otherwise; ProcessDataObjectAction does
        /// not use the result.
        /// </summary>
        private int ProcessSPCS(EO2RawHandler rawHandler)
        {
            EO2RawHandler.ExtendedHeader extendedHeader = rawHandler.GetExtendedHeader();
            int OffsetX = extendedHeader.OffsetX;
            int OffsetY = extendedHeader.OffsetY;
            int frameCount = extendedHeader.NumOfFrames;

            // The indices returned here are attached to every frame, so all frames of the package
            // point to the same padding and binning entries.
            int paddingXIndex = SetMetaData("FramePaddingX", OffsetX, false);
            int paddingYIndex = SetMetaData("FramePaddingY", OffsetY, false);
            int binningIndex = SetMetaData("BinningMode", extendedHeader.Binning, false);

            List<PanProjectionImage<UInt16>> frameList = new List<PanProjectionImage<UInt16>>();
            // Reorder Frames
            int warnTriggered = 0;
            // A frame that throws InvalidOperationException is logged and skipped while the loop
            // goes on, so the stack can hold fewer than NumOfFrames frames.
            for (int frameIndex = 0; frameIndex < frameCount; frameIndex++)
            {
                try
                {
                    PanProjectionImage<UInt16> frame = ExtractFrame(rawHandler, frameIndex);
                    frame.SetMetaDataIndex("FramePaddingX", paddingXIndex);
                    frame.SetMetaDataIndex("FramePaddingY", paddingYIndex);
                    frame.SetMetaDataIndex("BinningMode", binningIndex);
                    frameList.Add(frame);
                }
                catch(InvalidOperationException e)
                {
                    Logger.Warn(e.Message);
                    warnTriggered = 1;
                }
            }

            // Forward collected Frames
            BasicImageStack<UInt16, ProjectionImage<UInt16>, IProjectionImage<UInt16>> imageStack = new BasicImageStack<UInt16, ProjectionImage<ushort>, IProjectionImage<ushort>>(frameList, true);
            // Each frame is released under the "ProcessSPCS" tag after it has been passed to the
            // stack and before the stack is forwarded.
            foreach(PanProjectionImage<UInt16> frame in frameList)
            {
                frame.Release("ProcessSPCS");
            }

            ForwardDataObject(imageStack);

            return warnTriggered;
        }

        private PanProjectionImage<UInt16> ExtractFrame(EO2RawHandler rawHandler, int frameIndex)
        {
            EO2RawHandler.ExtendedHeader extendedHeader = rawHandler.GetExtendedHeader();
            // PixelWidth is scaled by 1e-6; for example, a width of 100 gives a pitch of 0.0001.
            float pixelPitch = (float)(1e-6 * extendedHeader.PixelWidth);
            EO2RawHandler.Header header = rawHandler.GetHeader();
            int frameWidth = extendedHeader.FrameWidth;
            int frameHeight = extendedHeader.FrameHeight;

            EO2RawHandler.FrameHeader frameHeader = rawHandler.GetFrameHeader(frameIndex);
            // A missing frame header or a wrong tag throws, and ProcessSPCS catches this, so only
            // this frame is dropped.
            if(frameHeader == null || frameHeader.MagicTag != 0xAFFEBAFFu)
            {
                Logger.Warn("Corrupt package file, dropping input");
                throw new InvalidOperationException("Corrupt package file, dropping input");
            }
            ulong timeStamp = frameHeader.TimeStamp;
            ulong blockID = frameHeader.BlockID;
            if(_minBlockID == ulong.MaxValue)
            {
                _minBlockID = blockID;
            }
            // _minBlockID was just set if it was unset, so in practice index is blockID minus the
            // first block ID. For example, a first block of 1000 and a current block of 1003 give
            // index 3.
            int index = (int)(_minBlockID != ulong.MaxValue ? blockID - _minBlockID : blockID);
            // Rejects zero or negative sizes and sizes whose product exceeds int.MaxValue before
            // the buffer is allocated. For example, 2048 by 2048 gives 4194304 and passes.
            if (frameWidth <= 0 || frameHeight <= 0 || (long)frameWidth * frameHeight > int.MaxValue)
            {
                Logger.Warn("Corrupt package file, dropping input");
                throw new InvalidOperationException("Corrupt package file, dropping input");
            }
            UInt16[] pixelData = new UInt16[frameWidth * frameHeight];
            // A failed copy drops this frame in the same way as a bad header.
            if(rawHandler.CopyFrameDataToUInt16Array(frameIndex, pixelData) == false)
            {
                Logger.Warn("Corrupt package file data, dropping input");
                throw new InvalidOperationException("Corrupt package file data, dropping input");
            }
            // The partial exposure and partial image fields come from the package header, so every
            // frame of one package gets the same values.
            PanProjectionImage<UInt16> image = new PanProjectionImage<UInt16>(frameWidth, frameHeight, pixelData)
            {
                Offset = this._parameter.DCOffset,
                BitDepth = extendedHeader.EffectiveBitsPerPixel,
                TimeStamp = timeStamp,
                Index = index,
                TotalProjections = 6000, //Maximum count
                PartialExposureNumber = (int)header.PartExposure,
                TotalPartExposures = (int)header.TotalPartExposures,
                PartialImageNumber = (int)header.PartImage,
                TotalPartImages = (int)header.TotalPartImages
            };

            // The binning value selects a pixel size multiplier: 17 gives 1, 34 gives 2, 68 gives
            // 4 and 136 gives 8. For example, a pitch of 0.0001 with 68 gives 0.0004 per side. Any
            // other value leaves PixelSize unset.
            uint realImageWidth = extendedHeader.Binning;
            switch (realImageWidth)
            {
                case 17:
                    //Not binned
                    image.PixelSize = new PixelSize(pixelPitch, pixelPitch);
                    break;
                case 34:
                    //Binned x2
                    image.PixelSize = new PixelSize(2 * pixelPitch, 2 * pixelPitch);
                    break;
                case 68:
                    //Binned x4
                    image.PixelSize = new PixelSize(4 * pixelPitch, 4 * pixelPitch);
                    break;
                case 136:
                    //Binned x8
                    image.PixelSize = new PixelSize(8 * pixelPitch, 8 * pixelPitch);
                    break;
                default:
                    break;
            }

            return image;
        }
    }

    [Serializable()]
    [XmlRoot(ElementName = "Params")]
    public class SPCSReorderParameter
    {
        /// <summary>
        /// DCOffset is set to 100 when the object is constructed, and ExtractFrame copies it into
        /// every frame's Offset.
        /// </summary>
        public SPCSReorderParameter()
        {
            this.DCOffset = 100;
        }

        public UInt16 DCOffset { get; set; }
    }
}
