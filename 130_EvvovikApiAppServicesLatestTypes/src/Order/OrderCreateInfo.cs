/*
 * Requests a new order for a patient and descriptor; ExecutionMode is nullable, so it may be left
 * unset.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Order
{
    public class OrderCreateInfo
    {
        public Guid PatientId { get; set; }
        public string DescriptorLogicalName { get; set; }
        public OrderExecutionMode? ExecutionMode { get; set; }
    }
}
