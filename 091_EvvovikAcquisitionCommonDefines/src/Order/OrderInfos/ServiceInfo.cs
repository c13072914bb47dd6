namespace Evvovik.Acquisition.Common.Defines.Order.OrderInfos
{
  using System;
  using System.Collections.Generic;
  using System.Xml.Serialization;

  /// <summary>
  /// Service and adjustment request for a device. Only AdjustData shows up in ToString.
  /// </summary>
  [Serializable]
  public class ServiceInfo
  {
    /// <summary>
    /// Parameters to do a adjustment.
    /// parameters to get an adjustment is empty
    /// </summary>
    [XmlElement(ElementName = "CalibData")]
    public List<CalibData> CalibData;

    /// <summary>
    /// Parameters to do a adjustment.
    /// parameters to get an adjustment is empty
    /// </summary>
    [XmlElement(ElementName = "AdjustData")]
    public EOAdjustData AdjustData { get; set; }

    /// <summary>
    /// Defines the type of the given Server command like GetDeviceConfiguration etc.
    /// </summary>
    [XmlElement(ElementName = "ServiceCommand")]
    public SERVICE_COMMAND ServiceCommand { get; set; }

    /// <summary>
    /// Defines the type of the Device
    /// </summary>
    [XmlElement(ElementName = "DeviceId")]
    public NETAPI_DEVICE_ID DeviceId { get; set; }

    /// <summary>
    /// Switch for activating secure communication.
    /// </summary>
    [XmlElement(ElementName = "SecureConnect")]
    public bool SecureConnect { get; set; }

    /// <summary>
    /// id for sensor data (read .cal file) to set one of the three sensor groups (eintrag 7 - 9)
    /// </summary>
    [XmlElement(ElementName = "SensorData")]
    public SensorData SensorData { get; set; }

    /// <summary>
    /// id for device configuration data defined in calibration file
    /// </summary>
    [XmlElement(ElementName = "DeviceConfigData")]
    public DeviceConfigData DeviceConfigData { get; set; }

    /// <summary>
    /// id for upper or lower jaw defect pixel map (tray und wagon)
    /// </summary>
    [XmlElement(ElementName = "DeviceDataMemory")]
    public DeviceDataMemory DeviceDataMemory { get; set; }
     
    /// <summary>
    /// id for device control parameters e. g. power up and power off current (eintrag 25)
    /// </summary>
    [XmlElement(ElementName = "DeviceControl")]
    public DeviceControl DeviceControl { get; set; }

    public override string ToString()
    {
      // Other fields are left out of the log line; a null AdjustData prints as an empty text.
      return string.Format("AdjustData: {0}", AdjustData != null ? AdjustData.ToString() : string.Empty);
    }
  }
}
