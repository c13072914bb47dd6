/*
 * Base classes for order parameters. OrderParamsBase carries the fields every order shares and can
 * render itself as XML for logging, letting subclasses hide members through attribute overrides.
 * ExposureParamsBase adds acquisition and data-processing settings, plus helpers that edit the
 * device preselections. The XmlInclude lists name the derived types XmlSerializer must know when a
 * base-typed reference holds a subclass, as in AcqSrvOrder's XML clone.
 */
namespace Evvovik.Acquisition.Common.Defines.Order
{
  using DataProcessing;
  using System;
  using System.Xml.Schema;
  using System.Xml.Serialization;
  using System.IO;
  using System.Xml;
  using System.Collections.Concurrent;

  [Serializable]
  [XmlInclude(typeof(OrderParams.AcquisitionOrderParams))]
  [XmlInclude(typeof(OrderParams.ServiceOrderParams))]
  [XmlInclude(typeof(OrderParams.GenericQualityCheckOrderParams))]
  public class ExposureParamsBase : OrderParamsBase
  {
    [XmlElement(ElementName = "CallDataProcessing")]
    public bool CallDataProcessing { get; set; } = true;

    public ExposureParamsBase()
    {
      AcquisitionInfo      = new OrderInfos.AcquisitionInfo();
      // The unit gets its own configuration object, so callers can set configuration values
      // without a null check.
      DataProcessingUnit   = new DataProcessingUnit() { DataProcessingConfiguration = new DataProcessing.DataProcessingConfiguration()};
    }

    [XmlElement(ElementName = "AcquisitionInfo")]
    public OrderInfos.AcquisitionInfo AcquisitionInfo { get; set; }

    [XmlElement(ElementName = "DataProcessingUnit")]
    public DataProcessingUnit DataProcessingUnit { get; set; }

    public override string ToString()
    {
      return string.Format("{0}\r\n" +
                           "AcquisitionInfo:       {1}\r\n" + 
                           "DataProcessingUnit:    {2}\r\n",
                base.ToString(),
                AcquisitionInfo,
                DataProcessingUnit);
    }

    public void SetDeviceTechnology(DEVICE_TECHNOLOGY_DESCRIPTION technology)
    {
      GetDevicePreselections().Technology = technology;
    }

    public void SetDevicePreselectionProgram(P2K_EO_FCTID_TYPE programm)
    {
      GetDevicePreselections().Program = programm;
    }

    public void AddDevicePreselectionOption(P2K_EO_FCTID_TYPE option)
    {
      GetDevicePreselections().AddOption(option);
    }

    public void AddDevicePreselectionParam(PreselectionParam param)
    {
      GetDevicePreselections().AddPreselectionParam(param);
    }

    /// <summary>
    /// Creates AcquisitionInfo and DevicePreselections on demand, so the four preselection helpers
    /// work even when deserialization or a caller left them null. The created objects stay attached
    /// to this instance.
    /// </summary>
    private DeviceProgram GetDevicePreselections()
    {
      if (AcquisitionInfo == null)
        AcquisitionInfo = new OrderInfos.AcquisitionInfo();
      if(AcquisitionInfo.DevicePreselections == null)
        AcquisitionInfo.DevicePreselections = new DeviceProgram();
      return AcquisitionInfo.DevicePreselections;
    }
  }

  [Serializable]
  [XmlInclude(typeof(ExposureParamsBase))]
  [XmlInclude(typeof(OrderParams.DeviceConfigOrderParams))]
  [XmlInclude(typeof(OrderParams.SWUpdateOrderParams))]
  [XmlInclude(typeof(OrderParams.CalibBackupOrderParams))]
  public class OrderParamsBase
  {
    public OrderParamsBase()
    {
      DataContainerPath        = new DataContainerPath();
      // Local time of construction; a deserialized object gets this value first and then the one
      // read from XML.
      CreationTimeStamp        = DateTime.Now;
      Mode                     = OrderMode.ManualAccept;
      RequestingStation        = "";
    }
    [XmlElement(ElementName = "ExternalOrderId")]
    public long ExternalOrderId
    {
      get;
      set;
    }

    [XmlElement(ElementName = "Mode")]
    public OrderMode Mode
    {
      get;
      set;
    }

    [XmlElement(ElementName = "RequestingStation")]
    public string RequestingStation
    {
      get;
      set;
    }

    [XmlElement(ElementName = "CreationTimeStamp")]
    public DateTime CreationTimeStamp
    {
      get;
      set;
    }

    [XmlElement(ElementName = "DataContainerInfo")]
    public DataContainerPath DataContainerPath
    {
      get;
      set;
    }

    [XmlElement(ElementName = "RequiredSpaceMB")]
    public Int64 RequiredSpaceMB
    {
      get;
      set;
    }

    public override string ToString()
    {
      return string.Format("OrderParamsBase:\r\n" +
                           "ExternalOrderId:       {0}\r\n" +
                           "Mode:                  {1}\r\n" +
                           "RequestingStation:     {2}\r\n" +
                           "CreatingTimeStamp:     {3}\r\n" +
                           "RequiredSpaceMB:       {4}\r\n" +
                           "DataContainerInfo:\r\n" +
                           "{5}\r\n",
                           ExternalOrderId,
                           Mode,
                           RequestingStation,
                           CreationTimeStamp,
                           RequiredSpaceMB,
                           DataContainerPath);
    }

    /// <summary>
    /// The base version adds no overrides; subclasses extend the returned object to hide members in
    /// GetXmlLogString output.
    /// </summary>
    public virtual XmlAttributeOverrides GetXmlAttributeOverrides()
    {
      return new XmlAttributeOverrides();
    }

    /// <summary>
    /// Holds one serializer per runtime type, so a serializer built with overrides is reused
    /// instead of being constructed on every log call. The overrides used are those returned on the
    /// first call for each type.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, XmlSerializer> s_logSerializers = new ConcurrentDictionary<Type, XmlSerializer>();

    public virtual string GetXmlLogString()
    {
      string result;
      XmlAttributeOverrides xAttrOverrides = GetXmlAttributeOverrides();

      try
      {
        using (StringWriter sw = new StringWriter())
        {
          // Keyed on the runtime type, so a CalibBackupOrderParams instance gets a serializer
          // built with its own overrides rather than the base ones.
          XmlSerializer sx = s_logSerializers.GetOrAdd(this.GetType(), t => new XmlSerializer(t, xAttrOverrides));
          sx.Serialize(sw, this);
          result = sw.ToString();
        }
      }
      catch (Exception ex)
      {
        // Serialization failures are returned as a message string instead of being thrown to the
        // logging caller.
        result = String.Format("Error in OrderParamsBase.GetXmlLogString(): {0}", ex.Message);
      }

      return result;
    }
  }
}
