/*
 * One named result of an order: a ResultType string and the raw Result bytes, with the value
 * equality AcqSrvOrder uses when comparing result lists.
 */
namespace Evvovik.Acquisition.Common.Defines.Order
{
  using System;
  using System.Linq;
  using System.Xml.Serialization;

  [Serializable]
  public class OrderResult
  {
    [XmlElement(ElementName = "Result")]
    public byte[] Result;

    [XmlElement(ElementName = "ResultType")]
    public string ResultType { get; set; }

    public override bool Equals(object obj)
    {
      if (obj == null)
      {
        return false;
      }
      var other = obj as OrderResult;
      if (other == null)
      {
        return false;
      }
      // Byte arrays are equal when both are null or hold the same bytes in the same order; exactly
      // one null makes the results unequal.
      var equalResult = false;
      if (Result == null && other.Result == null)
      {
        equalResult = true;
      }
      else if (Result == null || other.Result == null)
      {
        return false;
      }
      else
      {
        equalResult = Result.SequenceEqual(other.Result);
      }

      if (equalResult && string.Equals(ResultType, other.ResultType))
      {
        return true;
      }
      return false;
    }

    public override int GetHashCode()
    {
      // Hashes only ResultType, which Equals also requires to match, so equal results share a hash
      // code.
      return ResultType == null ? 0 : ResultType.GetHashCode();
    }

    public override string ToString()
    {
      return string.Format("ResultType={0} | Length={1}", ResultType ?? string.Empty, Result == null ? 0 : Result.Length);
    }
  }
}
