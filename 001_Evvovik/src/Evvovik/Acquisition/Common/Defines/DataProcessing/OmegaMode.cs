using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// OmegaMode uses Off = 1 like ReconstructionMode uses PatientScan = 1; do not assume equal
  /// numbers mean equal meaning.
  /// </summary>
  public enum OmegaMode
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    Off = 1,
    PatientScan = 2,
    TechnicalScan = 3
  };
}
