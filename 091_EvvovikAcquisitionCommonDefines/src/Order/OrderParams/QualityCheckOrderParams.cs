/*
 * Exposure order parameters carrying a QualityCheckInfo and a check type. The constructor creates
 * the info object, so it is never null on new instances. The XML overrides build on the base ones
 * and hide the large members of QualityCheckInfo. A serializer built with them therefore writes
 * only the version, ids and type of that info.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;

namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  [Serializable]
  public class QualityCheckOrderParams : ExposureParamsBase
  {
    public QualityCheckOrderParams()
    {
      QualityCheckInfo = new QualityCheckInfo();
    }

    [XmlElement(ElementName = "QualityCheckInfo")]
    public QualityCheckInfo QualityCheckInfo { get; set; }

    [XmlElement(ElementName = "QualityCheckType")]
    public QualityCheckType QualityCheckType { get; set; }
  
    /// <summary>
    /// QualityCheckInfo has no ToString override, so only its type name appears in the quotes.
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0}\r\nQualityCheckInfo:       \"{1}\"\r\n", base.ToString(), QualityCheckInfo);
    }

    /// <summary>
    /// Each override pairs XmlIgnore with the element name. All four target QualityCheckInfo, so
    /// they apply wherever that type appears under a serializer created with these overrides.
    /// </summary>
    public override XmlAttributeOverrides GetXmlAttributeOverrides()
    {
      var overrides = base.GetXmlAttributeOverrides();

      // Ignore QualityCheckInfo.DataResult
      var attributes1 = new XmlAttributes { XmlIgnore = true };
      attributes1.XmlElements.Add(new XmlElementAttribute("DataResult"));
      overrides.Add(typeof(QualityCheckInfo), "DataResult", attributes1);

      // Ignore QualityCheckInfo.Report
      var attributes2 = new XmlAttributes { XmlIgnore = true };
      attributes2.XmlElements.Add(new XmlElementAttribute("Report"));
      overrides.Add(typeof(QualityCheckInfo), "Report", attributes2);

      // Ignore QualityCheckInfo.TiffImage
      var attributes3 = new XmlAttributes { XmlIgnore = true };
      attributes3.XmlElements.Add(new XmlElementAttribute("TiffImage"));
      overrides.Add(typeof(QualityCheckInfo), "TiffImage", attributes3);

      // Ignore QualityCheckInfo.ImageContainer
      var attributes4 = new XmlAttributes { XmlIgnore = true };
      attributes4.XmlElements.Add(new XmlElementAttribute("ImageContainer"));
      overrides.Add(typeof(QualityCheckInfo), "ImageContainer", attributes4);

      return overrides;
    }
  }
}
