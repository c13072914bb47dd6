/*
 * Defines an empty parameter class that XML serialization writes as a bare Params element.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Rectification
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class RectificationParameter
    {
    }
}
