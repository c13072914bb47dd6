/*
 * Empty XML-serializable parameter class under a Params root, with no settings for this component.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    // Parameter Class
    [Serializable]
    [XmlRoot(ElementName="Params")]
    public class DummyGapCorrectorParams
    {
        public DummyGapCorrectorParams()
        {
        }
    }
}
