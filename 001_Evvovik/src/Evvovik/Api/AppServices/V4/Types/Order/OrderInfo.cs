using System;
using System.Diagnostics;
using Evvovik.Api.AppServices.V4.Types.Media;
using Evvovik.Api.AppServices.V4.Types.Patient;
using Evvovik.Api.AppServices.V4.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.V4.Types.Order
{
    /// <summary>
    /// The debugger shows Id through ToString() and Patient through its own ToString(), so changing
    /// either type changes what appears here.
    /// </summary>
    [DebuggerDisplay("OrderInfo: Id='{Id.ToString()}'; Patient='{Patient}'")]
    public class OrderInfo
    {
        /// <summary>
        /// Every property starts at its default: Id and CreationTimeStamp hold their zero values,
        /// ExternalOrderId is 0, and references are null until a caller or serializer sets them.
        /// </summary>
        public OrderInfo()
        {

        }

        /// <summary>
        /// Gets or sets the id of the order.
        /// </summary>
        public Guid Id
        { get; set; }

        /// <summary>
        /// Gets the name of the station that created this order.
        /// </summary>
        public string RequestingStation
        { get; set; }

        /// <summary>
        /// Gets the time stamp the order was created.
        /// </summary>
        public DateTime CreationTimeStamp
        { get; set; }

        /// <summary>
        /// Gets the current patient.
        /// </summary>
        public PatientInfo Patient
        { get; set; }

        /// <summary>
        /// This may be null when no media type has been assigned, because the constructor never
        /// fills it.
        /// </summary>
        public DescriptorInfo OrderMediaType
        { get; set; }

        /// <summary>
        /// The state of the current investigation
        /// </summary>
        public OrderState State
        { get; set; }

        /// <summary>
        /// External order id
        /// </summary>
        public long ExternalOrderId
        { get; set; }

        public string ExternalAccessionNumber
        { get; set; }

        public UserInfo IndicatingDoctor
        { get; set; }

        public UserInfo RadiologyTech
        { get; set; }

        /// <summary>
        /// The array may be null, and nothing here stops empty entries or duplicates.
        /// </summary>
        public string[] AnatomicRegions
        { get; set; }

        public string Reason
        { get; set; }

        /// <summary>
        /// This is not nullable, so an order that never sets it carries the enum's default value.
        /// </summary>
        public OrderExecutionMode ExecutionMode
        { get; set; }

        /// <summary>
        /// Scanmode (Used to filter proceduresteps in web/pims ui) [Orthopantomography, Tomo ...]
        /// </summary>
        public Latest.Types.Order.ScanMode ScanMode
        { get; set; }
    }
}
