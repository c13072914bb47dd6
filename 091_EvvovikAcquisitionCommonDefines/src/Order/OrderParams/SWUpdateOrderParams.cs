/*
 * Order parameters carrying a SwUpdateInfo for a software update.
 */
namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
  using System;
  using System.Xml.Schema;
  using System.Xml.Serialization;

    [Serializable]
    public class SWUpdateOrderParams : OrderParamsBase
    {
      [XmlElement(ElementName = "SwUpdateInfo")]
      public SwUpdateInfo SwUpdateInfo { get; set; }

      /// <summary>
      /// Hides SwUpdateInfo.SuiFileData in GetXmlLogString, so the log keeps the file name and
      /// SuiFileDataLength but not the raw bytes.
      /// </summary>
      public override XmlAttributeOverrides GetXmlAttributeOverrides()
      {
        XmlAttributeOverrides xAttrOverrides = base.GetXmlAttributeOverrides();
        XmlAttributes xAttr = new XmlAttributes();
        xAttr.XmlIgnore = true;
        xAttr.XmlElements.Add(new XmlElementAttribute("SuiFileData"));
        xAttrOverrides.Add(typeof(SwUpdateInfo), "SuiFileData", xAttr);
        return xAttrOverrides;
      }
    }
}
