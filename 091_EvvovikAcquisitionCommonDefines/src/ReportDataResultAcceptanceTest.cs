/*
 * Abstract base for acceptance-test reports. It adds checklist results, a total filtration value
 * and a dose instrument name to the common report fields, and its XmlInclude list names its
 * concrete subclasses so XmlSerializer can handle them.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Interfaces;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  [XmlInclude(typeof(ReportDataResultThreeDAcceptanceTest))]
  [XmlInclude(typeof(ReportDataResultTwoDAcceptanceTest))]
  [XmlInclude(typeof(ReportDataResultThreeDDin6868AcceptanceTest))]
  [XmlType("ReportDataResultAcceptanceTest")]
  public abstract class ReportDataResultAcceptanceTest : ReportDataResult
  {
    [XmlElement(ElementName = "KvMaSParameterDetectable")]
    public TestResult KvMaSParameterDetectable { get; set; }

    /// <summary>
    /// The XML element is FocalSpotNominalValueIs0_5 while the property drops the underscore;
    /// documents are matched by the element name.
    /// </summary>
    [XmlElement(ElementName = "FocalSpotNominalValueIs0_5")]
    public TestResult FocalSpotNominalValueIs05 { get; set; }

    [XmlElement(ElementName = "TotalFiltration")]
    public Double TotalFiltration { get; set; }

    /// <summary>
    /// Element and property are both spelled LighLocalizerOk, and documents use exactly this name.
    /// </summary>
    [XmlElement(ElementName = "LighLocalizerOk")]
    public TestResult LighLocalizerOk { get; set; }

    [XmlElement(ElementName = "DeviceInstalledOk")]
    public TestResult DeviceInstalledOk { get; set; }

    [XmlElement(ElementName = "AdjustmentToolsPresent")]
    public TestResult AdjustmentToolsPresent { get; set; }

    [XmlElement(ElementName = "DiaphragmAdjustmentOk")]
    public TestResult DiaphragmAdjustmentOk { get; set; }

    [XmlElement(ElementName = "NoPhantomLight")]
    public TestResult NoPhantomLight { get; set; }

    [XmlElement(ElementName = "DoseDisplayReadable")]
    public TestResult DoseDisplayReadable { get; set; }

    [XmlElement(ElementName = "DoseInstrumentOfMeasurementRepro")]
    public string DoseInstrumentOfMeasurementRepro { get; set; }
  }
}
