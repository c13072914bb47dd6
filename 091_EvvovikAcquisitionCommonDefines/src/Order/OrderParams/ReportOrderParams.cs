/*
 * Order parameters carrying a ReportInfo created in the constructor; ToString appends it, quoted,
 * after the base text.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;

namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  [Serializable]
  public class ReportOrderParams : OrderParamsBase
  {
    public ReportOrderParams()
    {
      ReportInfo = new ReportInfo();
    }

    [XmlElement(ElementName = "ReportInfo")]
    public ReportInfo ReportInfo { get; set; }

    public override string ToString()
    {
      // ReportInfo has no ToString override, so its type name is what appears.
      return string.Format("{0}\r\nReportInfo:       \"{1}\"\r\n", base.ToString(), ReportInfo);
    }
  }
}
