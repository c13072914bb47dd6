/*
 * Carries editable patient fields as plain data. It keeps Id, which PatientInfoCreate lacks, and
 * omits EntryDate, IsReadOnly and the media and X-ray fields.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    public class PatientInfoUpdate
    {
        public Guid Id { get; set; }
        public string CardId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Sex Sex { get; set; }
        public DateTime? BirthDate { get; set; }
        public string InsuranceNumber { get; set; }
        public string Birthplace { get; set; }
        public UserInfo AttendingDoctor { get; set; }
    }
}
