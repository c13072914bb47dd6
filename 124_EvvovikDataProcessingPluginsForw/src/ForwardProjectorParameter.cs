/*
 * Holds forward projector settings that serialize to XML under a "Params" root element.
 * XmlSerializer builds the object with the parameterless constructor, then sets the values it
 * finds, so any value left out of the XML keeps its default from there. The typed constructor runs
 * those defaults first and then replaces only the projector type.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.ForwardProjector
{
  [Serializable]
  [XmlRoot(ElementName = "Params")]
  public class ForwardProjectorParameter
  {
    public ForwardProjectorParameter()
    {
      this.IndexOffset = 10000;
      this.PacketSize = 128;
      this.FPType = ForwardProjectorType.JOSEPH_AMP;
      SubSampFactor = 1;
      // All four normalized ROI bounds start at zero, so start equals stop on both axes.
      this.RowROINormalizedStart = 0;
      this.RowROINormalizedStop = 0;
      this.ColROINormalizedStart = 0;
      this.ColROINormalizedStop = 0;
    }

    public ForwardProjectorParameter(ForwardProjectorType forwardProjectorType)
      : this()
    {
      this.FPType = forwardProjectorType;
    }

    public int IndexOffset { get; set; }
    public int PacketSize { get; set; }
    public ForwardProjectorType FPType { get; set; }
    public int SubSampFactor { get; set; }
    public double RowROINormalizedStart { get; set; }
    public double RowROINormalizedStop { get; set; }
    public double ColROINormalizedStart { get; set; }
    public double ColROINormalizedStop { get; set; }
  }
}
