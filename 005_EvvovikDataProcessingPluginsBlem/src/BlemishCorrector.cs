/*
 * Corrects blemished (defective) pixels in float and ushort images and image stacks, in place.
 * Initialize picks two calibration metadata keys from the operating mode, loads a blemish map from
 * the calibration file and merges in any map stored with the shading raw data. InitAction merges
 * any map held under the "BlemishMap" metadata key, turns the map into pixel offsets and a byte
 * matrix sized to the first image or slice, and builds the wrapper. ProcessDataObjectAction hands
 * each image or stack to that wrapper only when blemish offsets exist, then forwards the object.
 * The wrapper is disposed on re-initialization, in FinishAction and on Dispose.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.BlemishCorrector.Interop;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.BlemishCorrector
{
    [DPComponent(ComponentType = typeof(BlemishCorrector), OverwritesInput=true, AcceptImageStack=true, ReqVersion = 1)]
    public class BlemishCorrector : BasicDPComponentTQ, ICorrector
    {
        /// <summary>
        /// Deserialized from the XML config; when it is null, Initialize returns without calling
        /// OnInitialized or OnError.
        /// </summary>
        private BlemishCorrectorParameter _params;
        /// <summary>
        /// Number of blemish offsets built for the current image size; zero makes
        /// ProcessDataObjectAction skip correction but still forward the object.
        /// </summary>
        private int _blemishCount;        
        /// <summary>
        /// Combined map from the calibration file, the shading raw data and the "BlemishMap"
        /// metadata; it can stay null.
        /// </summary>
        private BlemishMap _blemishMap;
        /// <summary>
        /// Created in InitAction and released in FinishAction, Dispose and at the start of
        /// Initialize.
        /// </summary>
        private BlemishCorrectorWrapper _wrapper;
        
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            // Releases a wrapper left over from an earlier run before anything else, so an early
            // return below cannot leave it alive.
            MiscStaticTools.SafeDispose(ref _wrapper);
            base.Initialize(name, xmlConfig, globalMetaData);
            _params = DeserializeParams<BlemishCorrectorParameter>(xmlConfig);
            if (_params == null)
            {
                return;
            }
            var blemishMapAvailable = CheckPreRequisites.CheckBlemishMap(GetMetaData, this.GetRecordingBeginV2());
            if (blemishMapAvailable)
            {
                // Cleared so that a map from an earlier Initialize call is not merged a second
                // time.
                _blemishMap = null;
                string tmpBlemishMapMetadataKey;
                string tmpRawMetadataKey;
                // The mode selects two keys: one for the blemish map file and one for the raw
                // shading data, whose embedded map is merged further down.
                switch (_params.OpMode)
                {
                    case CALIB_MAIN_TYPE.CALIBRATION:
                        tmpBlemishMapMetadataKey =
                            DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIBRATION,
                                CALIB_SUB_TYPE.BLEMISHMAP);
                        tmpRawMetadataKey =
                            DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIBRATION,
                                CALIB_SUB_TYPE.RAW1);
                        break;
                    case CALIB_MAIN_TYPE.OFFSET:
                    case CALIB_MAIN_TYPE.CALIB_2D_FP:
                    case CALIB_MAIN_TYPE.CALIB_3D:
                    case CALIB_MAIN_TYPE.GEOMETRY_PRIMARY:
                        // In offset mode and for the sensor main types the chain creator passes,
                        // BinningMode is used as the sub type of the map key. Only
                        // the BLEMISHMAP sub type pairs with RAW1; every other value uses RAW2.
                        tmpBlemishMapMetadataKey = DeviceCalibrationFile.GetMetadataKey(_params.OpMode,
                            _params.BinningMode);
                        switch (_params.BinningMode)
                        {
                            case CALIB_SUB_TYPE.BLEMISHMAP:
                                tmpRawMetadataKey = DeviceCalibrationFile.GetMetadataKey(_params.OpMode,
                                    CALIB_SUB_TYPE.RAW1);
                                break;
                            default:
                                tmpRawMetadataKey = DeviceCalibrationFile.GetMetadataKey(_params.OpMode,
                                    CALIB_SUB_TYPE.RAW2);
                                break;
                        }

                        break;
                    case CALIB_MAIN_TYPE.SHADING:
                        tmpBlemishMapMetadataKey =
                            DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.SHADING, CALIB_SUB_TYPE.BLEMISHMAP);
                        tmpRawMetadataKey = DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.SHADING,
                            CALIB_SUB_TYPE.RAW1);
                        break;
                    // An unknown mode reports an error and returns before OnInitialized, so the
                    // component stays uninitialized.
                    default:
                        OnError(new DataProcessingException("Invalid Operation Mode for BlemishCorrection"),
                            LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
                        return;
                }

                // A missing map file leaves _blemishMap null; the raw shading data may still
                // supply a map.
                var tmpDcf = GetMetaData<DeviceCalibrationFile>(tmpBlemishMapMetadataKey);
                if (tmpDcf != null)
                {
                    _blemishMap = BlemishMap.ReadBlemishMap(tmpDcf);
                }

                // Any exception while reading the raw shading data is swallowed, and the map from
                // the map file, possibly null, is used alone.
                try
                {
                    IImage<float> tmpImage = null;
                    BlemishMap tmpBlemishMap = null;
                    IImage<float> tmpCorrection = null;
                    CalibrationFileHandler.ShadingAcqParameter tmpInfo = default(CalibrationFileHandler.ShadingAcqParameter);
                    CalibrationFileHandler.ReadShading(
                        GetMetaData<DeviceCalibrationFile>(tmpRawMetadataKey),
                        out tmpImage,
                        out tmpBlemishMap,
                        out tmpCorrection,
                        out tmpInfo);
                    if (tmpBlemishMap != null)
                    {
                        int countCol, countRow, countSingle, countBlinker;
                        // The four out values split the total by blemish kind, for the log line
                        // only.
                        int blemishCount = tmpBlemishMap.CountBlemishes(out countCol, out countRow, out countSingle, out countBlinker);

                        Logger.Info(string.Format("Merging BlemishMap from ShadingMatrix with {0} Blemishes (Cols: {1}, Rows: {2}, Single: {3}, Blinker: {4}", blemishCount, countCol, countRow, countSingle, countBlinker));
                        if (_blemishMap != null)
                        {
                            // When both sources exist, MergeMaps combines them into one map.
                            _blemishMap = BlemishMap.MergeMaps(_blemishMap, tmpBlemishMap);
                            Logger.Debug("Found and merged BlemishMaps");
                        }
                        else
                        {
                            _blemishMap = tmpBlemishMap;
                        }
                    }
                }
                catch
                {
                    Logger.Info("Using Blemishmap from Blemishmap file only.");
                }

                // Reset here; the real count is set from the offsets in InitAction.
                _blemishCount = 0;
                OnInitialized();
            }
            else
            {
                // Runs when CheckBlemishMap rejects the recording, so no map is loaded and
                // OnInitialized is not called.
                OnError(new DataProcessingException("Missing BlemishMaps or an outdated Blemishmap format"),
                    LogLevel.ERROR, GetTranslator().GENERAL_MISSINGPREREQ);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MiscStaticTools.SafeDispose(ref _wrapper);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Float images, ushort images and image stacks are processed; every other object is
        /// forwarded untouched.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IImage<float> || dataObject is IImage<ushort> || MiscStaticTools.IsImageStack(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            return FilterDataObjectResultType.FORWARD;
        }

        protected override bool InitAction(object dataObject)
        {
            // Reset first so a count from a previous run cannot enable correction when no map is
            // found now.
            _blemishCount = 0;
            // Dynamic, so Width, Height, Roi, BitDepth and GetMetaDataIndex bind at runtime
            // whether this is an image or the first slice of a stack.
            dynamic firstImage = dataObject as IImageInfo;
            if (!(dataObject is IImageInfo))
            {
                firstImage = MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);
            }

            // A map from metadata is merged into the current map on every InitAction call, not
            // just once.
            BlemishMap bm = GetMetaData<BlemishMap>("BlemishMap");
            if(bm != null)
            {
                if(_blemishMap != null)
                {
                    _blemishMap = BlemishMap.MergeMaps(_blemishMap, bm);
                }
                else
                {
                    _blemishMap = bm;
                }
            }

            byte[] blemishMatrix = null;
            if (_blemishMap != null)
            {
                // Frame padding comes from metadata and defaults to 0; it shifts the map
                // coordinates when offsets are built.
                int xOffset = GetMetaData("FramePaddingX", firstImage.GetMetaDataIndex("FramePaddingX"), 0);
                int yOffset = GetMetaData("FramePaddingY", firstImage.GetMetaDataIndex("FramePaddingY"), 0);
                BlemishMap.BuildBlemishOffsets(out int[] blemishOffsets, _blemishMap, firstImage.Width, firstImage.Height, yOffset, xOffset);
                _blemishCount = blemishOffsets.Length;

                // The region limits are passed as start and end values, e.g. Roi.X 10 and
                // Roi.Width 100 give the column range 10 to 110; 255 and 253 are passed through as
                // given.
                BlemishMap.BuildBlemishMatrix(out blemishMatrix, blemishOffsets, firstImage.Width, firstImage.Height, 255, 253,
                    firstImage.Roi.X, firstImage.Roi.X + firstImage.Roi.Width, firstImage.Roi.Y, firstImage.Roi.Y + firstImage.Roi.Height);
            }
            else
            {
                // Only a warning: the wrapper is still built with a null matrix and a count of 0,
                // so images pass on uncorrected.
                OnError(new DataProcessingException("No Blemishmap found"), LogLevel.WARN, GetTranslator().BLEMISHCORRECTOR_INITERROR);
            }

            Logger.Debug(string.Format("DoBlemishCorrection: Initialize blemishMatrix length = {0}", blemishMatrix?.Length));

            // For float input the limit is float.MaxValue; for ushort input it is the full-scale
            // value, e.g. BitDepth 12 gives (1 << 12) - 1 = 4095.
            var saltPepperThreshold = float.MaxValue;
            if (firstImage is IImage<ushort>)
            {
                saltPepperThreshold = (1 << firstImage.BitDepth) - 1;
            }
            // The wrapper receives both the full-scale limit and the configured salt-and-pepper
            // threshold and switch.
            _wrapper = new BlemishCorrectorWrapper(blemishMatrix, saltPepperThreshold, firstImage.Width, firstImage.Height,
                _params.SaltPepperThreshold, _blemishCount, _params.DoSaltPepperFilter);
            Logger.Debug("DoBlemishCorrection: Initialize complete");

            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // With no blemish offsets the wrapper is not called at all, so the salt-and-pepper
            // filter is skipped too.
            if (_blemishCount > 0)
            {
                if (dataObject is IImageInfo)
                {
                    ProcessImage(dataObject as IImageInfo);
                }
                else
                {
                    // The dynamic call lets the runtime infer the generic arguments of
                    // ProcessImageStack from the stack's actual type.
                    ProcessImageStack((dynamic)dataObject);
                }
            }
            // The object is corrected in place, so the same instance is forwarded whether or not
            // correction ran.
            ForwardDataObject(dataObject);
        }

        /// <summary>
        /// Wrapper failures are logged as warnings, not thrown, so the caller still forwards the
        /// stack.
        /// </summary>
        private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imagestack)
        {
            // The stack is locked once, and its accessor is tried as float first, and then as
            // ushort. The accessor is released by the using block of the type that matches.
            var locked = imagestack.Lock();
            using (var px = locked as IPixelAccessor<float>)
            {
                if (px != null)
                {
                    bool res = _wrapper.ProcessPixelAccessor(px);
                    if (!res)
                    {
                        Logger.Warn("DoBlemishCorrection: ProcessPixelAccessor failed");
                    }
                    return;
                }
            }

            using (var px = locked as IPixelAccessor<ushort>)
            {
                if (px != null)
                {
                    bool res = _wrapper.ProcessPixelAccessor(px);
                    if (!res)
                    {
                        Logger.Warn("DoBlemishCorrection: ProcessPixelAccessor failed");
                    }
                    return;
                }
            }

            (locked as IDisposable)?.Dispose();
            // Reached only when neither cast matched; the locked object was disposed just above if
            // it implements IDisposable.
            Logger.Warn("Neither float nor ushort imagestack encountered");
        }

        /// <summary>
        /// Picks the wrapper overload by pixel type; failures and unknown types only log a warning.
        /// </summary>
        private void ProcessImage(IImageInfo image)
        {
            if (image is IImage<float>)
            {
                bool res = _wrapper.ProcessDataObject(image as IImage<float>);
                if (!res)
                {
                    Logger.Warn("DoBlemishCorrection: ProcessDataObject(IImage<float>) failed");
                }
            }
            else if (image is IImage<ushort>)
            {
                bool res = _wrapper.ProcessDataObject(image as IImage<ushort>);
                if (!res)
                {
                    Logger.Warn("DoBlemishCorrection: ProcessDataObject(IImage<ushort>) failed");
                }
            }
            else
            {
                Logger.Warn("Unknown image format, no correction applied");
            }
        }

        /// <summary>
        /// After this the wrapper is null, and the next InitAction has to build a new one before
        /// any processing.
        /// </summary>
        protected override void FinishAction()
        {
            MiscStaticTools.SafeDispose(ref _wrapper);
        }
    }
}
