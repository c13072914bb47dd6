using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// Default means the setting is read from DataProcessor.Default.xml when processing runs.
  /// </summary>
  public enum PrePostProcMode
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    Off = 1,
    PlainReconstruction = 2,
    PreFinalPostProc = 3
  }
}
