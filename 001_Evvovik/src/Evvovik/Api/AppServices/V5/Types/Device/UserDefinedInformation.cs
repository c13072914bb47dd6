namespace Evvovik.Api.AppServices.V5.Types.Device
{
    /// <summary>
    /// User defined Parameters for a device.
    /// </summary>
    public class UserDefinedInformation
    {
        /// <summary>
        /// Both members are plain strings with no validation; null or empty keys and values are
        /// accepted as given.
        /// </summary>
        private string key;
        private string value;

        /// <summary>
        /// Key
        /// </summary>
        public string Key
        {
            get => this.key;
            set => this.key = value;
        }

        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            get => this.value;
            set => this.value = value;
        }
    }
}
