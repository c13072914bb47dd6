using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// Default defers the choice to DataProcessor.Default.xml, so only Off, MAR and CBAR are decided
  /// by the caller.
  /// </summary>
  public enum ArtefactReductionMode
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    Off = 1,
    MAR = 2,
    CBAR = 3
  }
}
