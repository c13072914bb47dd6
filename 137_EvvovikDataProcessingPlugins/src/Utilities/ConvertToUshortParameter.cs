/*
 * Empty XML-serializable parameter class under a Params root, with no settings.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class ConvertToUshortParameter
    {
    }
}
