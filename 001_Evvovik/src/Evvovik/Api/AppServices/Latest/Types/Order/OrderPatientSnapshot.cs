/*
 * Holds a set of patient fields for an order as plain settable properties, with nothing that
 * checks how they relate.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public class OrderPatientSnapshot
    {
        public Guid Id
        {
            get;
            set;
        }

        public string FirstName
        {
            get;
            set;
        }

        public string LastName
        {
            get;
            set;
        }

        public Sex Sex
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so an unknown birth date stays null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? BirthDate
        {
            get;
            set;
        }

        public bool IsPatientPregnant
        {
            get;
            set;
        }

        /// <summary>
        /// Not tied to IsPatientPregnant: it reads 0 when unset, and nothing keeps it consistent
        /// with that flag.
        /// </summary>
        public int WeekOfPregnancy
        {
            get;
            set;
        }
    }
}
