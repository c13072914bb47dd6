namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Contains names which are related to a descriptor
    /// </summary>
    public class DescriptorInfo
    {
        /// <summary>
        /// The same kind of name as OrderUpdateInfo.DescriptorLogicalName.
        /// </summary>
        public string LogicalName { get; set; }

        public string ClassicTakeType { get; set; }

        public string ShortName { get; set; }

        public string VerboseName { get; set; }
    }
}
