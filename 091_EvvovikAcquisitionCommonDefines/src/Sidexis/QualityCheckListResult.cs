/*
 * Serializable entry describing one quality check result: ids, device address, name, date,
 * modality, check type, interval, and the acceptance and DIN flags. New instances get version 2.0
 * and an Unknown check type. IsConstancy is derived from IsAcceptance and is not serialized.
 * ToString builds a multi-line summary.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Sidexis
{
    [Serializable]
    public class QualityCheckListResult
    {
        public static readonly string METADATA_KEY = "OPSL_QualityCheckListResult";

        [XmlElement(ElementName = "Version")]
        public double Version { get; set; }

        [XmlElement(ElementName = "MigratedFromVersion")]
        public double? MigratedFromVersion { get; set; }

        [XmlElement(ElementName = "Id")]
        public Guid Id { get; set; }

        [XmlElement(ElementName = "QualityCheckId")]
        public Guid QualityCheckId { get; set; }

        [XmlElement(ElementName = "Ip")]
        public string DeviceIp { get; set; }

        [XmlElement(ElementName = "Name")]
        public string Name { get; set; }

        [XmlElement(ElementName = "Date")]
        public DateTime Date { get; set; }

        [XmlElement(ElementName = "Modality")]
        public string Modality { get; set; }

        [XmlElement(ElementName = "CheckType")]
        public HARDWARE_SET_TYPE CheckType { get; set; }     

        [XmlElement(ElementName = "Intervall")]
        public string Intervall { get; set; }

        [XmlElement(ElementName = "IsAcceptance")]
        public bool IsAcceptance { get; set; }

        /// <summary>
        /// Read-only, and the logical opposite of IsAcceptance; XmlIgnore keeps it out of the XML
        /// despite its XmlElement attribute.
        /// </summary>
        [XmlElement(ElementName = "IsConstancy")]
        [XmlIgnore]
        public bool IsConstancy { get { return !IsAcceptance; } }

        [XmlElement(ElementName = "IsDin")]
        public bool IsDin { get; set; }

        public QualityCheckListResult()
        {
            Version = 2.0;
            CheckType = HARDWARE_SET_TYPE.Unknown;
        }

        public override string ToString()
        {
            // A negative value prints as an invariant-culture number, so -3 gives "-3". Other
            // values use the enum ToString, which yields the member name, or the number if none
            // matches.
            String checktype = ((int) CheckType < 0) ? ((int) CheckType).ToString(System.Globalization.CultureInfo.InvariantCulture) : CheckType.ToString();
            // Shows only the id, name, modality, check type, interval and acceptance; the dash
            // separator follows IsAcceptance with no line break.
            return "\r\nReport Id:  " + Id + "\r\nName:  " + Name + "\r\nModality:  " + Modality + "\r\nCheckType:  " +checktype + "\r\nIntervall:  " + Intervall + "\r\nIsAcceptance:  " + IsAcceptance + "--------------------------------";
        }
    }
}
