/*
 * Holds one patient's record: identifiers, read-only flag, names, sex, dates, insurance,
 * birthplace, attending doctor, a media list URL, the last-X-ray question and answer, and height
 * and weight.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    public class PatientInfo
    {
        public Guid Id { get; set; }
        public string CardId { get; set; }
        public bool IsReadOnly { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Sex Sex { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime EntryDate { get; set; }
        public string InsuranceNumber { get; set; }
        public DateTime? LastMediaDate { get; set; }
        public string Birthplace { get; set; }
        public UserInfo AttendingDoctor { get; set; }
        public string MediaListUrl { get; set; }
        public bool? AskedForLastXray { get; set; }
        public string LastXrayAnswer { get; set; }
        /// <summary>
        /// ushort limits height and weight to 0 through 65535; null means the value was not given.
        /// </summary>
        public ushort? HeightInCentimeters { get; set; }
        public ushort? WeightInKilograms { get; set; }
    }
}
