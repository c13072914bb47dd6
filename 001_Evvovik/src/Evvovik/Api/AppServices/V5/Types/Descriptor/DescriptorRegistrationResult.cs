namespace Evvovik.Api.AppServices.V5.Types.Descriptor
{
    /// <summary>
    /// Descriptor add Result
    /// </summary>
    public class DescriptorRegistrationResult
    {
        /// <summary>
        /// Only a private setter and no constructor, so the name stays null unless something that
        /// can reach private setters assigns it.
        /// </summary>
        private string logicalName;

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
