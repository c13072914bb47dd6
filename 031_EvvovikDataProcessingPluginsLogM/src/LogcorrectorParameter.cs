/*
 * Holds the corrector's XML-deserialized settings; BitDepth defaults to 16 and sets the lookup
 * table size to 1 << BitDepth.
 */
using System;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Plugins.LogMinMaxRowCorrector
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class LogCorrectorParameter
    {
        private int _bitDepth;

        public LogCorrectorParameter()
        {
            _bitDepth = 16; //default value
        }

        public int BitDepth
        {
            get => _bitDepth;
            // Hands the value, the condition value > 0 and its message to PropertyCheck.
            set => _bitDepth = MiscStaticTools.PropertyCheck(value, value > 0, "BitDepth has to be > 0");
        }
    }
}
