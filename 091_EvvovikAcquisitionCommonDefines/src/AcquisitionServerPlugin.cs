/*
 * Value record of a plugin's version, name, location and stage sequence; being a struct, it is
 * copied on assignment.
 */
using System;
using Evvovik.Acquisition.Common.Defines.Order;

namespace Evvovik.Acquisition.Common.Defines
{
  public struct AcquisitionServerPlugin
  {
    public Version Version;
    public String Name;
    public String Location;
    public Int32 StageSequence;
  }
}
