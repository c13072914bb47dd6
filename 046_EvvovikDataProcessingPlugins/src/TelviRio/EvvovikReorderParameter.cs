/*
 * Holds no settings; XmlSerializer reads and writes it as an empty Params element.
 */
namespace Evvovik.DataProcessing.Plugins.TelviRio
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class EvvovikReorderParameter
    {
        public EvvovikReorderParameter()
        {
        }
    }
}
