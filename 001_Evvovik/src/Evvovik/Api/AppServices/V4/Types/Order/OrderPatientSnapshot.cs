using System;
using System.Diagnostics;
using Evvovik.Api.AppServices.V4.Types.Patient;

namespace Evvovik.Api.AppServices.V4.Types.Order
{
    /// <summary>
    /// BirthDate is nullable, so the debugger shows it as empty when the birth date is unknown.
    /// WeekOfPregnancy is displayed whatever IsPatientPregnant holds.
    /// </summary>
    [DebuggerDisplay("OrderPatientSnapshot " +
                     "Id='{Id.ToString()}', " +
                     "FirstName='{FirstName}', " +
                     "LastName='{LastName}', " +
                     "Sex='{Sex}', " +
                     "BirthDate='{BirthDate}', " +
                     "IsPatientPregnant='{IsPatientPregnant}', " +
                     "WeekOfPregnancy='{WeekOfPregnancy}'")]
    public class OrderPatientSnapshot
    {
        /// <summary>
        /// WeekOfPregnancy is 0 and IsPatientPregnant is false by default, so a fresh snapshot
        /// reads as not pregnant. BirthDate stays null until it is set.
        /// </summary>
        public OrderPatientSnapshot()
        {
        }

        /// <summary>
        /// Gets the id of the patient
        /// </summary>
        public Guid Id
        { get; set; }

        /// <summary>
        /// Gets firstname of the patient
        /// </summary>
        public string FirstName
        { get; set; }
        /// <summary>
        /// Gets the lastname of the patient
        /// </summary>
        public string LastName
        { get; set; }
       
        /// <summary>
        /// Gets the sex of the patient.
        /// </summary>
        public Sex Sex
        { get; set; }
        /// <summary>
        /// Gets the birthdate of the patient.
        /// </summary>
        public DateTime? BirthDate
        { get; set; }

        /// <summary>
        /// Gets indicator if the patient is pregnant.
        /// </summary>
        public bool IsPatientPregnant
        { get; set; }

        /// <summary>
        /// Gets the week of pregnancy (if IsPatientPregnant is <c>true</c>).
        /// </summary>
        public int WeekOfPregnancy
        { get; set; }
    }
}
