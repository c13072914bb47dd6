/*
 * Holds patient values: card id, first and last name, sex, optional birth and entry dates,
 * insurance number, birthplace and an attending doctor. Each property passes straight to its
 * field, so nothing is trimmed, required or checked here. Unlike PatientInfoUpdate, it has no Guid
 * Id but does carry an entry date.
 */
using System;
using Evvovik.Api.AppServices.V3.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.V3.Types.Patient
{
    public class PatientInfoCreate
    {
        private string cardId;

        public string CardId
		{
            get => cardId;
            set => cardId = value;
        }

        private string firstName;

        public string FirstName
		{
            get => firstName;
            set => firstName = value;
        }

        private string lastName;

        public string LastName
        {
            get => lastName;
            set => lastName = value;
        }

        /// <summary>
        /// Sex is a value type, so an unset sex reads as that enum's zero value rather than null.
        /// </summary>
        private Sex sex;

        public Sex Sex 
		{
            get => sex;
            set => sex = value;
        }

        /// <summary>
        /// Nullable, so an unknown birth date stays null instead of falling back to
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? birthDate;

        public DateTime? BirthDate 
		{
            get => birthDate;
            set => birthDate = value;
        }

        private DateTime? entryDate;

        public DateTime? EntryDate
		{
            get => entryDate;
            set => entryDate = value;
        }

        private string insuranceNumber;

        public string InsuranceNumber
		{
            get => insuranceNumber;
            set => insuranceNumber = value;
        }

        private string birthplace;

        public string Birthplace
		{
            get => birthplace;
            set => birthplace = value;
        }

        private UserInfo attendingDoctor;

        public UserInfo AttendingDoctor
		{
            get => attendingDoctor;
            set => attendingDoctor = value;
        }
    }
}
