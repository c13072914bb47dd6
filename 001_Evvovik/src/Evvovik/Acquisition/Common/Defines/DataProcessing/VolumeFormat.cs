using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// Raw is distinct from the fixed bit depths; Default means the format comes from
  /// DataProcessor.Default.xml.
  /// </summary>
  public enum VolumeFormat
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    Raw = 1,
    BitDepth_12 = 2,
    BitDepth_16 = 3
  }
}
