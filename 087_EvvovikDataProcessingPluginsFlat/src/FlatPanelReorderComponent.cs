/*
 * Checks raw detector packages, records the device identity once in shared metadata, and turns
 * each accepted package into a stack of projection images that is sent downstream.
 * FilterDataObject rejects packages with an unsupported header revision, an unexpected vendor
 * device, or frame dimensions larger than the byte array. InitAction stores VendorDeviceID and
 * PKGRevision. ProcessDataObjectAction hands the package to ProcessHamamatsu11700. Each of these
 * methods builds its own EO2RawHandler from the same byte array. The only state kept across
 * packages is _minBlockID, the first block ID ever seen, which makes frame indices relative to it.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DataProcessing.Plugins.FlatPanelReorderComponent
{
    [DPComponent(ComponentType = typeof(FlatPanelReorderComponent), ReqVersion = 1, OverwritesInput = false)]
    public class FlatPanelReorderComponent : BasicDPComponentTQ, ICorrector
    {
        #region Private variables
        /// <summary>
        /// Unbinned pixel size; the binning switch in ProcessHamamatsu11700 multiplies it by 2, 4
        /// or 8 per axis.
        /// </summary>
        private const float PIXELSIZE = 0.12f;
        #endregion

        #region DP interface

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            EO2RawHandler rawHandler = EO2RawHandler.Create(dataObject as byte[]);
            // Input that is not a byte array, or a handler that could not be created, gives a null
            // header here, so the package is omitted at the next check.
            var didInfo = rawHandler?.GetHeader();

            if (didInfo == null)
            {
                return FilterDataObjectResultType.OMIT_OBJECT;
            }

            // Check supported header versions
            if (didInfo.Revision != 1 && didInfo.Revision != 2)
            {
                Logger.Warn("Unexpected Package Revision, expected [1..2], found {0}", didInfo.Revision);
                return FilterDataObjectResultType.OMIT_OBJECT;
            }

            // check only RawVendor Devices
            if (didInfo.VendorDevice != VendorDeviceID.Rvg3000 &&
                didInfo.VendorDevice != VendorDeviceID.Viso &&
                didInfo.VendorDevice != VendorDeviceID.Viso_EagleEye)
            {
                Logger.Warn("Unexpected VendorDeviceID encountered {0}", didInfo.VendorDevice.ToString());
                return FilterDataObjectResultType.OMIT_OBJECT;
            }

            // Frame dimensions must be covered by the package data
            var frameInfo = rawHandler.GetExtendedHeader();
            // The extended header is optional; without it the size check is skipped and the
            // package passes.
            if (frameInfo != null)
            {
                double frameWidth = frameInfo.FrameWidth;
                double frameHeight = frameInfo.FrameHeight;
                double numFrames = frameInfo.NumOfFrames;
                // The values are held as doubles so that the product below cannot overflow an
                // integer type.
                double packageLength = ((byte[])dataObject).Length;
                // Only pixel bytes are counted, at two per ushort. For example, 1000 x 1000 x 10
                // frames needs 20,000,000 bytes, so a shorter package is dropped. A negative
                // dimension is also rejected.
                if (frameWidth < 0 || frameHeight < 0 || numFrames < 0 ||
                    frameWidth * frameHeight * numFrames * sizeof(ushort) > packageLength)
                {
                    Logger.Warn("Frame dimensions {0} x {1} x {2} exceed package size {3}, dropping input",
                        frameWidth, frameHeight, numFrames, packageLength);
                    return FilterDataObjectResultType.OMIT_OBJECT;
                }
            }

            return FilterDataObjectResultType.PROCESSOBJECT;
        }

        protected override void FinishAction()
        {
            // Do nothing
        }

        protected override bool InitAction (object dataObject)
        {
            // Get DeviceType and save it in the MetaDataStorage
            EO2RawHandler rawHandler = EO2RawHandler.Create(dataObject as byte[]);

            // UNKNOWN is the default when nothing is stored yet, so the block below runs only
            // until a device ID has been saved.
            VendorDeviceID deviceId = GetMetaData<VendorDeviceID>("VendorDeviceID", -1, VendorDeviceID.UNKNOWN);
            if (deviceId == VendorDeviceID.UNKNOWN) // save information only once (during pipeline init)
            {
                var didInfo = rawHandler?.GetHeader();                
                SetMetaData("VendorDeviceID", didInfo.VendorDevice);
                SetMetaData("PKGRevision", didInfo.Revision);
            }

            // Log input params
            var frameInfo = rawHandler?.GetExtendedHeader();
            if (frameInfo != null)
            {
                // The dimensions are cast to int only for this log line.
                Logger.Info(String.Format("RawFrameWidth {0} x RawFrameHeight {1}",
                    (int)frameInfo.FrameWidth, (int)frameInfo.FrameHeight));
            }

            // Initialization never fails here; an unreadable extended header only skips the log
            // line.
            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            EO2RawHandler rawHandler = EO2RawHandler.Create(dataObject as byte[]);
            // Every package that gets this far goes through this path, whichever accepted vendor
            // device it came from.
            ProcessHamamatsu11700(rawHandler);
        }
        #endregion

        /// <summary>
        /// Converts the frames of a raw package into a stack of projection images and forwards it
        /// </summary>
        /// <param name="rawHandler"></param>
        private int ProcessHamamatsu11700(EO2RawHandler rawHandler)
        {
            EO2RawHandler.Header eoHeader = rawHandler.GetHeader();
            var frameInfo = rawHandler.GetExtendedHeader();
            var frameWidth = frameInfo.FrameWidth;
            var frameHeight = frameInfo.FrameHeight;
            var binningMode = frameInfo.Binning;
            var frameOffsetXMultiple = frameInfo.OffsetX;
            var frameOffsetYMultiple = frameInfo.OffsetY;
            var numFrames = frameInfo.NumOfFrames;

            // SetMetaData returns an index into the metadata storage; each image later records
            // these indices instead of the values themselves.
            int paddingXIndex = SetMetaData("FramePaddingX", frameOffsetXMultiple);
            int paddingYIndex = SetMetaData("FramePaddingY", frameOffsetYMultiple);
            int binningModeIndex = SetMetaData("BinningMode", binningMode);

            // The stack has one slice per frame and the package's frame size, so every page loop
            // iteration fills slice "page".
            IImageStack<ushort, IProjectionImage<ushort>> stack = new BasicImageStack<ushort, ProjectionImage<ushort>, IProjectionImage<ushort>>((int)frameWidth, (int)frameHeight, (int)numFrames);

            for (int page = 0; page < numFrames; page++)
            {
                var frameHeader = rawHandler.GetFrameHeader(page);
                // A missing frame header or a wrong magic tag stops the whole package: the method
                // returns 1 and the partly filled stack is never forwarded.
                if (frameHeader == null || frameHeader.MagicTag != 0xAFFEBAFF)
                {
                    Logger.Warn("Corrupt package file Frame Header, dropping input");
                    return 1;
                }
                var timeStamp = frameHeader.TimeStamp;
                var frameID = frameHeader.BlockID;

                // The first block ID seen becomes the baseline for the component's whole lifetime,
                // not just for this package.
                if (_minBlockID == UInt64.MaxValue) _minBlockID = frameID;
                // After the line above, the condition is always true, so index is frameID minus
                // the baseline. For example, a baseline of 500 and a frame ID of 503 give index 3.
                int index = (int)((_minBlockID != UInt64.MaxValue) ? frameID - _minBlockID : frameID);

                // Each frame gets its own buffer, which the image built below takes in its
                // constructor.
                ushort[] pixels = new ushort[frameWidth * frameHeight];

                if (!rawHandler.CopyFrameDataToUInt16Array(page, pixels))
                {
                    Logger.Warn("Corrupt package file data, dropping input");
                    return 1;
                }

                IProjectionImage<ushort> imageAsProjection;

                // PanIAS images get a region of interest covering the full frame and a zero
                // offset; other protocols keep the ProjectionImage defaults.
                if(eoHeader.ProtocolID == DevicePKGProtocol.PanIAS)
                {
                    imageAsProjection = new PanProjectionImage<ushort>((int)frameWidth, (int)frameHeight, pixels);
                    imageAsProjection.Roi.X = 0;
                    imageAsProjection.Roi.Width = imageAsProjection.Width;
                    imageAsProjection.Roi.Y = 0;
                    imageAsProjection.Roi.Height = imageAsProjection.Height;
                    imageAsProjection.Offset = 0;
                }
                else
                {
                    imageAsProjection = new ProjectionImage<ushort>((int)frameWidth, (int)frameHeight, pixels);
                }
                
                imageAsProjection.TimeStamp = timeStamp;
                imageAsProjection.Index = index;
                // TotalProjections is set to a fixed 6000, whatever the value of numFrames.
                imageAsProjection.TotalProjections = 6000;
                imageAsProjection.PartialExposureNumber = (int)eoHeader.PartExposure;
                imageAsProjection.TotalPartExposures = (int)eoHeader.TotalPartExposures;

                imageAsProjection.PartialImageNumber = (int)eoHeader.PartImage;
                imageAsProjection.TotalPartImages = (int)eoHeader.TotalPartImages;
                imageAsProjection.SetMetaDataIndex("FramePaddingX", paddingXIndex);
                imageAsProjection.SetMetaDataIndex("FramePaddingY", paddingYIndex);
                imageAsProjection.SetMetaDataIndex("BinningMode", binningModeIndex);
                // Frame height and width are written to the metadata again on every frame, and
                // each image gets the returned indices.
                imageAsProjection.SetMetaDataIndex("DeviceFrameHeight", SetMetaData("DeviceFrameHeight", imageAsProjection.Height));
                imageAsProjection.SetMetaDataIndex("DeviceFrameWidth", SetMetaData("DeviceFrameWidth", imageAsProjection.Width));

                // The binning code sets the pixel size per axis. For example, 34 gives 0.24 x
                // 0.24, and 18 gives 0.24 in width by 0.12 in height. Codes not listed here are
                // treated as unbinned.
                switch (binningMode)
                {
                    case 17:
                        imageAsProjection.PixelSize = new PixelSize(PIXELSIZE, PIXELSIZE);
                        break;
                    case 18:
                        imageAsProjection.PixelSize = new PixelSize(PIXELSIZE * 2.0f, PIXELSIZE);
                        break;
                    case 34:
                        imageAsProjection.PixelSize = new PixelSize(PIXELSIZE * 2.0f, PIXELSIZE * 2.0f);
                        break;
                    case 68:
                        imageAsProjection.PixelSize = new PixelSize(PIXELSIZE * 4.0f, PIXELSIZE * 4.0f);
                        break;
                    case 136:
                        imageAsProjection.PixelSize = new PixelSize(PIXELSIZE * 8.0f, PIXELSIZE * 8.0f);
                        break;
                    default:
                        imageAsProjection.PixelSize = new PixelSize(PIXELSIZE, PIXELSIZE);
                        break;
                }
                // Only the rectangular mode 18 is logged, because it is the one case where width
                // and height differ.
                if (binningMode == 18u)
                {
                    Logger.Debug("Rectangular binning mode - pixelSizeX {0} / pixelSizeY {1}", imageAsProjection.PixelSize.Width, imageAsProjection.PixelSize.Height);
                }

                // After the image is placed in the stack, Release is called with this method's
                // name as its tag.
                stack.SetSlice(page, imageAsProjection);
                imageAsProjection.Release("ProcessHamamatsu11700");
            }
            // The stack is forwarded only when every frame was read; an early return leaves it
            // unsent.
            ForwardDataObject(stack);
            return 0;
        }
                
        /// <summary>
        /// UInt64.MaxValue marks "no frame seen yet"; this field is never reset, so the baseline
        /// carries over from package to package.
        /// </summary>
        ulong _minBlockID = UInt64.MaxValue;
    }

    #region parameter class
    /// <summary>
    /// Empty parameter type, serialized under the XML root element "Params".
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class FlatPanelReorderComponentParameter
    {
    }
    #endregion
}
