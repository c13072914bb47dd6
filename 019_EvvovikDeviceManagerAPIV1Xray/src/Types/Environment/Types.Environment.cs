/*
 * Five independent on/off flags naming which patient details, such as birth date or names, may be
 * shown.
 */
namespace Evvovik.DeviceManager.API.V1.Xray.Types.Environment
{
    public class HipaaInformation
    {
        public bool ShowBirthDate { get; set; }
        public bool ShowCardId { get; set; }
        public bool ShowFirstName { get; set; }
        public bool ShowLastName { get; set; }
        public bool ShowPatientImage { get; set; }
    }
}
