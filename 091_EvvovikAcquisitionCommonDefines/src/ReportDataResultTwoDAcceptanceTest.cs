/*
 * Concrete 2D acceptance report covering pan and ceph. The constructor sets version 2.0, the
 * TWOD_ACCEPTANCE type and a new footer, and Measurements starts with IsAcceptance true. Pan and
 * ceph each get diaphragm and exposure sequence results and three dose readings with an average.
 * Shared fields cover receiver dose, the instrument and measurement process flags.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Interfaces;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  public class ReportDataResultTwoDAcceptanceTest : ReportDataResultAcceptanceTest
  {
    public ReportDataResultTwoDAcceptanceTest()
      : base()
    {
      Version = 2.0;
      ReportType = ReportTypes.TWOD_ACCEPTANCE;
      Footer = new ReportFooter();
    }

    public Xray2DMeasurements Measurements = new Xray2DMeasurements { IsAcceptance = true };

    /// <summary>
    /// These are plain flags; nothing in the class clears or ignores the pan or ceph fields when
    /// one is false.
    /// </summary>
    [XmlElement(ElementName = "Pan")]
    public Boolean Pan { get; set; }

    [XmlElement(ElementName = "Ceph")]
    public Boolean Ceph { get; set; }

    [XmlElement(ElementName = "AdjustmentPanDiaphragmsOk")]
    public TestResult AdjustmentPanDiaphragmsOk { get; set; }

    [XmlElement(ElementName = "AdjustmentCephDiaphragmsOk")]
    public TestResult AdjustmentCephDiaphragmsOk { get; set; }

    [XmlElement(ElementName = "ExposureSequencePanContinous")]
    public TestResult ExposureSequencePanContinous { get; set; }

    [XmlElement(ElementName = "ExposureSequenceCephContinous")]
    public TestResult ExposureSequenceCephContinous { get; set; }

    [XmlElement(ElementName = "SlicePositionPanOk")]
    public TestResult SlicePositionPanOk { get; set; }

    /// <summary>
    /// A single value shared by pan and ceph, unlike the per-part dose readings.
    /// </summary>
    [XmlElement(ElementName = "ImageReceiverDose")]
    public Double ImageReceiverDose { get; set; }

    [XmlElement(ElementName = "PanDoseMeasurementFirst")]
    public Double PanDoseMeasurementFirst { get; set; }

    [XmlElement(ElementName = "PanDoseMeasurementSecond")]
    public Double PanDoseMeasurementSecond { get; set; }

    [XmlElement(ElementName = "PanDoseMeasurementThird")]
    public Double PanDoseMeasurementThird { get; set; }

    /// <summary>
    /// Averages are stored as set and are not computed here from the three readings.
    /// </summary>
    [XmlElement(ElementName = "PanDoseMeasurementAverage")]
    public Double PanDoseMeasurementAverage { get; set; }

    [XmlElement(ElementName = "CephDoseMeasurementFirst")]
    public Double CephDoseMeasurementFirst { get; set; }

    [XmlElement(ElementName = "CephDoseMeasurementSecond")]
    public Double CephDoseMeasurementSecond { get; set; }

    [XmlElement(ElementName = "CephDoseMeasurementThird")]
    public Double CephDoseMeasurementThird { get; set; }

    [XmlElement(ElementName = "CephDoseMeasurementAverage")]
    public Double CephDoseMeasurementAverage { get; set; }

    [XmlElement(ElementName = "Instrument")]
    public string Instrument { get; set; }

    /// <summary>
    /// Obsolete makes any code that uses this property draw a compiler warning naming the A and B
    /// flags; nothing here copies its value to them.
    /// </summary>
    [Obsolete("MeasurementProcessMobile is deprecated, please use MeasurementProcessMobileA and MeasurementProcessMobileB instead.")]
    [XmlElement(ElementName = "MeasurementProcessMobile")]
    public Boolean MeasurementProcessMobile { get; set; }

    [XmlElement(ElementName = "MeasurementProcessMobileA")]
    public Boolean MeasurementProcessMobileA { get; set; }

    [XmlElement(ElementName = "MeasurementProcessMobileB")]
    public Boolean MeasurementProcessMobileB { get; set; }
  }
}
