/*
 * Holds an Id plus the editable patient fields, each behind a property that only reads or writes a
 * private field. It matches PatientInfoCreate except that it adds Id and carries no entry date;
 * PatientInfo's IsReadOnly, LastMediaDate and MediaListUrl are also absent.
 */
namespace Evvovik.Api.AppServices.V5.Types.Patient
{
    using System;
    using Evvovik.Api.AppServices.V5.Types.UsersAndRoles;
    
    public class PatientInfoUpdate
    {
        // Fields...
        private System.Guid idValue;
        private string cardIdValue;
        private string firstNameValue;
        private string lastNameValue;
        private Sex sexValue;
        /// <summary>
        /// A null birth date is stored like any other value, so this type alone cannot distinguish
        /// a date being cleared from one that was simply not given.
        /// </summary>
        private System.Nullable<System.DateTime> birthDateValue;
        private string insuranceNumberValue;
        private string birthplaceValue;
        /// <summary>
        /// Keeps the assigned UserInfo reference itself, not a copy.
        /// </summary>
        private UserInfo attendingDoctorValue;

        // Properties
        public System.Guid Id
        {
            get
            {
                return this.idValue;
            }
            set
            {
                this.idValue = value;
            }
        }

        public string CardId
        {
            get
            {
                return this.cardIdValue;
            }
            set
            {
                this.cardIdValue = value;
            }
        }

        public string FirstName
        {
            get
            {
                return this.firstNameValue;
            }
            set
            {
                this.firstNameValue = value;
            }
        }

        public string LastName
        {
            get
            {
                return this.lastNameValue;
            }
            set
            {
                this.lastNameValue = value;
            }
        }

        public Sex Sex
        {
            get
            {
                return this.sexValue;
            }
            set
            {
                this.sexValue = value;
            }
        }

        public System.Nullable<System.DateTime> BirthDate
        {
            get
            {
                return this.birthDateValue;
            }
            set
            {
                this.birthDateValue = value;
            }
        }

        public string InsuranceNumber
        {
            get
            {
                return this.insuranceNumberValue;
            }
            set
            {
                this.insuranceNumberValue = value;
            }
        }

        public string Birthplace
        {
            get
            {
                return this.birthplaceValue;
            }
            set
            {
                this.birthplaceValue = value;
            }
        }

        public UserInfo AttendingDoctor
        {
            get
            {
                return this.attendingDoctorValue;
            }
            set
            {
                this.attendingDoctorValue = value;
            }
        }
    }
}
