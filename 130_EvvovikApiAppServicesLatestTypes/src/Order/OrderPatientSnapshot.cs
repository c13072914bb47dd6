/*
 * Carries the patient fields an order update can send: id, names, sex, optional birth date, and
 * pregnancy status with its week.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public class OrderPatientSnapshot
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Sex Sex { get; set; }
        public DateTime? BirthDate { get; set; }
        public bool IsPatientPregnant { get; set; }
        public int WeekOfPregnancy { get; set; }
    }
}
