/*
 * Wraps a ReportData element, created in the constructor so it is never null on new instances.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Order.OrderInfos
{
  public class ReportInfo
  {
    public ReportInfo()
    {
      ReportData = new ReportData();
    }
    [XmlElement(ElementName = "ReportData")]
    public ReportData ReportData { get; set; }
  }
}
