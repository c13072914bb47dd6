/*
 * Concrete 3D acceptance report. The constructor runs after the base field initializers and sets
 * version 2.0, the THREED_ACCEPTANCE type and a new footer. The Measurements field starts with
 * IsAcceptance true. The report stores three voltage and three dose readings, each set with an
 * average and an instrument.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Interfaces;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  public class ReportDataResultThreeDAcceptanceTest : ReportDataResultAcceptanceTest
  {
    public ReportDataResultThreeDAcceptanceTest()
      : base()
    {
      Version = 2.0;
      ReportType = ReportTypes.THREED_ACCEPTANCE;
      Footer = new ReportFooter();
    }

    /// <summary>
    /// Has no XmlElement attribute, so it is written as a Measurements element named after the
    /// field.
    /// </summary>
    public Xray3DMeasurements Measurements = new Xray3DMeasurements { IsAcceptance = true };

    [XmlElement(ElementName = "AdjustmentDiaphragmsOk")]
    public TestResult AdjustmentDiaphragmsOk { get; set; }

    [XmlElement(ElementName = "InitialInstallation")]
    public Boolean InitialInstallation { get; set; }

    /// <summary>
    /// A separate flag from the readings; nothing here checks it against them.
    /// </summary>
    [XmlElement(ElementName = "VoltageDeviationInTolerance")]
    public Boolean VoltageDeviationInTolerance { get; set; }

    [XmlElement(ElementName = "VoltageMeasurementFirst")]
    public Double VoltageMeasurementFirst { get; set; }

    [XmlElement(ElementName = "VoltageMeasurementSecond")]
    public Double VoltageMeasurementSecond { get; set; }

    [XmlElement(ElementName = "VoltageMeasurementThird")]
    public Double VoltageMeasurementThird { get; set; }

    /// <summary>
    /// The average is stored as set. Nothing in this class computes it from the three readings, so
    /// callers must keep the values consistent.
    /// </summary>
    [XmlElement(ElementName = "VoltageMeasurementAverage")]
    public Double VoltageMeasurementAverage { get; set; }

    [XmlElement(ElementName = "VoltageInstrumentOfMeasurement")]
    public string VoltageInstrumentOfMeasurement { get; set; }

    [XmlElement(ElementName = "DoseDeviationInTolerance")]
    public Boolean DoseDeviationInTolerance { get; set; }

    [XmlElement(ElementName = "DoseMeasurementFirst")]
    public Double DoseMeasurementFirst { get; set; }

    [XmlElement(ElementName = "DoseMeasurementSecond")]
    public Double DoseMeasurementSecond { get; set; }

    [XmlElement(ElementName = "DoseMeasurementThird")]
    public Double DoseMeasurementThird { get; set; }

    /// <summary>
    /// Like the voltage average, this is stored and not derived.
    /// </summary>
    [XmlElement(ElementName = "DoseMeasurementAverage")]
    public Double DoseMeasurementAverage { get; set; }

    [XmlElement(ElementName = "DoseInstrumentOfMeasurementVoltage")]
    public string DoseInstrumentOfMeasurementVoltage { get; set; }
  }
}
