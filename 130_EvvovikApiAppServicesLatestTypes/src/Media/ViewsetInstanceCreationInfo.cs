/*
 * Requests a new viewset for a patient and order, naming its descriptor and giving size and
 * viewboxes; unset ids read as Guid.Empty.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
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
