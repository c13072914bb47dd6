using System.ComponentModel.DataAnnotations;

namespace Evvovik.Api.AppServices.Latest.Types.Environment
{
    /// <summary>
    /// HipaaInformation
    /// </summary>
    public class HipaaInformation
    {
        /// <summary>
        /// Patient card id should be send for patients
        /// </summary>
        [Required]
        public bool ShowCardId { get; set; }

        /// <summary>
        /// Patient last name should be send for patients
        /// </summary>
        [Required]
        public bool ShowLastName { get; set; }

        /// <summary>
        /// Patient first name should be send for patients
        /// </summary>
        [Required]
        public bool ShowFirstName { get; set; }

        /// <summary>
        /// Patient birth date should be send for patients
        /// </summary>
        [Required]
        public bool ShowBirthDate { get; set; }

        /// <summary>
        /// Show patient photo
        /// </summary>
        [Required]
        public bool ShowPatientImage { get; set; }
    }
}
