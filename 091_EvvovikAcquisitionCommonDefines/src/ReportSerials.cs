/*
 * Serial numbers of the device, radiator, tube, each sensor, SerialBof, test body and cone
 * collimator. All are strings whose element names match the property names.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  public class ReportSerials
  {
    /// <summary>
    /// Every member starts null, and XmlSerializer leaves out elements for null strings, so unset
    /// serials are simply absent from the XML.
    /// </summary>
    [XmlElement(ElementName = "SerialDevice")]
    public String SerialDevice { get; set; }

    [XmlElement(ElementName = "SerialXrayRadiator")]
    public String SerialXrayRadiator { get; set; }

    [XmlElement(ElementName = "SerialXrayTube")]
    public String SerialXrayTube { get; set; }

    [XmlElement(ElementName = "SerialPanSensor")]
    public String SerialPanSensor { get; set; }

    [XmlElement(ElementName = "SerialCephSensor")]
    public String SerialCephSensor { get; set; }

    [XmlElement(ElementName = "SerialTsaSensor")]
    public String SerialTsaSensor { get; set; }

    [XmlElement(ElementName = "SerialThreeDSensor")]
    public String SerialThreeDSensor { get; set; }

    [XmlElement(ElementName = "SerialBof")]
    public String SerialBof { get; set; }

    [XmlElement(ElementName = "SerialTestbody")]
    public String SerialTestbody { get; set; }

    [XmlElement(ElementName = "SerialConeCollimator")]
    public String SerialConeCollimator { get; set; }
  }
}
