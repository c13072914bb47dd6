/*
 * Carries changes to an order: patient snapshot, descriptor, reason, station, indicating doctor
 * and radiology tech ids, regions and execution mode.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public class OrderUpdateInfo
    {
        public OrderUpdateInfo() {}

        /// <summary>
        /// Every parameter is optional and the two ids default to Guid.Empty; AnatomicRegions and
        /// ExecutionMode are not covered and stay null unless set afterwards.
        /// </summary>
        public OrderUpdateInfo(
            OrderPatientSnapshot patient = null,
            string descriptorLogicalName = null,
            string reason = null,
            string requestingStation = null,
            Guid indicatingDoctorId = default(Guid),
            Guid radiologyTechId = default(Guid))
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
        public Guid IndicatingDoctorId { get; set; }
        public Guid RadiologyTechId { get; set; }
        public string[] AnatomicRegions { get; set; }
        public OrderExecutionMode? ExecutionMode { get; set; }
    }
}
