/*
 * Runs a geometric calibration over a stream of X-ray projection images and publishes its results
 * when the stream ends. Initialize deserializes parameters and creates a fresh native wrapper.
 * InitActionAsync reads the recording-begin record, and ProcessDataObjectAction passes each image
 * or image stack to the wrapper while recording each image's index and timestamp. FinishAction
 * then takes one of three paths by calibration mode: projection matrices, diaphragm offsets or
 * sensor offsets. It forwards an adjustment XML and any non-empty log files, then disposes the
 * wrapper. Image size and pixel size are shared state that the last processed object sets and the
 * finish step reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.GeoCalibrator
{
    /// <summary>
    /// The attribute marks the component as accepting whole image stacks as well as single images,
    /// and as overwriting its input.
    /// </summary>
    [DPComponent(ComponentType = typeof(GeoCalibrator), ReqVersion = 1, OverwritesInput=true,AcceptImageStack = true)]
    public class GeoCalibrator : BasicDPComponentTQ, IExtractor
    {
        #region Private Members

        /// <summary>
        /// Deserialized from the XML configuration in Initialize; FinishAction reads CalibMode and
        /// the diaphragm thresholds from it.
        /// </summary>
        private GeoCalibratorParameter _params;
        /// <summary>
        /// Taken from PixelSizeX of the most recently processed image; it scales the diaphragm
        /// rectangles and is passed to the sensor calculation.
        /// </summary>
        private float _pixelSize;
        private int _imageWidth;
        private int _imageHeight;

        /// <summary>
        /// Maps each processed image index to its timestamp. Add throws on a repeated index, so an
        /// image with an index already seen fails processing.
        /// </summary>
        private Dictionary<int, double> _timeStampDict;
        /// <summary>
        /// Geo-calibration id from the recording-begin record, or 0 when that record is absent; it
        /// seeds the projection matrix storage.
        /// </summary>
        private int _geoCalibID;

        /// <summary>
        /// Holds the calibration state built up across all processed images. It is replaced in
        /// Initialize and disposed at the end of FinishAction, so a new Initialize is needed before
        /// another run.
        /// </summary>
        private GeoCalibratorWrapper _wrapper;
        private int _xRayImages;
        private RecordingBeginV2 _recordingBeginV2;
     

        /// <summary>
        /// Log names in the order the wrapper constructor takes them; FinishAction walks the same
        /// array to fetch each log.
        /// </summary>
        private static readonly string[] logFileKeys = new string[]
        {
            "GeoLog",
            "ModelLog",
            "PointLog",
            "HomographyLog",
            "VolumePositionLog",
            "DiaphragmPositionLog"
        };
        #endregion
        #region Public Functions

        #region IDPComponent Members
        #region Initialization

        /// <summary>
        /// Any wrapper left from an earlier run is disposed before a new one is built, and the
        /// timestamp map is reset so indexes from the earlier run cannot collide.
        /// </summary>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _params = DeserializeParams<GeoCalibratorParameter>(xmlConfig);
            Tools.CommonUtils.MiscStaticTools.SafeDispose(ref _wrapper);
            _wrapper = new GeoCalibratorWrapper(logFileKeys[0], logFileKeys[1], logFileKeys[2], logFileKeys[3], logFileKeys[4], logFileKeys[5]);
            _timeStampDict = new Dictionary<int, double>();
            OnInitialized();
        }




        #endregion
        #endregion

        #endregion
        #region Protected Functions

        #region IDPComponentBase Members

        #region Initialization




        /// <summary>
        /// Managed members are released only on an explicit dispose; the base class is always given
        /// its turn afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMembers();                
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Accepts ushort or float projection images and stacks of either kind. Any other object
        /// type is reported as unexpected with a warning rather than processed.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (MiscStaticTools.IsImageOrStack<ushort, IProjectionImage<ushort>>(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            if (MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            
            return FilterDataObjectResultType.UNEXPECTED_WARN;
        }
        /// <summary>
        /// In diaphragm mode the wrapper's final calculation is skipped, because only the diaphragm
        /// rectangle is queried.
        /// </summary>
        protected override void FinishAction()
        {
            string resultString = null;
            if (_params.CalibMode != GeoCalibratorParameter.CalibrationMode.DIAPHRAGM_ADJUST)
            {
                _wrapper.FinalCalc(_params);
            }

            // A mode not named here leaves resultString null, so no adjustment XML is published
            // for it.
            switch (_params.CalibMode)
            {
                case GeoCalibratorParameter.CalibrationMode.GEOMETRY_CALIB:
                    ProjectionMatrixStorage matrixStorage = QueryProjectionMatrices(_timeStampDict);
                    ForwardDataObject(matrixStorage);
                    resultString = matrixStorage.ToAdjustXML();
                    break;

                case GeoCalibratorParameter.CalibrationMode.DIAPHRAGM_ADJUST:
                    CB_DiaphragmParameter diaParams = QueryDiaphragmParameter();
                    Logger.Debug("DiaParameter: sX: {0}, sY: {1}, swX: {2}, swY: {3}, Quality: {4}", diaParams.Sx, diaParams.Sy, diaParams.SwX, diaParams.SwY, diaParams.Quality);
                    resultString = ToXMLString(diaParams);
                    break;

                case GeoCalibratorParameter.CalibrationMode.SENSOR_ADJUST:
                    CB_SensorParameter sensorParams = QuerySensorParameter();
                    Logger.Debug("sensorParameter: sX: {0}, sY: {1}, swX: {2}, swY: {3}, Quality: {4}", sensorParams.DeltaCirculationOffset, sensorParams.DeltaTurnUnitOffset, sensorParams.DeltaDX, sensorParams.DeltaDY, sensorParams.Quality);
                    resultString = ToXMLString(sensorParams);
                    break;

            }

            //Publish calibration parameter
            if (!string.IsNullOrEmpty(resultString))
            {
                BasicResult result = new BasicResult(Encoding.UTF8.GetBytes(resultString), DataObjectResultType.ADJUST_XML);
                ForwardDataObject(result);
            }

            //Publish log file ind number log files

            foreach (string logFileKey in logFileKeys)
            {
                // Only logs with data are forwarded, each tagged with its key so receivers can
                // tell them apart.
                byte[] logData = _wrapper.GetLog(logFileKey);
                if (logData.Length > 0 )
                {
                    BasicResult resultLog = new BasicResult(logData, DataObjectResultType.LOG_FILE, logFileKey);
                    Logger.Info("Forward log file {0}", logFileKey);
                    ForwardDataObject(resultLog);
                }
            }

            // Runs after the results and logs are fetched, since every query above reads from the
            // wrapper.
            DisposeMembers();
        }

        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            _recordingBeginV2 =  await this.GetRecordingBeginV2Async(GetCancellationToken());
            // The null-conditional falls back to 0 when no recording-begin record is returned.
            _geoCalibID = (int)(_recordingBeginV2?.Image.GeoCalibId ?? 0);
            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // Float stacks are converted to ushort first, so the wrapper always sees 16-bit
            // pixels.
            if (MiscStaticTools.IsImageStack(dataObject))
            {
                IImageStack<ushort, IProjectionImage<ushort>> stack = dataObject as IImageStack<ushort, IProjectionImage<ushort>>;
                if (stack == null)
                {
                    stack = BasicImageStack<ushort, ProjectionImage<ushort>, IProjectionImage<ushort>>.CreateFromOtherType(dataObject as IImageStack<float, IProjectionImage<float>>);
                }
                // The whole stack is locked and passed to the wrapper in a single call, tagged
                // with the index of slice 0; the per-slice loop below only records timestamps.
                using (IPixelAccessor<ushort> pixelAccessor = stack.Lock())
                {
                    _imageWidth = pixelAccessor.Width;
                    _imageHeight = pixelAccessor.Height;
                    _pixelSize = stack.GetSlice(0).PixelSizeX;
                    //Calculate first image with index 0
                    _wrapper.ProcessSlices(pixelAccessor, stack.GetSlice(0).Index);
                }

                foreach (IProjectionImage<ushort> slice in stack.GetSlices())
                {
                    int index = slice.Index;
                    double timestamp = slice.TimeStamp;
                    _timeStampDict.Add(index, timestamp);
                }
            }
            else
            {
                // A single float image is converted to ushort, mirroring the stack path.
                IProjectionImage<ushort> xRayImage = dataObject as IProjectionImage<ushort>;
                if (xRayImage == null)
                {
                    xRayImage = (IProjectionImage<ushort>) ImageGenericConverter.ConvertImage<float, ushort>((dataObject as IProjectionImage<float>) as IImage<float>);
                }

                int index = xRayImage.Index;
                double timestamp = xRayImage.TimeStamp;
                _imageWidth = xRayImage.Width;
                _imageHeight = xRayImage.Height;
                _pixelSize = xRayImage.PixelSizeX;
                using (IPixelAccessor<ushort> pixelAccessor = ((IImage<ushort>) xRayImage).Lock())
                {
                    _wrapper.ProcessSlices(pixelAccessor, index);
                }

                _timeStampDict.Add(index, timestamp);
            }

        }
        #endregion
        #endregion
        #endregion
        #region Private Functions

        private void DisposeMembers()
        {
            Tools.CommonUtils.MiscStaticTools.SafeDispose(ref _wrapper);            
            
        }   

        #region Results

        /// <summary>
        /// Date of TakeDate with the time of TakeTime of the recording begin.
        /// </summary>
        private static DateTime GetRecordingBeginDateTime(RecordingBeginV2 recordingBegin)
        {
            var date = DateTime.Parse(recordingBegin.Image.TakeDate, System.Globalization.CultureInfo.InvariantCulture);
            var time = DateTime.Parse(recordingBegin.Image.TakeTime, System.Globalization.CultureInfo.InvariantCulture);
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }

        private CB_DiaphragmParameter QueryDiaphragmParameter()
        {
            GeoCalibratorParameter.DiaphragmAdjustParameter p = _params.DiaphragmAdjustParams;
            if (p == null)
            {
                p = new GeoCalibratorParameter.DiaphragmAdjustParameter();
            }

            // Scale factor from pixels to the units of the expected borders, which are given in
            // those units rather than pixels.
            float pixToMm = _pixelSize * 1000f;
            // Builds the expected diaphragm opening by insetting the full image by each configured
            // border. For example, a 1000-pixel width at scale 0.2 gives 200; with left and right
            // borders of 10, the expected span is 10 to 190.
            RectangleF expectedRect = RectangleF.FromLTRB(
                    p.ExpectedBorderLeft,
                    p.ExpectedBorderTop,
                    _imageWidth * pixToMm - p.ExpectedBorderRight,
                    _imageHeight * pixToMm - p.ExpectedBorderBottom);
            // The wrapper returns the rectangle in pixels; each component is scaled so it can be
            // compared with the expected rectangle.
            RectangleF calculatedRect = _wrapper.GetDiaphragmRect();
            calculatedRect.X *= pixToMm;
            calculatedRect.Y *= pixToMm;
            calculatedRect.Width *= pixToMm;
            calculatedRect.Height *= pixToMm;

            Logger.Debug("ExpectedRect {0}", expectedRect);
            Logger.Debug("CalculatedRect {0}", calculatedRect);

            CB_DiaphragmParameter param = new CB_DiaphragmParameter();
            param.CalibrationDate = GetRecordingBeginDateTime(_recordingBeginV2);
            // Each shift is the negated mean of the left and right edge differences. With the
            // expected span 10 to 190 and a calculated span 12 to 194, this gives -((2 + 4) * 0.5)
            // = -3. Convert.ToInt32 rounds half values to the nearest even integer.
            param.Sx = -Convert.ToInt32((calculatedRect.Left - expectedRect.Left + calculatedRect.Right - expectedRect.Right) * 0.5f);
            param.Sy = -Convert.ToInt32((calculatedRect.Top - expectedRect.Top + calculatedRect.Bottom - expectedRect.Bottom) * 0.5f);
            // The width correction is the negated size difference. A calculated width of 182
            // against an expected 180 gives -2.
            param.SwX = -Convert.ToInt32((calculatedRect.Width - expectedRect.Width));
            param.SwY = -Convert.ToInt32((calculatedRect.Height - expectedRect.Height));
            int q1Threshold = p.Quality1Threshold;
            int q0Threshold = p.Quality0Threshold;
            Logger.Debug("Quality1Threshold = {0}, Quality0Threshold = {1}", q1Threshold, q0Threshold);

            // Quality is 1 only when all four offsets are strictly below the quality-1 threshold.
            // It is 0 when any offset exceeds the quality-0 threshold, and 0.5 otherwise. With
            // thresholds 2 and 10, offsets of -3 and -2 give 0.5.
            if (Math.Abs(param.Sx) < q1Threshold && Math.Abs(param.Sy) < q1Threshold && Math.Abs(param.SwX) < q1Threshold && Math.Abs(param.SwY) < q1Threshold)
            {
                param.Quality = 1;
            }
            else if (Math.Abs(param.Sx) > q0Threshold || Math.Abs(param.Sy) > q0Threshold || Math.Abs(param.SwX) > q0Threshold || Math.Abs(param.SwY) > q0Threshold)
            {
                // A rejected result reports zero offsets, so no correction is applied from it.
                param.Quality = 0;
                param.Sx = 0;
                param.Sy = 0;
                param.SwX = 0;
                param.SwY = 0;
            }
            else
            {
                param.Quality = 0.5;
            }

            return param;
        }



        private ProjectionMatrixStorage QueryProjectionMatrices(Dictionary<int, double> timeStampDict)
        {
            // The storage is keyed by timestamp; every recorded timestamp gets a matrix so the set
            // stays complete.
            ProjectionMatrixStorage projMatrixStorage = new ProjectionMatrixStorage(_geoCalibID);
            projMatrixStorage.CalibrationDate = GetRecordingBeginDateTime(_recordingBeginV2);

            foreach (KeyValuePair<int, double> item in timeStampDict)
            {
                IProjectionMatrix matrix = _wrapper.GetMatrix(item.Key);
                if (matrix != null)
                {
                    projMatrixStorage.SetMatrix(matrix, item.Value);
                }
                else
                {
                    // A placeholder keeps an entry for the timestamp when the wrapper has no
                    // matrix for that index.
                    projMatrixStorage.SetMatrix(new ProjectionMatrix(), item.Value); //Occlusion or other error -- save empty matrix
                    Logger.Warn("Error while querying matrix for TimeStamp {0}", item.Value);
                }
            }

            // Sized by the number of recorded images; the wrapper fills one factor per image along
            // with the overall quality and the counts of valid, invalid and unknown results.
            double[] qualityFactors = new double[timeStampDict.Count];
            double overallQuality;
            int invalid, unknown, valid;
            _wrapper.GetFinalResults(qualityFactors, out overallQuality, out invalid, out unknown, out valid);
            projMatrixStorage.QualityFactor = overallQuality;
            projMatrixStorage.NoInvalid = invalid;
            projMatrixStorage.NoValid = valid;
            projMatrixStorage.NoUnknown = unknown;


            // Looks up the dictionary by position i, so factor i is paired with image index i.
            // This expects image indexes to run from 0 to Count-1. The stored per-matrix factor is
            // the complement of the wrapper's value.
            for (int i = 0; i < timeStampDict.Count;i++)
            {
                projMatrixStorage.GetMatrix(timeStampDict[i]).QualityFactor = 1 - qualityFactors[i];
            }

            Logger.Info(string.Format("GeoCalibration returned:\n\tQualityFactor\t{0}\n\tInvalid\t{1}\n\tUnknown\t{2}\n\tValid\t{3}", overallQuality, invalid, unknown, valid));
            SetMetaData("GeoCalibOverallQF", overallQuality);
            // An overall quality below 0.7 or fewer than 190 valid matrices is reported as a
            // warning-level error. The storage is still returned and forwarded.
            if (overallQuality < 0.7f || valid < 190)
            {
                OnError(new DataProcessingException(string.Format("GeoCalibration returned:\n\tQualityFactor\t{0}\n\tInvalid\t{1}\n\tUnknown\t{2}\n\tValid\t{3}", overallQuality, invalid, unknown, valid)),LogLevel.WARN,GetTranslator().GEOCALIB_QUALITYFACTOR);
            }
            return projMatrixStorage;
        }

        private CB_SensorParameter QuerySensorParameter()
        {
            CB_SensorParameter param = new CB_SensorParameter();
            param.CalibrationDate = GetRecordingBeginDateTime(_recordingBeginV2);
            // The wrapper fills the four offsets by reference and returns the quality; pixel size
            // is the last value set during processing.
            param.Quality = _wrapper.GetSensorCalibrationResults(ref param.DeltaTurnUnitOffset, ref param.DeltaCirculationOffset, ref param.DeltaDX, ref param.DeltaDY, _pixelSize);

            return param;
        }


        /// <summary>
        /// Offsets are whole numbers in the scaled units used by QueryDiaphragmParameter; Quality
        /// is 0, 0.5 or 1.
        /// </summary>
        private struct CB_DiaphragmParameter
        {
            public DateTime CalibrationDate;
            public double Quality;
            public int Sx;
            public int Sy;
            public int SwX;
            public int SwY;
        }

        /// <summary>
        /// Builds the adjustment result document: a recording timestamp in yyyyMMdd-HHmmss form,
        /// the adjustment kind, OK for quality of at least 0.5 and ERROR below that, then one
        /// key/value element per offset.
        /// </summary>
        private string ToXMLString(CB_DiaphragmParameter param)
        {
            double quality = param.Quality;

            XElement serverXml = new XElement("EoAdjustDataResult");
            serverXml.Add(new XElement("RecordingDateTime", string.Format("{0:yyyyMMdd-HHmmss}", param.CalibrationDate)));
            serverXml.Add(new XElement("AdjustParamKind", DEVICE_ADJUSTMENT.P2K_EO_ADJ_ID_3D_DIAPHRAGM));
            if (quality >= 0.5)
                serverXml.Add(new XElement("AdjustResult", ADJUSTMENT_RESULT.P2K_EO_ADJ_RESULT_OK));
            else
                serverXml.Add(new XElement("AdjustResult", ADJUSTMENT_RESULT.P2K_EO_ADJ_RESULT_ERROR));
            serverXml.Add(new XElement("Quality", quality));
            XElement xeSubParam = new XElement("AdjustParams");
            xeSubParam.Add(new XElement("Key", Evvovik.Acquisition.Common.Defines.AdjustmentDefines.ADJUSTMENT_PARAMS.P2K_EO_ADJ_DIAPH_BX_OFFS));
            // At quality 1 the offsets are within tolerance and are written as 0; at quality 0
            // they were already zeroed by the query.
            if (quality == 1)
                xeSubParam.Add(new XElement("Value", 0));
            else
                xeSubParam.Add(new XElement("Value", param.Sx));
            serverXml.Add(xeSubParam);
            xeSubParam = new XElement("AdjustParams");
            xeSubParam.Add(new XElement("Key", Evvovik.Acquisition.Common.Defines.AdjustmentDefines.ADJUSTMENT_PARAMS.P2K_EO_ADJ_DIAPH_BY_OFFS));
            if (quality == 1)
                xeSubParam.Add(new XElement("Value", 0));
            else
                xeSubParam.Add(new XElement("Value", param.Sy));
            serverXml.Add(xeSubParam);
            xeSubParam = new XElement("AdjustParams");
            xeSubParam.Add(new XElement("Key", Evvovik.Acquisition.Common.Defines.AdjustmentDefines.ADJUSTMENT_PARAMS.P2K_EO_ADJ_DIAPH_BWX_OFFS));
            if (quality == 1)
                xeSubParam.Add(new XElement("Value", 0));
            else
                xeSubParam.Add(new XElement("Value", param.SwX));
            serverXml.Add(xeSubParam);
            xeSubParam = new XElement("AdjustParams");
            xeSubParam.Add(new XElement("Key", Evvovik.Acquisition.Common.Defines.AdjustmentDefines.ADJUSTMENT_PARAMS.P2K_EO_ADJ_DIAPH_BWY_OFFS));
            if (quality == 1)
                xeSubParam.Add(new XElement("Value", 0));
            else
                xeSubParam.Add(new XElement("Value", param.SwY));
            serverXml.Add(xeSubParam);

            return serverXml.ToString();
        }
        /// <summary>
        /// Filled by QuerySensorParameter; the wrapper supplies every field except the date.
        /// </summary>
        private struct CB_SensorParameter
        {
            public DateTime CalibrationDate;
            public double Quality;
            public int DeltaTurnUnitOffset;
            public int DeltaCirculationOffset;
            public int DeltaDX;
            public int DeltaDY;
        }

        /// <summary>
        /// Uses the same document layout and OK/ERROR rule as the diaphragm result, with the sensor
        /// adjustment kind and the sensor offsets as values.
        /// </summary>
        private string ToXMLString(CB_SensorParameter param)
        {
            double quality = param.Quality;
            XElement serverXml = new XElement("EoAdjustDataResult");
            serverXml.Add(new XElement("RecordingDateTime", string.Format("{0:yyyyMMdd-HHmmss}", param.CalibrationDate)));
            serverXml.Add(new XElement("AdjustParamKind", DEVICE_ADJUSTMENT.P2K_EO_ADJ_ID_3D_SENSOR));
            if (quality >= 0.5)
                serverXml.Add(new XElement("AdjustResult", ADJUSTMENT_RESULT.P2K_EO_ADJ_RESULT_OK));
            else
                serverXml.Add(new XElement("AdjustResult", ADJUSTMENT_RESULT.P2K_EO_ADJ_RESULT_ERROR));
            serverXml.Add(new XElement("Quality", quality));
            XElement xeSubParam = new XElement("AdjustParams");
            xeSubParam.Add(new XElement("Key", Evvovik.Acquisition.Common.Defines.AdjustmentDefines.ADJUSTMENT_PARAMS.P2K_EO_ADJ_DIAPH_BX_OFFS));
            // At quality 1 every value is written as 0, whatever the wrapper returned.
            if (quality == 1)
                xeSubParam.Add(new XElement("Value", 0));
            else
                xeSubParam.Add(new XElement("Value", param.DeltaDX));
            serverXml.Add(xeSubParam);
            xeSubParam = new XElement("AdjustParams");
            xeSubParam.Add(new XElement("Key", Evvovik.Acquisition.Common.Defines.AdjustmentDefines.ADJUSTMENT_PARAMS.P2K_EO_ADJ_DIAPH_BY_OFFS));
            if (quality == 1)
                xeSubParam.Add(new XElement("Value", 0));
            else
                xeSubParam.Add(new XElement("Value", param.DeltaDY));
            serverXml.Add(xeSubParam);
            xeSubParam = new XElement("AdjustParams");
            xeSubParam.Add(new XElement("Key", Evvovik.Acquisition.Common.Defines.AdjustmentDefines.ADJUSTMENT_PARAMS.P2K_EO_ADJ_DIAPH_BWX_OFFS));
            // This slot carries the circulation offset, and the last slot below carries the
            // turn-unit offset.
            if (quality == 1)
                xeSubParam.Add(new XElement("Value", 0));
            else
                xeSubParam.Add(new XElement("Value", param.DeltaCirculationOffset));
            serverXml.Add(xeSubParam);
            xeSubParam = new XElement("AdjustParams");
            xeSubParam.Add(new XElement("Key", Evvovik.Acquisition.Common.Defines.AdjustmentDefines.ADJUSTMENT_PARAMS.P2K_EO_ADJ_DIAPH_BWY_OFFS));
            if (quality == 1)
                xeSubParam.Add(new XElement("Value", 0));
            else
                xeSubParam.Add(new XElement("Value", param.DeltaTurnUnitOffset));
            serverXml.Add(xeSubParam);

            return serverXml.ToString();
        }


        #endregion


        #endregion



    }
}
