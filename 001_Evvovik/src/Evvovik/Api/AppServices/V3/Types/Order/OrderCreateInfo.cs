/*
 * Holds a patient Guid and a descriptor logical name as plain settable properties with no checks,
 * so unset values stay Guid.Empty and null.
 */
using System;

namespace Evvovik.Api.AppServices.V3.Types.Order
{
    public class OrderCreateInfo
    {
        private Guid patientId;

        public Guid PatientId
		{
            get => patientId;
            set => patientId = value;
        }

        private string descriptorLogicalName;

        public string DescriptorLogicalName
		{
            get => descriptorLogicalName;
            set => descriptorLogicalName = value;
        }
    }
}
