/*
 * Carries the order fields that an order update may change. The object can be built empty and
 * filled through setters, or filled in one call through the optional-parameter constructor.
 */
using System;

namespace Evvovik.Api.AppServices.V3.Types.Order
{
    /// <summary>
    /// Provides order data that may be updated via op order update
    /// </summary>
    public class OrderUpdateInfo
    {
        /// <summary>
        /// Leaves every property at its default, so an instance can be filled through an object
        /// initializer.
        /// </summary>
        public OrderUpdateInfo() { }

        /// <summary>
        /// Each omitted argument stays null or Guid.Empty, so a call that passes nothing matches
        /// the parameterless constructor.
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
    }
}
