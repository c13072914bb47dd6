/*
 * Order parameters naming a device and a quality check type; ToString appends only the device to
 * the base text.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  [Serializable]
  public class GetQualityCheckOrderParams : OrderParamsBase
  {
    public Device Device;
    public QualityCheckType QualityCheckType;

    public override string ToString()
    {
      return string.Format("{0}\r\nDevice:       {1}\r\n", base.ToString(), Device);
    }
  }

}
