using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    /// <summary>
    /// Params element of the SPCS response corrector, which takes no settings: it reads its calibration from the
    /// metadata.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class ResponseCorrectorParameter
    {
    }
}
