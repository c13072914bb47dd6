using System;
using System.Xml.Schema;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Plugins.FFPanRCUInterop
{
    /// <summary>
    /// Serialized as an XML element named "Params".
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlRoot(ElementName = "Params")]
    public class FFPanRCUParameter : BasicExtraDebugOutputParameter
    {
        public const string PROJECTIONMATRICES = "ProjectionMatrices";
        public const string SENSORPOINTS = "SensorPoints";
        public const string TRACKDATA = "TrackData";
        public const string TRACKDATABLOB = "TrackDataBlob";

        private float _scaleFactor;

        #region Constructors

        /// <summary>
        /// Everything here starts off and ScaleFactor starts at 1. The other constructor raises
        /// settings from these defaults and never lowers them.
        /// </summary>
        public FFPanRCUParameter()
        {
            ScaleFactor = 1f;

            UseFullSensorArea = false;
            ForceMaskImage = false;

            SupportPreCalculationsInScanMode = false;

            ApplyBeamModifications = false;
            Beam = new BeamParameter();

            CollimatorSafetyMargins = new CollimatorSafetyMarginsParameter();
            ChatterMarksAnalysis = false;            
        }

        public FFPanRCUParameter(P2K_SENSOR_TYPE sensorType, P2K_EO_FCTID_TYPE programNr, PanInformation panOutputInfo) : this()
        {
            // This replaces the margins made by this(), so the sensor and program specific rules
            // apply.
            CollimatorSafetyMargins = new CollimatorSafetyMarginsParameter(sensorType, programNr);

            // For the multilayer ceph program, beam modifications are applied together with the BW
            // initial image.
            if (programNr == P2K_EO_FCTID_TYPE.PWDR_CEPH_CCD_14x17_MULTILAYER)
            {
                ApplyBeamModifications = true;
                Beam.BwPlusInitialImage = true;
            }

            // [PT3 base mode] note: force gap image AND full height for unsupported modes!
            if ((int) programNr == 0x0300000E)
            {
                ForceMaskImage = true;
                UseFullSensorArea = true;
            }

            // set depending on the "PanInformation" input params: WritePreCalcImages
            if (panOutputInfo.WritePreCalcImages == PreCalcMode.On)
            {
                SupportPreCalculationsInScanMode = true;
            }

            // set depending on the "PanInformation" input params: PanImageHeight
            if (panOutputInfo.PanImageHeight == PanImageHeightMode.SensorHeight)
            {
                UseFullSensorArea = true;
            }

            // set depending on the "PanInformation" input params: WriteGapMask
            if (panOutputInfo.WriteGapMask == GapImageMode.On)
            {
                ForceMaskImage = true;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     if set, the chatter mark detection is active in the pre-processing (jira: STRAT-2869)
        /// </summary>
        public bool ChatterMarksAnalysis { get; set; }

        /// <summary>
        ///     if set, the new developed alignment algorithm operates to correct for collimator inaccuracies
        /// </summary>
        public bool ApplyBeamModifications { get; set; }

        /// <summary>
        ///     part of the free safety border around the collimator area in which the gap mask must not contain free ray data\n
        ///     Border_dN = SafetyBorderFromMask_dN - GapMaskBorder_dN with N \in { Top, Bottom, Left, Right}
        /// </summary>
        public CollimatorSafetyMarginsParameter CollimatorSafetyMargins { get; set; }


        public BeamParameter Beam { get; set; }

        /// <summary>
        /// Scalefactor for panaoramic reconstruction = ScaleFactor * tubeFocalSpotUID.
        /// </summary>
        public float ScaleFactor
        {
            get { return _scaleFactor; }
            // Values outside (0, 1] are passed to PropertyCheck with the failure message. A value
            // of 0 or of 1.5 fails that condition.
            set { _scaleFactor = MiscStaticTools.PropertyCheck(value, 0 < value && value <= 1.0f, "Must be >0 and <=1"); }
        }

        /// <summary>
        ///     if set, pre-calculated images are also supported in scan mode
        /// </summary>
        public bool SupportPreCalculationsInScanMode { get; set; }

        /// <summary>
        ///     the height of the final panoramic image depends on the gap height (false) or sensor height (true)
        /// </summary>
        public bool UseFullSensorArea { get; set; }

        /// <summary>
        ///     If set to true a gap image is written individually
        /// </summary>
        public bool ForceMaskImage { get; set; }

        #endregion

        /// <summary>
        /// Throws if logger is null. Beam must be non-null, because Beam and its settings are read
        /// without checks.
        /// </summary>
        public void DumpParameterSettings(Logger logger)
        {
            if (logger == null)
                throw new ArgumentNullException("logger");

            logger.Debug("  Scale Factor      :  {0}", ScaleFactor);
            logger.Debug("  Force Maske Image :  {0}", ForceMaskImage);
            logger.Debug("  UseFullSensorArea :  {0}", UseFullSensorArea);

            logger.Debug("  Apply beam modifications                      : {0}", ApplyBeamModifications);

            logger.Debug("Beam Parameters");
            logger.Debug("  Thickness         : {0}", Beam.Thickness);
            logger.Debug("  Angle             : {0}", Beam.Angle);
            logger.Debug("  BW initial image  : {0}", Beam.BwPlusInitialImage);
            logger.Debug("  BW initial image (Max Angle)               : {0}", Beam.BwPlusInitialImageSettings.MaxAngle);
            logger.Debug("  BW initial image (Thickness)               : {0}", Beam.BwPlusInitialImageSettings.Thickness);
            logger.Debug("  BW initial image (IntensityCut)            : {0}", Beam.BwPlusInitialImageSettings.IntensityCut);
            logger.Debug("  BW initial image (NumberOfExpectedFrames)  : {0}", Beam.BwPlusInitialImageSettings.NumberOfExpectedFrames);
        }

        //-------------------------------------------------------------------------

        public void LogParameterSettings(Logger logger)
        {
            if (logger == null)
                throw new ArgumentNullException("logger");

            logger.Debug("DumpParameterSettings start");

            logger.Debug("General auto-focus parameters");


            logger.Debug("General reconstruction parameters");

            logger.Debug("  Scale Factor                               : {0}", ScaleFactor);

            logger.Debug("  ApplyBeamModifications                     : {0}", ApplyBeamModifications);

            logger.Debug("DumpParameterSettings end");
        }

        #region Nested classes

        public class BwPlusInitialImageSettings
        {
            public BwPlusInitialImageSettings()
            {
                Thickness = 1.5f;
                MaxAngle = 145f;
                // Any negative value turns off the frame count check; -1 is the default.
                NumberOfExpectedFrames = -1; // < 0 switch off check!
                IntensityCut = 0.3f;
            }

            /// <summary>
            /// Einstellung des Dickenhoehenoffsets (nur fuer die PanTest-Standardaufnahme verwendet)
            /// </summary>
            public float Thickness { get; set; }

            /// <summary>
            /// Aufnahmewinkel bei der Zusatzaufnahme
            /// </summary>
            public float MaxAngle { get; set; }

            /// <summary>
            /// Erwartete Anzahl der Bilder (Rahmen) bei der Zusatzaufnahme [-1 schaltet die Abfrage auf die Erwartungen ab].
            /// </summary>
            public int NumberOfExpectedFrames { get; set; }

            /// <summary>
            /// Intensitaetsgrenze, welche vom Averaged-Layer-Image unter- oder überschritten werden muss, um bei der Berechnung zur BW-Information hinzugefuegt zu werden.
            /// </summary>
            public float IntensityCut { get; set; }
        }

        public class BeamParameter
        {
            public BeamParameter()
            {
                // The defaults are thickness 1000 and angle 0. BwPlusInitialImage stays off unless
                // the multilayer ceph program enables it.
                Thickness = 1000f;

                Angle = 0f;
                BwPlusInitialImage = false;
                BwPlusInitialImageSettings = new BwPlusInitialImageSettings();
            }

            public BwPlusInitialImageSettings BwPlusInitialImageSettings { get; set; }

            public bool BwPlusInitialImage { get; set; }

            public float Angle { get; set; }

            public float Thickness { get; set; }
        }

        public class CollimatorSafetyMarginsParameter
        {
            public CollimatorSafetyMarginsParameter()
            {
                // The left and right margins are 3 mm and the top and bottom margins are 5 mm.
                SafetyBorderLeftInMM = 3.0f;
                SafetyBorderRightInMM = 3.0f;
                SafetyBorderTopInMM = 5.0f;
                SafetyBorderBottomInMM = 5.0f;
            }

            public CollimatorSafetyMarginsParameter(P2K_SENSOR_TYPE sensorType, P2K_EO_FCTID_TYPE programNr) : this()
            {
                // top/bottom border on Detail mode 15 cm
                if (sensorType == P2K_SENSOR_TYPE.CEPH_HD_3376 && (int) programNr != 0x0300000C)
                {
                    SafetyBorderTopInMM = 5.0f;
                    SafetyBorderBottomInMM = 5.0f;
                }
            }


            public float SafetyBorderLeftInMM { get; set; }

            public float SafetyBorderRightInMM { get; set; }

            public float SafetyBorderTopInMM { get; set; }

            public float SafetyBorderBottomInMM { get; set; }
        }

        #endregion
    }
}
