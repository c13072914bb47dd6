using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Evvovik.Api.AppServices.V4.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.V4.Types.Patient
{
    /// <summary>
    /// Patient record as exchanged by the service. Under DataAnnotations validation, Required
    /// rejects a null BirthDate or LastMediaDate even though both types are nullable.
    /// AllowEmptyStrings affects only string values, so it changes nothing for these dates.
    /// AttendingDoctor embeds a full UserInfo, including roles, rather than only an id. IsReadOnly
    /// is only a flag, and nothing in this type stops changes to the record.
    /// </summary>
    public class PatientInfo
    {
        /// <summary>
        /// A unique id of this patient
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// A card id (from patient card system)
        /// </summary>
        public string CardId { get; set; }

        /// <summary>
        /// Determines if patient data can be changed
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The first name
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// The lastname
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// The sex of the patient
        /// </summary>
        public Sex Sex { get; set; }

        /// <summary>
        /// The day of birth
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        public DateTime? BirthDate { get; set; }

        /// <summary>
        /// The date and time the patient entered into the dentist's practice
        /// </summary>
        public DateTime EntryDate { get; set; }

        /// <summary>
        /// The patient's insurance number
        /// </summary>
        public string InsuranceNumber { get; set; }

        /// <summary>
        /// The date of the last camera use
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        public DateTime? LastMediaDate { get; set; }

        /// <summary>
        /// Where the patient was born
        /// </summary>
        public string Birthplace { get; set; }

        /// <summary>
        /// The attending doctor
        /// </summary>
        public UserInfo AttendingDoctor { get; set; }

        /// <summary>
        /// The url to media referencing this patient id.
        /// </summary>
        public string MediaListUrl { get; set; }
    }
}
