/*
 * Turns incoming calibration results into device calibration files. Each object is an image, a
 * blemish map, a projection matrix store or an Ajat calibration. A matching handler turns it into
 * a binary payload plus an XMLInfo header holding the main type, subtype, vendor device ID and
 * sensor serial number. The pair is wrapped in a DeviceCalibrationFile and published through
 * OnDataAvailable. Unless MemoryOnly is set, it is also written to a numbered .bin file in the
 * target directory. Initialize must run first, because it loads the parameters and, for file
 * output, resolves the directory and builds the shared name counters. Handlers read the
 * recording-begin data cached on the first object, and several of them overwrite _params.SubType,
 * so a subtype chosen for one object is the starting value for the next.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.SIMHandler;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Evvovik.DataProcessing.Plugins.CalibrationFileDataSink
{
    /// <summary>
    /// Represents the CalibrationFileDataSink class.
    /// </summary>
    /// <seealso cref="Evvovik.DataProcessing.Base.ComponentTypes.BasicDPComponentTQ" />
    /// <seealso cref="Evvovik.DataProcessing.Base.ComponentTypes.IDataSink" />
    [DPComponent(ComponentType = typeof(CalibrationFileDataSink), ReqVersion = 1, OverwritesInput = false)]
    public class CalibrationFileDataSink : BasicDPComponentTQ, IDataSink
    {
        /// <summary>
        /// Running number per file kind, used to build unique file names. Keys are GetMetadataKey
        /// results for every main/sub type pair, plus "BlemishList" and "AcqStats". It is created
        /// only when files are written, and every read-and-increment happens under a lock on the
        /// dictionary itself.
        /// </summary>
        private Dictionary<string, int> _calibCounter;
        /// <summary>
        /// Deserialized in Initialize. TargetDir is replaced by the combined path there, and
        /// SubType is rewritten by the image, blemish and geo handlers.
        /// </summary>
        private CalibrationFileDataSinkParameter _params;
        /// <summary>
        /// Filled on the first processed object and reused afterwards. It supplies the serial
        /// numbers, filter type, volume area and recording kind.
        /// </summary>
        private RecordingBeginV2 _recordingDataBegin;
        /// <summary>
        /// Re-read from metadata for each object before the handler runs, so the header always
        /// carries the current value.
        /// </summary>
        private VendorDeviceID _vendorDeviceID;

        #region Implementation and derived from BasicDPComponentTQ base class

        /// <summary>
        /// Initializes a DPComponent.
        /// </summary>
        /// <param name="name">Name of the DPComponent.</param>
        /// <param name="xmlConfig">Xml instance containing the DPComponent's configuration.</param>
        /// <param name="globalMetaData">Global DataStorage containing MetaData for the whole processing chain.</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            // Base initialization comes first, since the parameter and metadata helpers used below
            // belong to the base component.
            base.Initialize(name, xmlConfig, globalMetaData, -1, 1000);

            //Load Parameter
            _params = DeserializeParams<CalibrationFileDataSinkParameter>(xmlConfig, true);

            //Create Directory for storing Calibration Files
            try
            {
                // In MemoryOnly mode no directory or counters are set up and _calibCounter stays
                // null. Each later use of it sits behind the same MemoryOnly check.
                if (!_params.MemoryOnly)
                {
                    var baseDir = GetStringFromMetaData("baseDirectory", -1);
                    // The configured TargetDir is taken relative to the "baseDirectory" metadata
                    // value. For example, "D:\run" and the default "Cali" give "D:\run\Cali". A
                    // rooted TargetDir is returned unchanged by Path.Combine.
                    _params.TargetDir = Path.Combine(baseDir, _params.TargetDir);
                    if (!Directory.Exists(_params.TargetDir))
                    {
                        try
                        {
                            Directory.CreateDirectory(_params.TargetDir);
                        }
                        catch (Exception e)
                        {
                            // Wraps the IO failure with the directory name. The outer catch then
                            // reports it through OnError, so OnInitialized is not called.
                            throw new DataProcessingException($"CalibrationFileDataSink: Error while creating Directory \"{_params.TargetDir}\": {e.Message}");
                        }
                    }

                    //Init Counter
                    _calibCounter = new Dictionary<String, Int32>();
                    // One counter per main/sub enum pairing, all starting at 0. Dictionary.Add
                    // throws if two pairings produce the same key, and that ends initialization
                    // through the catch below.
                    foreach (CALIB_MAIN_TYPE calibMainType in Enum.GetValues(typeof(CALIB_MAIN_TYPE)))
                    {
                        foreach (CALIB_SUB_TYPE calibSubType in Enum.GetValues(typeof(CALIB_SUB_TYPE)))
                        {
                            _calibCounter.Add(DeviceCalibrationFile.GetMetadataKey(calibMainType, calibSubType), 0);
                        }
                    }

                    // Separate counters for the blemish list and acquisition statistics text files
                    // written by the logging helpers.
                    _calibCounter.Add("BlemishList", 0);
                    _calibCounter.Add("AcqStats", 0);
                }

                // Reached only when parameters, directory and counters were all set up without an
                // exception.
                OnInitialized();
            }
            catch (Exception ex)
            {
                // Any exception during initialization is reported here instead of leaving this
                // method.
                OnError(ex, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }
        }

        /// <summary>
        /// Processes the data object task. This Method returns true if the processing of the object was successful
        /// </summary>
        /// <param name="inputObject">Object to be processed.</param>
        /// <returns>
        ///   <c>true</c> if data available and premature exit should be applied.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// _params is null
        /// </exception>
        public bool ProcessDataObjectTask(object inputObject)
        {
            // Initialize must have run and deserialized the parameters before any object is
            // processed.
            if (_params == null)
            {
                throw new InvalidOperationException("_params is null");
            }
            //Get Main and Subtype
            //Get SerialNo
            if (_recordingDataBegin == null)
            {
                // Blocks for the recording-begin data with a 500 timeout. It is fetched once and
                // cached for later objects; the termination check below runs for every object.
                _recordingDataBegin = this.GetRecordingBeginV2Async(GetCancellationToken(), 500).Result;
            }

            //Check if End of Acquisition is regular
            //Else result could be broken and should not to be stored by default.
            var recDataEnd = this.GetRecordingEnd();
            // A missing recording end only logs a warning and processing continues. A present end
            // with a bad state stops the object.
            if (recDataEnd == null)
            {
                Logger.Warn("no RecordingDataEnd xml avalaible, no regular termination. Not creating CalibFile");
                // info not available, we cannot go on.
                // do not take this as an error, because in case of STL hardware failure, no RecDataEnd is sent either.
            }
            else if (recDataEnd.Dose.TerminationState != P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK)
            {
                var errMsg = $"Found TerminationState {recDataEnd.Dose.TerminationState}, expected P2K_TERMINATION_OK. Not creating CalibFile";
                // An abnormal termination stops this object, and each later object of the
                // recording is stopped the same way.
                OnError(new DataProcessingException(errMsg), LogLevel.ERROR, GetTranslator().ACQ_ABNORMALTERMINATION);
                // Returning false publishes nothing and writes no file for this object.
                return false;
            }

            // Falls back to SENSOR_NONE when no vendor device ID is in the metadata.
            _vendorDeviceID = GetMetaData("VendorDeviceID", -1, defValue: VendorDeviceID.SENSOR_NONE);

            //Process Input
            byte[] calibdata = null;

            // The handler is kept as a delegate so that its method name can be logged if it yields
            // no header. The lambdas capture calibdata, which is set through the out parameter
            // only when the delegate is invoked.
            Func<XMLInfo> invokeMethod2;
            switch (inputObject)
            {
                // Any IImageInfo goes to ImageBasedFile, but only float and UInt16 images produce
                // a payload there.
                case IImageInfo _: // Image Based Files
                    Logger.Debug("Received IImageInfo for processing");
                    invokeMethod2 = () => ImageBasedFile(inputObject as IImageInfo, out calibdata);
                    break;

                case BlemishMap _: // Blemish Map
                    Logger.Debug("Received BlemishMap for processing");
                    invokeMethod2 = () => BlemishMapFile(inputObject as BlemishMap, out calibdata);
                    break;

                case ProjectionMatrixStorage _: //GeoCalib
                    Logger.Debug("Received ProjectionMatrixStorage for processing");
                    invokeMethod2 = () => GeoCalib(inputObject as ProjectionMatrixStorage, out calibdata);
                    break;

                case AjatCalibration _: // Ajat Calib
                    Logger.Debug("Received AjatCalibration for processing");
                    invokeMethod2 = () => AjatCalib((AjatCalibration)inputObject, out calibdata);
                    break;

                default:
                    // FilterDataObject already rejects every other type, so this branch is reached
                    // only by direct callers of this public method.
                    Logger.Error("Invalid inputObject");
                    return false;
            }

            // Exceptions from a handler are not caught here and leave this method. One example is
            // the DataProcessingException from GetSensorSerialNo when device data is missing.
            var xmlInfo = invokeMethod2();
            if (xmlInfo == null)
            {
                Logger.Error($"Error while processing Input with method {invokeMethod2.Method.Name}");
                return false;
            }

            // calibdata may still be null here, for an image that is neither float nor UInt16.
            var calibrationFile = new DeviceCalibrationFile(xmlInfo, calibdata);

            //Store in File
            if (!_params.MemoryOnly)
            {
                string subtypeFile;
                lock (_calibCounter)
                {
                    // The key uses the types after the handler ran, so a subtype rewritten by the
                    // handler selects its own counter. A pair that was not among the enum values
                    // enumerated in Initialize has no entry, and the indexer then throws
                    // KeyNotFoundException.
                    var actID = _calibCounter[DeviceCalibrationFile.GetMetadataKey(xmlInfo.CalibType.MainType, xmlInfo.CalibType.SubType)];
                    _calibCounter[DeviceCalibrationFile.GetMetadataKey(xmlInfo.CalibType.MainType, xmlInfo.CalibType.SubType)] = actID + 1;

                    // For example, main type CALIB_TYPE_XRAY, subtype BLEMISH_B2x2 and counter 3
                    // give "CALIB_TYPE_XRAY_BLEMISH_B2x2_3.bin", and the counter becomes 4. The
                    // number is reserved inside the lock, so concurrent objects get distinct names
                    // while writing outside it.
                    subtypeFile = Path.Combine(_params.TargetDir, $"{xmlInfo.CalibType.MainType}_{xmlInfo.CalibType.SubType}_{actID}.bin");
                }
                // FileMode.Create overwrites an existing file of the same name. Counters restart
                // at 0 on every Initialize.
                using (var fs = new FileStream(subtypeFile, FileMode.Create))
                {
                    var binaryData = calibrationFile.ConvertToByteArray();
                    fs.Write(binaryData, 0, binaryData.Length);
                }
            }

            // The quality check runs after the file is already written, so a rejected geo
            // calibration still leaves its .bin on disk.
            if (inputObject is ProjectionMatrixStorage)
            {
                // -1.0 marks a missing quality factor.
                var sGeo = GetMetaData("GeoCalibOverallQF", -1, defValue: -1.0);

                // A negative or missing factor stops the object without publishing anything.
                if (sGeo < 0)
                {
                    Logger.Error($"QualityFactor < 1");
                    return false;
                }

                // A factor strictly between 0 and 0.7, e.g. 0.5, is published as
                // CalibrationFileInvalid. Exactly 0, or 0.7 and above, falls through to the normal
                // result type.
                if (sGeo > 0 && sGeo < 0.7)
                {
                    OnDataAvailable(calibrationFile, DataObjectResultType.CalibrationFileInvalid);
                    return true;
                }
            }
            // Image, blemish and Ajat results always arrive here when their handler succeeded.
            OnDataAvailable(calibrationFile, DataObjectResultType.CALIBRATION_DATA);
            return true;
        }

        /// <summary>
        /// Filter DataObject. This Method returns true if the DataObject can be processed
        /// </summary>
        /// <param name="dataObject">Dataobject.</param>
        /// <returns>
        /// true if call ProcessDataObject else false
        /// </returns>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only the four types handled in ProcessDataObjectTask are passed on for processing.
            switch (dataObject)
            {
                case IImageInfo _:
                case BlemishMap _:
                case ProjectionMatrixStorage _:
                case AjatCalibration _:
                    return FilterDataObjectResultType.PROCESSOBJECT;

                default:
                    // Every other object is flagged with a warning result instead of being
                    // processed.
                    return FilterDataObjectResultType.UNEXPECTED_WARN;
            }
        }

        /// <summary>
        /// Typed Data Object Action
        /// </summary>
        /// <param name="dataObject">Dataobject</param>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            // The boolean result is dropped. Failures have already been logged or reported through
            // OnError inside the task.
            ProcessDataObjectTask(dataObject);
        }

        #endregion Implementation and derived from BasicDPComponentTQ base class

        #region Additional DPComponent Properties

        /// <summary>
        /// Occurs when [on data available].
        /// </summary>
        event EventHandler<DataAvailableEventArguments> IDataSink.DataAvailable
        {
            // The interface event forwards subscriptions to the base class DataAvailable event,
            // which OnDataAvailable raises.
            add { DataAvailable += value; }
            remove { DataAvailable -= value; }
        }

        #endregion Additional DPComponent Properties

        #region Helper Methods

        /// <summary>
        /// Appends an element named tagName holding the value's text and a DataType attribute with
        /// the value's runtime type. The thread culture is invariant while the value is formatted,
        /// so a double is written with '.' as the decimal separator. value must not be null,
        /// because GetType is called on it.
        /// </summary>
        private void AddMetaData<T>(ref XElement metaDataDoc, string tagName, T value)
        {
            // save current culture, change temporarily to invariant culture when parsing.
            var cultureTemp = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            var tag = new XElement(tagName, value.ToString());
            // The Type object becomes its full name, e.g. "System.Double".
            tag.Add(new XAttribute("DataType", value.GetType()));
            metaDataDoc.Add(tag);

            //restore culture
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureTemp;
        }

        #endregion Helper Methods

        #region Handler for different data types

        /// <summary>
        /// The subtype is not changed here: the header takes main type and subtype straight from
        /// the configuration.
        /// </summary>
        private XMLInfo AjatCalib(AjatCalibration ajatCalibration, out byte[] ajatCalibrationBlob)
        {
            // The handler fills the out blob that ProcessDataObjectTask stores as the payload.
            AjatCalibrationFileHandler.WriteAjatCalibration(ajatCalibration, out ajatCalibrationBlob);

            return new XMLInfo(_params.MainType, _params.SubType, _vendorDeviceID, GetSensorSerialNo(), "1.0");
        }

        private XMLInfo BlemishMapFile(BlemishMap blemishmap, out byte[] blemishBlob)
        {
            // The payload is the serialized map itself. The rest of this method only picks the
            // subtype and emits log outputs.
            blemishBlob = blemishmap.WriteBlemishMap();

            //Set Metadata
            var genericImageProcessingTaskImageBinning = GetMetaData("BinningMode", -1);

            // Without a "BinningMode" entry the configured subtype is kept unchanged.
            if (genericImageProcessingTaskImageBinning != null)
            {
                // Maps the binning code to a blemish subtype, e.g. 0x22 to BLEMISH_B2x2. Any
                // unlisted code falls back to BLEMISH_B1x1. The result stays in _params for later
                // objects.
                switch ((uint)genericImageProcessingTaskImageBinning)
                {
                    case 0x00000011:
                        _params.SubType = CALIB_SUB_TYPE.BLEMISH_B1x1;
                        break;

                    case 0x00000022:
                        _params.SubType = CALIB_SUB_TYPE.BLEMISH_B2x2;
                        break;

                    case 0x00000044:
                        _params.SubType = CALIB_SUB_TYPE.BLEMISH_B4x4;
                        break;

                    case 0x00000088:
                        _params.SubType = CALIB_SUB_TYPE.BLEMISH_B8x8;
                        break;

                    default:
                        _params.SubType = CALIB_SUB_TYPE.BLEMISH_B1x1;
                        break;
                }
            }

            // The blemish list is always produced, while statistics depend on a metadata flag.
            LogBlemishList(blemishmap);

            // Statistics are off unless the "BlemishMapStatistics" metadata is present and true.
            if (GetMetaData("BlemishMapStatistics", -1, false))
            {
                LogBlemishStatistics(blemishmap);
            }

            // The header uses the subtype chosen above.
            return new XMLInfo(_params.MainType, _params.SubType, _vendorDeviceID, GetSensorSerialNo(), "1.0");
        }

        private XMLInfo GeoCalib(ProjectionMatrixStorage pmatStore, out byte[] calibdata)
        {
            // A null store fails fast before any metadata is read or published.
            if (pmatStore == null) throw new ArgumentNullException(nameof(pmatStore));

            int geoCalibId;

            // As nor CalibTool nor geocalib tool is extracting series, we need to get it from the tracking.
            var trackData = this.GetTrackData(-1, true, false);

            // The ID from tracking data wins. The store's own CalibID is used only when no
            // tracking data exists.
            if (trackData != null)
            {
                geoCalibId = trackData.GetProgPars().GetGeoCalibID();
            }
            else
            {
                geoCalibId = pmatStore.CalibID;
            }

            // The subtype comes from the geo calibration ID, replacing the configured one for this
            // and later objects.
            _params.SubType = CheckPreRequisites.GetGeoCalibSubType(geoCalibId);

            var debugMetaNames = new[] {
                "GeoLog",
                "ModelLog",
                "PointLog",
                "HomographyLog",
                "VolumePositionLog"
            };
            // Each debug log found in metadata is published on its own as a LOG_FILE under its
            // metadata name. Missing entries are skipped.
            foreach (var metaName in debugMetaNames)
            {
                var logFile = GetMetaData(metaName, -1, (byte[])null);
                if (logFile != null)
                {
                    OnDataAvailable(logFile, DataObjectResultType.LOG_FILE, metaName);
                }
            }

            // trackData is passed on as fetched and may be null when the store's ID was used.
            calibdata = pmatStore.ToByteBlob(trackData);

            return new XMLInfo(_params.MainType, _params.SubType, _vendorDeviceID, GetSensorSerialNo(), "1.0");
        }

        /// <summary>
        /// Builds two pieces of an enum name: a base subtype ("SHADING" with an optional filter
        /// suffix, or "BLEMISH") and a binning suffix. It returns false and empty strings when
        /// inType is in neither range.
        /// </summary>
        private bool GetCalibrationSubType(CALIB_SUB_TYPE inType, out string subtype, out string binMode)
        {
            // Missing binning metadata defaults to 0x11, giving "_B1x1".
            var genericImageProcessingTaskImageBinning = GetMetaData("BinningMode", -1, 0x11u);

            switch (genericImageProcessingTaskImageBinning)
            {
                case 0x00000011:

                    //X1Y1
                    binMode = "_B1x1";
                    break;

                case 0x00000022:

                    //X2Y2
                    binMode = "_B2x2";
                    break;

                case 0x00000044:

                    //X4Y4
                    binMode = "_B4x4";
                    break;

                case 0x00000088:

                    //X8Y8
                    binMode = "_B8x8";
                    break;

                default:
                    binMode = "_B1x1";
                    break;
            }

            // Both bounds are exclusive and compare enum ordinal values, so DARK_P1 itself is not
            // treated as shading.
            if ((inType > CALIB_SUB_TYPE.CALIB_SUB_TYPE_DARK_P1) && (inType < CALIB_SUB_TYPE.CALIB_SUB_TYPE_BLEMISH_MAP_CLASS1))
            {
                subtype = "SHADING";
                // No filter suffix is added when recording-begin data or its filter type is
                // missing.
                if (_recordingDataBegin?.Diaphragm.FilterType != null)
                {
                    switch (_recordingDataBegin.Diaphragm.FilterType)
                    {
                        // With the Cu 1 mm filter, only the two Filt0 subtypes get a suffix: p1
                        // gives "_1CU" and p2 gives "_05CU".
                        case P2K_EO_FCTID_TYPE.FCT_VAL_EO_DIAPHRAGM_FILTRATION_FILTERED_CU1mm:
                            if (inType == CALIB_SUB_TYPE.CALIB_SUB_TYPE_XRAY_Filt0_p1) subtype += "_1CU";
                            if (inType == CALIB_SUB_TYPE.CALIB_SUB_TYPE_XRAY_Filt0_p2) subtype += "_05CU";
                            break;

                        // The aluminium filters add their suffix regardless of which shading
                        // subtype came in.
                        case P2K_EO_FCTID_TYPE.FCT_VAL_EO_DIAPHRAGM_FILTRATION_FILTERED_AL4mm:
                            subtype += "_1CU";
                            break;

                        case P2K_EO_FCTID_TYPE.FCT_VAL_EO_DIAPHRAGM_FILTRATION_FILTERED_AL4mm_CU06mm:
                            subtype += "_05CU";
                            break;
                    }
                }
                return true;
            }
            // Inclusive range, so a subtype already set to a binned blemish value such as
            // BLEMISH_B4x4 maps back to "BLEMISH".
            if ((inType >= CALIB_SUB_TYPE.BLEMISH_B1x1) && (inType <= CALIB_SUB_TYPE.BLEMISH_B8x8))
            {
                subtype = "BLEMISH";

                return true;
            }

            // Both out values must be assigned on every path, so the failure path clears them too.
            Logger.Warn("Unknown SubType for ImageBased Files");
            subtype = string.Empty;
            binMode = string.Empty;

            return false;
        }

        /// <summary>
        /// Every handler calls this for its header, so a recording-begin without device data stops
        /// each object with a DataProcessingException.
        /// </summary>
        private string GetSensorSerialNo()
        {
            if (_recordingDataBegin?.Device == null)
            {
                throw new DataProcessingException("ImageBasedFile: Missing RecordingBeginV2.Device");
            }
            return _recordingDataBegin.Device.SensorSerialNo;
        }

        private XMLInfo ImageBasedFile(IImageInfo shadingImage, out byte[] calibdata)
        {
            // Pixel types other than float and UInt16 leave the payload null.
            calibdata = null;

            if (shadingImage is IImage<float> pixels)
            {
                calibdata = ProcessImage(pixels);
            }
            else if (shadingImage is IImage<UInt16> image)
            {
                calibdata = ProcessImage(image);
            }

            // The return value is ignored. On failure both parts are empty, so the name built
            // below holds at most a volume suffix.
            GetCalibrationSubType(_params.SubType, out string subtype, out string binMode);

            // Volume-area suffixes apply only to the X-ray main type. A missing position only logs
            // a warning and adds nothing.
            if (_params.MainType == CALIB_MAIN_TYPE.CALIB_TYPE_XRAY)
            {
                if (_recordingDataBegin?.Position == null)
                {
                    Logger.Warn("ImageBasedFile: Missing RecordingBeginV2.Position");
                }
                else
                {
                    // The suffix is added only when the subtype lies outside both the
                    // DARK_P1..XRAY_FiltPost_p2 range and the BLMISH_XRAY..BLEMISH_MAP_CLASS2
                    // range.
                    if ((_params.SubType < CALIB_SUB_TYPE.CALIB_SUB_TYPE_DARK_P1) ||
                        (_params.SubType > CALIB_SUB_TYPE.CALIB_SUB_TYPE_XRAY_FiltPost_p2))
                    {
                        if ((_params.SubType < CALIB_SUB_TYPE.CALIB_SUB_TYPE_BLMISH_XRAY) ||
                            (_params.SubType > CALIB_SUB_TYPE.CALIB_SUB_TYPE_BLEMISH_MAP_CLASS2))
                        {
                            // Each listed volume area appends its own suffix. Any other area adds
                            // nothing.
                            switch (_recordingDataBegin.Position.VolumeArea)
                            {
                                case P2K_EO_FCTID_TYPE.FCT_VAL_EO_DPIM_GEOMETRY_VOLUME_AREA_8x5:
                                    subtype += "_5x5";
                                    break;

                                case P2K_EO_FCTID_TYPE.FCT_VAL_EO_DPIM_GEOMETRY_VOLUME_AREA_OSTA:
                                    subtype += "_8x8";
                                    break;

                                case P2K_EO_FCTID_TYPE.FCT_VAL_EO_DPIM_GEOMETRY_VOLUME_AREA_13x12:
                                    subtype += "_11x10";
                                    break;
                            }
                        }
                    }
                }
            }

            // The binning suffix always comes last, e.g. "SHADING" + "_1CU" + "_B1x1" gives
            // "SHADING_1CU_B1x1".
            subtype += binMode;
            // Parsing ignores case. On success the result replaces the subtype in _params, and the
            // next image object starts its range checks from it.
            if (Enum.TryParse(subtype, true, out CALIB_SUB_TYPE outSubType))
            {
                _params.SubType = outSubType;
            }
            else
            {
                // On failure the subtype from before this call stays in effect.
                Logger.Warn("Parsing CALIB_SUB_TYPE \"{0}\" failed: Using value from config file", subtype);
            }

            return new XMLInfo(_params.MainType, _params.SubType, _vendorDeviceID, GetSensorSerialNo(), "1.0");
        }

        /// <summary>
        /// Renders the map as semicolon-separated text: comment header lines with the serial
        /// number, legends and counts, then one line per item. The text is published as a LOG_FILE
        /// and, when files are written, also saved as a numbered .txt.
        /// </summary>
        private void LogBlemishList(BlemishMap blemishmap)
        {
            int numBlemishCols;
            int numBlemishRows;
            int numBlemishPixel;
            int numBlemishClass1;
            int numBlemishClass2;
            int numBlemishBlinker;

            // Returns the total and fills the per-kind counts printed in the summary header lines.
            var numAllBlemish = blemishmap.CountBlemishes(out numBlemishCols, out numBlemishRows, out numBlemishPixel,
                out numBlemishClass1, out numBlemishClass2, out numBlemishBlinker);

            using (var stringWriter = new StringWriter())
            {
                // Throws here when device data is missing, before anything is published.
                stringWriter.WriteLine("# EvvovikSN: {0}", GetSensorSerialNo());
                stringWriter.WriteLine("# BlemishDefinitions");
                stringWriter.WriteLine("# BlemishType;BlemishCol;BlemishRow;BlemishLen;ClusterIdx(default BlemishNo);Origin(default Unknown);Reason(default Unknown)");
                stringWriter.WriteLine("# BlemishType: SingleBlemish = 0, RowBlemish = 1, ColBlemish = 2, BlinkerBlemish = 3");
                stringWriter.WriteLine("# BlemishOrigin: Unknown = 0, Vendor = 1, Manual = 2, AutoDetectDark = 3, AutoDetectXRay = 4, Calculated = 5, BlinkerDetection = 6");
                stringWriter.WriteLine("# BlemishReason: Unknown = 0, DarkPixel = 1, HotPixel = 2, Neighbour = 3, Blinker = 4");
                stringWriter.WriteLine($"# Found {numAllBlemish} Blemishes in total");
                stringWriter.WriteLine("# Found {0} Column Defects, {1} Row Defects, {2} Single Pixel Defects: {3} Class 1, {4} Class 2, {5} Blinker Pixel",
                    numBlemishCols, numBlemishRows, numBlemishPixel, numBlemishClass1, numBlemishClass2, numBlemishBlinker);

                //enumerate complete blemish map
                IReadOnlyCollection<BlemishMapItem> completeBlemishMap = blemishmap.GetAllItems();

                // Items are written in the column order announced by the third header line.
                foreach (BlemishMapItem blemish in completeBlemishMap)
                {
                    stringWriter.WriteLine($"{blemish.BlemishType};{blemish.Col};{blemish.Row};{blemish.Len};{blemish.ClusterIndex};{blemish.Origin};{blemish.Reason}");
                }

                // Flushing the writer comes before its text is read below.
                stringWriter.Flush();
                //The - potentially large - data is submitted to the parent class
                //using the OnDataAvailable mechanism, and is written to a file on disk.
                OnDataAvailable(Encoding.Default.GetBytes(stringWriter.ToString()), DataObjectResultType.LOG_FILE, "BlemishList");

                // The same text is encoded again with Encoding.Default for the disk copy.
                if (!_params.MemoryOnly)
                {
                    string calibFile = null;

                    lock (_calibCounter)
                    {
                        // For example, the first list of a run is "BlemishList_0.txt" and the
                        // counter moves to 1.
                        var actID = _calibCounter["BlemishList"];
                        _calibCounter["BlemishList"] = actID + 1;

                        calibFile = Path.Combine(_params.TargetDir, $"BlemishList_{actID}.txt");
                    }
                    // FileMode.Create overwrites a file of the same name left from an earlier run.
                    using (var fs = new FileStream(calibFile, FileMode.Create, FileAccess.Write))
                    {
                        var binaryData = Encoding.Default.GetBytes(stringWriter.ToString());
                        fs.Write(binaryData, 0, binaryData.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Device is dereferenced without a check. This is reached only after LogBlemishList, whose
        /// GetSensorSerialNo call throws when Device is null.
        /// </summary>
        private void LogBlemishStatistics(BlemishMap blemishMap)
        {
            var statsXml = blemishMap.LogBlemishStatistics(_recordingDataBegin.Device.SensorSerialNo);
            statsXml.SetAttributeValue("DeviceSerialNo", _recordingDataBegin.Device.DeviceSerialNo);
            statsXml.SetAttributeValue("TubeSerialNo", _recordingDataBegin.Device.TubeSerialNo);

            // double.MinValue marks a missing value, so an element is added only for values
            // present in metadata.
            var darkMean = GetMetaData("DarkMean", -1, double.MinValue);
            var darkDev = GetMetaData("DarkDev", -1, double.MinValue);

            var xRayMean = GetMetaData("XRayMean", -1, double.MinValue);
            var xRayDev = GetMetaData("XRayDev", -1, double.MinValue);

            if (darkMean != double.MinValue) statsXml.Add(new XElement("DarkCurrentMean", darkMean));
            if (darkDev != double.MinValue) statsXml.Add(new XElement("DarkCurrentStdDev", darkDev));

            if (xRayMean != double.MinValue) statsXml.Add(new XElement("XRayMean", xRayMean));
            if (xRayDev != double.MinValue) statsXml.Add(new XElement("XRayDev", xRayDev));

            //The - potentially large - data is submitted to the parent class
            //using the OnDataAvailable mechanism, and is written to a file on disk.
            OnDataAvailable(Encoding.Default.GetBytes(statsXml.ToString()), DataObjectResultType.XML_DOCUMENT, "AcquisitionStatistics");

            // The XML statistics go to a numbered "AcquisitionStatistics_N.txt" file using the
            // "AcqStats" counter.
            if (!_params.MemoryOnly)
            {
                string calibFile = null;

                lock (_calibCounter)
                {
                    var actID = _calibCounter["AcqStats"];
                    _calibCounter["AcqStats"] = actID + 1;

                    calibFile = Path.Combine(_params.TargetDir, $"AcquisitionStatistics_{actID}.txt");
                }
                using (var fs = new FileStream(calibFile, FileMode.Create, FileAccess.Write))
                {
                    var binaryData = Encoding.Default.GetBytes(statsXml.ToString());
                    fs.Write(binaryData, 0, binaryData.Length);
                }
            }
        }

        /// <summary>
        /// Encodes the image as a single-frame SIM stream with SIMWriter and returns its bytes as
        /// the calibration payload. Shading acquisition values are attached from the image's
        /// metadata or from defaults.
        /// </summary>
        private byte[] ProcessImage<T>(IImage<T> imageIn)
        {
            // Exactly one frame is stored, in single-frame mode.
            const ImageStorageMode imageStorageMode = ImageStorageMode.SINGLEFRAME;
            var idx = 0;
            const int frameCount = 1;      //1 Frame

            var simWriter = new SIMWriter(Logger);
            // The rate is stored in hundredths, e.g. 20.43f gives 2043.
            var fps = (int)((_recordingDataBegin.Image.RecordingKind == P2kRecordingKind.Svd ? GetMetaData("FramesPerSecond", -1, 14f) : GetMetaData("FramesPerSecond", -1, 20.43f)) * 100);
            // Svd recordings use the first value of each default pair, and all other kinds use the
            // second. These are only fallbacks for when the image carries no matching metadata.
            var shadingAcqPw = (_recordingDataBegin.Image.RecordingKind == P2kRecordingKind.Svd) ? 160 : 0;
            var shadingAcqKv = (_recordingDataBegin.Image.RecordingKind == P2kRecordingKind.Svd) ? 8500 : 6000; //85.00 kV or 60 kV
            var shadingAcqMa = (_recordingDataBegin.Image.RecordingKind == P2kRecordingKind.Svd) ? 700 : 300;    //7.00 mA or 3.00 mA

            byte[] blobBlemish = null;
            // Only these four subtypes embed the blemish map from metadata. Every other subtype
            // leaves blobBlemish null, and that null is still added to the list below.
            if (_params.SubType == CALIB_SUB_TYPE.CALIB_SUB_TYPE_MAP_ONLINE ||
                _params.SubType == (CALIB_SUB_TYPE)12 ||
                _params.SubType == CALIB_SUB_TYPE.CALIB_SUB_TYPE_XRAY_Filt0_p2 ||
                _params.SubType == CALIB_SUB_TYPE.CALIB_SUB_TYPE_XRAY_Filt0_p1)
            {
                var bmap = GetMetaData("BlemishMap", -1, (BlemishMap)null);

                if (bmap == null)
                {
                    var ex = new DataProcessingException("ProcessImage: No BlemishMap found in meta data");
                    // A missing map is reported only as a warning, and the image is stored without
                    // a blemish blob.
                    OnError(ex, LogLevel.WARN, GetTranslator().GENERAL_METADATA_MISSING);
                }
                else
                {
                    blobBlemish = bmap.WriteBlemishMap();
                }
            }

            // Two metadata lists go to StoreImage: the first holds only the blemish blob, and the
            // second holds the shading acquisition values.
            var mdForSerTm = new List<KeyValuePair<string, object>>();
            mdForSerTm.Add(new KeyValuePair<string, object>("BlemishBlob", blobBlemish));

            var mdForAnonTm = new List<KeyValuePair<string, object>>();
            // Each value is looked up at the index the image reports for that name and falls back
            // to the default. For example, an Svd recording without "ShadingAcqKV" gets 8500.
            var shadingVersion = GetMetaData("ShadingVersion", imageIn.GetMetaDataIndex("ShadingVersion"), 1);
            mdForAnonTm.Add(new KeyValuePair<string, object>("ShadingVersion", shadingVersion));
            var shadingAcqKvTemp = GetMetaData("ShadingAcqKV", imageIn.GetMetaDataIndex("ShadingAcqKV"), shadingAcqKv);
            mdForAnonTm.Add(new KeyValuePair<string, object>("ShadingAcqKV", shadingAcqKvTemp));
            var shadingAcqMaTemp = GetMetaData("ShadingAcqMA", imageIn.GetMetaDataIndex("ShadingAcqMA"), shadingAcqMa);
            mdForAnonTm.Add(new KeyValuePair<string, object>("ShadingAcqMA", shadingAcqMaTemp));
            var shadingAcqPwTemp = GetMetaData("ShadingAcqPW", imageIn.GetMetaDataIndex("ShadingAcqPW"), shadingAcqPw);
            mdForAnonTm.Add(new KeyValuePair<string, object>("ShadingAcqPW", shadingAcqPwTemp));
            var shadingAcqCu = GetMetaData("ShadingAcqCu", imageIn.GetMetaDataIndex("ShadingAcqCu"), P2K_EO_FCTID_TYPE.FCT_VAL_EO_DIAPHRAGM_FILTRATION_FILTERED_CU1mm);
            mdForAnonTm.Add(new KeyValuePair<string, object>("ShadingAcqCu", shadingAcqCu));
            var shadingFps = GetMetaData("ShadingFPS", imageIn.GetMetaDataIndex("ShadingFPS"), fps);
            mdForAnonTm.Add(new KeyValuePair<string, object>("ShadingFPS", shadingFps));
            // Writer settings: frame count, storage mode, and the 16-bit float option turned off.
            var param = new SIMWriter.SIMWriterParameter();
            param.FrameCount = frameCount;
            param.StorageMode = imageStorageMode;
            param.Use16BitFloat = false;

            // idx starts at 0 and is passed by reference. The recording's device data goes with
            // the image into the SIM stream.
            var stream = simWriter.StoreImage(imageIn, param, ref idx, false,
                null, _recordingDataBegin.Device, mdForSerTm, mdForAnonTm);

            // The stream's full content becomes the payload that ProcessDataObjectTask wraps into
            // the calibration file.
            var calibrationFileContent = stream.ReadAllBytesAndRemove();

            return calibrationFileContent;
        }

        #endregion Handler for different data types
    }
}
