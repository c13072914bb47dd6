using System.Runtime.Serialization;

namespace Evvovik.Api.AppServices.V4.Types.Descriptor
{
    /// <summary>
    /// Result returned from Update Descriptor
    /// </summary>
    [DataContract]
    public class DescriptorUpdateResult
    {
        /// <summary>
        /// This is the only way to set LogicalName from code; deserialization fills it through the
        /// private setter.
        /// </summary>
        public DescriptorUpdateResult(string logicalName)
        {
            LogicalName = logicalName;
        }
        /// <summary>
        /// LogicalName returned from device, Descriptor of the corresponding device const title was updated.
        /// </summary>
        [DataMember]
        public string LogicalName { get; private set; }
    }
}
