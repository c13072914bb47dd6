namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    public class DescriptorRegistrationResult
    {
        /// <summary>
        ///Provides synchronously the new logical name when the registration was made successfully
        /// </summary>
        public DescriptorRegistrationResult(string logicalName)
        {
            // Echoes the logical name given in the request.
            LogicalName = logicalName;
        }

        /// <summary>
        /// A logical identfier of the new or updated descriptor. It is identical to the logicalName provided in request <see cref="DescriptorRegistrationRequest.LogicalName"/>.
        /// </summary>
        public string LogicalName { get; private set; }
    }
}
