/*
 * Pairs a patient Guid Id with the same fields as PatientInfoCreate except the entry date. Each
 * field sits behind a pass-through property with no checks, so any field left unset keeps its
 * default value.
 */
using System;

namespace Evvovik.Api.AppServices.V3.Types.Patient
{
    public class PatientInfoUpdate
    {
        /// <summary>
        /// Defaults to Guid.Empty, and nothing in this type rejects an Id that was never set.
        /// </summary>
        private Guid id;

        public Guid Id
		{
            get => id;
            set => id = value;
        }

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

        private Sex sex;

        public Sex Sex
		{
            get => sex;
            set => sex = value;
        }

        private DateTime? birthDate;

        public DateTime? BirthDate
		{
            get => birthDate;
            set => birthDate = value;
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

        /// <summary>
        /// Written as UsersAndRoles.UserInfo and resolved through the enclosing Types namespace,
        /// because this file has no using for UsersAndRoles.
        /// </summary>
        private UsersAndRoles.UserInfo attendingDoctor;

        public UsersAndRoles.UserInfo AttendingDoctor
		{
            get => attendingDoctor;
            set => attendingDoctor = value;
        }
    }
}
