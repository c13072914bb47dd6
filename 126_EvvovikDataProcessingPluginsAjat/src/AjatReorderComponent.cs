/*
 * Receives raw detector packets as byte arrays, drops any that are not byte arrays and, when
 * headers are expected, any whose header vendor is not AJAT, and feeds each remaining packet to a
 * reorder wrapper one packet late. Holding a packet back until the next one arrives lets its
 * header be compared with the following packet's to decide whether it ends a partial exposure or
 * image. After each reorder the newly valid frame range is fetched, stamped with header part
 * numbers, and stripped of dummy and empty frames. The remaining frames are grouped by
 * ImageSectioning, whose NextSegment event forwards them as image stacks. Initialize must run
 * before processing, and FinishAction flushes the held packet before finishing the sectioning and
 * disposing the wrapper.
 */
using System;
using System.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using static Evvovik.DataProcessing.Tools.CalibrationFileHandler.BasicDPComponentExt;

using Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatReorderComponent
{
    [DPComponent(ComponentType = typeof(AjatReorderComponent), ReqVersion = 1, OverwritesInput = false)]
    public partial class AjatReorderComponent : BasicDPComponentTQ, ICorrector
    {
        private AjatReorderComponentParameter _params;

        //Calibration Data
        private FFPAjatWrapperSensorParams _sensorParams;

        /// <summary>
        /// Packet received most recently but not yet reordered; null before the first packet and
        /// after FinishAction.
        /// </summary>
        private EO2RawHandler _previousRawHandler;
        /// <summary>
        /// Index of the first frame not yet fetched from the wrapper; after frames 0 to 49 are
        /// fetched it becomes 50.
        /// </summary>
        private int _lowestFrameIndex;
        /// <summary>
        /// Highest valid frame index reported by the wrapper after the last reorder; compared
        /// against _lowestFrameIndex to decide whether anything new can be fetched.
        /// </summary>
        private int _maxFrameIndex;

        /// <summary>
        /// Collects forwarded frames into segments of ImageStackSize frames and raises NextSegment
        /// for each one.
        /// </summary>
        private ImageSectioning<ushort, IAjatProjectionImage<ushort>> _outgoingSectioning;
        private int m_totalFetchedFrames = 0;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            //Deserialization of config parameters
            _params = DeserializeParams<AjatReorderComponentParameter>(xmlConfig);

            // Sensor parameters are loaded only once per instance, so a repeated Initialize keeps
            // the first set.
            if (_sensorParams == null)
            {
                _sensorParams = this.GetFFPAjatWrapperSensorParams(true);
            }

            _lowestFrameIndex = 0;
            _maxFrameIndex = 0;
            m_totalFetchedFrames = 0;

            // Any wrapper left from an earlier run is disposed before a new one is sized by
            // AjatMaxNumFrames.
            _reorderWrapper?.Dispose();
            _reorderWrapper = new ReorderWrapper(_params.AjatMaxNumFrames, _sensorParams);

            _previousRawHandler = null;
            // The ImageStackSize setter limits the value to 1 to 5000, so the cast to int cannot
            // overflow.
            _outgoingSectioning = new ImageSectioning<ushort, IAjatProjectionImage<ushort>>((int)Math.Min(_params.ImageStackSize, int.MaxValue));
            _outgoingSectioning.NextSegment += ForwardSegment;

            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Preliminary validity check.
            if (dataObject is byte[] bytes)
            {
                // With NoHeaderData set, every byte array is accepted without a vendor check.
                if (!_params.NoHeaderData)
                {
                    var rawHandler = EO2RawHandler.Create(bytes);
                    // A handler that could not be created yields null here, which differs from
                    // AJAT, so such packets are omitted as well.
                    if (rawHandler?.GetHeader().Vendor != VendorDeviceID.AJAT)
                    {
                        return FilterDataObjectResultType.OMIT_OBJECT;
                    }
                }
            }
            else
            {
                // problem with type ...
                return FilterDataObjectResultType.OMIT_OBJECT;
            }

            return FilterDataObjectResultType.PROCESSOBJECT;

        }

        protected override bool InitAction(object dataObject)
        {
            if (!_params.NoHeaderData)
            {
                // Vendor metadata can only be taken from a header, so nothing is set when
                // NoHeaderData is true.
                var rawHandler = EO2RawHandler.Create(dataObject as byte[]);
                if (rawHandler != null)
                {
                    var rawHeader = rawHandler.GetHeader();

                    // Only set once, in case we don't set it from the outside upstream
                    if (GetMetaData<VendorDeviceID>("VendorDeviceID", -1, VendorDeviceID.SENSOR_NONE) == VendorDeviceID.SENSOR_NONE)
                    {
                        SetMetaData("VendorDeviceID", rawHeader.VendorDevice);
                        SetMetaData("PKGRevision", rawHeader.Revision);
                    }
                }
            }

            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            Logger.Info("Received new data object");
            // NoHeaderData is passed so the handler can wrap data that carries no header.
            var currentRawHandler = EO2RawHandler.Create((byte[])dataObject, _params.NoHeaderData);
            var currentHeader = currentRawHandler.GetHeader();

            // An out-of-range part image number is only logged; the packet is still processed.
            if (!_params.NoHeaderData && currentHeader.PartImage >= currentHeader.TotalPartImages)
            {
                Logger.Warn("ProcessDataObject: Bad PartImage={0} >=TotalPartImages={1} Revision={2}", currentHeader.PartImage, currentHeader.TotalPartImages, currentHeader.Revision);
            }

            // Stores the new packet and takes out the held one atomically; on the first packet the
            // result is null and nothing is processed yet.
            var rawHandlerToProcess = System.Threading.Interlocked.Exchange(ref _previousRawHandler, currentRawHandler);
            if (rawHandlerToProcess != null)
            {
                var previousHeader = rawHandlerToProcess.GetHeader();
                // The held packet ends its irradiation when the next packet's PartExposure or
                // PartImage differs, e.g. PartImage 0 followed by 1; it is then reordered as the
                // last package and the wrapper is recreated.
                var lastPacketInIrradiation = (previousHeader.PartExposure != currentHeader.PartExposure || previousHeader.PartImage != currentHeader.PartImage);

                ForwardFrameArray(ProcessAjatPackage(rawHandlerToProcess, lastPacketInIrradiation, lastPacketInIrradiation));
            }
        }

        protected void ForwardFrameArray(IAjatProjectionImage<ushort>[] frameArray)
        {
            // A null array means ProcessAjatPackage rejected the package, so nothing reaches the
            // sectioning.
            if (frameArray is null)
                return;

            _outgoingSectioning.Add(frameArray.Where(ShouldBeForwarded));
        }

        private static bool ShouldBeForwarded(IAjatProjectionImage<ushort> frame)
        {
            var status = frame.FrameState;
            return !(status == AjatReorderFrameStateWrapper.AJAT_RFS_DUMMY || status == AjatReorderFrameStateWrapper.AJAT_RFS_EMPTY);
        }

        /// <summary>
        /// If the images cannot be wrapped into a stack, each is forwarded on its own instead.
        /// </summary>
        private void ForwardSegment(object _, ImageSectioning<ushort, IAjatProjectionImage<ushort>>.NextSegmentEventArgs e)
        {
            try
            {
                //Generate the image stack object
                BasicImageStack<ushort, AjatProjectionImage<ushort>, IAjatProjectionImage<ushort>> stack = new BasicImageStack<ushort, AjatProjectionImage<ushort>, IAjatProjectionImage<ushort>>(e.Images, true);

                //Forward the stack object
                base.ForwardDataObject(stack);
            }
            catch (ArgumentException)
            {
                Logger.Warn("Could not create image stack for forwarding. Will fall back to singe image forwarding.");

                //Forward the single images
                foreach (var img in e.Images)
                    base.ForwardDataObject(img);
            }
        }

        protected override void FinishAction()
        {
            // The held packet has no successor, so it is processed as the last package without
            // recreating the wrapper, which is disposed just below.
            var previousRawHandler = System.Threading.Interlocked.Exchange(ref _previousRawHandler, null);
            if (previousRawHandler != null)
            {
                ForwardFrameArray(ProcessAjatPackage(previousRawHandler, true, false));
            }

            Logger.Info($"Total fetched frames: {m_totalFetchedFrames}.");

            // Called only after the held packet's frames have been added, so they reach the
            // sectioning before it finishes.
            _outgoingSectioning.Finish();

            _reorderWrapper?.Dispose();
        }

        //Do the correction processing
        private IAjatProjectionImage<ushort>[] ProcessAjatPackage(EO2RawHandler rawHandler, bool lastPackage, bool wrapperReinit)
        {
            // Each check below can clear processSuccess; only a package that passes all of them
            // has frames fetched.
            Logger.Debug("Processing data package");
            bool processSuccess = true;
            try
            {
                var dataArray = ExtractDataArray(rawHandler);
                _reorderWrapper.ReorderData(_sensorParams, dataArray, lastPackage);
                // The index is updated only when ReorderData succeeds; after an exception it keeps
                // its previous value.
                _maxFrameIndex = _reorderWrapper.GetHighestValidIndex();
            }
            catch (Exception e)
            {
                // A reorder failure is reported as fatal, but execution continues so the index
                // checks and the reinitialisation below still run.
                Logger.Error($"Error during Ajat Package Processing. Reason: {e}");
                processSuccess = false;
                string debugString = $"lowestFrameIndex={_lowestFrameIndex}, maxFrameIndex={_maxFrameIndex}";
                Logger.Debug("Processing data package: {0}", debugString);
                var errorMessage = $"ProcessAjatPackage error. ReorderData failed " + debugString;
                OnError(new DataProcessingException(string.Format(errorMessage)), LogLevel.FATAL, GetTranslator().AJATREORDERER_REORDERINGERROR);
            }


            // Frames were already fetched in this irradiation but the wrapper now reports no valid
            // index, so the remaining frames are dropped with a warning.
            if ((_maxFrameIndex == 0) && (_lowestFrameIndex!= 0))
            {
                string debugString = $"lowestFrameIndex={_lowestFrameIndex}, maxFrameIndex={_maxFrameIndex}";
                var errorMessage = $"ProcessAjatPackage  _maxFrameIndex == 0. Last frames are possibly corrupted and will not be sent. " + debugString;
                OnError(new DataProcessingException(errorMessage), LogLevel.WARN, GetTranslator().AJATREORDERER_REORDERINGERROR);
                processSuccess = false;
            }

            // Neither this nor any earlier package of the irradiation produced a valid frame;
            // reported as fatal unless an error was already raised.
            if ((_maxFrameIndex == 0) && (_lowestFrameIndex==0) && processSuccess)
            {
                string debugString = $"lowestFrameIndex={_lowestFrameIndex}, maxFrameIndex={_maxFrameIndex}";
                var errorMessage = $"ProcessAjatPackage error _maxFrameIndex == _lowestFrameIndex  == 0" + debugString;
                OnError(new DataProcessingException(string.Format(errorMessage)), LogLevel.FATAL, GetTranslator().AJATREORDERER_REORDERINGERROR);
                processSuccess = false;
            }

            // No frame beyond those already fetched became valid, e.g. lowest 50 and max 49; this
            // is only logged, not reported through OnError.
            if ((_maxFrameIndex < _lowestFrameIndex) && processSuccess)
            {
                string debugString = $"lowestFrameIndex={_lowestFrameIndex}, maxFrameIndex={_maxFrameIndex}";
                var errorMessage = $"ProcessAjatPackage error _maxFrameIndex < _lowestFrameIndex " + debugString;
                Logger.Error(errorMessage);

                processSuccess = false;
            }

            IAjatProjectionImage<ushort>[] frames = processSuccess ? FetchAjatProjectionImages(rawHandler.GetHeader()) : null;

            Logger.Debug("Done processing data package");

            if (frames != null)
            {
                Logger.Info($"Fetched {frames.Length} images from ajat.");
                m_totalFetchedFrames += frames.Length;
            }
            else
            {
                Logger.Warn("Could not fetch Ajat Projection Images.");
            }

            // After the last packet of an irradiation the wrapper is rebuilt and both indices
            // reset, so the next irradiation starts again at frame 0.
            if (wrapperReinit)
            {
                _reorderWrapper.Dispose();
                _reorderWrapper = new ReorderWrapper(_params.AjatMaxNumFrames, _sensorParams);
                _maxFrameIndex = 0;
                _lowestFrameIndex = 0;
            }

            return frames;
        }

        /// <summary>
        /// Only frame data segment 0 of the packet is reordered; a failure throws and is handled by
        /// the catch in ProcessAjatPackage.
        /// </summary>
        private static ArraySegment<byte> ExtractDataArray(EO2RawHandler rawHandler)
        {
            ArraySegment<byte> dataSegment;
            if (rawHandler.GetFrameDataSegment(0, out dataSegment) == false)
                throw new Exception("Could not extract FrameDataSegment");

            return dataSegment;
        }

        private IAjatProjectionImage<ushort>[] FetchAjatProjectionImages(EO2RawHandler.Header header)
        {
            // The next lowest index is set to max plus one, so the range from _lowestFrameIndex to
            // _maxFrameIndex is treated as inclusive.
            var frames = _reorderWrapper.GetFrameArrayManaged(_lowestFrameIndex, _maxFrameIndex);

            foreach (var frame in frames)
            {
                // Every frame of the range receives the part numbers of the packet whose reorder
                // made it valid.
                frame.PartialExposureNumber = (int)header.PartExposure;
                frame.PartialImageNumber = (int)header.PartImage;
                frame.TotalPartExposures = (int)header.TotalPartExposures;
                frame.TotalPartImages = (int)header.TotalPartImages;
                frame.TimeStamp = frame.TimeStampAjat;
            }

            // Wrapper memory for the fetched range is released only after the frames have been
            // stamped.
            _reorderWrapper.ReleaseProcessedFrameMemoryInDataSet(_lowestFrameIndex, _maxFrameIndex);
            _lowestFrameIndex = _maxFrameIndex + 1;
            return frames;
        }
    }

    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class AjatReorderComponentParameter
    {
        private int _maxNumberOfFrames;
        private bool _noHeaderData;
        private uint _imageStackSize;

        /// <summary>
        /// Defaults used when the XML configuration leaves a parameter out.
        /// </summary>
        public AjatReorderComponentParameter()
        {
            _maxNumberOfFrames = 6000;
            _noHeaderData = false;
            _imageStackSize = 100;
        }

        /// <summary>
        /// Has no range check; the value is passed straight to the ReorderWrapper constructor.
        /// </summary>
        public int AjatMaxNumFrames { get { return _maxNumberOfFrames; } set { _maxNumberOfFrames = value; } }

        public bool NoHeaderData { get { return _noHeaderData; } set { _noHeaderData = value; } }

        /// <summary>
        /// Values outside 1 to 5000 are rejected by PropertyCheck with the given message.
        /// </summary>
        public uint ImageStackSize { get { return _imageStackSize; } set { _imageStackSize = MiscStaticTools.PropertyCheck(value, (value > 0) && value <= 5000, "ImageStackSize out of range."); } }
    }
}
