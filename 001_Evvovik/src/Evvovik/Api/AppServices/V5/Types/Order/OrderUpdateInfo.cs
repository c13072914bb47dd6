using System;

namespace Evvovik.Api.AppServices.V5.Types.Order
    {
    /// <summary>
    ///     Contains fields of an order that are allowed to be updated.
    /// </summary>
    public class OrderUpdateInfo
        {
        /// <summary>
        ///     Initializes a new instance of the <see cref="OrderUpdateInfo" /> class.
        /// </summary>
        public OrderUpdateInfo()
            {
            }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OrderUpdateInfo" /> class with the given values.
        /// </summary>
        public OrderUpdateInfo(OrderPatientSnapshot patient = null, string descriptorLogicalName = null, string reason = null, string requestingStation = null, Guid indicatingDoctorId = default, Guid radiologyTechId = default)
            {
            // Every argument is optional, so callers can pass by name only the fields they want to
            // change. Omitted Guid arguments become Guid.Empty.
            Patient = patient;
            DescriptorLogicalName = descriptorLogicalName;
            Reason = reason;
            RequestingStation = requestingStation;
            // IndicatingDoctorId and RadiologyTechId are non-nullable, so Guid.Empty is the only
            // value that can stand for "not given" here.
            IndicatingDoctorId = indicatingDoctorId;
            RadiologyTechId = radiologyTechId;
            }

        /// <summary>
        ///     Gets or sets the patient of this order.
        /// </summary>
        public OrderPatientSnapshot Patient { get; set; }

        /// <summary>
        ///     Gets or sets the associated procedure descriptor.
        /// </summary>
        public string DescriptorLogicalName { get; set; }

        /// <summary>
        ///     Gets or sets the reason for execution.
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        ///     Gets or sets the name of the requesting station.
        /// </summary>
        public string RequestingStation { get; set; }

        /// <summary>
        ///     Gets or sets the ID of the indicating doctor.
        /// </summary>
        public Guid IndicatingDoctorId { get; set; }

        /// <summary>
        ///     Gets or sets the ID of the radiology technician who did the work.
        /// </summary>
        public Guid RadiologyTechId { get; set; }

        /// <summary>
        ///     Gets or sets the anatomic regions.
        /// </summary>
        public string[] AnatomicRegions { get; set; }

        /// <summary>
        /// Nullable, so a missing value stays null rather than falling back to the enum's default
        /// member. The constructor never sets this or AnatomicRegions; they stay null unless
        /// assigned afterwards.
        /// </summary>
        public OrderExecutionMode? ExecutionMode { get; set; }
        }
    }
