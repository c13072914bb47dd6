/*
 * Order parameters selecting data container states; the list is not created here, so it starts
 * null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  public class DatacontainerOrderParams : OrderParamsBase
  {
    [XmlElement(ElementName = "StateSelection")]
    public List<DATACONTAINER_STATE> StateSelection { get; set; }
  }
}
