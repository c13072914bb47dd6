/*
 * Holds the calibration and correction settings for a frame corrector, stored as XML under a root
 * element named Params. The constructor fills in a full set of defaults: pixel-masking gain
 * thresholds, edge and neighbourhood sizes, a signal limiter, dark-frame counts, kV regions and a
 * serial-number check flag. Every property reads and writes its backing value directly, with no
 * range checks. XmlSerializer needs the public parameterless constructor, and it runs that
 * constructor before applying the XML values. Elements missing from the XML therefore keep the
 * defaults set here.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Tools.FFPAjatWrapper;
using Evvovik.DataProcessing.Tools.FFPAjatWrapper.Interop;
using System;
using Evvovik.DataProcessing.Base.Definitions;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.Translation;
using Evvovik.DataProcessing.Base.Exceptions;

namespace Evvovik.DataProcessing.Plugins.AjatFrameCorrector
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class AjatFrameCorrectorParameter
    {
        /// <summary>
        /// The masking criteria inside this object carry the gain thresholds and window sizes set
        /// in the constructor.
        /// </summary>
        private FFPAjatWrapperCalibrationPrepareParameters _caliPrepareParams;
        private FFPAjatWrapperCalibrationOptions _caliOptions;

        private int _maxNumDark;
        private int _darkCurrentIntervalNumber;

        public AjatFrameCorrectorParameter()
        {
            _caliPrepareParams = new FFPAjatWrapperCalibrationPrepareParameters();
            // All six gain statistics get the same global band of 3.0 high and 0.3 low. The three
            // non-edge statistics use a tighter local band of 1.5 and 0.7, while the edge variants
            // further down use 2.0 and 0.3.
            _caliPrepareParams.MaskingCriteria.MaxGain.GlobalHigh = 3.0f;
            _caliPrepareParams.MaskingCriteria.MaxGain.GlobalLow = 0.3f;
            _caliPrepareParams.MaskingCriteria.MaxGain.LocalHigh = 1.5f;
            _caliPrepareParams.MaskingCriteria.MaxGain.LocalLow = 0.7f;
            _caliPrepareParams.MaskingCriteria.MinGain.GlobalHigh = 3.0f;
            _caliPrepareParams.MaskingCriteria.MinGain.GlobalLow = 0.3f;
            _caliPrepareParams.MaskingCriteria.MinGain.LocalHigh = 1.5f;
            _caliPrepareParams.MaskingCriteria.MinGain.LocalLow = 0.7f;
            _caliPrepareParams.MaskingCriteria.MedianGain.GlobalHigh = 3.0f;
            _caliPrepareParams.MaskingCriteria.MedianGain.GlobalLow = 0.3f;
            _caliPrepareParams.MaskingCriteria.MedianGain.LocalHigh = 1.5f;
            _caliPrepareParams.MaskingCriteria.MedianGain.LocalLow = 0.7f;
            _caliPrepareParams.MaskingCriteria.MaxGainEdge.GlobalHigh = 3.0f;
            _caliPrepareParams.MaskingCriteria.MaxGainEdge.GlobalLow = 0.3f;
            _caliPrepareParams.MaskingCriteria.MaxGainEdge.LocalHigh = 2.0f;
            _caliPrepareParams.MaskingCriteria.MaxGainEdge.LocalLow = 0.3f;
            _caliPrepareParams.MaskingCriteria.MinGainEdge.GlobalHigh = 3.0f;
            _caliPrepareParams.MaskingCriteria.MinGainEdge.GlobalLow = 0.3f;
            _caliPrepareParams.MaskingCriteria.MinGainEdge.LocalHigh = 2.0f;
            _caliPrepareParams.MaskingCriteria.MinGainEdge.LocalLow = 0.3f;
            _caliPrepareParams.MaskingCriteria.MedianGainEdge.GlobalHigh = 3.0f;
            _caliPrepareParams.MaskingCriteria.MedianGainEdge.GlobalLow = 0.3f;
            _caliPrepareParams.MaskingCriteria.MedianGainEdge.LocalHigh = 2.0f;
            _caliPrepareParams.MaskingCriteria.MedianGainEdge.LocalLow = 0.3f;
            // The edge region is 3 by 3 and the neighbourhood is 5 by 5.
            _caliPrepareParams.MaskingCriteria.EdgeRegionWidth = 3;
            _caliPrepareParams.MaskingCriteria.EdgeRegionHeight = 3;
            _caliPrepareParams.MaskingCriteria.NeighHeight = 5;
            _caliPrepareParams.MaskingCriteria.NeighWidth = 5;

            _caliOptions = new FFPAjatWrapperCalibrationOptions();
            // MainEnergy is chosen as the limiter, with the limit value itself left at 0.0.
            _caliOptions.SignalLimiter = FFPAjatWrapperDefinitions.AjatSignalLimiterWrapper.ASLW_MainEnergy;
            _caliOptions.SignalLimit = 0.0f;

            _maxNumDark = 250;
            _darkCurrentIntervalNumber = 2;

            // The auto-properties are given their defaults in the constructor too, so deserialized
            // XML without these elements keeps 7 and 15.
            KVIncrementRegions = 7;
            InitialDCFramesToSkip = 15;

            // The check stays off unless the XML or a caller turns it on.
            CheckVendorSerialNumber = false;
        }

        /// <summary>
        /// The setter replaces the whole object, so none of the constructor thresholds remain
        /// unless the new object holds them. Assigning null is stored as is.
        /// </summary>
        public FFPAjatWrapperCalibrationPrepareParameters PrepareParams
        {
            get { return _caliPrepareParams; }
            set { _caliPrepareParams = value; }
        }

        public FFPAjatWrapperCalibrationOptions CaliOptions
        {
            get { return _caliOptions; }
            set { _caliOptions = value; }
        }

        /// <summary>
        /// No lower or upper bound is enforced, so zero or negative counts pass through unchanged.
        /// </summary>
        public int MaxNumDark
        {
            get { return _maxNumDark; }
            set { _maxNumDark = value; }
        }

        public int DarkCurrentIntervalNumber
        {
            get { return _darkCurrentIntervalNumber; }
            set { _darkCurrentIntervalNumber = value; }
        }

        public int KVIncrementRegions { get; set; }

        public int InitialDCFramesToSkip { get; set; }

        public bool CheckVendorSerialNumber { get; set; }
    }

}
