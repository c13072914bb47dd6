/*
 * Holds the integer upsampling factor read from the Params element of the filter's XML
 * configuration.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.UpsamplingPostFilter
{
    [Serializable()]
    [XmlRoot("Params")]
    public class UpsamplingPostFilterParameter
    {
        public UpsamplingPostFilterParameter()
        {
        }

        public int UpsamplingFactor
        {
            get;
            set;
        }
    }
}
