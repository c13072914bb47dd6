/*
 * Describes a device configuration request: which network function to run, the target device, a
 * file name, a validation switch and a diagnostic data type. ToString gives a readable form for
 * logs.
 */
namespace Evvovik.Acquisition.Common.Defines.Order.OrderInfos
{
  using System;
  using System.Xml.Serialization;

  [Serializable]
  public class DeviceConfigInfo
  {
    [XmlElement(ElementName = "NetworkFunction")]
    public NETWORK_FUNCTION NetworkFunction { get; set; }

    [XmlElement(ElementName = "Device")]
    public Device Device { get; set; }

    [XmlElement(ElementName = "FileName")]
    public string FileName { get; set; }

    [XmlElement(ElementName = "Validate")]
    public bool Validate { get; set; }

    [XmlElement(ElementName = "DiagnosticDataType")]
    public DiagnosticDataType DiagnosticDataType { get; set; }

    /// <summary>
    /// Starts with InvalidFunction, validation on, an empty file name and a new Device, so an order
    /// whose function was never set is recognizable.
    /// </summary>
    public DeviceConfigInfo()
    {
      NetworkFunction = NETWORK_FUNCTION.InvalidFunction;
      Device = new Device();
      FileName = "";
      Validate = true;
    }

    public override string ToString()
    {
      return String.Format("NetworkFunction: {0}\r\nFileName: {1}\r\nValidate: {2}\r\nDevice:\r\n{3}\r\n",
                            NetworkFunction,
                            FileName,
                            Validate,
                            Device);
    }
  }
}
