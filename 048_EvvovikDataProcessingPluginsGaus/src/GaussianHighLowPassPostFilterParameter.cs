/*
 * Plain settings object, written to and read from XML under the root element Params, holding a
 * float Sigma and a HighPass flag.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.GaussianHighLowPassPostFilter
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class GaussianHighLowPassPostFilterParameter
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor, so Sigma 5 and HighPass false remain
        /// whenever the XML leaves those elements out.
        /// </summary>
        public GaussianHighLowPassPostFilterParameter()
        {
            Sigma = 5f;
            HighPass = false;
        }
        public float Sigma { get; set; }
        public bool HighPass { get; set; }
    }
}
