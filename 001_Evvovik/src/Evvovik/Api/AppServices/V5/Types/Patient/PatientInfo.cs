/*
 * Holds a patient record as a plain data object: each public property reads and writes only its
 * own private field, with no checks, conversions or links between properties. Compared with the
 * create and update types in this namespace, it alone carries IsReadOnly, LastMediaDate and
 * MediaListUrl, and its EntryDate is not nullable.
 */
namespace Evvovik.Api.AppServices.V5.Types.Patient
{
    using System;
    using Evvovik.Api.AppServices.V5.Types.UsersAndRoles;
    public class PatientInfo
    {
        // Fields...
        private System.Guid idValue;
        private string cardIdValue;
        private bool isReadOnlyValue;
        private string firstNameValue;
        private string lastNameValue;
        private Sex sexValue;
        /// <summary>
        /// Nullable, so an absent birth date is held as null; readers must check HasValue before
        /// reading Value, which throws InvalidOperationException when there is no value.
        /// </summary>
        private System.Nullable<System.DateTime> birthDateValue;
        /// <summary>
        /// Not nullable, unlike the other dates: if it is never assigned it reads as
        /// DateTime.MinValue, so an unset entry date cannot be told apart from one set to that
        /// value.
        /// </summary>
        private System.DateTime entryDateValue;
        private string insuranceNumberValue;
        private System.Nullable<System.DateTime> lastMediaDateValue;
        private string birthplaceValue;
        /// <summary>
        /// Holds a reference: the getter returns the same UserInfo instance that was set, so
        /// changes made through that object show up here as well.
        /// </summary>
        private UserInfo attendingDoctorValue;
        private string mediaListUrlValue;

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
            // Accepts null or empty strings unchanged; any rule that a card id is required has to
            // be applied by the code that uses this object.
            set
            {
                this.cardIdValue = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnlyValue;
            }
            // Storing the flag enforces nothing: no setter in this class reads it, so every
            // property stays writable whatever its value.
            set
            {
                this.isReadOnlyValue = value;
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

        public System.DateTime EntryDate
        {
            get
            {
                return this.entryDateValue;
            }
            set
            {
                this.entryDateValue = value;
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

        public System.Nullable<System.DateTime> LastMediaDate
        {
            get
            {
                return this.lastMediaDateValue;
            }
            // Null passes straight through, so assigning null clears an earlier date.
            set
            {
                this.lastMediaDateValue = value;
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

        public string MediaListUrl
        {
            get
            {
                return this.mediaListUrlValue;
            }
            // Kept as an opaque string; nothing checks its format or whether it is absolute when
            // it is assigned.
            set
            {
                this.mediaListUrlValue = value;
            }
        }
    }
}
