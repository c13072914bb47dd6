/*
 * Holds the correction settings read from a "Params" XML element. The constructor defaults are
 * factor 1, offset 0 and no clipping, which leave pixel values unchanged when those elements are
 * absent.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AttenuationCorrector
{
    [Serializable()]
    [XmlRootAttribute(ElementName = "Params")]
    public class AttenuationCorrectorParameter
    {
        public float Factor { get; set; }
        public float Offset;
        public bool ClipLowerBound;
        public float LowerBound;
        public bool ClipUpperBound;
        public float UpperBound;

        public AttenuationCorrectorParameter()
        {
            Factor = 1f;
            Offset = 0;
            ClipLowerBound = false;
            // These bounds take effect only when the matching clip flag is true.
            LowerBound = 0f;
            ClipUpperBound = false;
            UpperBound = 1f;
        }
    }
}
