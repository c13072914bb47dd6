using System.Runtime.Serialization;

namespace Evvovik.Api.AppServices.V4.Types.Descriptor
{
    /// <summary>
    /// Result returned from Register Descriptor
    /// </summary>
    [DataContract]
    public class DescriptorRegistrationResult
    {
        /// <summary>
        /// LogicalName returned from Device, the Descriptor was registered for.
        /// </summary>
        [DataMember]
        public string LogicalName { get; private set; }
    }
}
