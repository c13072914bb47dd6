using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// Unlike ArtefactReductionMode, here Off is 2 and On is 1, so the same number means different
  /// things across these mode enums.
  /// </summary>
  public enum AutoFocusMode
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    On = 1,
    Off = 2
  }
}
