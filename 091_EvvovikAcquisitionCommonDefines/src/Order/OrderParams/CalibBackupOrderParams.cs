/*
 * Parameters for a calibration backup order: the backup function, a sensor id and the calibration
 * file bytes.
 */
namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  using System;
  using System.Xml.Schema;
  using System.Xml.Serialization;

  [Serializable]
  public class CalibBackupOrderParams : OrderParamsBase
  {
    [XmlElement(ElementName = "BackupFunction")]
    public CalibBackupDefines.BACKUP_FUNCTION BackupFunction { get; set; }

    [XmlElement(ElementName = "SensorId")]
    public string SensorId { get; set; }

    [XmlElement(ElementName = "CalibFile")]
    public byte[] CalibFile { get; set; }
  
    /// <summary>
    /// Marks CalibFile as ignored so GetXmlLogString leaves the file bytes out of the log XML;
    /// ordinary serialization keeps them.
    /// </summary>
    public override XmlAttributeOverrides GetXmlAttributeOverrides()
    {
      XmlAttributeOverrides xAttrOverrides = base.GetXmlAttributeOverrides();
      XmlAttributes xAttr = new XmlAttributes();
      xAttr.XmlIgnore = true;
      xAttr.XmlElements.Add(new XmlElementAttribute("CalibFile"));
      xAttrOverrides.Add(typeof(CalibBackupOrderParams), "CalibFile", xAttr);
      return xAttrOverrides;
    }
  }
}
