namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    public class DescriptorUpdateResult
    {
        /// <summary>
        ///Provides synchronously the new logical name when the registration was made successfully
        /// </summary>
        public DescriptorUpdateResult(string logicalName)
        {
            // Echoes the logical name given in the update request.
            LogicalName = logicalName;
        }

        /// <summary>
        /// A logical identfier of the new or updated descriptor. It is identical to the logicalName provided in request <see cref="DescriptorRegistrationRequest.LogicalName"/>.
        /// </summary>
        public string LogicalName { get; private set; }
    }
}
