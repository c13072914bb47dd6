/*
 * Collects values for updating an order: a patient snapshot, a descriptor name, a reason, a
 * station, two Guid identifiers, regions and an optional execution mode.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public class OrderUpdateInfo
    {
        public OrderPatientSnapshot Patient
        {
            get; set;
        }

        public string DescriptorLogicalName
        {
            get; set;
        }

        public string Reason
        {
            get; set;
        }

        public string RequestingStation
        {
            get; set;
        }

        /// <summary>
        /// Non-nullable Guid, so an unset value is Guid.Empty rather than null.
        /// </summary>
        public Guid IndicatingDoctorId
        {
            get; set;
        }

        public Guid RadiologyTechId
        {
            get; set;
        }

        public string[] AnatomicRegions
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable enum, so null means no execution mode was given.
        /// </summary>
        public OrderExecutionMode? ExecutionMode
        {
            get;
            set;
        }
    }
}
