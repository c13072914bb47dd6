/*
 * Holds the patient fields used without an identifier, each behind a property that only reads or
 * writes a private field. It has no Id, IsReadOnly, LastMediaDate or MediaListUrl, and its
 * EntryDate is nullable, unlike PatientInfo's, so code mapping one to the other must decide what a
 * null entry date becomes.
 */
namespace Evvovik.Api.AppServices.V5.Types.Patient
{
    using System;
    using Evvovik.Api.AppServices.V5.Types.UsersAndRoles;
 
    public class PatientInfoCreate
    {
        // Fields...
        private string cardIdValue;
        private string firstNameValue;
        private string lastNameValue;
        /// <summary>
        /// If it is never assigned, Sex keeps the default value of its type; nothing here marks it
        /// as required.
        /// </summary>
        private Sex sexValue;
        private System.Nullable<System.DateTime> birthDateValue;
        /// <summary>
        /// Nullable here, so a caller can leave the entry date out; PatientInfo.EntryDate cannot
        /// hold null, so a mapping between the two types must supply a value for this case.
        /// </summary>
        private System.Nullable<System.DateTime> entryDateValue;
        private string insuranceNumberValue;
        private string birthplaceValue;
        /// <summary>
        /// Stores the caller's UserInfo reference as it is, without a copy; later edits to that
        /// object show up through this property.
        /// </summary>
        private UserInfo attendingDoctorValue;

        // Properties
        public string CardId
        {
            get
            {
                return this.cardIdValue;
            }
            // Null or empty values are stored without complaint; checks for required fields belong
            // to the code that consumes this object.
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

        public System.Nullable<System.DateTime> EntryDate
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
