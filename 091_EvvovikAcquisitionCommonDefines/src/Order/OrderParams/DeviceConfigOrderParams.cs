/*
 * Order parameters that wrap a DeviceConfigInfo; ToString prints it in quotes, followed by the
 * base parameters.
 */
namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
  using System.Xml.Serialization;

  public class DeviceConfigOrderParams : OrderParamsBase
  {
    [XmlElement(ElementName = "NetworkInfo")]
    public DeviceConfigInfo NetworkInfo { get; set; }

    public override string ToString()
    {
      return string.Format("NetworkInfo:\r\n\"{0}\"\r\n{1}\r\n",
        NetworkInfo,
        base.ToString());
    }
  }
}
