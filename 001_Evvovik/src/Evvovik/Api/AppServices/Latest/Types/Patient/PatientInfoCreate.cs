/*
 * Carries the fields for a new patient as plain data. It has no Id, and EntryDate is nullable here
 * but non-nullable in PatientInfo.
 */
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    using System;

    public class PatientInfoCreate
    {
        public string CardId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Sex Sex { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime? EntryDate { get; set; }
        public string InsuranceNumber { get; set; }
        public string Birthplace { get; set; }
        public UserInfo AttendingDoctor { get; set; }
    }
}
