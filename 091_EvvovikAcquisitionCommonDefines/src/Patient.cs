using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// The patient an acquisition order is taken for.
    /// </summary>
    [Serializable]
    public class Patient
    {
        [XmlElement(ElementName = "PatientId")]
        public string PatientId { get; set; }

        [XmlElement(ElementName = "PatientNumber")]
        public string PatientNumber { get; set; }

        [XmlElement(ElementName = "FirstName")]
        public string FirstName { get; set; }

        [XmlElement(ElementName = "LastName")]
        public string LastName { get; set; }

        /// <summary>
        /// Nullable so an unknown birth date is held as null rather than a default date.
        /// </summary>
        [XmlElement(ElementName = "Birthdate")]
        public DateTime? Birthdate { get; set; }

        /// <summary>
        /// Written as the enum member name by XmlSerializer.
        /// </summary>
        [XmlElement(ElementName = "Sex")]
        public Sex Sex { get; set; }

        [XmlElement(ElementName = "MedicalId")]
        public string MedicalId { get; set; }

        [XmlElement(ElementName = "Note")]
        public string Note { get; set; }
    }
}
