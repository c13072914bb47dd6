/*
 * Order context; Default is 0, and the three other contexts take 1 to 3.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Order
{
  [Serializable]
  public enum OrderContextType
  {
    Default,
    Sidexis,
    MultiSL,
    Standalone
  }
}
