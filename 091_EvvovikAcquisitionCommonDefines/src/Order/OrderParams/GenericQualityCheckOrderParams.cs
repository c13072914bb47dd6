namespace Evvovik.Acquisition.Common.Defines.Order.OrderParams
{
  using System;
  using System.Xml.Serialization;

  /// <summary>
  /// Contains the parameters describing a quality check order.
  /// </summary>
  [Serializable]
  public class GenericQualityCheckOrderParams : ExposureParamsBase
  {
    /// <summary>
    /// Metadata starts empty; DataContainers is not set by the constructor and may be null.
    /// </summary>
    public GenericQualityCheckOrderParams()
    {
      Metadata = new System.Collections.Generic.List<QualityCheckInputFile>();
    }

    [XmlElement(ElementName = "Metadata")]
    public System.Collections.Generic.List<QualityCheckInputFile> Metadata { get; set; }

    /// <summary>
    /// Serializes under its property name because it has no XmlElement attribute.
    /// </summary>
    public bool EvaluateQualityCheckData { get; set; }

    ///<summary>
    ///Files are loaded in the same sequence as the file names in this list
    ///</summary>
    [XmlElement(ElementName = "DataContainers")]
    public System.Collections.Generic.List<string> DataContainers { get; set; }
  }
}
