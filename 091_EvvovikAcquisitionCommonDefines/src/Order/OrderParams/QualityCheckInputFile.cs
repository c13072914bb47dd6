/*
 * Pairs a file name with its content as a string, as one XML entry for quality check orders.
 */
namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  using System;
  using System.Xml.Serialization;

  [Serializable]
  public class QualityCheckInputFile
  {
    [XmlElement(ElementName = "FileName")]
    public string FileName { get; set; }

    [XmlElement(ElementName = "FileContent")]
    public string FileContent { get; set; }
  }
}
