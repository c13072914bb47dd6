using System;

namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    /// <summary>
    /// The result of the Update Descriptor Update Request.
    /// </summary>
    public class DescriptorUpdateResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptorUpdateResult"/> class.
        /// </summary>
        /// <param name="logicalName">The logical name.</param>
        public DescriptorUpdateResult(string logicalName)
        {
            // Null is rejected, so an update result always names the descriptor it refers to. An
            // empty string is not checked and still passes.
            LogicalName = logicalName ?? throw new ArgumentNullException(nameof(logicalName));
        }

        /// <summary>
        /// The logical name of the updated Descriptor.
        /// </summary>
        public string LogicalName { get; private set; }
    }
}
