/*
 * Carries the inputs for creating an order: a patient Guid, a descriptor logical name and an
 * optional execution mode, each stored unchanged behind a get/set property.
 */
using System;

namespace Evvovik.Api.AppServices.V4.Types.Order
{
    public class OrderCreateInfo
    {
        private Guid _patientId;

        private string _descriptorLogicalName;

        /// <summary>
        /// Nullable, so a caller can leave the execution mode unset; it stays null until assigned.
        /// </summary>
        private OrderExecutionMode? _executionMode;

        public Guid PatientId
        {
            get => _patientId;
            set { _patientId = value; }
        }

        public string DescriptorLogicalName
        {
            get => _descriptorLogicalName;
            set { _descriptorLogicalName = value; }
        }

        public OrderExecutionMode? ExecutionMode
        {
            get => _executionMode;
            set { _executionMode = value; }
        }
    }
}
