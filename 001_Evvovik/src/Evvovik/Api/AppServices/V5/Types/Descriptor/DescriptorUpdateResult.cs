using System;

namespace Evvovik.Api.AppServices.V5.Types.Descriptor
{
    /// <summary>
    /// Descriptor add Result
    /// </summary>
    public class DescriptorUpdateResult
    {
        private string logicalName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptorUpdateResult"/> class.
        /// </summary>
        /// <param name="logicalName">The logical name of the provided descriptor.</param>
        /// <exception cref="ArgumentNullException"><paramref name="logicalName"/> is null.</exception>
        public DescriptorUpdateResult(string logicalName)
        {
            // Only null is rejected; an empty string is accepted as a logical name, and the value
            // cannot be changed after construction since the setter is private.
            LogicalName = logicalName ?? throw new ArgumentNullException(nameof(logicalName));
        }

        /// <summary>
        /// The logical name of the provided descriptor
        /// </summary>
        public string LogicalName
        {
            get => this.logicalName;
            private set => this.logicalName = value;
        }
    }
}
