namespace Evvovik.Api.AppServices.V4.Types.Environment
{
    /// <summary>
    /// Represents information about option allowing HIPAA compliance
    /// </summary>
    public class HipaaInformation
    {
        /// <summary>
        /// Indicates whether card identifier should be shown on displayed info of the patient.
        /// </summary>
        public bool ShowCardId { get; set; }

        /// <summary>
        /// Indicates whether the last name should be shown on displayed info of the patient
        /// </summary>
        public bool ShowLastName { get; set; }

        /// <summary>
        /// Indicates whether the first name should be shown on displayed info of the patient
        /// </summary>
        public bool ShowFirstName { get; set; }

        /// <summary>
        /// Indicates whether the birth date should be shown on displayed info of the patient
        /// </summary>
        public bool ShowBirthDate { get; set; }

        /// <summary>
        /// Indicates whether the image of the patient should be shown on displayed info of the patient
        /// </summary>
        public bool ShowPatientImage { get; set; }
    }
}
