using System.Security;

namespace Evvovik.Acquisition.Tools.UnProvisioning
{
    /// <summary>
    /// The Provisioning options.
    /// </summary>
    public class ProvisioningOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether the provisioning information should be output silently or not.
        /// </summary>
        public bool Silent { get; set; } = false;

        /// <summary>
        /// Gets or sets the name of the user that will be written to the server_login.config file.
        /// </summary>
        public string User { get; set; } = "admin";

        /// <summary>
        /// Gets or sets the password of the user that will be written to the server_login.config file.
        /// </summary>
        public SecureString Password { get; set; } = Evvovik.Acquisition.Tools.Common.Helpers.Password.CreateRandom();

        /// <summary>
        /// Gets or sets the required number of Password characters.
        /// </summary>
        public int RequiredPasswordLength { get; set; } = 15;

        /// <summary>Gets or sets the number of required upper case characters in a password.</summary>
        public int RequiredUpperCase { get; set; } = 2;

        /// <summary>Gets or sets the number of required special characters in a password.</summary>
        public int RequireNonAlphanumerics { get; set; } = 2;

        /// <summary>Gets or sets the required digits.</summary>
        public int RequiredDigits { get; set; } = 2;
    }
}
