using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// Default means the setting is read from DataProcessor.Default.xml when processing runs.
  /// </summary>
  public enum GapImageMode
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    On = 1,
    Off = 2
  }
}
