/*
 * Holds a list of float weights that is serialized to XML under a root element named Params.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DataProcessing.Plugins.ECC_CuppingCorrection
{
    [System.Xml.Serialization.XmlRoot(ElementName = "Params")]
    [Serializable]
    public class ECC_CuppingCorrectionParameter
    {
        public ECC_CuppingCorrectionParameter()
        {
            // The list starts empty rather than null, so it can be used before any weights are
            // added.
            CuppingCorrectionWeights = new List<float>();
        }

        public List<float> CuppingCorrectionWeights { get; set; }
    }
}
