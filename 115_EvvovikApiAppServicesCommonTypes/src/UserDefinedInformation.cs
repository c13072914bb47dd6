namespace Evvovik.Api.AppServices.CommonTypes
{
    /// <summary>
    /// A free-form key and value pair; neither uniqueness of keys nor non-null values is enforced.
    /// </summary>
    public class UserDefinedInformation
    {
        /// <summary>
        /// Gets or sets a key containing additional information.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value matching the key.
        /// </summary>
        public string Value { get; set; }
    }
}
