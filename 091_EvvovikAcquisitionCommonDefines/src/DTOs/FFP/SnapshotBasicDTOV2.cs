/*
 * Serializable snapshot record that uses the same XML element names as SnapshotBasicDTO for the
 * properties both share. Its constructor sets Version to 1.0. It carries a LeftRightDescription
 * but has none of the three boolean flags, the part-image list or the metadata dictionary.
 * ToString yields the SnapshotID, and FFPanRecoDataList stays null until assigned.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.Acquisition.Common.Defines.DTOs.FFP
{
    [Serializable]
    public class SnapshotBasicDTOV2
    {
        public SnapshotBasicDTOV2()
        {
            Version = 1.0;         
        }

        [XmlElement(ElementName = "Version")]
        public double Version { get; set; }

        [XmlElement(ElementName = "MigratedFromVersion")]
        public double? MigratedFromVersion { get; set; }

        [XmlElement(ElementName = "SnapshotID")]
        public Guid SnapshotID { get; set; }

        [XmlElement(ElementName = "JawTypeId")]
        public JawType JawTypeId { get; set; }

        /// <summary>
        /// Own enum with the same names and values as SnapshotBasicDTO.JawRegionType. Moving a
        /// value between the two types needs an explicit cast, which keeps the numeric value.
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

        [XmlElement(ElementName = "LeftRightDescription")]
        public LeftRightDescriptionType LeftRightDescription { get; set; }


        public override string ToString()
        {
            return SnapshotID.ToString();
        }

        public static readonly string NAMESPACE = "FFPan.SnapshotBasicDTOV2";

        public static readonly string METADATA_KEY = "Evvovik.Acquisition.Common.DTOs.SnapshotBasicDTOV2";
    }
}
