/*
 * Serializable editor settings for a snapshot, with Version preset to 2.0 and each data property
 * mapped to an XML element of the same name. ToString builds the text the debugger shows through
 * the DebuggerDisplay property, which is marked XmlIgnore to keep that helper out of the XML.
 * RoiFocalCurve starts null and, once set, is written as repeated RoiFocalCurve elements holding
 * PointF values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DTOs.FFP
{
    [Serializable]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
    public class SnapshotEditorDTO
    {
        public SnapshotEditorDTO()
        {
            Version = 2.0;
        }

        [XmlElement(ElementName = "Version")]
        public double Version { get; set; }

        [XmlElement(ElementName = "MigratedFromVersion")]
        public double? MigratedFromVersion { get; set; }

        /// <summary>
        /// XmlIgnore keeps this derived value out of the serialized document.
        /// </summary>
        [XmlIgnore]
        public string DebuggerDisplay
        {
            get
            {
                return this.ToString();
            }
        }

        [XmlElement(ElementName = "FFPanEditorVersion")]
        public string FFPanEditorVersion { get; set; }

        [XmlElement(ElementName = "GlobalShift")]
        public double GlobalShift { get; set; }

        [XmlElement(ElementName = "GlobalTilt")]
        public double GlobalTilt { get; set; }

        [XmlElement(ElementName = "ModificationTypeID")]
        public int ModificationTypeID { get; set; }

        [XmlElement(ElementName = "ModifiedNumber")]
        public short ModifiedNumber { get; set; }

        [XmlElement(ElementName = "RoiFocalCurve")]
        public List<PointF> RoiFocalCurve { get; set; }

        [XmlElement(ElementName = "RoiXRelative")]
        public double RoiXRelative { get; set; }

        [XmlElement(ElementName = "RoiYRelative")]
        public double RoiYRelative { get; set; }

        [XmlElement(ElementName = "RoiHeightRelative")]
        public double RoiHeightRelative { get; set; }

        [XmlElement(ElementName = "RoiWidthRelative")]
        public double RoiWidthRelative { get; set; }

        /// <summary>
        /// Plain int with no range check. It is 0 when the element is absent.
        /// </summary>
        [XmlElement(ElementName = "RoiPartImageIndex")]
        public int RoiPartImageIndex { get; set; }

        [XmlElement(ElementName = "RoiTilt")]
        public double RoiTilt { get; set; }

        [XmlElement(ElementName = "RoiShift")]
        public double RoiShift { get; set; }

        [XmlElement(ElementName = "SnapshotName")]
        public string SnapshotName { get; set; }

        [XmlElement(ElementName = "SnapshotTypeID")]
        public int SnapshotTypeID { get; set; }

        /// <summary>
        /// Formats with the invariant culture, so the result does not change with locale. For
        /// example, SnapshotName "Pan" with ModificationTypeID 3 gives "Pan (3)", and a null name
        /// gives " (3)".
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", this.SnapshotName, this.ModificationTypeID);
        }

        public static readonly string NAMESPACE = "FFPan.SnapshotEditorDTO";

        public static readonly string METADATA_KEY = "Evvovik.Acquisition.Common.DTOs.SnapshotEditorDTO";

    }
}
