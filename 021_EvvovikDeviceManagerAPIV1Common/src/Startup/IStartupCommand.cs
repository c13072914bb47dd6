using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Common.Startup
{
    /// <summary>
    /// Provides a service which is able to execute startup parameters.
    /// </summary>
    public interface IStartupCommand
    {
        /// <summary>
        /// This command will be called on startup if parameter starts with it.
        /// </summary>
        /// <remarks>
        /// Parameters and commands are case insensitive, white space equals empty string.
        /// Example: startup parameter = "-maintab" matches with command = "MainTab"
        /// </remarks>
        string Command { get; set; }

        /// <summary>
        /// This method will be called on the startup if parameter starts with it.
        /// </summary>
        /// <param name="args">All received startup parameter</param>
        void OnStartup(IEnumerable<string> args);
    }
}
