using System;

namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    /// <summary>
    /// The result of a Descriptor Registration Request
    /// </summary>
    public class DescriptorRegistrationResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptorRegistrationResult"/> class.
        /// </summary>
        /// <param name="logicalName">The logical name.</param>
        public DescriptorRegistrationResult(string logicalName)
        {
            // Null is rejected here, so every result carries a logical name that other methods can
            // use to identify the registered descriptor. An empty string is still accepted.
            LogicalName = logicalName ?? throw new ArgumentNullException(nameof(logicalName));
        }

        /// <summary>
        /// The logical name of the registered Descriptor, for identification at other methods.
        /// </summary>
        public string LogicalName { get; private set; }
    }
}
