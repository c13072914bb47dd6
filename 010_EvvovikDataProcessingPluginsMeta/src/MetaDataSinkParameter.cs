/*
 * Holds the sink's settings, deserialized from a "Params" XML element; properties missing from
 * that element keep the constructor defaults.
 */
using System;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.MetaDataSink
{
  /// <summary>
  /// Parameterklasse des <see cref="MetaDataSink"/>
  /// </summary>
  [Serializable]
  [XmlRoot(ElementName = "Params")]
  public class MetaDataSinkParameter
  {
    public MetaDataSinkParameter()
    {
      // An empty TargetDir makes the sink write directly into the base directory.
      this.TargetDir = String.Empty;
      // Format pattern that receives the file counter: counter 7 gives "Xml_007.xml".
      this.OutputBaseName = "Xml_{0:D3}.xml";
      // Files are written only if this is set to false.
      this.MemoryOnly = true;
      this.UsePrettyPrint = true;
      this.ResultType = DataObjectResultType.XML_DOCUMENT;
    }

    public MetaDataSinkParameter(DataObjectResultType resultType) : this()
    {
      this.ResultType = resultType;
    }

    public bool MemoryOnly { get; set; }
    public String OutputBaseName { get; set; }
    public DataObjectResultType ResultType { get; set; }
    public String TargetDir { get; set; }
    public bool UsePrettyPrint { get; set; }
  }
}
