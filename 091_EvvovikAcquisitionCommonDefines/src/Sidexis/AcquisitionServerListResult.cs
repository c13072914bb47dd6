/*
 * Serializable wrapper for a list of acquisition servers; the list is not created here, so it
 * starts null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Sidexis
{
    [Serializable]
    public class AcquisitionServerListResult
    {
        [XmlElement(ElementName = "AcquisitionServerList")]
        public List<AcquisitionServer> AcquisitionServerList { get; set; }
    }
}
