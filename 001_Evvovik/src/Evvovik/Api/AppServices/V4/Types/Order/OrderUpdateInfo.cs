using System;
using System.Diagnostics;

namespace Evvovik.Api.AppServices.V4.Types.Order
{
    /// <summary>
    /// IndicatingDoctorId and RadiologyTechId are non-nullable Guids, so an unset one arrives as
    /// Guid.Empty and cannot be told apart from a value that was sent. ExecutionMode is nullable,
    /// so null can mean "leave unchanged".
    /// </summary>
    [DebuggerDisplay("OrderUpdateInfo " +
                     "Reason = '{Reason}', " +
                     "IndicatingDoctorId = '{IndicatingDoctorId}', " +
                     "RadiologyTechId = '{RadiologyTechId}'")]
    public class OrderUpdateInfo
    {
        /// <summary>
        /// Construct a new instance of a OrderUpdateInfo
        /// </summary>
        public OrderUpdateInfo() { }

        /// <summary>
        /// Patient information which will be updated
        /// </summary>
        public OrderPatientSnapshot Patient { get; set; }

        /// <summary>
        /// Physical location of the x-ray source
        /// </summary>
        public string DescriptorLogicalName
        { get; set; }

        /// <summary>
        /// Indicating reason
        /// </summary>
        public string Reason
        { get; set; }

        /// <summary>
        /// Name of the station which queued the order
        /// </summary>
        public string RequestingStation
        { get; set; }

        /// <summary>
        /// Unique Identifier of the indicating doctor
        /// </summary>
        public Guid IndicatingDoctorId
        { get; set; }

        /// <summary>
        /// Unique Identifier of the indicating radiology technician
        /// </summary>
        public Guid RadiologyTechId
        { get; set; }

        /// <summary>
        /// anatomic regions to acquire
        /// </summary>
        public string[] AnatomicRegions
        { get; set; }

        /// <summary>
        /// Gets or sets the order execution mode.
        /// </summary>
        public OrderExecutionMode? ExecutionMode
        { get; set; }
    }
}
