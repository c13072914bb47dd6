/*
 * Holds segmentation settings that XML serialization reads and writes under a Params root element.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Segmentation
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class SegmentationParameter
    {
        /// <summary>
        /// These defaults survive for any element the XML omits, because the serializer runs this
        /// constructor before setting properties.
        /// </summary>
        public SegmentationParameter()
        {
            Method = SegmentationMethod.ML_OTSU;
            Cluster = 3;
            ApplyGauss = true;
        }
    
        public bool ApplyGauss { get; set; }

        public int Cluster { get; set; }

        public SegmentationMethod Method { get; set; }
    }
}
