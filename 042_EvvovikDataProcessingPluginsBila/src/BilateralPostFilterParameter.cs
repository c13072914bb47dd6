/*
 * Holds the bilateral post-filter settings that XML serialization reads and writes under a
 * "Params" root. The constructor sets fixed defaults and picks a GPU or CPU implementation from a
 * flag. It then looks up the range sigma from the volume area and acquisition resolution. Four
 * properties keep their values in private fields and pass each new value, with its condition and
 * message, through MiscStaticTools.PropertyCheck. The other three are plain auto-properties.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Plugins.BilateralPostFilter
{
  /// <summary>
  /// Class containing bilateral filter paramater.
  /// </summary>
  [Serializable]
  [XmlRoot(ElementName = "Params")]
  public class BilateralPostFilterParameter
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public BilateralPostFilterParameter() : this(P2K_EO_FCTID_TYPE.ACQRES_1024X1024, P2K_EO_FCTID_TYPE.VOLAREA_SMALLPC, P2K_EO_FCTID_TYPE.BINNING_OFF, false)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public BilateralPostFilterParameter(P2K_EO_FCTID_TYPE resolution, P2K_EO_FCTID_TYPE volArea, P2K_EO_FCTID_TYPE binningMode, bool useGPU)
    {
      // Defaults are assigned through the properties, so each validated one goes through its
      // setter's check rather than straight into the field.
      this.Iterations = 1;
      this.Gamma = 1.0f;
      // A true useGPU selects GPU_AMP_NAIVE and false selects CPU_FAST; other implementations can
      // only be chosen by setting the property afterwards.
      this.Implementation = useGPU ? BilateralFilterImplementation.GPU_AMP_NAIVE : BilateralFilterImplementation.CPU_FAST;
      this.ApplyTransform = false;
      this.KernelHalfWidth = 3;
      this.SigmaSpatial = 3.0f;

      // Values hard-coded for standard acquisition presets
      switch (volArea)
      {
        // Within each volume area only the three listed resolutions assign SigmaRange; any other
        // resolution leaves _s_r at its field default of 0f.
        case P2K_EO_FCTID_TYPE.VOLAREA_SMALLTC:
          switch (resolution)
          {
            case P2K_EO_FCTID_TYPE.ACQRES_512X512:
              this.SigmaRange = 0.0028f;
              break;
            case P2K_EO_FCTID_TYPE.ACQRES_1024X1024:
              this.SigmaRange = 0.0037f;
              break;
            case P2K_EO_FCTID_TYPE.ACQRES_1536X1536:
              this.SigmaRange = 0.0024f;
              break;
          }
          break;
        // This table matches VOLAREA_SMALLTC value for value.
        case P2K_EO_FCTID_TYPE.VOLAREA_LARGETC:
          switch (resolution)
          {
            case P2K_EO_FCTID_TYPE.ACQRES_512X512:
              this.SigmaRange = 0.0028f;
              break;
            case P2K_EO_FCTID_TYPE.ACQRES_1024X1024:
              this.SigmaRange = 0.0037f;
              break;
            case P2K_EO_FCTID_TYPE.ACQRES_1536X1536:
              this.SigmaRange = 0.0024f;
              break;
          }
          break;
        // This table differs from the TC tables only at 1536x1536, where it gives 0.0030f instead
        // of 0.0024f.
        case P2K_EO_FCTID_TYPE.VOLAREA_SMALLPC:
          switch (resolution)
          {
            case P2K_EO_FCTID_TYPE.ACQRES_512X512:
              this.SigmaRange = 0.0028f;
              break;
            case P2K_EO_FCTID_TYPE.ACQRES_1024X1024:
              this.SigmaRange = 0.0037f;
              break;
            case P2K_EO_FCTID_TYPE.ACQRES_1536X1536:
              this.SigmaRange = 0.0030f;
              break;
          }
          break;
        case P2K_EO_FCTID_TYPE.VOLAREA_LARGEPC:
        // Any volume area not matched above uses this table, so for example an unlisted area at
        // 1024x1024 gets 0.0030f.
        default:
          switch (resolution)
          {
            case P2K_EO_FCTID_TYPE.ACQRES_512X512:
              this.SigmaRange = 0.0028f;
              break;
            case P2K_EO_FCTID_TYPE.ACQRES_1024X1024:
              this.SigmaRange = 0.0030f;
              break;
            case P2K_EO_FCTID_TYPE.ACQRES_1536X1536:
              this.SigmaRange = 0.0030f;
              break;
          }
          break;
      }
    }

    /// <summary>
    /// These backing fields hold what PropertyCheck returns for the matching setters below.
    /// </summary>
    private long _iterations;
    private float _gamma;
    private float _s_s;
    private float _s_r;

    /// <summary>
    /// Iterations
    /// </summary>
    public long Iterations
    {
      get
      {
        return _iterations;
      }
      set
      {
        // Zero passes this check; only negative counts are rejected.
        _iterations = MiscStaticTools.PropertyCheck(value, value >= 0, "Iterations must be >= 0");
      }
    }

    /// <summary>
    /// Gamma
    /// </summary>
    public float Gamma
    {
      get
      {
        return _gamma;
      }
      set
      {
        // Unlike Iterations, zero fails here because the condition is strictly greater than zero.
        _gamma = MiscStaticTools.PropertyCheck(value, value > 0, "Gamma must be > 0");
      }
    }

    /// <summary>
    /// Sigma spatial
    /// </summary>
    public float SigmaSpatial
    {
      get
      {
        return _s_s;
      }
      set
      {
        _s_s = MiscStaticTools.PropertyCheck(value, value > 0, "SigmaSpatial must be > 0");
      }
    }

    /// <summary>
    /// Sigma range
    /// </summary>
    public float SigmaRange
    {
      get
      {
        return _s_r;
      }
      set
      {
        // The constructor's lookup assigns through this setter, so every preset value it uses
        // meets this condition.
        _s_r = MiscStaticTools.PropertyCheck(value, value > 0, "SigmaRange must be > 0");
      }
    }

    /// <summary>
    /// Implementation
    /// </summary>
    public BilateralFilterImplementation Implementation { get; set; }

    /// <summary>
    /// Apply transform
    /// </summary>
    public bool ApplyTransform {get; set;}

    /// <summary>
    /// Kernel half width
    /// </summary>
    public int KernelHalfWidth { get; set; }
  }
}
