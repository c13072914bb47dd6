/*
 * Gathers incoming X-ray projection frames and stacks into partial images, runs the frame
 * correction on each one, and forwards the corrected X-ray stacks. Initialize must load the
 * calibration blob first, because every correction run uses it. Frames pass through
 * PartialImageCollector, which sorts them into starting dark, X-ray and final dark stacks and
 * raises PartialImageReady when a group is complete. The handler narrows the X-ray ROI, corrects
 * the frames, and subscribes to each stack's dismissal so that dark stacks are released and X-ray
 * stacks are passed on. FinishAction flushes any incomplete group and then drops the calibration
 * data.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Exception;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.RCUCommon;
using DataObjectMetadataKeys = Evvovik.DataProcessing.Base.DataTypes.DPDataObjectMetadataKeys;
using XmlInfo = Evvovik.Acquisition.Common.Defines.XMLInfo;

namespace Evvovik.DataProcessing.Plugins.AjatFrameCorrector
{
    /// <summary>
    ///     Correction for frame type x-ray
    /// </summary>
    [DPComponent(ComponentType = typeof(AjatFrameCorrector),
        ReqVersion = 1,
        OverwritesInput = false,
        AcceptImageStack = true)]
    // ReSharper disable once UnusedMember.Global
    public class AjatFrameCorrector : BasicDPComponentTQ, ICorrector
    {
        #region constants

        /// <summary>
        /// Columns trimmed from the left edge of the valid ROI; CalculateValidRoi also removes the
        /// same number from the right edge.
        /// </summary>
        private const int RoiBorderX = 2;

        /// <summary>
        /// Rows skipped at the top of the valid ROI.
        /// </summary>
        private const int RoiBorderY = 50;

        /// <summary>
        /// Smallest width CalculateValidRoi accepts; at exactly this width the ROI width is 0.
        /// </summary>
        private const int MinImageWidth = 4;

        /// <summary>
        /// Smallest height CalculateValidRoi accepts; it equals the top border plus two bottom
        /// rows, so at this height the ROI height is 0.
        /// </summary>
        private const int MinImageHeight = 52;

        /// <summary>
        /// Exclusive lower bound of the program range that IsAdjustment checks.
        /// </summary>
        private const uint AdjustmentProgramLowerBound = 0x03000001;

        /// <summary>
        /// Inclusive upper bound of the program range that IsAdjustment checks.
        /// </summary>
        private const uint AdjustmentProgramUpperBound = 0x03000009;

        private const int CalibrationProgramFirst = 0x03000012;

        private const int CalibrationProgramSecond = 0x03000013;

        /// <summary>
        /// Sub type written into the header of the debug blemish map file.
        /// </summary>
        private const CALIB_SUB_TYPE BlemishMapSubType = (CALIB_SUB_TYPE) 41;

        /// <summary>
        /// Fallback that WriteBlemishMap uses when no "VendorDeviceID" metadata exists.
        /// </summary>
        private const VendorDeviceID UnknownVendorDeviceId = (VendorDeviceID) 0xFFFF;

        private const string BlemishMapFileName = "CALIB_2D_DCS_BLEMISH_B1x1_0000.bin";

        #endregion

        #region fields

        private AjatFrameCorrectorParameter _params;

        /// <summary>
        /// Null until Initialize finds sensor parameters; without them the component never reports
        /// itself initialized.
        /// </summary>
        private FFPAjatWrapperSensorParams _sensorParams;

        /// <summary>
        /// Correction blob taken from the calibration file handler in Initialize, passed to every
        /// correction run, and cleared in FinishAction.
        /// </summary>
        private byte[] _caliDataArray;

        private PartialImageCollector m_partialImageCollector;

        #endregion

        /// <summary>
        ///     Initialize the components
        /// </summary>
        /// <param name="name">Component name</param>
        /// <param name="xmlConfig">XML configuration data</param>
        /// <param name="globalMetaData">Storage for all meta data objects</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData, 1, 10000);

            _params = DeserializeParams<AjatFrameCorrectorParameter>(xmlConfig, true);

            // The collector is wired before the calibration lookups, so it exists even when a
            // later step fails and returns early.
            m_partialImageCollector = new PartialImageCollector((int) _params.ImageStackSize, Logger);
            m_partialImageCollector.PartialImageReady += OnPartialImageReady;

            _sensorParams = this.GetFFPAjatWrapperSensorParams(true);
            if (_sensorParams == null)
            {
                return; // Error is shown in GetFFPAjatWrapperSensorParams
            }

            // Adjustment and calibration programs both read the factory calibration; any other
            // program reads the on-site DCS blemish calibration.
            var isAdjustment = IsAdjustment() || IsCalibration();
            var calibOrigin = isAdjustment ? CalibrationOrigin.AJAT_FACTORY : CalibrationOrigin.ON_SITE;
            var calibSubType = isAdjustment ? CALIB_SUB_TYPE.FACTORY_CALIB_DCS_BLEMISH : CALIB_SUB_TYPE.DCS_BLEMISH;
            var calMetaDataKey = DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_DCS, calibSubType);

            // Returns null when the key is missing, which the next check turns into a reported
            // error.
            var calibrationFile = GetMetaData(calMetaDataKey, -1, (DeviceCalibrationFile) null);

            if (calibrationFile == null)
            {
                var calibSource = isAdjustment ? "factory" : "device";
                var errmsg =
                    $"Unable to find {calibSource} calibration for key {calMetaDataKey}";
                OnError(new NullReferenceException(errmsg), LogLevel.ERROR, GetTranslator().AJATFRAMECORRECTOR_NOCALIB);
                return;
            }

            try
            {
                // This CalFileHandler is used for all AJAT calibration files
                // IMPORTANT!!! This may not be the only AJAT calibration file here, but this is not checked
                var nvRamCalibrationFile = GetNvRamCalibrationFile();
                // Adds the NVRAM calibration, if present, to the DCS calibration and checks the
                // vendor serial number when the parameters ask for it.
                var fileHandler = new AjatCalibrationFileHandler(calibrationFile, calibOrigin,
                    _params.CheckVendorSerialNumber, nvRamCalibrationFile);

                _caliDataArray = fileHandler.AFCBlob;
            }
            catch (DataProcessingException ex)
            {
                OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                return;
            }

            // The handler can succeed and still yield no blob, so this case is reported separately
            // from an exception.
            if (_caliDataArray == null)
            {
                var preMsg = isAdjustment
                    ? "Invalid factory calibration data {0}"
                    : "No calibration data in device calibration found.";
                // Only the factory message has a placeholder, so the key appears in that message
                // only.
                var errmsg = string.Format(preMsg, calMetaDataKey);
                OnError(new NullReferenceException(errmsg), LogLevel.ERROR, GetTranslator().AJATFRAMECORRECTOR_NOCALIB);
                return;
            }

            // Mark component initialized
            OnInitialized();
        }

        /// <summary>
        /// Runs once per completed group: it rejects groups without X-ray frames, applies one ROI
        /// to all X-ray slices, subscribes to the stack dismissal events, and then runs the
        /// correction.
        /// </summary>
        private void OnPartialImageReady(object sender, PartialImage partialImage)
        {
            Logger.Debug($"PartialImage is Ready. PreDark={partialImage.StartingDarkCount} frames, XRay={partialImage.XRayCount} frames, FinalDark={partialImage.FinalDarkCount} frames");
            Logger.Debug($"PreDark at index range [{partialImage.FirstStartingDark?.Index}..{partialImage.LastStartingDark?.Index}]");
            Logger.Debug($"XRay at index range [{partialImage.FirstXRay?.Index}..{partialImage.LastXRay?.Index}]");
            Logger.Debug($"FinalDark at index range [{partialImage.FirstFinalDark?.Index}..{partialImage.LastFinalDark?.Index}]");

            if (partialImage.XRayCount == 0)
            {
                Logger.Error("PartialImage has no XRay Frames.");

                var ex = new DataProcessingException("OnPartialImageReady: no xray frames found");
                OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_NO_XRAY_FRAMES);
                return;
            }

            // The ROI comes from the first frame of the group and is applied to every X-ray slice,
            // so all slices get the same border trimming.
            var validRoi = CalculateValidRoi(partialImage.FirstFrame);
            foreach (IAjatProjectionImage<ushort> frame in partialImage.XRay.AllSlices)
            {
                UpdateRoi(frame, validRoi);
            }

            var correctionWrapper = new FrameCorrectionWrapper();

            // The handlers are attached before Process so that the dismissal of stacks after
            // processing releases the dark stacks and forwards the X-ray stack.
            partialImage.StartingDark.OnDismissStack += OnDismissDark;
            partialImage.FinalDark.OnDismissStack += OnDismissDark;
            partialImage.XRay.OnDismissStack += OnXRayStackFinished;

            try
            {
                var blemishMap = correctionWrapper.Process(partialImage, _caliDataArray, _params, _sensorParams);
                // The blemish map returned by the correction is written only when extra debug
                // output is enabled.
                if (_params.IsExtraDebugOutputOk())
                {
                    WriteBlemishMap(blemishMap);
                }
            }
            catch (AjatException ex)
            {
                // Correction errors are reported with the log level and translated message carried
                // by the AjatException itself.
                OnError(ex, ex.LogLevel, ex.GetTranslatedMessage(GetTranslator()));
            }
        }

        /// <summary>
        /// Wraps the customer part of the blemish map in a device calibration file and writes it to
        /// the debug output folder under a fixed name. FileMode.Create overwrites any file from an
        /// earlier group.
        /// </summary>
        private void WriteBlemishMap(BlemishMap blemishMap)
        {
            var customerData = blemishMap.WriteBlemishMap(false);

            var deviceVendorId = GetMetaData("VendorDeviceID", -1, UnknownVendorDeviceId);
            // The serial number comes from the recording-begin metadata, so this needs that
            // metadata to be present.
            var sensorSerialNo = this.GetRecordingBeginV2().Device.SensorSerialNo;
            var correctorDevice = new DeviceCalibrationFile(
                new XmlInfo(CALIB_MAIN_TYPE.CALIB_2D_DCS, BlemishMapSubType, deviceVendorId,
                    sensorSerialNo, "1.0"), customerData);

            var debugOut = _params.DebugOutPath;
            var outPath = Path.Combine(debugOut, BlemishMapFileName);
            using (var stream = new FileStream(outPath, FileMode.Create))
            {
                var correctionArrayB11 = correctorDevice.ConvertToByteArray();
                stream.Write(correctionArrayB11, 0, correctionArrayB11.Length);
            }
        }

        /// <summary>
        /// Dark stacks are only needed for the correction and are released here instead of being
        /// forwarded.
        /// </summary>
        private void OnDismissDark(object sender, UsedImageStack e)
        {
            e.Stack.Release("OnDismissDark");
        }

        /// <summary>
        /// Sets an offset of 50 on every slice of the finished X-ray stack and forwards the stack
        /// as this component's output.
        /// </summary>
        private void OnXRayStackFinished(object sender, UsedImageStack e)
        {
            foreach (var slice in e.Stack.GetSlices())
            {
                slice.Offset = 50;
            }

            ForwardDataObject(e.Stack);
        }

        private static void UpdateRoi(IAjatProjectionImage<ushort> frame, BasicRoi roi)
        {
            frame.Roi.X = roi.X;
            frame.Roi.Width = roi.Width;
            frame.Roi.Y = roi.Y;
            frame.Roi.Height = roi.Height;
        }

        /// <summary>
        /// Example: a 100 by 200 frame gives X=2, Y=50, width 96, height 148. That removes 2
        /// columns at each side, 50 rows at the top and 2 rows at the bottom. Frames smaller than
        /// the minimum size throw.
        /// </summary>
        private static BasicRoi CalculateValidRoi(IAjatProjectionImage<ushort> frame)
        {
            if (frame.Width < MinImageWidth)
            {
                throw new DataProcessingException(
                    $"Unsupported image width {frame.Width} - smaller than {MinImageWidth}");
            }

            if (frame.Height < MinImageHeight)
            {
                throw new DataProcessingException(
                    $"Unsupported image height {frame.Height} - smaller than {MinImageHeight}");
            }

            return new BasicRoi(RoiBorderX, RoiBorderY, frame.Width - MinImageWidth, frame.Height - MinImageHeight);
        }

        /// <summary>
        /// The lower bound is exclusive and the upper bound is inclusive: 0x03000001 is not an
        /// adjustment, while 0x03000002 through 0x03000009 are.
        /// </summary>
        private bool IsAdjustment()
        {
            var programType = (uint) GetProgramType();
            var isAdjustment = programType > AdjustmentProgramLowerBound && programType <= AdjustmentProgramUpperBound;
            Logger.Info("IsAdjustment == {0}", isAdjustment);
            return isAdjustment;
        }

        /// <summary>
        /// Compares signed values because the two program constants are typed as int.
        /// </summary>
        private bool IsCalibration()
        {
            var programType = (int) GetProgramType();
            var isCalibration = programType == CalibrationProgramFirst || programType == CalibrationProgramSecond;
            Logger.Info("IsCalibration == {0}", isCalibration);
            return isCalibration;
        }

        /// <summary>
        ///     Filter a data object
        /// </summary>
        /// <param name="dataObject">data object to be processed</param>
        /// <returns></returns>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            var imgxray = dataObject as IAjatProjectionImage<ushort>;
            var imgStack = dataObject as IImageStack<ushort, IAjatProjectionImage<ushort>>;

            if (imgxray != null || imgStack != null)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            return FilterDataObjectResultType.OMIT_OBJECT;
        }


        /// <summary>
        ///     Process a data object
        /// </summary>
        /// <param name="dataObject">data object to be processed</param>
        /// <returns></returns>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            // Single images go into the collector one at a time, and this component's hold on the
            // image is released once the collector has it.
            var img = dataObject as IAjatProjectionImage<ushort>;
            if (img != null)
            {
                m_partialImageCollector.Add(img);
                img.Release("ProcessDataObjectAction");
                return;
            }

            // A stack is added slice by slice by the collector and then released here in the same
            // way.
            var stack = dataObject as IImageStack<ushort, IAjatProjectionImage<ushort>>;
            if (stack != null)
            {
                m_partialImageCollector.Add(stack);
                stack.Release("ProcessDataObjectAction");
            }
        }

        /// <summary>
        /// Flushes the last group, which may still be incomplete. Any error is only logged, so the
        /// calibration blob is cleared in every case.
        /// </summary>
        protected override void FinishAction()
        {
            try
            {
                m_partialImageCollector.Finish();
            }
            catch (Exception e)
            {
                Logger.Error("Error during Finish: {0}", e);
            }

            _caliDataArray = null;
        }

        /// <summary>
        /// Uses the recording-begin metadata when it exists; otherwise it deserializes the
        /// "DeviceProgram" XML and throws if that is also missing. A generic program number falls
        /// back to the preselected program number.
        /// </summary>
        private P2K_EO_FCTID_TYPE GetProgramType()
        {
            var recordingBeginV2 = this.GetRecordingBeginV2();
            if (recordingBeginV2 == null)
            {
                var deviceProgramXml = (string) GetMetaData("DeviceProgram", -1);
                if (string.IsNullOrEmpty(deviceProgramXml))
                {
                    throw new FileNotFoundException("Neither DeviceProgram nor RecordingDataBegin found");
                }

                var deviceProgram = XmlHelper<DeviceProgram>.DeserializeFromString(deviceProgramXml);
                return deviceProgram.Program;
            }

            if (!recordingBeginV2.Image.ProgramNr.IsGeneric())
            {
                return recordingBeginV2.Image.ProgramNr;
            }

            return recordingBeginV2.Image.PreselProgramNr;
        }

        /// <summary>
        /// The NVRAM file is optional, so this returns null when the key is absent.
        /// </summary>
        private DeviceCalibrationFile GetNvRamCalibrationFile()
        {
            var nvRamCalibMetaDataKey = DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP,
                CALIB_SUB_TYPE.NVRAM);

            return GetMetaData(nvRamCalibMetaDataKey, -1, (DeviceCalibrationFile) null);
        }
    }

    /// <summary>
    /// Sorts incoming projections into PartialImages
    /// </summary>
    // ReSharper disable once InconsistentNaming
    internal class PartialImageCollector
    {
        /// <summary>
        /// Group currently being filled. It is null between FinishCurrentPartial and the next
        /// segment that changes the group.
        /// </summary>
        private PartialImage m_currentPartialImage;

        /// <summary>
        /// Cuts the incoming frame sequence into segments of at most the configured stack size and
        /// reports each segment through ProcessSegment.
        /// </summary>
        private readonly ImageSectioning<ushort> m_sectioning;

        private readonly Logger m_logger;

        public PartialImageCollector(int stackSize, Logger logger)
        {
            m_currentPartialImage = null;
            m_sectioning = new ImageSectioning<ushort>(stackSize);
            m_sectioning.NextSegment += ProcessSegment;
            m_logger = logger;
        }

        /// <summary>
        /// Signals the end of a Group. No more images are accepted until the next
        /// Group starts. 
        /// Has to be called explicitly to finish incomplete PartialImages.
        /// This call may throw an exception if a group is expected to end but doesn't.
        /// </summary>
        public void Finish()
        {
            // The sectioning is flushed first so that its last segments still land in the current
            // group before that group is emitted.
            m_sectioning.Finish();

            // Groups that received nothing are dropped without raising PartialImageReady.
            if (m_currentPartialImage?.HasSomething ?? false)
            {
                FinishCurrentPartial();
            }
        }

        /// <summary>
        /// This event is emitted as soon as a Partial Image is completed
        /// </summary>
        public event EventHandler<PartialImage> PartialImageReady;

        #region get data from ImageSectioning

        /// <summary>
        /// When the sectioning reports a new group, the previous group is emitted and a fresh one
        /// is started. The segment is then filed by frame type.
        /// </summary>
        private void ProcessSegment(object sender, ImageSectioning<ushort, IProjectionImage<ushort>>.NextSegmentEventArgs e)
        {
            if (e.PartialImageChanged)
            {
                FinishCurrentPartial();
                m_currentPartialImage = new PartialImage();
            }

            // Wraps the segment's images in a new stack; each image is cast to the concrete AJAT
            // type.
            var stack = new BasicImageStack<ushort, AjatProjectionImage<ushort>, IAjatProjectionImage<ushort>>(
                e.Images.Cast<AjatProjectionImage<ushort>>(), true);

            switch (e.CurrentSection.FrameType)
            {
                case FRAME_TYPE.FT_DARK:
                    // Dark segments before the first X-ray segment count as starting dark, and
                    // dark segments after it count as final dark. Example: the sequence dark,
                    // dark, X-ray, dark yields two starting dark segments, one X-ray segment and
                    // one final dark segment.
                    if (m_currentPartialImage.XRay.IsEmpty)
                    {
                        m_currentPartialImage.StartingDark.Add(stack);
                    }
                    else
                    {
                        m_currentPartialImage.FinalDark.Add(stack);
                    }

                    break;
                case FRAME_TYPE.FT_XRAY:
                    m_currentPartialImage.XRay.Add(stack);
                    break;
                default:
                    // The collector's Add only passes dark and X-ray frames, so any other type
                    // that reaches this point through a stack causes this exception.
                    throw new InvalidOperationException($"Unexpected FrameType '{e.CurrentSection.FrameType}'");
            }
        }

        private void FinishCurrentPartial()
        {
            if (m_currentPartialImage != null)
            {
                // Subscribers run synchronously before the reference is cleared.
                PartialImageReady?.Invoke(this, m_currentPartialImage);
                // Everything is Dismissed as a whole after the PartialImage has been processed

                // This variable is reused
                m_currentPartialImage = null;
            }
        }
        #endregion

        /// <summary>
        /// Use this to add Frames individually. Similar to the processing logic in the components API.
        /// </summary>
        /// <param name="frame"></param>
        public void Add(IAjatProjectionImage<ushort> frame)
        {
            // Frames of any other type are logged and skipped, so they never reach the sectioning.
            if (frame.FrameTypeSi == FRAME_TYPE.FT_DARK || frame.FrameTypeSi == FRAME_TYPE.FT_XRAY)
            {
                m_sectioning.Add(frame);
            }
            else
            {
                m_logger.Warn(
                    $"Unexpected Frame Type '{frame.FrameTypeSi}'. Ignoring.");
            }
        }

        /// <summary>
        /// Use this to add a stack of Frames. Similar to the processing logic in the components API.
        /// </summary>
        /// <param name="stack"></param>
        public void Add(IImageStack<ushort, IAjatProjectionImage<ushort>> stack)
        {
            // Each slice goes straight to the sectioning, without the frame-type check of the
            // single-frame overload.
            foreach (var slice in stack.GetSlices())
            {
                m_sectioning.Add(slice);
            }
        }
    }
}
