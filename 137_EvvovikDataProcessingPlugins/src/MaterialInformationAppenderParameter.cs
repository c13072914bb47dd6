/*
 * Holds the material settings that are written to and read from XML under a "Params" root, and
 * picks those settings from the dose mode and the volume area.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;

namespace Evvovik.DataProcessing.Plugins
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class MaterialInformationAppenderParameter
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor, so this one gives Material its default
        /// value.
        /// </summary>
        public MaterialInformationAppenderParameter()
        {
            Material = new MaterialInformation();
        }

        public MaterialInformationAppenderParameter(bool lowDose, P2K_EO_FCTID_TYPE volArea)
        {
            // With low dose, every listed area gets 200; otherwise 6X6 gets 125, 9X9 gets 150, and
            // 5X5 gets the default. Any other area leaves Material null.
            switch (volArea)
            {
                case P2K_EO_FCTID_TYPE.VOLUME_6X6:
                    Material = lowDose ? new MaterialInformation(200) : new MaterialInformation(125);
                    break;
                case P2K_EO_FCTID_TYPE.VOLUME_9X9:
                    Material = lowDose ? new MaterialInformation(200) : new MaterialInformation(150);
                    break;
                case P2K_EO_FCTID_TYPE.VOLUME_5X5:
                    Material = lowDose ? new MaterialInformation(200) : new MaterialInformation();
                    break;
            }
        }

        public MaterialInformation Material { get; set; }
    }
}
