/*
 * Stores pipeline images, volumes and image stacks of ushort or float data as SIM-format output
 * through a SIMWriter, writes each result to a file under a target directory unless MemoryOnly is
 * set, and raises DataAvailable with it. Initialize reads the parameters and resolves and creates
 * the target directory relative to the "baseDirectory" metadata. FilterDataObject and
 * ProcessDataObjectAction share one type test, and dynamic dispatch then picks the matching
 * StoreSimData overload. _counter and _pkgCounter persist across objects, and the package counter
 * is advanced by the SIMWriter through ref. FinishAction emits a closing block and swaps in a new
 * SIMWriter.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.SIMHandler;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Evvovik.DataProcessing.Tools.Logging;
using System.Xml.Linq;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.DPStitchingService.StitchingInfo;
using System.Diagnostics;
using System.Reflection;
using static Evvovik.DataProcessing.Tools.SIMHandler.SIMWriter;

namespace Evvovik.DataProcessing.Plugins.SIMWriterDataSink
{
    #region DataSink

    /// <summary>
    /// Registers the sink with the processing engine as accepting image stacks and as not
    /// overwriting its input object.
    /// </summary>
    [DPComponent(ComponentType = typeof(SIMWriterDataSink), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
    public class SIMWriterDataSink : BasicDPComponentTQ, IDataSink
    {
        #region local variables

        /// <summary>
        /// Count of accepted objects, adjusted per slice for stacks; the image overload derives a
        /// zero-based fallback image number from it.
        /// </summary>
        private int _counter;
        private SIMWriterDataSinkParameter _params;
        /// <summary>
        /// Builds the SIM data; FinishAction replaces it with a new instance after writing the
        /// closing block.
        /// </summary>
        private SIMWriter _simHelper;
        /// <summary>
        /// Fetched on the first processed object; while it stays null the lookup is repeated for
        /// the next object.
        /// </summary>
        private RecordingBeginV2 _recordingData;
        private RecordingBeginV2.DeviceType _recordingDataDevice;
        /// <summary>
        /// Fetched at most once, by the first volume; when that fails it stays null and the volume
        /// metadata omits XRayDuration.
        /// </summary>
        private RecordingEnd _recordingDataEnd;
        /// <summary>
        /// Advanced only by SIMWriter calls that receive it by ref; it names files in package and
        /// multiframe mode.
        /// </summary>
        private int _pkgCounter;

        /// <summary>
        /// Explicit interface implementation that forwards subscriptions to the base class
        /// DataAvailable event.
        /// </summary>
        event EventHandler<DataAvailableEventArguments> IDataSink.DataAvailable
        {
            add
            {
                DataAvailable += value;
            }

            remove
            {
                DataAvailable -= value;
            }
        }

        #endregion
        #region Initialize

        /// <summary>
        /// Called once, ideal place to read parameters from config
        /// </summary>
        /// <param name="name">Instance name assigned by the processing engine</param>
        /// <param name="config">The XML configuration section for the current component.
        /// Deserializing all component-specific parameters is the overriding components duty.</param>
        public override void Initialize(string name, XElement config, DPMetaDataStorage globalMetadata)
        {
            // Runs before everything else here, because Logger, GetStringFromMetaData and OnError
            // used below come from the base class.
            base.Initialize(name, config, globalMetadata);
            _params = DeserializeParams<SIMWriterDataSinkParameter>(config, true);
            _counter = 0;
            _pkgCounter = -1; //increment first
            _simHelper = new SIMWriter(Logger);
            try
            {
                // In memory-only mode the target directory is neither resolved nor created, and no
                // files are written later.
                if (!_params.MemoryOnly)
                {
                    string projectStorage = GetStringFromMetaData("baseDirectory", -1, null);

                    // Path.Combine returns TargetDir unchanged when it is rooted; otherwise a base
                    // of "proj" and a TargetDir of "sim" give "proj/sim" with the platform
                    // separator.
                    _params.TargetDir = Path.Combine(projectStorage, _params.TargetDir);

                    Logger.Debug("Writing to {0}", _params.TargetDir);
                    if (!Directory.Exists(_params.TargetDir))
                    {
                        // A failed directory creation is reported through OnError, but execution
                        // continues and OnInitialized is still called.
                        try
                        {
                            Directory.CreateDirectory(_params.TargetDir);
                        }
                        catch (Exception ex)
                        {
                            DataProcessingException dpex = new DataProcessingException(string.Format("SIMWriterDataSink: Error while creating Directory \"{0}\": {1}", _params.TargetDir, ex.Message), ex);
                            OnError(dpex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                        }
                    }
                }
                OnInitialized();
            }
            catch (Exception ex)
            {
                // Any other failure, such as in parameter handling or the metadata lookup, is
                // reported, and OnInitialized is then skipped.
                OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }
        }

        #endregion

        #region ProcessDataObjectAction

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (_recordingData == null)
            {
                _recordingData = this.GetRecordingBeginV2();
                // The null-conditional leaves the device null when no recording data is available;
                // StoreImage receives that null.
                _recordingDataDevice = _recordingData?.Device;
            }

            // Typed dynamic so that the StoreSimData call below binds at run time to the IImage,
            // IVolume or IImageStack overload matching the actual object.
            dynamic dataObjectIn = DynamicCastToSimWriterAcceptedType(dataObject);
            try
            {
                if (dataObjectIn != null)
                {
                    // Incremented before storing, so the first image sees _counter 1 and gets the
                    // fallback image number 0.
                    Interlocked.Increment(ref _counter);
                    StoreSimData(dataObjectIn);
                }
            }
            catch (TargetInvocationException ex)
            {
                // Only TargetInvocationException is reported here before being rethrown; other
                // exceptions leave without OnError.
                OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                throw;
            }
            finally
            {
                // Releases the object even when storing throws; a null from the type test skips
                // the call.
                dataObjectIn?.Release();
            }
        }
        #endregion

        /// <summary>
        /// Returns the object itself when it is a ushort or float volume or image, or an image
        /// stack, and null otherwise. Volumes are tested before images, so an object implementing
        /// both is treated as a volume.
        /// </summary>
        protected static object DynamicCastToSimWriterAcceptedType(object dataObject)
        {
            
                switch (dataObject)
                {
                    case IVolume<ushort> volumeUshort:
                        return volumeUshort;
                    case IVolume<float> volumeFloat:
                        return volumeFloat;
                    case IImage<ushort> imageUshort:
                        return imageUshort;
                    case IImage<float> imageFloat:
                        return imageFloat;
            }

            return MiscStaticTools.IsImageStack(dataObject) ? dataObject : null;
        }

        #region FilterDataObject

        /// <summary>
        /// Called after component initialization to distribute pipeline objects according to their type and content
        /// </summary>
        /// <param name="dataObject">the pipeline object in question</param>
        /// <returns>True if the object is to be further processed, else false</returns>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Uses the same test as processing, so only objects that a StoreSimData overload can
            // handle reach ProcessDataObjectAction.
            var dataObjectIn = DynamicCastToSimWriterAcceptedType(dataObject);
            if (dataObjectIn != null)
                return FilterDataObjectResultType.PROCESSOBJECT;
            
            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override void FinishAction()
        {
            // Closes the output with a header carrying -1 for exposure and file index and an empty
            // array, using the current storage mode and frame count; _pkgCounter is advanced by
            // ref and then names the file.
            DPTempFile finalBlock = _simHelper.ToSIMFormat(new SIMFrameHeader() { ExposureNumber = -1, FileIndex = -1 }, entryMetaData: null, globalMetaData: null, new ArraySegment<int>(new int[] { }), _params.StorageMode, _params.FrameCount, ref _pkgCounter, true);
            // Objects arriving after this point are written by a new writer instance, while
            // _pkgCounter keeps its value.
            _simHelper = new SIMWriter(Logger);
            SimDataAvailable(finalBlock, _pkgCounter);
        }
        #endregion

        #region StoreImage

        /// <summary>
        /// Called when receiving an stored image object
        /// </summary>
        /// <param name="imageIn">the pipeline object in question</param>
        protected int StoreSimData<T>(IImage<T> imageIn)
        {
            // Returns int.MaxValue when the element type is unsupported or the parameters are
            // missing, and nothing is written.
            if (!CheckPrecondition<T>("StoreImage", "IImage"))
                return int.MaxValue;

            // Image number is the zero-based arrival order unless the image carries projection
            // info, whose Index takes precedence.
            int imageNumber = _counter - 1;

            if (imageIn is IProjectionInfo projInfo)
            {
                imageNumber = projInfo.Index;
            }

                SIMWriterParameter writerParameter = _params.GetWriterParam();
                DPTempFile res = _simHelper.StoreImage(imageIn, writerParameter, ref _pkgCounter, _params.LegacyProjectionMode,
                    null, _recordingDataDevice);

                // Single-frame files are named by image number, the others by package counter;
                // with no projection info the third image gives _counter 3, index 2 and
                // "<ImageBaseName>_0002.sim".
                if (_params.StorageMode == ImageStorageMode.SINGLEFRAME)
                {
                    //file offset has to be zero
                    SimDataAvailable(res, imageNumber);
                }
                else
                {
                    SimDataAvailable(res, _pkgCounter);
                }
            
            return imageNumber;
        }
        protected int StoreSimData<T>(IVolume<T> volumeIn)
        {
            Logger.Debug("Store Volume Called");
            // Returns 1 on a failed precondition, so a rejected volume is distinguishable from a
            // stored one, which returns int.MinValue.
            if (!CheckPrecondition<T>("StoreVolume", "IVolume"))
                return 1;

            // The change is written into _params, so later images, file naming and FinishAction
            // also use SINGLEFRAME with a frame count of 1.
            if (_params.StorageMode == ImageStorageMode.PACKAGE)
            {
                Logger.Info($"No PACKAGE mode for Volume Storage available, using SINGLEFRAME Mode instead");
                _params.StorageMode = ImageStorageMode.SINGLEFRAME;
                _params.FrameCount = 1;
            }

            Logger.Info($"StoreVolume: _params.FrameCount={_params.FrameCount}, volumeIn.SliceCount={volumeIn.SliceCount}");

            string voxelmaskMetaDataKey = "MAR_Voxelmask";
            var voxelmaskMetaDataIndex = volumeIn.GetMetaDataIndex(voxelmaskMetaDataKey);
            Logger.Debug($"Voxelmask index: {voxelmaskMetaDataIndex}");

            byte[] voxelmask = null;
            // The mask is only attached when the metadata entry exists and is a byte array; other
            // types are logged and dropped.
            if (voxelmaskMetaDataIndex != -1)
            {
                voxelmask = GetMetaData(voxelmaskMetaDataKey, voxelmaskMetaDataIndex) as byte[];
                if (voxelmask == null)
                {
                    Logger.Warn("Voxelmask of wrong type, will not be added to volume");
                }
            }

            string materialInformationMetaDataKey = "materialinformation";
            var materialInformationMetaDataIndex = volumeIn.GetMetaDataIndex(materialInformationMetaDataKey);
            Logger.Debug($"Material information index: {materialInformationMetaDataIndex}");

            string materialInformation = null;
            if (materialInformationMetaDataIndex != -1)
            {
                // A missing or empty value leaves an empty string. It is reset to null so that it
                // is skipped instead of reaching XElement.Parse further down.
                materialInformation = GetMetaData<string>(materialInformationMetaDataKey, materialInformationMetaDataIndex, string.Empty);
                if (string.IsNullOrEmpty(materialInformation))
                {
                    materialInformation = null;
                    Logger.Debug("Material information of wrong type, will not be added to volume");
                }
            }

            //QMYJ-741: Set RotationCenter and IncisalPoint
            var rotationCenter = GetMetaData<double[]>("RotationCenter", volumeIn.GetMetaDataIndex("RotationCenter"), null);
            var incisalPoint = GetMetaData<double[]>("IncisalPoint", volumeIn.GetMetaDataIndex("IncisalPoint"), null);
            // NaN stands for absent; only a real value is added further down.
            var structureElementPosition = GetMetaData<float>("QualityCheck3D_ZPosMM_StructureElement", index: -1, defValue: float.NaN);

            // Null when the take date and time cannot be combined and parsed.
            DateTime? takeDateTime = GetTakeDateTime();

            if (_recordingDataEnd == null)
            {
                try
                {
                    _recordingDataEnd = this.GetRecordingEnd();
                }
                catch (Exception ex)
                {
                    Logger.Warn(ex.Message);
                }
            }

            // Track data blob passed unchanged to StoreVolume along with the recording begin and
            // end data.
            var _recordingDataBlob = this.GetTrackDataBlob();

            //List of parameters   
            var param = _params.GetWriterParam();

            // Key and value pairs handed to StoreVolume, in the order they are added below.
            var metaData = new List<KeyValuePair<string, object>>();

            #region Add MetaInformation
            if (voxelmask != null)
            {
                metaData.Add(new KeyValuePair<string, object>("MAR_Voxelmask", voxelmask));
            }

            if (materialInformation != null)
            {
                // Malformed XML throws here, and the exception leaves this method before anything
                // is written for the volume.
                var materialInformationXElement = XElement.Parse(materialInformation);
                metaData.Add(new KeyValuePair<string, object>("MaterialInformation", materialInformationXElement));
            }

            // Passed to StoreVolume as an empty list.
            List<KeyValuePair<string, object>> packageInfo = new List<KeyValuePair<string, object>>();

            #region Add StitchingInfo
            if (rotationCenter != null)
            {
                metaData.Add(new KeyValuePair<string, object>("RotationCenter", rotationCenter));
            }
            if (incisalPoint != null)
            {
                metaData.Add(new KeyValuePair<string, object>("IncisalPoint", incisalPoint));
            }
            #endregion

            if (!float.IsNaN(structureElementPosition))
            {
                metaData.Add(new KeyValuePair<string, object>("QualityCheck3D_ZPosMM_StructureElement", structureElementPosition));
            }
            if (takeDateTime.HasValue)
            {
                // Formatted as "yyyy-MM-dd HH:mm:ss", the same pattern GetTakeDateTime parses.
                metaData.Add(new KeyValuePair<string, object>("TakeTime", takeDateTime.Value.ToString("yyyy-MM-dd HH:mm:ss")));
            }
            if (_recordingDataEnd != null)
            {
                metaData.Add(new KeyValuePair<string, object>("XRayDuration", _recordingDataEnd.Dose.XrayDuration));
            }

            bool gpuDisabled = GetMetaData<bool>("Global_GPU_Disabled", -1, false);
            // Always added, with false when the metadata is absent.
            metaData.Add(new KeyValuePair<string, object>("Global_GPU_Disabled", gpuDisabled));

            var spinfo = FillStitchingInfo(volumeIn);
            // Stitching information is always attached, serialized as a blob.
            metaData.Add(new KeyValuePair<string, object>("StitchingDpInfoBlob", XmlHelper<StitchingDpInfo>.SerializeToBlob(spinfo)));

            var overlap = GetMetaData<double?>("LBShift", -1);
            if (overlap != null)
            {
                // Rounded to six decimals, so 1.23456789 is stored as 1.234568.
                double zAxisOverlap = Math.Round(overlap.Value, 6);
                metaData.Add(new KeyValuePair<string, object>("LBShift", zAxisOverlap));
            }
            

            #endregion

            // Treated as valid when the metadata entry is missing.
            bool xrayCountValid = GetMetaData("xraycountvalid",-1,true);
            List<DPTempFile> volumeSlicesData = _simHelper.StoreVolume(volumeIn, param, ref _pkgCounter, _recordingData,
                _recordingDataEnd, _recordingDataBlob, metaData, packageInfo, xrayCountValid, _params.LegacyProjectionMode);
            Logger.Info($"StoreVolume returned {volumeSlicesData.Count} arrays for {volumeIn.SliceCount} slices");

            // Each returned temp file is emitted with its list position as index, giving files
            // _0000, _0001 and so on; the count can differ from SliceCount, which is why both are
            // logged.
            for (int volumeSliceIndex = 0; volumeSliceIndex < volumeSlicesData.Count; volumeSliceIndex++)
            {
                var volumeSliceData = volumeSlicesData[volumeSliceIndex];
                SimDataAvailable(volumeSliceData, volumeSliceIndex);
            }
            return int.MinValue;
        }

        private DateTime? GetTakeDateTime()
        {
            try
            {
                // A null _recordingData or a missing or differently formatted value throws, and
                // the catch turns any such failure into null.
                string date = _recordingData.Image.TakeDate;
                string time = _recordingData.Image.TakeTime;
                return DateTime.ParseExact(string.Concat(date, " ", time), "yyyy-MM-dd HH:mm:ss",
                    CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }

        private StitchingDpInfo FillStitchingInfo(IDPDataObject volumeIn)
        {
            StitchingDpInfo packageInfo = new StitchingDpInfo();

            // Blocks on the task with .Result; a failure surfaces as an AggregateException out of
            // this method and StoreSimData.
            var _projMatrixStorage = this.GetProjectionMatrixStorageAsync(GetCancellationToken())
              .Result; // QMYJ-3054: Use .Result instead of .Await() because .Await() would cause the pipeline code not executing synchronously

            var _trackDataStorage = this.GetTrackDataAsync(GetCancellationToken(), 0)
              .Result; // QMYJ-3054: Use .Result instead of .Await() because .Await() would cause the pipeline code not executing synchronously

            // Calibration data is exported from the projection matrix storage.
            packageInfo.GeoCalibData = _projMatrixStorage.ExportProjectionMatrixList();

            // Clipping values come from the volume metadata, defaulting to 0, 1 and 1 when absent.
            packageInfo.ClippingParameters.ClipMin = GetMetaData<float>("LUT_ClipMin", volumeIn.GetMetaDataIndex("LUT_ClipMin"),0.0f);
            packageInfo.ClippingParameters.ClipMax = GetMetaData<float>("LUT_ClipMax", volumeIn.GetMetaDataIndex("LUT_ClipMax"), 1.0f);
            packageInfo.ClippingParameters.NormVal = GetMetaData<float>("LUT_ClipNorm", volumeIn.GetMetaDataIndex("LUT_ClipNorm"), 1f);

            // Unbinned sensor values from track data; the pixel size is scaled and the size
            // replaced after the binning is known.
            packageInfo.SensorInfo.PixelSize.Width = _trackDataStorage.GetConstants().GetPixelSize();
            packageInfo.SensorInfo.PixelSize.Height = _trackDataStorage.GetConstants().GetPixelSize();

            packageInfo.SensorInfo.Size.Width = (int)_trackDataStorage.GetConstants().GetSensorWidth();
            packageInfo.SensorInfo.Size.Height = (int)_trackDataStorage.GetConstants().GetSensorHeight();

            int XBinningValue = 1;
            int YBinningValue = 1;

            // Mode 0x11 keeps 1 by 1, 0x12 doubles only X, 0x44 and 0x88 give 4 and 8 on both
            // axes, and 0x22, any other value or a missing entry gives 2 by 2.
            switch (GetMetaData<uint>("BinningMode", -1, 0x22))
            {
                case 0x11:
                    break;
                case 0x12:
                    XBinningValue = 2;
                    break;
                case 0x22:
                default:
                    XBinningValue = 2;
                    YBinningValue = 2;
                    break;
                case 0x44:
                    XBinningValue = 4;
                    YBinningValue = 4;
                    break;
                case 0x88:
                    XBinningValue = 8;
                    YBinningValue = 8;
                    break;
            }


            //distance between pixel centers is factor 2 for 2x2 binning for example
            packageInfo.SensorInfo.PixelSize.Width = packageInfo.SensorInfo.PixelSize.Width * XBinningValue;
            // For example a pixel size of 0.1 with mode 0x44 becomes 0.4 on both axes.
            packageInfo.SensorInfo.PixelSize.Height = packageInfo.SensorInfo.PixelSize.Height * YBinningValue;

            // Frame size metadata overrides the computed size; the fallback divides the sensor
            // dimension by the binning, so a width of 2000 with 2 by 2 binning gives 1000.
            packageInfo.SensorInfo.Size.Width = GetMetaData<int>("DeviceFrameHeight", -1, (int)(_trackDataStorage.GetConstants().GetSensorWidth()/XBinningValue));
            packageInfo.SensorInfo.Size.Height = GetMetaData<int>("DeviceFrameWidth", -1, (int)(_trackDataStorage.GetConstants().GetSensorHeight()/YBinningValue));

            // "FirstImageROI" comes from the diaphragm correction; a chain without one radiates the whole frame.
            var firstImageRoi = GetMetaData("FirstImageROI", -1, (IRoi)new BasicRoi(0, 0, packageInfo.SensorInfo.Size.Width, packageInfo.SensorInfo.Size.Height));

            // Radiated area edges come from the ROI origin and its EndX and EndY values.
            packageInfo.RadiatedArea.Left = firstImageRoi.X;
            packageInfo.RadiatedArea.Right = firstImageRoi.EndX();
            packageInfo.RadiatedArea.Top = firstImageRoi.Y;
            packageInfo.RadiatedArea.Bottom = firstImageRoi.EndY();
            return packageInfo;
        }

        #endregion
        #region ImageStack-DataHandling

        /// <summary>
        /// Called when receiving an stored image stack or volume object
        /// </summary>
        /// <param name="imagestack">the pipeline object in question</param>
        protected int StoreSimData<T, TSliceType>(IImageStack<T, TSliceType> imagestack)
        {
            // The stack already advanced _counter once; each slice takes its own number.
            Interlocked.Decrement(ref _counter);
            // Process already added one for the stack; after the decrement each of N slices adds
            // one, so the counter grows by N overall. Each slice is dispatched dynamically to the
            // image or volume overload.
            foreach (var slice in imagestack.GetSlices())
            {
                Interlocked.Increment(ref _counter);
                StoreSimData((dynamic)slice);
            }
            return int.MinValue;
        }

        private bool CheckPrecondition<T>(string context, string generic)
        {
            // Both checks are evaluated before combining, so each failing condition writes its own
            // warning.
            var dataIsOk = IsDataTypeOk<T>(context, generic);

            var parameterIsOk = _params != null;
            if (!parameterIsOk)
            {
                Logger.Warn($"{context}: _params is null (initialize did not complete)");
            }

            return dataIsOk && parameterIsOk;
        }

        private bool IsDataTypeOk<T>(string context, string generic)
        {
            // Only ushort and float element types are accepted; anything else is logged and
            // rejected.
            if (typeof(T) == typeof(ushort) || typeof(T) == typeof(float))
            {
                return true;
            }

            Logger.Warn("{0}: Unknown DataIn Type for \"{1}\", no further processing",context, generic);
            return false;
        }

        /// <summary>
        /// Byte-array variant: nothing happens for null data or in memory-only mode; write failures
        /// are logged, and the event is raised regardless of them.
        /// </summary>
        private void SimDataAvailable(byte[] data, int index = 0)
        {
            if (data == null)
                return;

            if (!_params.MemoryOnly)
            {
                try
                {
                    using (FileStream fs = new FileStream(GetFileName(index), FileMode.Create))
                    {
                        fs.Write(data, 0, data.Length);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                }

                var dataType = _params.ResultType;

                OnDataAvailable(data, dataType, _params.ImageBaseName);
            }
        }

        /// <summary>
        /// Temp-file variant: an existing file of the same name is deleted before copying, failures
        /// are only logged, and the event is raised even in memory-only mode.
        /// </summary>
        private void SimDataAvailable(DPTempFile tmpFile, int index = 0)
        {
            if (tmpFile == null)
                return;

            if (!_params.MemoryOnly)
            {
                try
                {
                    var fileName = GetFileName(index);
                    if (File.Exists(fileName))
                    {
                        Logger.Warn("File " + fileName + " exists, trying to delete");
                        File.Delete(fileName);
                    }

                    tmpFile.CopyTo(fileName);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                }
            }

            var dataType = _params.ResultType;

            OnDataAvailable(tmpFile, dataType, _params.ImageBaseName);
        }

        /// <summary>
        /// All three known modes produce "&lt;ImageBaseName&gt;_&lt;index&gt;.sim" in TargetDir
        /// with the index padded to four digits, so 7 gives "_0007"; any other mode throws, which
        /// the callers' catch blocks log.
        /// </summary>
        private string GetFileName(int index)
        {
            switch (_params.StorageMode)
            {
                case ImageStorageMode.PACKAGE:
                    return Path.Combine(_params.TargetDir, $@"{_params.ImageBaseName}_{index:D4}.sim");
                case ImageStorageMode.SINGLEFRAME:
                case ImageStorageMode.MULTIFRAME:
                    var fileName = $@"{_params.ImageBaseName}_{index:D4}.sim";
                    return Path.Combine(_params.TargetDir, fileName);
                default:
                    throw new ArgumentOutOfRangeException(nameof(_params.StorageMode), _params.StorageMode, "Invalid Storage Mode");
            }

        }
        #endregion
    }
    #endregion
}
