/*
 * Pairs a slice number with a VolumeSliceOrientation, with XmlElement fixing the element names; a
 * default instance means slice 0, Axial.
 */
using System.Xml.Serialization;

using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  public struct SliceDefinition
  {
    [XmlElement( ElementName = "SliceNumber" )]
    public int                   SliceNumber;
    [XmlElement( ElementName = "SliceOrientation" )]
    public VolumeSliceOrientation SliceOrientation;
  }
}
