/*
 * Holds the data sent to update an existing patient. It has the same fields as PatientInfoCreate,
 * except that it adds the patient's Guid Id and has no entry date. Its properties simply get and
 * set their private fields with no checks.
 */
using System;

namespace Evvovik.Api.AppServices.V4.Types.Patient
{
    public class PatientInfoUpdate
    {
        /// <summary>
        /// A Guid is a struct, so this is never null; an unassigned Id reads as the default Guid.
        /// </summary>
        private Guid _id;

        private string _cardId;

        private string _firstName;

        private string _lastName;

        /// <summary>
        /// Unlike BirthDate this is not nullable, so an update always carries a Sex value, which is
        /// the type's default if never set.
        /// </summary>
        private Sex _sex;

        private DateTime? _birthDate;

        private string _insuranceNumber;

        private string _birthplace;

        private UsersAndRoles.UserInfo _attendingDoctor;

        public Guid Id
        {
            get => _id;
            set { _id = value; }
        }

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
