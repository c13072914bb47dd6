using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// PreCalcData2D is kept only so old stored values still parse; it is marked Obsolete, so
  /// referencing it gives a compiler warning.
  /// </summary>
  public enum CorrOutputMode
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    Off = 1,
    CorrectedRawData = 2,
    [Obsolete] PreCalcData2D = 3 // Legacy, no longer supported
  }
}
