/*
 * Holds a software update request: the update function and mode, version and component indices,
 * and a Sui file given by name and raw bytes.
 */
namespace Evvovik.Acquisition.Common.Defines.Order.OrderInfos
{
  using System;
  using System.Xml.Serialization;

  /// <summary>
  /// Definition of all required parameters and control switches
  /// for the delivery of this order to the controlled instance (PVTransferSvc)
  /// </summary>
  [Serializable]
  public class SwUpdateInfo
  {
    [XmlElement(ElementName = "SwUpdateFunction")]
    public SWUPDATE_FUNCTION SwUpdateFunction { get; set; }

    [XmlElement(ElementName = "SuiFileName")]
    public string SuiFileName { get; set; }

    [XmlElement(ElementName = "SuiFileData")]
    public byte[] SuiFileData { get; set; }

    /// <summary>
    /// Always reports the current SuiFileData length, or 0 when it is null. The empty setter exists
    /// so XmlSerializer writes the element; any value read back is discarded.
    /// </summary>
    [XmlElement(ElementName = "SuiFileDataLength")]
    public Int32 SuiFileDataLength 
    { 
      get 
      {
        Int32 DataLength = 0;
        if (SuiFileData != null)
          DataLength = SuiFileData.Length;
        return DataLength;
      }
      set
      {
      }
    }

    [XmlElement(ElementName = "SwUpdateMode")]
    public SWUPDATE_MODE SwUpdateMode { get; set; }

    [XmlElement(ElementName = "VersionIndex")]
    public Int32 VersionIndex { get; set; }

    [XmlElement(ElementName = "ComponentIndex")]
    public Int32 ComponentIndex { get; set; }

    /// <summary>
    /// Defaults to InvalidFunction with Auto mode.
    /// </summary>
    public SwUpdateInfo()
    {
      this.SwUpdateFunction = SWUPDATE_FUNCTION.InvalidFunction;
      this.SwUpdateMode = SWUPDATE_MODE.Auto;
    }

    public override string ToString()
    {
      // Prints the byte count rather than the data, or "null" when there is none.
      return string.Format("SwUpdateInfo:\r\nSwUpdateFunction: {0}\r\nSuiFileName: {1}\r\nSuiFileData: {2} bytes \r\nSwUpdateMode: {3}\r\nVersionIndex: {4}\r\nComponentIndex: {5}\r\n",
        this.SwUpdateFunction,
        this.SuiFileName,
        this.SuiFileData != null ? SuiFileData.Length.ToString() : "null",
        this.SwUpdateMode,
        this.VersionIndex,
        this.ComponentIndex);
    }
  }
}
