/*
 * Shapes for creating, reading and updating orders. OrderInfo carries the full order with its
 * patient, media descriptor, state and involved users, while the create and update inputs name the
 * descriptor by logical name and the users by Guid.
 */
using Evvovik.DeviceManager.API.V1.Xray.Types.Media;
using Evvovik.DeviceManager.API.V1.Xray.Types.UsersAndRoles;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.Order
{
    public class OrderCreateInfo
    {
        public System.Guid PatientId { get; set; }
        public string DescriptorLogicalName { get; set; }
    }

    public class OrderInfo
    {
        public System.Guid Id { get; set; }
        public string RequestingStation { get; set; }
        public System.DateTime CreationTimeStamp { get; set; }
        public Patient.PatientInfo Patient { get; set; }
        public DescriptorInfo OrderMediaType { get; set; }
        public OrderState State { get; set; }
        /// <summary>
        /// A non-nullable long, so it always holds a number, 0 by default.
        /// </summary>
        public long ExternalOrderId { get; set; }
        public string ExternalAccessionNumber { get; set; }
        public UserInfo IndicatingDoctor { get; set; }
        public UserInfo RadiologyTech { get; set; }
        public string[] AnatomicRegions { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>
    /// Patient fields copied onto an order; WeekOfPregnancy is a plain int and reads 0 when not
    /// set.
    /// </summary>
    public class OrderPatientSnapshot
    {
        public System.Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Patient.Sex Sex { get; set; }
        public System.DateTime? BirthDate { get; set; }
        public bool IsPatientPregnant { get; set; }
        public int WeekOfPregnancy { get; set; }
    }

    public class OrderUpdateInfo
    {
        public OrderUpdateInfo()
        {
        }

        /// <summary>
        /// Every parameter is optional: the patient and the strings default to null and both user
        /// ids to Guid.Empty, so a caller sets only what it passes.
        /// </summary>
        public OrderUpdateInfo(
            OrderPatientSnapshot patient = null,
            string descriptorLogicalName = null,
            string reason = null,
            string requestingStation = null,
            System.Guid indicatingDoctorId = default,
            System.Guid radiologyTechId = default)
        {
            Patient = patient;
            DescriptorLogicalName = descriptorLogicalName;
            Reason = reason;
            RequestingStation = requestingStation;
            IndicatingDoctorId = indicatingDoctorId;
            RadiologyTechId = radiologyTechId;
        }

        public OrderPatientSnapshot Patient { get; set; }
        public string DescriptorLogicalName { get; set; }
        public string Reason { get; set; }
        public string RequestingStation { get; set; }
        public System.Guid IndicatingDoctorId { get; set; }
        public System.Guid RadiologyTechId { get; set; }
    }
}
