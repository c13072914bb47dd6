/*
 * Holds the settings for an autofocus step that runs on top of a reconstruction, serialized as XML
 * under the root element "Params". Every constructor leads to the sensor-type constructor, which
 * fills defaults through InitCommonSettings and then builds SharpnessStats for that sensor.
 * Several setters pass their value through MiscStaticTools.PropertyCheck against range rules that
 * read other properties (LayerDist, LayerInside, LayerOutside). Because of that, the order in
 * which those properties are assigned changes which values pass.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Plugins.FFPanRCUInterop;
using Evvovik.DataProcessing.Tools.CommonUtils;
using System;
using System.Xml.Serialization;
using static Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop.FFPanAutofocusRCUParameter.SharpnessStatsParams;

namespace Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop
{
  [Serializable]
  [XmlRoot(ElementName = "Params")]
  public class FFPanAutofocusRCUParameter : BasicExtraDebugOutputParameter
  {
    /// <summary>
    /// Backing fields start at zero until InitCommonSettings runs, and the cross-property checks
    /// see those zeros.
    /// </summary>
    private uint _patchSizeX;
    private uint _patchSizeY;
    private uint _layerInside;
    private uint _layerOutside;
    private float _layerDist;
    private float _focalMaximaSearchRadius;
    private float _filtersizeOnLayers;

    /// <summary>
    /// Parameterless form, as XmlSerializer requires; it uses a fixed device and program together
    /// with a default PanInformation.
    /// </summary>
    public FFPanAutofocusRCUParameter()
      : this(VendorDeviceID.AsterixY2K, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_DENTIS_LONG_CONE_HIGH_VOLTAGE_PROCEDURE_1_2, default)
    { }

    public FFPanAutofocusRCUParameter(VendorDeviceID vendorDeviceId, P2K_EO_FCTID_TYPE programNr, PanInformation panInformation)
      : this(MiscStaticTools.ConvertVendorDeviceIDToSensorType(vendorDeviceId), programNr, panInformation)
    {
    }

    /// <summary>
    /// RecoParameter and the scalar defaults come first; SharpnessStats is then built from the same
    /// sensor type.
    /// </summary>
    public FFPanAutofocusRCUParameter(P2K_SENSOR_TYPE sensorType, P2K_EO_FCTID_TYPE programNr, PanInformation panInformation)
    {
      InitCommonSettings(sensorType, programNr, panInformation);
      SharpnessStats = new SharpnessStatsParams(sensorType);
    }

    /// <summary>
    /// Parameter of tthe reconstruction
    /// </summary>
    public FFPanRCUParameter RecoParameter { get; set; }

    /// <summary>
    /// Size of the actual patches used for autofocus, in X direction
    /// </summary>
    public UInt32 PatchSizeX
    {
      get
      {
        return _patchSizeX;
      }
      set
      {
        // Bounds are inclusive, so both 10 and 250 are accepted.
        _patchSizeX = MiscStaticTools.PropertyCheck(value, value >= 10 && value <= 250, "PatchSizeX must be in interval [10,250].");
      }
    }

    /// <summary>
    /// Size of the actual patches used for autofocus, in Y direction
    /// </summary>
    public UInt32 PatchSizeY
    {
      get
      {
        return _patchSizeY;
      }
      set
      {
        _patchSizeY = MiscStaticTools.PropertyCheck(value, value >= 10 && value <= 250, "PatchSizeY must be in interval [10,250].");
      }
    }

    /// <summary>
    /// Number of layers used for reconstructing in direction to the sensor
    /// </summary>
    public UInt32 LayerInside
    {
      get
      {
        return _layerInside;
      }
      set
      {
        // The product limit depends on the current LayerDist: with LayerDist 1, 30 passes and 31
        // fails; with LayerDist 2, the most is 15. The value must also stay below 100.
        var invariantRange = value * LayerDist <= 30f;     // uncritical constructed zone
        var inside = value < 100;   // one number is reserved for the identity reconstruction
        _layerInside = MiscStaticTools.PropertyCheck(value, invariantRange && inside, "LayerInside too large.");
      }
    }

    /// <summary>
    /// Number of layers used for reconstructing in direction from the sensor
    /// </summary>
    public UInt32 LayerOutside
    {
      get
      {
        return _layerOutside;
      }
      set
      {
        // Same two limits as LayerInside, applied to the layers on the other side of the sensor.
        var invariantRange = value * LayerDist <= 30f;     // uncritical constructed zone
        var inside = value < 100;   // one number is reserved for the identity reconstruction
        _layerOutside = MiscStaticTools.PropertyCheck(value, invariantRange && inside, "LayerOutside too large.");
      }
    }

    /// <summary>
    /// Distance in mm between successive layer of the reconstruction
    /// </summary>
    public float LayerDist
    {
      get
      {
        return _layerDist;
      }
      set
      {
        // Changing LayerDist later does not re-run the LayerInside, LayerOutside,
        // FocalMaximaSearchRadius or FiltersizeOnLayers checks that depend on it.
        _layerDist = MiscStaticTools.PropertyCheck(value, value >= 0.1 && value <= 10, "LayerDist out of range.");
      }
    }

    /// <summary>
    /// Radius in mm how close maxima on layers may be together to be considered belonging to the same object
    /// </summary>
    public float FocalMaximaSearchRadius
    {
      get
      {
        return _focalMaximaSearchRadius;
      }
      set
      {
        // The second check limits the radius to half the total layer count. With the defaults
        // (LayerDist 1, 14 inside, 16 outside), 5 passes because 5 >= 1 and 11 <= 31; anything
        // above 15 fails.
        var testSmallerLayerDist = value >= LayerDist;        // too small maxima distance leads to cancellation effects of combination weights
        var radiusWithinStack = 2 * value + 1 <= LayerInside + LayerOutside + 1;  // some steps should be around the maximum because of the roundness assumption
        _focalMaximaSearchRadius = MiscStaticTools.PropertyCheck(value, radiusWithinStack && testSmallerLayerDist, "FocalMaximaSearchRadius out of range.");
      }
    }

    /// <summary>
    /// Everything which is described as -Search Parameters-, but with somewhat arbitrary starting settings.
    /// </summary>
    private void InitCommonSettings(P2K_SENSOR_TYPE SensorType, P2K_EO_FCTID_TYPE programNr, PanInformation panInformation)
    {
      RecoParameter = new FFPanRCUParameter(SensorType, programNr, panInformation);    // starting point for reconstruction

      // LayerInside and LayerOutside are set while LayerDist is still 0, so their product check
      // passes trivially. LayerDist must then be set before FocalMaximaSearchRadius and
      // FiltersizeOnLayers, whose checks divide by it or compare against it.
      LayerInside = 14;
      LayerOutside = 16;
      LayerDist = 1f;

      PatchSizeX = 50;         // Size of one patch in pixels, rounded up
      PatchSizeY = 50;

      FocalMaximaSearchRadius = 5f;                 // The search area around a focal maximum in mm. Most probably wider than the focal maximum extension in mm.
      FiltersizeOnLayers = 2;

      // The default weights Sharpness, NoiseLevel and PeakStrength add up to 1.0, with
      // DeviceLayerDistance contributing nothing; no setter here enforces that sum.
      FocalScoreWeights = new FocalScoreWeightsParams
      {
        DeviceLayerDistance = 0,
        Sharpness = .35f,
        NoiseLevel = .15f,
        PeakStrength = .5f
      };

      MaximaReconsideration = new MaximaReconsiderationParams
      {
        FocalScoreWeight = 0.5f,
        NeighborDiffWeight = 0.5f,
        NeighborDiffRadius = 2
      };

      BiteBlockCorrection = new BiteBlockCorrectionParams
      {
        BuccalDistanceBaseThreshold = 7.0f,
        HorizontalRadiusAroundBlock = 200,
        GaussianSigmaColumns = 4.0f,
        GaussianSigmaRows = 3.0f,
        FillRadiusColumns = 1,
        FillRadiusRows = 1,
      };

      FocalScoreAwareSmoothing = new FocalScoreAwareSmoothingParams
      {
        NeighborDiffRadius = 1,
        NeighborDiffThreshold = 4f,
        FillRadius = 1
      };

      LayerDifferenceSmoothing = new LayerDifferenceSmoothingParams
      {
        NeighborDiffRadius = 1,
        NeighborDiffThreshold = 5.5f,
        MaxIterations = 5,
        FillRadius = 1
      };
    }

    public float FiltersizeOnLayers
    {
      get
      {
        return _filtersizeOnLayers;
      }
      set
      {
        // The value must cover at least one layer after rounding. With LayerDist 1, a value of 2
        // gives floor(2.5)=2 and passes, while 0.4 gives floor(0.9)=0 and fails. With LayerDist 0
        // the division gives infinity, so the check passes.
        var layerCompatible = Math.Floor(value / LayerDist + 0.5) >= 1;    // filter systems with one indivisible peak can only contain one layer
        var centerWithinRange = value >= .1 && value <= 50f;
        _filtersizeOnLayers = MiscStaticTools.PropertyCheck(value, layerCompatible && centerWithinRange, "FiltersizeOnLayers out of range.");
      }
    }

    /// <summary>
    /// Set by the constructor rather than by InitCommonSettings, so it takes the sensor type
    /// directly.
    /// </summary>
    public SharpnessStatsParams SharpnessStats
    {
      get;
      set;
    }

    /// <summary>
    /// Plain holders for the stage settings; their values come only from InitCommonSettings or
    /// deserialization, with no range checks.
    /// </summary>
    public FocalScoreWeightsParams FocalScoreWeights
    {
      get;
      set;
    }

    public MaximaReconsiderationParams MaximaReconsideration
    {
      get;
      set;
    }

    public BiteBlockCorrectionParams BiteBlockCorrection
    {
      get;
      set;
    }

    public FocalScoreAwareSmoothingParams FocalScoreAwareSmoothing
    {
      get;
      set;
    }

    public LayerDifferenceSmoothingParams LayerDifferenceSmoothing
    {
      get;
      set;
    }

    public class FocalScoreWeightsParams
    {
      public float DeviceLayerDistance
      {
        get;
        set;
      }

      public float Sharpness
      {
        get;
        set;
      }

      public float NoiseLevel
      {
        get;
        set;
      }

      public float PeakStrength
      {
        get;
        set;
      }
    }

    public class MaximaReconsiderationParams
    {
      public float FocalScoreWeight
      {
        get;
        set;
      }

      public float NeighborDiffWeight
      {
        get;
        set;
      }

      public int NeighborDiffRadius
      {
        get;
        set;
      }
    }

    public class BiteBlockCorrectionParams
    {
      public float BuccalDistanceBaseThreshold
      {
        get;
        set;
      }

      public int HorizontalRadiusAroundBlock
      {
        get;
        set;
      }

      public float GaussianSigmaColumns
      {
        get;
        set;
      }

      public float GaussianSigmaRows
      {
        get;
        set;
      }

      public int FillRadiusColumns
      {
        get;
        set;
      }

      public int FillRadiusRows
      {
        get;
        set;
      }
    }

    public class FocalScoreAwareSmoothingParams
    {
      public int NeighborDiffRadius
      {
        get;
        set;
      }

      public float NeighborDiffThreshold
      {
        get;
        set;
      }

      public int FillRadius
      {
        get;
        set;
      }
    }

    public class LayerDifferenceSmoothingParams
    {
      public int NeighborDiffRadius
      {
        get;
        set;
      }

      public float NeighborDiffThreshold
      {
        get;
        set;
      }

      public int MaxIterations
      {
        get;
        set;
      }

      public int FillRadius
      {
        get;
        set;
      }
    }

    /// <summary>
    /// Defines the sliding-window sharpness checks; the parameterless form assumes the SN3D sensor.
    /// </summary>
    public class SharpnessStatsParams
    {
      public SharpnessStatsParams()
        : this(P2K_SENSOR_TYPE.DigiFilmSensor_SN3D_30x40)
      { }

      public SharpnessStatsParams(P2K_SENSOR_TYPE sensorType)
      {
        // The array always holds two checks: a fine 2x2 window moved one pixel at a time, and a
        // wide 8x1 window moved four columns at a time.
        SlidingWindowChecks = new SlidingWindowCheckType[2];

        SlidingWindowChecks[0] = new SlidingWindowCheckType
        {
          WindowSizeCols = 2,
          WindowSizeRows = 2,
          StepSizeCols = 1,
          StepSizeRows = 1,
          Quantile = .25f,
          Threshold = .06f
        };
        // Only the SN3D sensor gets the lower threshold of .05 on the fine check; every other
        // sensor keeps .06.
        if (sensorType == P2K_SENSOR_TYPE.DigiFilmSensor_SN3D_30x40)
        {
          SlidingWindowChecks[0].Threshold = .05f;
        }

        SlidingWindowChecks[1] = new SlidingWindowCheckType
        {
          WindowSizeCols = 8,
          WindowSizeRows = 1,
          StepSizeCols = 4,
          StepSizeRows = 1,
          Quantile = .40f,
          Threshold = .17f
        };

        // Defaults to running all statistics; the enum also offers NONE and a mode that checks
        // without acting.
        CheckMode = CheckModeType.CHECK_ALL_STATS;
      }

      public enum CheckModeType
      {
        NONE,
        CHECK_ALL_STATS,
        CHECK_ALL_STATS_NO_ACTION,
      }

      public CheckModeType CheckMode { get; set; }

      public SlidingWindowCheckType[] SlidingWindowChecks { get; set; }

      /// <summary>
      /// One window check: window size and step in columns and rows, plus the quantile and
      /// threshold the check uses.
      /// </summary>
      [Serializable]
      public class SlidingWindowCheckType
      {
        public int WindowSizeCols { get; set; }

        public int WindowSizeRows { get; set; }

        public int StepSizeCols { get; set; }

        public int StepSizeRows { get; set; }

        public float Quantile { get; set; }

        public float Threshold { get; set; }
      }
    }
  }
}
