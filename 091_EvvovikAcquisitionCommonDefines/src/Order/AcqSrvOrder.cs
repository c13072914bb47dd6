/*
 * Represents an order for the acquisition server: identifiers, type and state, the target Device,
 * a list of named binary results and a polymorphic OrderParamsBase payload. The default
 * constructor fills every reference member, so a new order is ready to use. The copy constructor
 * shares the Device, copies the Results list and deep-copies the parameters through an XML round
 * trip. OrderParameters is marked XmlIgnore, so it is not part of this class's own XML form.
 * Equality and hashing rest on OrderId, and the text helpers feed ToString and the debugger
 * display.
 */
namespace Evvovik.Acquisition.Common.Defines.Order
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Text;
  using System.Xml.Serialization;

  [Serializable]
  [DebuggerDisplay("{DebuggerDisplay}")]
  public class AcqSrvOrder
  {
    /// <summary>
    /// XmlSerializer only handles instance members, so this static field does not appear in the XML
    /// despite its attribute.
    /// </summary>
    [XmlElement(ElementName = "METADATA_KEY")]
    public static readonly string METADATA_KEY = "Evvovik.Acquisition.Common.Order.AcqSrvOrder";

    private Device _device;

    private List<OrderResult> _results;

    public AcqSrvOrder()
    {
      // New orders start at Version 3.0 in the Scheduled state, with an empty result list and a
      // plain OrderParamsBase; the Device and Results setters reject null, and these defaults keep
      // both non-null from the start.
      Version = 3.0;
      Device  = new Device();
      State   = OrderState.Scheduled;
      Results = new List<OrderResult>();

      OrderParameters = new OrderParamsBase();
    }

    public AcqSrvOrder(int lcid) : this()
    {
      Lcid = lcid;
    }

    /// <summary>
    /// Device and the OrderResult items are shared with the source, but the Results list itself is
    /// new, so adding or removing results on the copy leaves the source list unchanged. This
    /// constructor does not chain to the default one, so a null source Results leaves the copy's
    /// Results null.
    /// </summary>
    public AcqSrvOrder(AcqSrvOrder acqSrvOrder)
    {
      if (acqSrvOrder == null)
      {
        throw new ArgumentNullException("acqSrvOrder");
      }

      Version     = acqSrvOrder.Version;
      Device      = acqSrvOrder.Device;
      OrderId     = acqSrvOrder.OrderId;

      if(acqSrvOrder.Results != null)
      {
        Results = new List<OrderResult>(acqSrvOrder.Results);
      }
      SessionId   = acqSrvOrder.SessionId;
      State       = acqSrvOrder.State;
      Type        = acqSrvOrder.Type;
      ClientId    = acqSrvOrder.ClientId;
      Lcid        = acqSrvOrder.Lcid;
      OrderContext = acqSrvOrder.OrderContext;
      MultiOrder = acqSrvOrder.MultiOrder;

      // Deep copy: changes to the copy's parameters do not reach the source order.
      OrderParameters = Clone<OrderParamsBase>(acqSrvOrder.OrderParameters);
    }

    [XmlElement(ElementName = "Version")]
    public double Version { get; set; }

    [XmlElement(ElementName = "Type")]
    public OrderType Type { get; set; }

    /// <summary>
    /// Hidden from IntelliSense but still read and written as the OrderParams element.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [XmlElement(ElementName = "OrderParams")]
    public byte[] ObsoleteOrderParams { get; set; }

    [XmlIgnore]
    public OrderParamsBase OrderParameters { get; set; }

    [XmlElement(ElementName = "OrderContext")]
    public OrderContextType OrderContext { get; set; }

    [XmlElement(ElementName = "MultiOrder")]
    public MultiOrderType MultiOrder { get; set; }

    [XmlElement(ElementName = "State")]
    public OrderState State { get; set; }

    [XmlElement(ElementName = "SessionId")]
    public long SessionId { get; set; }

    [XmlElement(ElementName = "ClientId")]
    public string ClientId { get; set; }

    [XmlElement(ElementName = "OrderId")]
    public Guid OrderId { get; set; }

    [XmlElement(ElementName = "Lcid")]
    public int Lcid { get; set; }

    [XmlElement(ElementName = "Device")]
    public Device Device
    {
      get { return _device; }
      set {
        if (value == null)
        {
          throw new ArgumentNullException("Device");
        }
        _device = value;
      }
    }

    [XmlElement(ElementName = "Results")]
    public List<OrderResult> Results
    {
      get { return _results; }
      set {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        _results = value;
      }
    }

    [XmlIgnore]
    public string DebuggerDisplay
    {
      // Results shows the entry count, or 0 when the list is null.
      get { return string.Format("Type={0} | State={1} | Results={2} | Id={3}", Type, State, Results == null ? 0 : Results.Count, OrderId); }
    }

    public override string ToString()
    {
      // Negative enum values are printed as plain numbers under the invariant culture instead of
      // as enum names.
      IFormattable type  = (int)Type  < 0 ? (IFormattable)(int)Type  : Type;
      IFormattable state = (int)State < 0 ? (IFormattable)(int)State : State;
      // Quoting keeps an empty ClientId distinguishable from a null one, which prints as null
      // without quotes.
      var clientIdStr = ClientId == null ? "null" : string.Format("\"{0}\"", ClientId);

      return string.Format(CultureInfo.InvariantCulture,
                           "| OrderId        {0}\r\n" +
                           "| OrderType      {1}\r\n" +
                           "| OrderState     {2}\r\n" +
                           "| SessionId      {3}\r\n" +
                           "| ClientId       {4}\r\n" +
                           "| OrderResults   {5}\r\n" +
                           "{6}" +
                           "| Device:        {7}\r\n" +
                           "| OrderParameters:   {8}",
                           OrderId
                         , type
                         , state
                         , SessionId
                         , clientIdStr
                         , Results == null ? 0 : Results.Count
                         , GetOrderResultsString()
                         , Device
                         , OrderParameters
                          );
    }

    /// <summary>
    /// Builds one line per result, numbered from zero; two results give lines starting "-
    /// OrderResult[0]" and "- OrderResult[1]", each ended by AppendLine. With a null or empty list
    /// it returns "-" plus CRLF, so the ToString layout keeps its line break.
    /// </summary>
    public string GetOrderResultsString()
    {
      var orderResultsStr = "-";

      if (Results != null && Results.Count > 0)
      {
        var sb = new StringBuilder();
        var i  = 0;

        foreach (var orderResult in Results)
        {
          sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "- OrderResult[{0}] {1}", i, orderResult));
          i++;
        }
        orderResultsStr = sb.ToString();
      }
      else
      {
        orderResultsStr += "\r\n";
      }
      return orderResultsStr;
    }

    public override int GetHashCode()
    {
      // Hashes only OrderId; Equals also requires equal OrderId, so equal orders always share a
      // hash code.
      return OrderId.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      var other = obj as AcqSrvOrder;
      if (other == null)
      {
        return false;
      }
      // Parameters count as equal when both are null or when OrderParameters.Equals says so;
      // exactly one null makes the orders unequal.
      var equalParameters = false;
      if (OrderParameters == null && other.OrderParameters == null)
      {
        equalParameters = true;
      }
      else if (OrderParameters == null || other.OrderParameters == null)
      {
        return false;
      }
      else
      {
        equalParameters = OrderParameters.Equals(other.OrderParameters);
      }

      // Results are compared in order with OrderResult.Equals; Version, Lcid, OrderContext,
      // MultiOrder and ObsoleteOrderParams take no part in equality.
      if(Equals(Device, other.Device)
        && OrderId.Equals(other.OrderId)
        && Results.SequenceEqual(other.Results)
        && SessionId.Equals(other.SessionId)
        && Equals(ClientId, other.ClientId)
        && State.Equals(other.State)
        && Type.Equals(other.Type)
        && equalParameters)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the first result whose ResultType matches by ordinal, case-sensitive comparison, or
    /// null when none matches.
    /// </summary>
    public OrderResult GetOrderResult(string resultType)
    {
      OrderResult result = null;

      foreach (var res in Results)
      {
        if (res.ResultType == resultType)
        {
          result = res;
          break;
        }
      }

      return result;
    }

    public bool ContainsOrderResult(string resultType)
    {
      bool contained = false;

      // Unlike GetOrderResult, this check tolerates a null Results list and reports false.
      if(Results != null && Results.Where(it => it.ResultType == resultType).Any())
      {
        contained = true;
      }

      return contained;
    }

    /// <summary>
    /// Serializes with the XmlSerializer for the declared type T and reads the stream back from
    /// position 0. Derived parameter types are recreated through the XmlInclude attributes on
    /// OrderParamsBase; members XmlSerializer skips are not copied.
    /// </summary>
    private static T Clone<T>(T input)
    {
      using (var ms = new MemoryStream())
      {
        var serializer = new XmlSerializer(typeof(T));
        serializer.Serialize(ms, input);
        ms.Seek(0L, SeekOrigin.Begin);
        return (T)serializer.Deserialize(ms);
      }
    }
  }
}
