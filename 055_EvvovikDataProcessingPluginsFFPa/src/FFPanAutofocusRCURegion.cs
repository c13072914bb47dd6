/*
 * Holds a rectangular autofocus region as four fractional coordinates, each kept within 0 to 1,
 * and chooses them from a program type and a jaw region. The constructor starts with the whole
 * frame. Initialize then sets a standard region, applies overrides for the program type, and
 * finally applies overrides for the jaw region, so the jaw switch wins on any coordinate both
 * switches set. Every setter clamps out-of-range input to the nearest bound and logs a warning.
 * Start and end are checked only against their own range, never against each other.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.TrackDataStorage;
using System;

namespace Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop
{
    /// <summary>
    /// Class defines a region for the autofocus to work on
    /// </summary>
    public class FFPanAutofocusRCURegion
    {
        #region Variables and Properties
        /// <summary>
        /// Logger class for the autofocus region
        /// </summary>
        private readonly Logger _logger;


        /// <summary>
        /// Region Start X Coordinate
        /// </summary>
        private float _regionStartX;

        /// <summary>
        /// Region Start Y Coordinate
        /// </summary>
        private float _regionStartY;

        /// <summary>
        /// Region End X Coordinate
        /// </summary>
        private float _regionEndX;

        /// <summary>
        /// Region End Y Coordinate
        /// </summary>
        private float _regionEndY;
        #endregion

        /// <summary>
        /// Constructor of FFPanAutofocusRCURegion, initializes with default values
        /// </summary>
        public FFPanAutofocusRCURegion()
          {
              // The logger must be created first because every property setter may write a warning
              // through it; the defaults below are in range, so none is logged here.
              _logger = new Logger("FFPanAutofocusRCURegion");

              // Defaults span the full frame on both axes, from 0 to 1, until Initialize narrows
              // the region.
              RegionStartX = 0.0f;
              RegionStartY = 0.0f;
              RegionEndX = 1.0f;
              RegionEndY = 1.0f;
          }

        #region Properties
        /// <summary>
        /// RegionStartX property
        /// </summary>
        /// <value>
        /// The start of the region with regards to the X direction between 0 and 1
        /// </value>
        public float RegionStartX
        {
            get { return _regionStartX; }
            set
            {
                // Below 0 is clamped to 0 and above 1 to 1, with a warning, so -0.2 stores 0.0 and
                // 1.5 stores 1.0; NaN fails both comparisons and is stored unchanged.
                if (value < 0.0f)
                {
                    string msg = string.Format("RegionStartX, invalid argument:{0}  ", value);
                    _logger.Warn(msg);
                    _regionStartX = 0.0f;
                }
                else if (value > 1.0f)
                {
                    string msg = string.Format("RegionStartX, invalid argument:{0}  ", value);
                    _logger.Warn(msg);
                    _regionStartX = 1.0f;
                }
                else
                {
                    _regionStartX = value;
                }
            }
        }

        /// <summary>
        /// RegionStartY property
        /// </summary>
        /// <value>
        /// The start of the region with regards to the Y direction between 0 and 1
        /// </value>
        public float RegionStartY
        {
            get { return _regionStartY; }
            set
            {
                // Same clamping as RegionStartX: for example 1.2 is logged and stored as 1.0.
                if (value < 0.0f)
                {
                    string msg = string.Format("RegionStartY, invalid argument:{0}  ", value);
                    _logger.Warn(msg);
                    _regionStartY = 0.0f;
                }
                else if (value > 1.0f)
                {
                    string msg = string.Format("RegionStartY, invalid argument:{0}  ", value);
                    _logger.Warn(msg);
                    _regionStartY = 1.0f;
                }
                else
                {
                    _regionStartY = value;
                }
            }
        }

        /// <summary>
        /// RegionEndX property
        /// </summary>
        /// <value>
        /// The end of the region with regards to the X direction between 0 and 1
        /// </value>
        public float RegionEndX
        {
            get { return _regionEndX; }
            set
            {
                // Same clamping as the other setters; an end below the matching start is accepted
                // as is.
                if (value < 0.0f)
                {
                    string msg = string.Format("RegionEndX, invalid argument:{0}  ", value);
                    _logger.Warn(msg);
                    _regionEndX = 0.0f;
                }
                else if (value > 1.0f)
                {
                    string msg = string.Format("RegionEndX, invalid argument:{0}  ", value);
                    _logger.Warn(msg);
                    _regionEndX = 1.0f;
                }
                else
                {
                    _regionEndX = value;
                }
            }
        }

        /// <summary>
        /// RegionEndY property
        /// </summary>
        /// <value>
        /// The end of the region with regards to the Y direction between 0 and 1
        /// </value>
        public float RegionEndY
        {
            get { return _regionEndY; }
            set
            {
                // Same clamping; -0.1 is logged and stored as 0.0, and exactly 0 or 1 pass through
                // without a warning.
                if (value < 0.0f)
                {
                    string msg = string.Format("RegionEndY, invalid argument:{0}  ", value);
                    _logger.Warn(msg);
                    _regionEndY = 0.0f;
                }
                else if (value > 1.0f)
                {
                    string msg = string.Format("RegionEndY, invalid argument:{0}  ", value);
                    _logger.Warn(msg);
                    _regionEndY = 1.0f;
                }
                else
                {
                    _regionEndY = value;
                }
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Initializes the region.
        /// </summary>
        /// <param name="programType">Type of the program.</param>
        /// <param name="jawRegion">The jaw region.</param>
        public void Initialize(P2K_EO_FCTID_TYPE programType, P2K_EO_FCTID_TYPE jawRegion, CProgPars.TRACKTYPE trackType)
        {
            // All four coordinates are recomputed from scratch on each call, so a region set
            // earlier is replaced rather than combined.
            InitializeAutofocusRegion(programType, jawRegion);
        }

        /// <summary>
        /// Initializes the region.
        /// </summary>
        /// <param name="programType">Type of the program.</param>
        /// <param name="jawRegion">The jaw region.</param>
        private void InitializeAutofocusRegion(P2K_EO_FCTID_TYPE programType, P2K_EO_FCTID_TYPE jawRegion)
        {
            // initialize the region by standard settings
            this.RegionStartX = 0.2f;
            // These standard values stay in effect for every coordinate that neither switch below
            // sets; for example, a lateral ceph program keeps Y at 0.3 to 0.93.
            this.RegionStartY = 0.3f;
            this.RegionEndX = 0.8f;
            this.RegionEndY = 0.93f;


            // check the treatment type
            switch (programType)
            {
                // Ceph lateral variants widen only X to 0.04 to 0.96 and leave the standard Y
                // band.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_LATERAL_HA:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_LATERAL_SENSOREASY:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_LATERAL_HACSL:
                    this.RegionStartX = (float)0.04 * 1.0f;
                    this.RegionEndX = (float)0.96 * 1.0f;
                    break;

                // Ceph AP variants set all four coordinates, lowering the Y start from 0.3 to
                // 0.25.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_AP_HA:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_AP_SENSOREASY:
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_CEPH_AP_HACSL:
                    this.RegionStartX = (float)0.04 * 1.0f;
                    this.RegionStartY = (float)0.25 * 1.0f;
                    this.RegionEndX = (float)0.96 * 1.0f;
                    this.RegionEndY = (float)0.93 * 1.0f;
                    break;

                // Only X is widened here, so Y keeps the standard 0.3 to 0.93.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_TMJ_LEFT_OBLIQUE:
                    this.RegionStartX = (float)0.04 * 1.0f;
                    this.RegionEndX = (float)0.96 * 1.0f;
                    break;

                // This case narrows Y to the band 0.43 to 0.80 and widens X to 0.04 to 0.96.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_TMJ_BITEWTING_RIGHT:
                    this.RegionStartX = (float)0.04 * 1.0f;
                    this.RegionStartY = (float)0.43 * 1.0f;
                    this.RegionEndX = (float)0.96 * 1.0f;
                    this.RegionEndY = (float)0.80 * 1.0f;
                    break;

                // Uses X from 0.05 to 0.95, slightly narrower than the other cases, with Y from
                // 0.25 to 0.93. A program type matching no case keeps the standard region.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_TMJ_OCCLUSION:
                    this.RegionStartX = (float)0.05 * 1.0f;
                    this.RegionStartY = (float)0.25 * 1.0f;
                    this.RegionEndX = (float)0.95 * 1.0f;
                    this.RegionEndY = (float)0.93 * 1.0f;
                    break;
            }

            // now, check the jaw region
            switch (jawRegion)
            {
                // The jaw switch runs after the program switch, so it overrides it. A ceph lateral
                // program with this jaw region ends with X 0.04 to 0.96 from the program switch
                // and Y 0 to 0.8 from here.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_JAW_FULLWIDTH25SEC:
                    this.RegionStartY = (float)0.0 * 1.0f;
                    this.RegionEndY = (float)0.8 * 1.0f;
                    break;

                // This case sets all four coordinates, so whatever the program switch chose is
                // discarded entirely.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_JAW_FULLWIDTH20SEC:
                    this.RegionStartY = (float)0.0 * 1.0f;
                    this.RegionEndY = (float)0.8 * 1.0f;
                    this.RegionStartX = (float)0.0 * 1.0f;
                    this.RegionEndX = (float)0.81 * 1.0f;
                    break;

                // X here runs from 0.19 to 1.0, the mirror of 0 to 0.81 in the previous case,
                // since 1 - 0.81 = 0.19.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_JAW_DIMIDIUM20SEC:
                    this.RegionStartY = (float)0.0 * 1.0f;
                    this.RegionEndY = (float)0.8 * 1.0f;
                    this.RegionStartX = (float)0.19 * 1.0f;
                    this.RegionEndX = (float)1.0 * 1.0f;
                    break;

                // Only X is set, to 0 to 0.81, so Y comes from the standard or program-type
                // values.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_JAW_LEFTHALF25SEC:
                    this.RegionStartX = (float)0.0 * 1.0f;
                    this.RegionEndX = (float)0.81 * 1.0f;
                    break;

                // Only X is set, to 0.19 to 1.0; Y is kept from the earlier steps.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_JAW_RIGHTHALF25SEC:
                    this.RegionStartX = (float)0.19 * 1.0f;
                    this.RegionEndX = (float)1.0 * 1.0f;
                    break;

                // Shifted variants move the Y band to 0.35 to 1.0 instead of 0 to 0.8; this case
                // leaves X unchanged.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_JAW_FULLWIDTH25SECSHIFTED:
                    this.RegionStartY = (float)0.35 * 1.0f;
                    this.RegionEndY = (float)1.0 * 1.0f;
                    break;

                // Same Y shift as above, with X fixed to 0 to 0.81, so all four coordinates come
                // from this case.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_JAW_FULLWIDTH20SECSHIFTED:
                    this.RegionStartY = (float)0.35 * 1.0f;
                    this.RegionEndY = (float)1.0 * 1.0f;
                    this.RegionStartX = (float)0.0 * 1.0f;
                    this.RegionEndX = (float)0.81 * 1.0f;
                    break;

                // Sets all four coordinates: Y 0.35 to 1.0 and X 0.19 to 1.0. A jaw region
                // matching no case leaves the region from the earlier steps untouched.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCT_JAW_DIMIDIUM20SECSHIFTED:
                    this.RegionStartY = (float)0.35 * 1.0f;
                    this.RegionEndY = (float)1.0 * 1.0f;
                    this.RegionStartX = (float)0.19 * 1.0f;
                    this.RegionEndX = (float)1.0 * 1.0f;
                    break;
            }
        }
        #endregion

    }

}
