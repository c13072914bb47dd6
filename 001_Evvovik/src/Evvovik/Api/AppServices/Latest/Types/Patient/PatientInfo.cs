/*
 * Holds one patient record as a plain data object with settable properties and no behaviour.
 * Beyond the create and update shapes, it adds Id, IsReadOnly, LastMediaDate, MediaListUrl and the
 * X-ray fields.
 */
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    using System;

    public class PatientInfo
    {
        public Guid Id { get; set; }
        public string CardId { get; set; }
        public bool IsReadOnly { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Sex Sex { get; set; }
        /// <summary>
        /// Nullable fields can be null when no value is set. EntryDate is non-nullable here.
        /// </summary>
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
        /// ushort limits height and weight to 0–65535.
        /// </summary>
        public ushort? HeightInCentimeters { get; set; }
        public ushort? WeightInKilograms { get; set; }
    }
}
