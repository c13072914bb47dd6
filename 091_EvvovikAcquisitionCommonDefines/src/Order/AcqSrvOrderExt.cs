/*
 * Extends AcqSrvOrder with a Sender string. The constructors either leave Sender null or copy it
 * in, and pass the order itself to the base copy constructor.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Order
{
  /// <summary>
  /// extended Acquisition Server Order
  /// </summary>
  public class AcqSrvOrderExt : AcqSrvOrder
  {
    public String Sender {get;set;}

    public AcqSrvOrderExt()
    {
    }

    public AcqSrvOrderExt(int lcid)
      : base(lcid)
    {
    }

    public AcqSrvOrderExt(AcqSrvOrder order, String sender)
      : base(order)
    {
      Sender = sender;
    }

    public AcqSrvOrderExt(AcqSrvOrderExt order)
      : base(order)
    {
      Sender = order.Sender;
    }
  }
}
