namespace Evvovik.Api.AppServices.Latest.Types.Device
{
    /// <summary>
    /// One key and value pair; duplicate keys are not prevented here.
    /// </summary>
    public class UserDefinedInformation
    {
        /// <summary>
        /// OPTIONAL
        /// A list of key-value-pair-pairs of user-defined information, customer specific
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// OPTIONAL
        /// A list of key-value-pair-pairs of user-defined information, customer specific
        /// </summary>
        public string Value { get; set; }
    }
}
