/*
 * Describes one order: id, station, creation time, patient, media type descriptor, state, external
 * ids, involved users, regions, reason and modes.
 */
using System;
using Evvovik.Api.AppServices.Latest.Types.Media;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public class OrderInfo
    {
        public Guid Id { get; set; }
        public string RequestingStation { get; set; }
        public DateTime CreationTimeStamp { get; set; }
        public OrderPatientInfo Patient { get; set; }
        public DescriptorInfo OrderMediaType { get; set; }
        public OrderState State { get; set; }
        /// <summary>
        /// Non-nullable, so an order without an external id reads as 0.
        /// </summary>
        public long ExternalOrderId { get; set; }
        public string ExternalAccessionNumber { get; set; }
        public UserInfo IndicatingDoctor { get; set; }
        public UserInfo RadiologyTech { get; set; }
        public string[] AnatomicRegions { get; set; }
        public string Reason { get; set; }
        /// <summary>
        /// Always holds a value here, unlike the nullable ExecutionMode on OrderCreateInfo and
        /// OrderUpdateInfo.
        /// </summary>
        public OrderExecutionMode ExecutionMode { get; set; }
        public ScanMode ScanMode { get; set; }
    }
}
