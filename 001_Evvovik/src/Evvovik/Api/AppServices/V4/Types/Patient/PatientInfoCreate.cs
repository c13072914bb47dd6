/*
 * Holds the data supplied when creating a patient record: identifying and personal fields,
 * optional dates and an attending doctor. Each property passes straight through to its private
 * field, so nothing is validated or trimmed on set, and null or empty strings are kept as given.
 */
using System;

namespace Evvovik.Api.AppServices.V4.Types.Patient
{
    public class PatientInfoCreate
    {
        private string _cardId;

        private string _firstName;

        private string _lastName;

        /// <summary>
        /// Not nullable, so an unassigned Sex reads as its type's default value rather than as
        /// missing.
        /// </summary>
        private Sex _sex;

        /// <summary>
        /// Both dates are nullable and stay null until a caller assigns them.
        /// </summary>
        private DateTime? _birthDate;

        private DateTime? _entryDate;

        private string _insuranceNumber;

        private string _birthplace;

        /// <summary>
        /// Refers to a UserInfo from the UsersAndRoles namespace and is stored exactly as passed,
        /// null included.
        /// </summary>
        private UsersAndRoles.UserInfo _attendingDoctor;

        public string CardId
        {
            get => _cardId;
            set { _cardId = value; }
        } 

        public string FirstName
        {
            get => _firstName;
            set { _firstName = value; }
        } 

        public string LastName
        {
            get => _lastName;
            set { _lastName = value; }
        }

        public Sex Sex
        {
            get => _sex;
            set { _sex = value; }
        }

        public DateTime? BirthDate
        {
            get => _birthDate;
            set { _birthDate = value; }
        }

        public DateTime? EntryDate
        {
            get => _entryDate;
            set { _entryDate = value; }
        }

        public string InsuranceNumber
        {
            get => _insuranceNumber;
            set { _insuranceNumber = value; }
        }

        public string Birthplace
        {
            get => _birthplace;
            set { _birthplace = value; }
        }

        public UsersAndRoles.UserInfo AttendingDoctor
        {
            get => _attendingDoctor;
            set { _attendingDoctor = value; }
        }
    }
}
