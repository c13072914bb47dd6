/*
 * Holds ObjectTagger's configuration, read from a Params element: one metadata key that is null by
 * default.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class ObjectTaggerParameter
    {
        public String MetaDataKey { get; set; }
        public ObjectTaggerParameter()
        {
            MetaDataKey = null;
        }
    }
}
