/*
 * XML-serializable settings under a Params root; OutPath, null by default, names the file
 * EdgeDetector appends to, and a null or empty value turns writing off.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class EdgeDetectorParams
    {
        public EdgeDetectorParams()
        {
            OutPath = null;
        }

        public string OutPath { get; set; }
    }
}
