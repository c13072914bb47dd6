using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// Only two states exist; any value other than SensorHeight falls back to the configured default.
  /// </summary>
  public enum PanImageHeightMode
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    SensorHeight = 1 // Reserve pan image height for sensor height
  }
}
