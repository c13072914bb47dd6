using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
  [XmlRoot(ElementName = "Params")]
  [Serializable]
  public class SequenceRemoverParameter
  {
    /// <summary>
    /// -1 for both indices switches removal off.
    /// </summary>
    public SequenceRemoverParameter()
    {
      // set to invalid indices by default
      FirstImageIndexToRemove = -1;
      LastImageIndexToRemove = -1;
    }

    /// <summary>
    /// Index of first image of removed sequence.
    /// </summary>
    public int FirstImageIndexToRemove { get; set; }

    /// <summary>
    /// Index of last image of removed sequence.
    /// </summary>
    public int LastImageIndexToRemove { get; set; }
  }
}
