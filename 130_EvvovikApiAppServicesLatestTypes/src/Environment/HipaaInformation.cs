/*
 * Holds one show flag per patient detail; every flag is false until the caller sets it.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Environment
{
    /// <summary>
    /// HIPAA-specific settings
    /// </summary>
    public class HipaaInformation
    {
        public bool ShowCardId { get; set; }

        public bool ShowLastName { get; set; }

        public bool ShowFirstName { get; set; }

        public bool ShowBirthDate { get; set; }

        public bool ShowPatientImage { get; set; }
        
    }
}
