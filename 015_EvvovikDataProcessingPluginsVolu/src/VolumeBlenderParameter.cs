/*
 * Holds blend settings in a form XmlSerializer can read and write, under a Params root element;
 * values set by the parameterless constructor remain wherever the XML omits an element.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.VolumeBlender
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class VolumeBlenderParameter
    {
        public VolumeBlenderParameter()
        {
            // NaN marks Width and Center as unset; NaN never equals itself, so check it with
            // Single.IsNaN.
            Width = Single.NaN;
            Center = Single.NaN;
            OperationMode = VolumeBlenderOperationMode.Addition;
        }

        public Single Width { get; set; }
        public Single Center { get; set; }
        public VolumeBlenderOperationMode OperationMode { get; set; }
    }
}
