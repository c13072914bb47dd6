using System;
using Evvovik.Api.AppServices.V5.Types.Patient;

namespace Evvovik.Api.AppServices.V5.Types.Order
    {
    /// <summary>
    ///     Contains information about the patient of the associated order.
    /// </summary>
    public class OrderPatientSnapshot
        {
        /// <summary>
        ///     Gets or sets the ID of the patient.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        ///     Gets or sets the first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        ///     Gets or sets the last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        ///     Gets or sets male/female/unknown.
        /// </summary>
        public Sex Sex { get; set; }

        /// <summary>
        ///     Gets or sets the birth date.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the patient is pregnant and there may be risk to the unborn child.
        /// </summary>
        public bool IsPatientPregnant { get; set; }

        /// <summary>
        ///     Gets or sets the week of pregnancy, set 0 if unknown.
        /// </summary>
        public int WeekOfPregnancy { get; set; }
        }
    }
