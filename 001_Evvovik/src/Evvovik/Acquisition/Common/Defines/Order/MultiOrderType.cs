/*
 * Marks an order as None, Start or Stop; None is 0, the default.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Order
{
  [Serializable]
  public enum MultiOrderType
  {
    None,
    Start,
    Stop
  }
}
