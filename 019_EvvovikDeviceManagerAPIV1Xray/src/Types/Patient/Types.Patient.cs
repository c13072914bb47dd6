/*
 * Patient record shapes: a single patient with identity, dates, attending doctor and media list
 * URL, plus a list wrapper.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.UsersAndRoles;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.Patient
{
    public class PatientInfo
    {
        public System.Guid Id { get;  set; }
        public string CardId { get; set; }
        public bool IsReadOnly { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Sex Sex { get; set; }
        public System.DateTime? BirthDate { get; set; }
        public System.DateTime EntryDate { get; set; }
        public string InsuranceNumber { get; set; }
        public System.DateTime? LastMediaDate { get; set; }
        public string Birthplace { get; set; }
        public UserInfo AttendingDoctor { get; set; }
        public string MediaListUrl { get; set; }
    }

    public class PatientList
    {
        /// <summary>
        /// Set independently of Patients, so nothing here makes it equal to Patients.Length.
        /// </summary>
        public int OverallCount { get; set; }
        public PatientInfo[] Patients { get; set; }
    }
}
