/*
 * Holds a patient's details as seen from an order: the PatientInfo fields up to MediaListUrl,
 * without the last-X-ray and height or weight fields, plus pregnancy status and week.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public  class OrderPatientInfo
    {
        public Guid Id { get; set; }
        public string CardId { get; set; }
        public bool IsReadOnly { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Sex Sex { get; set; }
        public DateTime? BirthDate { get; set; }
        public DateTime EntryDate { get; set; }
        public string InsuranceNumber { get; set; }
        public DateTime? LastMediaDate { get; set; }
        public string Birthplace { get; set; }
        public UserInfo AttendingDoctor { get; set; }
        public string MediaListUrl { get; set; }
        public bool IsPatientPregnant { get; set; }
        /// <summary>
        /// A plain int, so it reads 0 whenever no week is given; read it together with
        /// IsPatientPregnant.
        /// </summary>
        public int WeekOfPregnancy { get; set; }
    }
}
