/*
 * Groups an acquisition's device capabilities and device preselections. ToString prints both and
 * ends with a separator line; either member may be null.
 */
namespace Evvovik.Acquisition.Common.Defines.Order.OrderInfos
{
  using System;
  using System.Xml.Serialization;

  [Serializable]
  public class AcquisitionInfo
  {
    [XmlElement(ElementName = "DeviceCaps")]
    public DeviceCaps DeviceCaps { get; set; }

    [XmlElement(ElementName = "DevicePreselections")]
    public DeviceProgram DevicePreselections { get; set; }

    public override string ToString()
    {
      return string.Format("AcquisitionInfo:\r\nDeviceCaps: {0}\r\nDevicePreselection:\r\n{1}\r\n=========================",
        this.DeviceCaps,
        DevicePreselections);
    }
  }
}
