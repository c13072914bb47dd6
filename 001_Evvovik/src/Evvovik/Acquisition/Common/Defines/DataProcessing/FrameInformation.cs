/*
 * Tags a frame by Index and FrameType, with XmlElement fixing the element names; a default
 * instance is Index 0, FT_DARK.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  public enum FrameType
  {
    FT_DARK,
    FT_XRAY
  };

  public struct ProjectionInformation
  {
    [XmlElement(ElementName = "Index")]
    public int       Index;
    [XmlElement(ElementName = "FrameType")]
    public FrameType FrameType;
  }
}
