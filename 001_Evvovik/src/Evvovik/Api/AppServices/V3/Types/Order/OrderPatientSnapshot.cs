using System;
using Evvovik.Api.AppServices.V3.Types.Patient;

namespace Evvovik.Api.AppServices.V3.Types.Order
{
    /// <summary>
    /// Contains the patient data, when the order was updated
    /// </summary>
    public class OrderPatientSnapshot
    {
        public Guid Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public Sex Sex { get; set; }

        /// <summary>
        /// Null when the birth date is not known; every other field is always set.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        public bool IsPatientPregnant { get; set; }

        /// <summary>
        /// Kept apart from IsPatientPregnant, so a zero can sit next to either flag value.
        /// </summary>
        public int WeekOfPregnancy { get; set; }
    }
}
