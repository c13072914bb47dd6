namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  using System;
  using System.Xml.Serialization;

  [Serializable]
  public class ServiceOrderParams : ExposureParamsBase
  {
    /// <summary>
    /// ServiceInfo is created up front; GetAdjustData also recreates it if it is later set to null.
    /// </summary>
    public ServiceOrderParams()
    {
      ServiceInfo = new OrderInfos.ServiceInfo();
    }

    [XmlElement(ElementName = "ServiceInfo")]
    public OrderInfos.ServiceInfo ServiceInfo { get; set; }

    public override string ToString()
    {
      return string.Format("{0}\r\nServiceInfo:       \"{1}\"\r\n",
        base.ToString(),
        ServiceInfo);
    }

    /// <summary>
    /// Adds an adjustment parameter to the order with the given key and value
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void AddAdjustParam(AdjustmentDefines.ADJUSTMENT_PARAMS key, double value)
    {
      GetAdjustData().AddValue(key, value);
    }

    /// <summary>
    /// Sets the kind of the adjust parameters
    /// </summary>
    /// <param name="adjustParamKind"></param>
    public void SetAdjustParamKind(DEVICE_ADJUSTMENT adjustParamKind)
    {
      GetAdjustData().AdjustParamKind = adjustParamKind;
    }

    /// <summary>
    /// Sets the adjust function
    /// </summary>
    /// <param name="adjustFunction"></param>
    public void SetAdjustFunction(AdjustmentDefines.ADJUSTMENT_FUNCTION adjustFunction)
    {
      GetAdjustData().AdjustFunction = adjustFunction;
    }

    /// <summary>
    /// Sets the device technology
    /// </summary>
    /// <param name="adjustTechnology"></param>
    public void SetAdjustTechnology(DEVICE_TECHNOLOGY_DESCRIPTION adjustTechnology)
    {
      GetAdjustData().Technology = adjustTechnology;
    }

    /// <summary>
    /// Reading the function also creates ServiceInfo and AdjustData when they are missing, so this
    /// getter can change the object.
    /// </summary>
    public AdjustmentDefines.ADJUSTMENT_FUNCTION GetAdjustFunction()
    {
      return GetAdjustData().AdjustFunction;
    }

    /// <summary>
    /// Creates the missing parts on demand, so the adjust setters never fail on null.
    /// </summary>
    private EOAdjustData GetAdjustData()
    {
      if (ServiceInfo == null)
        ServiceInfo = new OrderInfos.ServiceInfo();
      if (ServiceInfo.AdjustData == null)
        ServiceInfo.AdjustData = new EOAdjustData();
      return ServiceInfo.AdjustData;
    }
  }
}
