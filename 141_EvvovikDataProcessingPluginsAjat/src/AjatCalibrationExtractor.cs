/*
 * Builds detector calibration data from queued dark and X-ray projection frames, one exposure per
 * queue cycle. Initialize runs its setup once: it reads parameters, may load a temperature
 * calibration blob from a vendor calibration file, requires the NVRAM blob and starts the
 * calibration wrapper. For each exposure, InitAction begins the exposure and makes fresh frame
 * lists, and ProcessDataObjectAction sorts frames into those lists. FinishAction checks the
 * recording, feeds dark frames and then X-ray frames to the wrapper, ends the exposure and
 * forwards a per-pixel X-ray average. After the last expected exposure it also computes and
 * forwards the calibration result; _exposureIndex and the wrapper carry state across exposures.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.CalibrationResult;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Exception;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Math = System.Math;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCalibrationExtractor
{
    /// <summary>
    /// The DP-Component for computing the Ajat calibration data from dark and X-ray frames
    /// </summary>
    [DPComponent(ComponentType = typeof(AjatCalibrationExtractor), ReqVersion = 1, OverwritesInput = false)]
    public class AjatCalibrationExtractor : BasicDPComponentTQ, IExtractor
    {
        #region Variables

        /// <summary>
        /// Deserialized from the XML config on the first successful Initialize and kept for all
        /// later exposures.
        /// </summary>
        private AjatCalibrationExtractorParameter _params;

        /// <summary>
        /// Cleared only when every first-init step succeeds, so an early return leaves it true and
        /// the next Initialize call tries the whole setup again.
        /// </summary>
        private bool _firstInit = true;

        /// <summary>
        /// Holds calibration state across all exposures; created in Initialize and released in
        /// Dispose.
        /// </summary>
        private AjatCalibrationWrapper _caliWrapper;

        /// <summary>
        /// Zero-based index of the current exposure; it selects the wrapper exposure,
        /// Expected_mAValue and the CalibrationParams.Exposure entry.
        /// </summary>
        private int _exposureIndex;

        /// <summary>
        /// Stays null when the method is exactly TEMPERATURE; it is passed to
        /// CalibrationBeginCalculate for the final result.
        /// </summary>
        private byte[] _ajatTemperatureCalibration;

        /// <summary>
        /// Taken from the frame handed to InitAction, and it sizes the X-ray average buffer for the
        /// whole exposure.
        /// </summary>
        private int _imageHeight;

        private int _imageWidth;

        /// <summary>
        /// Recreated in InitAction and set to null at the end of FinishAction.
        /// </summary>
        private List<IAjatProjectionImage<ushort>> _xrayframeList;

        private List<IAjatProjectionImage<ushort>> _darkframeList;


        #endregion

        #region public methods

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData, int workerCount, int timeOut)
        {
            base.Initialize(name, xmlConfig, globalMetaData, workerCount, timeOut);
            Logger.Debug("Initialize");

            #region First init

            // Later calls only log and signal readiness, and they keep the existing parameters,
            // wrapper and exposure index.
            if (_firstInit)
            {
                Logger.Debug("Doing first Initialization");

                // Input parameter
                _params = DeserializeParams<AjatCalibrationExtractorParameter>(xmlConfig, true);

                var deviceSpecificCaliFile = GetNvRamCalibrationFile();

                byte[] ajatFactorySensorCalibration;

                // This is an exact equality test, so a combined flag value that includes
                // TEMPERATURE alongside other methods still takes this branch and loads the vendor
                // file.
                if(_params.CalibrationParams.AjatCaliMethod != FFPAjatWrapperDefinitions.AjatCalibrationMethodWrapper.TEMPERATURE)
                {
                    var ajatDefaultSensorCalibrationFile = GetMetaData<DeviceCalibrationFile>(DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.VENDOR_CALIB), -1, (DeviceCalibrationFile)null);

                    if(ajatDefaultSensorCalibrationFile == null)
                    {
                        OnError(new DataProcessingException("ajatFactorySensorCalibration == null"), LogLevel.ERROR, GetTranslator().AJATCOMPONENT_MISSINGSENSORDATA);
                        // Returning here skips OnInitialized and leaves _firstInit set.
                        return;
                    }

                    try
                    {
                        // The handler gets the NVRAM calibration file, which may be null, and the
                        // serial-number check flag; only its AFCBlob is kept.
                        var ajatCalibrationFileHandler = new AjatCalibrationFileHandler(ajatDefaultSensorCalibrationFile, CalibrationOrigin.AJAT_FACTORY, _params.CheckVendorSerialNumber, deviceSpecificCaliFile);
                        _ajatTemperatureCalibration = ajatCalibrationFileHandler.AFCBlob;
                    }
                    catch (DataProcessingException exc)
                    {
                        exc = new DataProcessingException("Temperature calibration data could not be read.", exc);
                        OnError(exc, LogLevel.ERROR, GetTranslator().AJATCOMPONENT_MISSINGSENSORDATA);
                        return;
                    }
                    
                }
                else if(_params.CalibrationParams.AjatCaliMethod == FFPAjatWrapperDefinitions.AjatCalibrationMethodWrapper.TEMPERATURE)
                {
                    _ajatTemperatureCalibration = null;
                }

                // The NVRAM blob is required whichever calibration method is configured.
                ajatFactorySensorCalibration = GetMetaData<byte[]>("NVRAMBlob", -1, null);

                if (ajatFactorySensorCalibration == null)
                {
                    OnError(new ArgumentException("Sensor data are missing. Data processing can not be continued."), LogLevel.FATAL, GetTranslator().AJATCOMPONENT_MISSINGSENSORDATA);
                    return;
                }

                try
                {
                    _caliWrapper = new AjatCalibrationWrapper(ajatFactorySensorCalibration, _params.CalibrationParams);
                    // Starts the overall calibration once; each exposure is started separately in
                    // InitAction.
                    _caliWrapper.CalibrationBegin();

                }
                catch (AjatException ex)
                {
                    OnError(ex, ex.LogLevel, ex.GetTranslatedMessage(GetTranslator()));
                    return;
                }


                _firstInit = false;


                // Exposure counting restarts only here, so later Initialize calls continue from
                // the current index.
                _exposureIndex = 0;
            }
            else
            {
                Logger.Info("Initialization already done, only Resetting");

            }//if firstInit

            #endregion


            OnInitialized();
        }

        #endregion

        #region noPublic methods

        #region QueDataObject Flow

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Every object that is not a ushort projection image is left out of the flow.
            if (!(dataObject is IAjatProjectionImage<ushort>))
            {
                return FilterDataObjectResultType.OMIT_OBJECT;
            }

            return FilterDataObjectResultType.PROCESSOBJECT;

        }

        protected override bool InitAction(object dataObject)
        {
            var frame = (IAjatProjectionImage<ushort>)dataObject;

            try
            {
                // A failure here is only logged and the exposure continues, so later wrapper calls
                // run without a begun exposure.
                _caliWrapper.CalibrationBeginExposure(_exposureIndex);
            }
            catch (Exception e)
            {
                Logger.Warn(String.Format("Calibration computation for exposure with index {0} could not" +
                    " be started. Final calibration data are possibly corrupted. Reason: '{1}'",
                    _exposureIndex, e));
            }


            // Every frame of the exposure is assumed to have this size, because FinishAction
            // indexes each frame's data up to width times height.
            _imageHeight = frame.Height;
            _imageWidth = frame.Width;

            _xrayframeList = new List<IAjatProjectionImage<ushort>>();
            _darkframeList = new List<IAjatProjectionImage<ushort>>();

            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            var frame = (IAjatProjectionImage<ushort>)dataObject;

            // Only dark frames with an index below StartDCFrames are kept; with 150 this means
            // indices 0 through 149, and later dark frames are dropped silently.
            if ((frame.FrameType == FFPAjatWrapperDefinitions.AjatFrameTypeWrapper.AJAT_FT_DARK) && (frame.Index < _params.StartDCFrames))
            {

                _darkframeList.Add(frame);

            }
            else if (frame.FrameType == FFPAjatWrapperDefinitions.AjatFrameTypeWrapper.AJAT_FT_XRAY)
            {
                _xrayframeList.Add(frame);
            }
            else if (frame.FrameType == FFPAjatWrapperDefinitions.AjatFrameTypeWrapper.AJAT_FT_UNKNOWN)
            {
            Logger.Warn("Not a valid Ajat frame type.");
            }

            Logger.Debug("Finished framenr {0}", frame.Index);
        }

        protected override void FinishAction()
        {
            try
            {

            // Warn if there is abnormal Termination
            RecordingEnd recordingEnd = ((BasicDPComponent)this).GetRecordingEnd();

            // A missing RecordingEnd or any termination state other than OK stops the computation
            // for this exposure before the wrapper sees any frames.
            if (recordingEnd != null)
            {
                // Check TerminationState
                if (recordingEnd.Dose.TerminationState != P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK)
                {
                    OnError(new DataProcessingException("Unexpected scan termination. Calibration data file cannot be computed."), LogLevel.ERROR,
                                        GetTranslator().ACQ_ABNORMALTERMINATION);

                    return;
                }
            }
            else
            {
                OnError(new DataProcessingException("Recording data missing. Calibration data file cannot be computed."), LogLevel.ERROR, GetTranslator().RECORDINGEND_MISSING);
                return;
            }

            // The recording stores kV and mA in hundredths, so a KV value of 7100 becomes 71.0 kV.
            var recBegin = ((BasicDPComponent)this).GetRecordingBeginV2();
            // must be divided by 100 to receive kV and mA
            float mAFromRecord = recBegin.Image.MA / 100f;
            float Voltage_kVFromRecord = recBegin.Image.KV / 100f;
            P2K_EO_FCTID_TYPE KvIncrease = recBegin.Image.KvIncrease;

            // the calibration parameters and the calibration expects some parameters to be clear, otherwise the calibration will not be correct
            double expectedmA = _params.Expected_mAValue[_exposureIndex];
            float expectedkV = _params.CalibrationParams.Exposure[_exposureIndex].Subexposure[0].AjatXRayParameters.Voltage_kVValue;
            // A mismatch only raises an error; the method does not return, and the exposure is
            // still processed. Values must agree to within 0.0001, and the kV increase must not be
            // enabled.
            if (!AreEqual(mAFromRecord, expectedmA, 0.0001) || !AreEqual(Voltage_kVFromRecord, expectedkV, 0.0001) || KvIncrease == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_IS_KV_INCREASE_ENABLED)
            {
                OnError(new DataProcessingException(String.Format("Some of the calibration parameters" +
                " were not correctly set. " +
                "Expected: {0} kV, {1} mA, {2} kVIncrease. Incoming: {3} kV, {4} mA, {5} kVIncrease.",
                _params.CalibrationParams.Exposure[_exposureIndex].Subexposure[0].AjatXRayParameters.Voltage_kVValue,
                expectedmA, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_IS_KV_INCREASE_DISABLED, Voltage_kVFromRecord, mAFromRecord, KvIncrease)), LogLevel.ERROR,
                GetTranslator().CALIBRATION_WRONGPARAMVALUES);

            }

            Logger.Info($"Calibration parameters for exposure {_exposureIndex}: kV {Voltage_kVFromRecord}, mA {mAFromRecord}, kVIncrease {KvIncrease}");

            //General: the xrayframeList must be an equal distribution on the Ajat detector. 
            //Voltage level for each list entry must be the same and the result must be average.

            if (_darkframeList == null)
            {
                // The lists are null when InitAction has not run since the last FinishAction.
                string msg = "FinishProcessing: no data received - _darkframeList is null";
                OnError(new NullReferenceException(msg), LogLevel.FATAL, GetTranslator().GENERAL_INTERNALERROR);
                return;
            }

            // The wrapper needs this order: begin the dark phase and process every dark frame,
            // then begin the X-ray phase, process the X-ray frames, and finally end the exposure.
            _caliWrapper.CalibrationBeginDarkFrames();
            foreach (var frame in _darkframeList)
            {
                // The locked frame pointer is disposed after each frame is processed.
                using (var frameptr = frame.Lock())
                {
                    _caliWrapper.ProcessFrame(frameptr, frame);
                }
            }

            _caliWrapper.CalibrationBeginXRayFrames();


            //Used to buffer the average (x-ray images) for the Teika Calibration.
            float[] xrayFrameAverage = new float[_imageWidth * _imageHeight];
            foreach (var frame in _xrayframeList)
            {
                using (var frameptr = frame.Lock())
                {
                    _caliWrapper.ProcessFrame(frameptr, frame);
                }

                ushort[] frameRawData = frame.Data;

                for (int i = 0; i < (_imageHeight * _imageWidth); i++)
                {


                    // Pixel values are summed as floats across all X-ray frames and scaled once
                    // afterwards.
                    xrayFrameAverage[i] += (float)frameRawData[i];

                }
            }
            //calculate the average of all frames

            float frameNumber = (1.0f / _xrayframeList.Count);
            // Each sum is multiplied by the reciprocal of the frame count; for example, four
            // frames with values 100, 102, 98 and 100 sum to 400, and 400 times 0.25 gives 100.
            for (int i = 0; i < (_imageHeight * _imageWidth); i++)
            {
                xrayFrameAverage[i] *= frameNumber;
            }


            // perform end of Exposure computation
            CalibrationExposureResults calibrationExposureData = _caliWrapper.CalibrationEndExposure();
            Logger.Info("Calibration results for exposure {0}:", _exposureIndex);
            Logger.Info("Processed frames: {0}", calibrationExposureData.NumFramesProcessed);
            Logger.Info("X-Ray frames used: {0}", calibrationExposureData.NumXrayFramesUsed);
            Logger.Info("Frames outside temporal range: {0}", calibrationExposureData.NumFramesOutsideTemporalRange);


            // Frame references are dropped so the next InitAction starts from empty lists.
            _xrayframeList = null;
            _darkframeList = null;

            // With seven exposures, only index 6 computes the final calibration, which is
            // forwarded together with the serialized input parameters and the SPINOS API version.
            if((ulong) _exposureIndex == (_params.CalibrationParams.NumExposures - 1))
            {
                AjatCalibration resultDataObject = new AjatCalibration
                {
                    CalibrationData = _caliWrapper.CalibrationBeginCalculate(_ajatTemperatureCalibration)
                };
                var parameter = new AjatCalibrationExtractorOutputParameter
                {
                    InputParameter = _params,
                    SpinosVersion = AjatInitializeSPINOSLibraryWrapper.GetSpinosAPIVersion()
                };
                resultDataObject.Parameter = XmlHelper<AjatCalibrationExtractorOutputParameter>.SerializeToXml(parameter).ToString();
                ForwardDataObject(resultDataObject);

            }
            else if((ulong) _exposureIndex < _params.CalibrationParams.NumExposures)
            {
                // Earlier exposures only log progress, shown one-based.
                Logger.Info("Received {0} of {1} exposures", _exposureIndex + 1, _params.CalibrationParams.NumExposures);
            }
            else if((ulong) _exposureIndex > _params.CalibrationParams.NumExposures)
            {
                OnError(new DataProcessingException($"Received {_exposureIndex} exposures but only {_params.CalibrationParams.NumExposures} expected"), LogLevel.ERROR, GetTranslator().CALIBRATION_WRONGPARAMVALUES);
            }
            
            // The average is forwarded for every exposure, after the calibration result when this
            // is the last one.
            BasicImage<float> imageAverage = new BasicImage<float>(_imageWidth, _imageHeight, xrayFrameAverage);
            ForwardDataObject(imageAverage);
            // The index advances only when the exposure completes without an exception or an early
            // return.
            _exposureIndex++;

            }

            catch (AjatException ex)
            {
                // Only AjatException is caught and reported here; other exceptions leave the
                // method and the index is not advanced.
                OnError(ex, ex.LogLevel, ex.GetTranslatedMessage(GetTranslator()));
            }
        }

        #endregion

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the wrapper only on explicit disposal, before the base class cleans up.
                Evvovik.DataProcessing.Tools.CommonUtils.MiscStaticTools.SafeDispose(ref _caliWrapper);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Helpers 

        /// <summary>
        /// The comparison is strict, so 10.00005 against 10 with epsilon 0.0001 counts as equal,
        /// while a difference of exactly epsilon does not; a NaN value always compares unequal.
        /// </summary>
        private bool AreEqual(double val1, double val2, double epsilon)
        {
            if (epsilon < 0 || Double.IsNaN(epsilon))
            {
                throw new ArgumentException("Epsilon must be >= 0.0", "epsilon");
            }

            return Math.Abs(val1 - val2) < epsilon;
        }

        /// <summary>
        /// Returns null when the NVRAM calibration entry is absent, and that null is passed on to
        /// the calibration file handler.
        /// </summary>
        private DeviceCalibrationFile GetNvRamCalibrationFile()
        {
            string nvRamKey = DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.NVRAM);
            var calibFile = GetMetaData<DeviceCalibrationFile>(nvRamKey, -1, (DeviceCalibrationFile)null);

            return calibFile;
        }

        #endregion

    }

}
