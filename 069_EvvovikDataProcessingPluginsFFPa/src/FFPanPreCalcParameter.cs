/*
 * Decides which pre-calculated image series a reconstruction should produce: a layer series and an
 * angle series, each with an Active flag and a min/max/step range. Initialize checks the program
 * and track type. On an unsupported pair it only clears both Active flags and logs. Otherwise it
 * resets both nested settings to defaults and turns layers on. It turns angles on only for the
 * 14x17 multilayer program on the 30 cm track, with a raw image width listed in the angle table.
 * The nested objects are created once in the constructor and changed in place, so callers read the
 * results through AngleImages and LayerImages after Initialize.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.FFPanRCUInterop
{
    public class FFPanPreCalcParameter
    {

        #region Constructors

        //-------------------------------------------------------------------------

        public FFPanPreCalcParameter()
        {
            _logger = new Logger("FFPanPreCalcParameter");

            // Both settings objects start inactive, so an instance used before Initialize requests
            // no pre-calculations.
            AngleImages = new AnglePreCalculation();
            LayerImages = new LayerPreCalculation();
        }

        #endregion

        #region Properties

        public AnglePreCalculation AngleImages { get; set; }

        public LayerPreCalculation LayerImages { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// rawImageWidth defaults to 320, which has no entry in the angle table, so leaving it out
        /// keeps angle images off even for the multilayer program.
        /// </summary>
        public void Initialize(P2K_EO_FCTID_TYPE programType, CProgPars.TRACKTYPE trackType, int rawImageWidth = 320)
        {
            // Accepts program types strictly between 0 and 255 and only the 23 cm, 30 cm and
            // stitching tracks. For example, a valid program on the 23 cm track gets layer images
            // but never angle images, because the angle table is consulted only for the 30 cm
            // track.
            if (((programType > 0) && (programType < (P2K_EO_FCTID_TYPE)255)) &&
                ((trackType == CProgPars.TRACKTYPE.TRACKTYPE_23cm) || (trackType == CProgPars.TRACKTYPE.TRACKTYPE_30cm) ||
                 (trackType == CProgPars.TRACKTYPE.TRACKTYPE_Stitching)))
            {
                InitializeFFPanPreCalcParameter(programType, trackType, rawImageWidth);
            }
            else
            {
                // Only the Active flags are cleared here; Range values and the collimator width
                // keep whatever the constructor or an earlier call left in them.
                _logger.Warn("Pre-calculations are not supported for this sensor type / program type: {0}/{1}", trackType, programType);


                // disable all pre-calculations
                LayerImages.Active = false;
                AngleImages.Active = false;

                _logger.Debug("Pre-calculations are not supported for this program type: {0}", programType);
            }
        }

        //-------------------------------------------------------------------------

        private void InitializeFFPanPreCalcParameter(P2K_EO_FCTID_TYPE programType, CProgPars.TRACKTYPE trackType, int rawImageWidth)
        {
            _logger.Debug("InitializeFFPanPreCalcParameter - START");

            _logger.Debug("InitializeFFPanPreCalcParameter - program type     : {0}", programType);
            _logger.Debug("InitializeFFPanPreCalcParameter - sensor  type     : {0}", trackType);
            _logger.Debug("InitializeFFPanPreCalcParameter - raw image width   : {0}", rawImageWidth);


            // set to default


            LayerImages.InitializeDefaultLayerImageSettings();
            // Both default routines set Active to false, so the Active assignments below must come
            // after them, or layer images would end up disabled.
            AngleImages.InitializeDefaultAngleImageSettings();


            LayerImages.Active = true;
            AngleImages.Active = false;

            if (programType == P2K_EO_FCTID_TYPE.PWDR_CEPH_CCD_14x17_MULTILAYER &&
                trackType == CProgPars.TRACKTYPE.TRACKTYPE_30cm)
            {
                // Runs after the default reset, so a width missing from the table leaves the angle
                // range at zeros and the collimator width at 1.5.
                AngleImages.InitializeAngleImageSettings(rawImageWidth);

                // The table reports success only through Active, so it is read back here to detect
                // an unlisted width.
                if (!AngleImages.Active)
                {
                    _logger.Warn("InitializeAngleImageSettings failed, no settings found for rawImageWidth {0} px ", rawImageWidth);
                }
            }


            // dump


            if (AngleImages.Active)
            {
                _logger.Debug("Precalculation of angle images are activated (min/max/stepsize/simulatedCollimatorWidth): {0}/{1}/{2}/{3}",
                    AngleImages.Range.MinValue,
                    AngleImages.Range.MaxValue,
                    AngleImages.Range.StepSize,
                    AngleImages.SimulatedCollimatorWidth);
            }
            else
            {
                _logger.Debug("Precalculation of angle images are disbaled");
            }

            if (LayerImages.Active)
            {
                _logger.Debug("Precalculation of layer images are activated (min/max/stepsize): {0}/{1}/{2}",
                    LayerImages.Range.MinValue,
                    LayerImages.Range.MaxValue,
                    LayerImages.Range.StepSize);
            }
            else
            {
                _logger.Debug("Precalculation of layer images are disbaled");
            }

            _logger.Debug("InitializeFFPanPreCalcParameter - END");
        }

        #endregion

        /// <summary>
        /// Created in the constructor and used by Initialize and its helper for warnings and debug
        /// dumps.
        /// </summary>
        private readonly Logger _logger;



        #region Nested classes



        #region Nested class to implement the CAngleImagesPreCalcStage settings

        /// <summary>
        ///     This class holds the settings for the CAngleImagesPreCalcStage in FFPanRCUInterop
        /// </summary>
        public class AnglePreCalculation
        {
            #region Constructors

            /// <summary>
            ///     Constructor to intialize member
            /// </summary>
            public AnglePreCalculation()
            {
                Active = false;
                // Range is created here so the initialize methods can write its fields without a
                // null check.
                Range = new PreCalculationRange();

                SimulatedCollimatorWidth = 0.0f;
            }

            #endregion

            #region Properties

            public bool Active { get; set; }

            public PreCalculationRange Range { get; set; }

            public float SimulatedCollimatorWidth { get; set; }

            #endregion

            #region Methods

            /// <summary>
            ///     c will set the stage to active and its settings as follows [ang min; ang max; ang step; im width] (applied to the current sensor image size).
            /// </summary>
            public void InitializeAngleImageSettings(int rawImageWidth)
            {
                // Each entry keeps the range symmetric, with exactly 20 steps on either side of
                // zero: 22/1.1, 62/3.1, 105/5.25, 110/5.5 and 185/9.25 all give 20. The collimator
                // width is 10.7 for every listed width.
                switch (rawImageWidth)
                {
                    case 170:
                        Active = true;
                        Range.MinValue = -22.0f;
                        Range.MaxValue = 22.0f;
                        Range.StepSize = 1.1f;
                        SimulatedCollimatorWidth = 10.7f;
                        break;
                    case 250:
                        Active = true;
                        Range.MinValue = -62.0f;
                        Range.MaxValue = 62.0f;
                        Range.StepSize = 3.1f;
                        SimulatedCollimatorWidth = 10.7f;
                        break;
                    case 333:
                        Active = true;
                        Range.MinValue = -105.0f;
                        Range.MaxValue = 105.0f;
                        Range.StepSize = 5.25f;
                        SimulatedCollimatorWidth = 10.7f;
                        break;
                    case 340:
                        Active = true;
                        Range.MinValue = -110.0f;
                        Range.MaxValue = 110.0f;
                        Range.StepSize = 5.5f;
                        SimulatedCollimatorWidth = 10.7f;
                        break;
                    case 500:
                        Active = true;
                        Range.MinValue = -185.0f;
                        Range.MaxValue = 185.0f;
                        Range.StepSize = 9.25f;
                        SimulatedCollimatorWidth = 10.7f;
                        break;
                    // 84 is listed but shares the default branch, so it disables angle images like
                    // any other unlisted width; the range and collimator width are left unchanged.
                    case 84:
                    default:
                        Active = false;
                        break;
                }
            }

            /// <summary>
            ///     c will set the stage to inactive and its settings to default
            /// </summary>
            public void InitializeDefaultAngleImageSettings()
            {
                // Zero range and step with a collimator width of 1.5 are what remain after
                // Initialize when no angle table entry applies.
                Active = false;
                Range.MinValue = -0.0f;
                Range.MaxValue = 0.0f;
                Range.StepSize = 0.0f;
                SimulatedCollimatorWidth = 1.5f;
            }

            #endregion
        }

        #endregion


        /// <summary>
        ///     This class holds the images settings for the CLayerImagesPreCalcStage in FFPanRCUInterop
        /// </summary>
        public class LayerPreCalculation
        {
            #region Constructors

            /// <summary>
            ///     Constructor to intialize member
            /// </summary>
            public LayerPreCalculation()
            {
                Active = false;

                Range = new PreCalculationRange();
            }

            #endregion

            #region Properties

            public bool Active { get; set; }

            public PreCalculationRange Range { get; set; }

            #endregion

            #region Methods

            /// <summary>
            ///     c will set the stage to inactive and its settings to default
            /// </summary>
            public void InitializeDefaultLayerImageSettings()
            {
                // Leaves the range at -15 to 15 in steps of 1, which is 30 steps in total;
                // Initialize reactivates it right after this call.
                Active = false;
                Range.MinValue = -15.0f;
                Range.MaxValue = 15.0f;
                Range.StepSize = 1.0f;
            }

            #endregion
        }


        /// <summary>
        ///     This class holds the range (min/max/step size) of a pre-calculation
        /// </summary>
        public class PreCalculationRange
        {
            public PreCalculationRange()
            {
                // All three values start at zero and are not checked against each other; the
                // owning settings classes fill them in.
                MinValue = 0.0f;
                MaxValue = 0.0f;
                StepSize = 0.0f;
            }

            public float MaxValue { get; set; }

            public float MinValue { get; set; }

            public float StepSize { get; set; }
        }

        #endregion
    }
}
