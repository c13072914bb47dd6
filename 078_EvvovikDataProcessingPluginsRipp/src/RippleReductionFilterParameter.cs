/*
 * Holds two integer filter settings, serialized as an XML "Params" element, with constructor
 * defaults and one alternate preset.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.RippleReductionFilter
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class RippleReductionFilterParameter
    {
        public RippleReductionFilterParameter()
        {
            SamplingPointLocation = 0;
            WindowWidth = 1;
        }

        public int SamplingPointLocation { get; set; }
        public int WindowWidth { get; set; }
        /// <summary>
        /// Overwrites both values, so defaults 0 and 1 become 100 and 200.
        /// </summary>
        public void SetBWplus()
        {
            SamplingPointLocation = 100;
            WindowWidth = 200;
        }
    }
}
