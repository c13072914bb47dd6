/*
 * XML-serializable settings under a Params root with two integer bin counts, a float factor and a
 * combination mode.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class RebinningCorrectorParameter
    {
        /// <summary>
        /// These defaults of 2, 2, 1.0 and Mean stay in place whenever the XML serializer creates
        /// the object and finds no element for that property.
        /// </summary>
        public RebinningCorrectorParameter()
        {
            BinningX = 2;
            BinningY = 2;
            Factor = 1.0f;
            Mode = CombinationMode.Mean;
        }

        public int BinningX { get; set; }
        public int BinningY { get; set; }
        public float Factor { get; set; }
        public CombinationMode Mode { get; set; }
    }
}
