/*
 * Request data for creating a viewset instance for a patient and order, naming a descriptor, its
 * size and its viewboxes.
 */
using System;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class ViewsetInstanceCreationInfo
    {
        public Guid PatientId { get; set; }

        public Guid OrderId { get; set; }

        public string DescriptorLogicalName { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public ViewboxInstanceInfo[] Viewboxes { get; set; }
    }
}
