/*
 * Parameters for an exposure order with patient context: the patient record, reason, pregnancy
 * details, requesting doctor and related identifiers. The acquisition and data-processing settings
 * come from ExposureParamsBase.
 */
namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  using System;
  using System.Xml.Serialization;
  using Evvovik.Acquisition.Common.Defines.DataProcessing;
  using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;

  [Serializable]
  public class AcquisitionOrderParams : ExposureParamsBase
  {
    /// <summary>
    /// Reason starts empty and a Patient is created; HipaaConfig, RequestingDoctor and
    /// DescriptorLogicalName start null.
    /// </summary>
    public AcquisitionOrderParams()
    {
      Reason  = "";
      Patient = new Patient();
    }

    [XmlElement(ElementName = "HipaaConfig")]
    public string HipaaConfig { get; set; }

    [XmlElement(ElementName = "Patient")]
    public Patient Patient { get; set; }

    [XmlElement(ElementName = "Reason")]
    public string Reason { get; set; }

    [XmlElement(ElementName = "IsPatientPregnant")]
    public bool IsPatientPregnant { get; set; }

    [XmlElement(ElementName = "WeekOfPregnancy")]
    public int WeekOfPregnancy { get; set; }

    /// <summary>
    /// Without XmlElement these public properties still serialize, under element names equal to the
    /// property names.
    /// </summary>
    public Guid IndicatingDoctorId { get; set; }

    public Guid RadiologyTechId { get; set; }

    public string [] ClassicRegions { get; set; }

    [XmlElement(ElementName = "RequestingDoctor")]
    public string RequestingDoctor { get; set; }

    [XmlElement(ElementName = "PreCalcMode")]
    public PreCalcMode PreCalcMode { get; set; }

    [XmlElement(ElementName = "Sidiin")]
    public bool Sidiin { get; set; } 

    [XmlElement(ElementName = "DescriptorLogicalName")]
    public string DescriptorLogicalName { get; set; }

    /// <summary>
    /// Lists this class's own fields first and then appends the base output; Patient and the id
    /// properties are not printed.
    /// </summary>
    public override string ToString()
    {
      return string.Format("Reason:                {0}\r\n" +
                           "HipaaConfig:           {1}\r\n" +
                           "IsPatientPregnant:     {2}\r\n" +
                           "WeekOfPregnancy:       {3}\r\n" +
                           "RequestingDoctor:      {4}\r\n" +
                           "{5}",
        Reason,
        HipaaConfig,
        IsPatientPregnant,
        WeekOfPregnancy,
        RequestingDoctor,
        base.ToString());
    }
  }
}
