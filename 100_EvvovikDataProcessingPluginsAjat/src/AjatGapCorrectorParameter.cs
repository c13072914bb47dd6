/*
 * Holds the settings for a gap-correction step and is read from or written to XML under a "Params"
 * root. The constructor sets the defaults, including a consistency-check object whose mode,
 * standard-deviation multiplier and cut-off percentage are filled in. InitParameterForService then
 * resets a few flags and, when asked to adjust, overwrites several fields with fixed service
 * values. That call changes the shared consistency-check instance in place, so any holder of that
 * object sees the new mode.
 */
using System;
using Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;
using Evvovik.DataProcessing.Tools.FFPAjatWrapper.Interop;
using System.Xml.Serialization;


namespace Evvovik.DataProcessing.Plugins.AjatGapCorrector
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class AjatGapCorrectorParameter
    {
        #region private fields
        
        private FFPAjatWrapperConsistencyCheck _consistencyCheck;
        
        private int _gapHeightForService;

        private int _firstGapPositionforService;

        private int _lineToProcess;

        private bool _linear;

        private bool _gapFill;

        private bool _limitFunctionInit;

        private float _minLim;

        private float _maxLim;

        private float _edgePerc;

        private bool _useFunction2;

        #endregion


        #region Methods

        /// <summary>
        /// XmlSerializer runs this constructor before it applies the elements it finds, so any
        /// value missing from the XML keeps the default set here.
        /// </summary>
        public AjatGapCorrectorParameter()
        {
            _linear = false;
            _gapFill = true;
            _limitFunctionInit = true;
            _gapHeightForService = 0;
            _firstGapPositionforService = 0;
            _useFunction2 = false;
            _lineToProcess = 5;
            _minLim = 0.5f;
            _maxLim = 2.0f;
            _edgePerc = 25f;

            // Created here so ConsistencyCheck starts non-null. The property setter accepts any
            // value, but InitParameterForService(true) dereferences this object.
            _consistencyCheck= new FFPAjatWrapperConsistencyCheck();
            _consistencyCheck.CheckConsistency = FFPAjatWrapperDefinitions.AjatCheckConsistencyWrapper.StdMultLowAndEdgeAvg;
            _consistencyCheck.StdMult = 3.0f;
            _consistencyCheck.AbsCutOffPerc = 0.015f;
            UseServiceParams = false;
        }

        #endregion

        #region Properties

        public int GapHeightForService
        {
            get { return _gapHeightForService; }
            set { _gapHeightForService = value; }
        }

        public int FirstGapPositionforService
        {
            get { return _firstGapPositionforService; }
            set { _firstGapPositionforService = value; }
        }

        public int LineToProcess
        {
            get { return _lineToProcess; }
            set { _lineToProcess = value; }
        }

        public bool Linear
        {
            get { return _linear; }
            set { _linear = value; }
        }

        public bool GapFill
        {
            get { return _gapFill; }
            set { _gapFill = value; }
        }
        public float MinLim
        {
            get { return _minLim; }
            set { _minLim = value; }
        }

        public float MaxLim
        {
            get { return _maxLim; }
            set { _maxLim = value; }
        }

        public bool LimitFunctionInit
        {
            get { return _limitFunctionInit; }
            set { _limitFunctionInit = value; }
        }

        public FFPAjatWrapperConsistencyCheck ConsistencyCheck
        {
            get { return _consistencyCheck; }
            set { _consistencyCheck = value; }
        }

        public float EdgePerc
        {
            get { return _edgePerc; }
            set { _edgePerc = value; }
        }

        public bool UseFunction2
        {
            get { return _useFunction2; }
            set { _useFunction2 = value; }
        }

        #endregion

        /// <summary>
        /// False after construction and after InitParameterForService(false). It becomes true only
        /// through InitParameterForService(true) or a direct set.
        /// </summary>
        public bool UseServiceParams { get; set; }

        /// <summary>
        /// With adjust false, only Linear, UseServiceParams and GapFill are reset, and every other
        /// field keeps its current value. With adjust true, for example, LineToProcess goes from
        /// the default 5 to 8 and EdgePerc goes from 25 to 0.01. MinLim and MaxLim are restored to
        /// the constructor defaults.
        /// </summary>
        public void InitParameterForService(bool adjust)
        {
            _linear = false;
            UseServiceParams = false;
            _gapFill = true;
            if (adjust)
            {
                _linear = true;
                _gapHeightForService = 4;
                _firstGapPositionforService = 249;
                _lineToProcess = 8;
                _minLim = 0.5f;
                _maxLim = 2.0f;
                _edgePerc = 0.01f;
                // Only the mode changes; StdMult and AbsCutOffPerc keep whatever values they
                // already had.
                _consistencyCheck.CheckConsistency = FFPAjatWrapperDefinitions.AjatCheckConsistencyWrapper.ManualAdHocVoniCorrector;
                UseServiceParams = true;
            }
        }
    }
}
