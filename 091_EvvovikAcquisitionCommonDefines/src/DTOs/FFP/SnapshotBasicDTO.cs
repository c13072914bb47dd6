/*
 * Serializable snapshot record whose constructor sets Version to 2.0 and creates an empty
 * part-image list and an empty metadata dictionary, so callers can add to them without null
 * checks. Each property maps to an XML element of the same name. The list and jagged-array
 * properties marked XmlElement are written as repeated elements with no wrapper. ToString yields
 * the SnapshotID, and the static NAMESPACE and METADATA_KEY strings travel with the type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.Acquisition.Common.Defines.DTOs.FFP
{
    [Serializable]
    public class SnapshotBasicDTO
    {
        public SnapshotBasicDTO()
        {
            Version = 2.0;
            PartImageContainerList = new List<PartImageContainer>();
            PersistentMetaData = new SerializableDictionary<string, byte[]>();
        }

        [XmlElement(ElementName = "Version")]
        public double Version { get; set; }

        [XmlElement(ElementName = "MigratedFromVersion")]
        public double? MigratedFromVersion { get; set; }

        [XmlElement(ElementName = "SnapshotID")]
        public Guid SnapshotID { get; set; }

        [XmlElement(ElementName = "IsAutoFocus")]
        public bool IsAutoFocus { get; set; }

        [XmlElement(ElementName = "IsConstantMeshScale")]
        public bool IsConstantMeshScale { get; set; }

        [XmlElement(ElementName = "IsReferenceLayer")]
        public bool IsReferenceLayer { get; set; }

        [XmlElement(ElementName = "PartImageContainerList")]
        public List<PartImageContainer> PartImageContainerList { get; set; }

        [XmlElement(ElementName = "JawTypeId")]
        public JawType JawTypeId { get; set; }


        /// <summary>
        /// Nested enum that is a different type from SnapshotBasicDTOV2.JawRegionType, even though
        /// the members match. JAWREGION_UNKNOWN is 0, so it is the value of an unset JawRegion, and
        /// the other members follow as 1 through 9.
        /// </summary>
        public enum JawRegionType
        {
            JAWREGION_UNKNOWN = 0,
            JAWREGION_ALL,
            JAWREGION_BOTTOM,
            JAWREGION_TOP,
            JAWREGION_LEFT,
            JAWREGION_RIGHT,
            JAWREGION_UR,
            JAWREGION_UL,
            JAWREGION_LR,
            JAWREGION_LL
        }

        [XmlElement(ElementName = "JawRegion")]
        public JawRegionType JawRegion { get; set; }

        [XmlElement(ElementName = "FFPanRecoDataList")]
        public byte[][] FFPanRecoDataList { get; set; }

        [XmlElement(ElementName = "RCUVersion")]
        public string RCUVersion { get; set; }

        /// <summary>
        /// Written and read through SerializableDictionary's item, key and value layout.
        /// </summary>
        [XmlElement(ElementName = "PersistentMetaData")]
        public SerializableDictionary<string, byte[]> PersistentMetaData { get; set; }


        public override string ToString()
        {
            return SnapshotID.ToString();
        }

        public static readonly string NAMESPACE = "FFPan.SnapshotBasicDTO";

        public static readonly string METADATA_KEY = "Evvovik.Acquisition.Common.DTOs.SnapshotBasicDTO";
    }
}
