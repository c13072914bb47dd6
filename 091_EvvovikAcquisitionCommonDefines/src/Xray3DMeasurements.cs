/*
 * Holds the 3D image quality measurements as ParamBaseClass values: gray value, SNR, low contrast,
 * MTF10 and length. It also has three TestResult values and an IsAcceptance flag that the report
 * classes set.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  public class Xray3DMeasurements
  {
    /// <summary>
    /// Creates the five ParamBaseClass members so they are never null on new instances; the
    /// TestResult members keep their default value.
    /// </summary>
    public Xray3DMeasurements()
    {
      GrayValue = new ParamBaseClass();
      Snr = new ParamBaseClass();
      LowContrast = new ParamBaseClass();
      Mtf10 = new ParamBaseClass();
      LengthMeasurement = new ParamBaseClass();
    }

    /// <summary>
    /// Has no XmlElement attribute, so it is written under its property name.
    /// </summary>
    public bool IsAcceptance { get; set; }

    [XmlElement(ElementName = "GrayValue")]
    public ParamBaseClass GrayValue { get; set; }

    [XmlElement(ElementName = "Snr")]
    public ParamBaseClass Snr { get; set; }

    [XmlElement(ElementName = "LowContrast")]
    public ParamBaseClass LowContrast { get; set; }

    [XmlElement(ElementName = "Mtf10")]
    public ParamBaseClass Mtf10 { get; set; }

    [XmlElement(ElementName = "NoArtifactsVisibleResult")]
    public TestResult NoArtifactsVisibleResult { get; set; }

    [XmlElement(ElementName = "DiaphragmEdgeVisibleResult")]
    public TestResult DiaphragmEdgeVisibleResult { get; set; }

    [XmlElement(ElementName = "LengthMeasurement")]
    public ParamBaseClass LengthMeasurement { get; set; }

    [XmlElement(ElementName = "HighContrastResult")]
    public TestResult HighContrastResult { get; set; }
  }
}
