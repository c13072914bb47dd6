using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DeviceManager.API.Internal.Startup
{
    /// <summary>
    /// Represents commandline arguments
    /// </summary>
    public class StartupArguments
    {
        /// <summary>
        /// Constructs a new <see cref="StartupArguments" />.
        /// </summary>
        /// <param name="args">The passed arguments from e.g. the main method</param>
        public StartupArguments(IEnumerable<string> args)
        {
            // Kept as given with no null check; every method below enumerates Args and throws if
            // it is null.
            this.Args = args;
        }

        /// <summary>
        /// Gets the startup arguments
        /// </summary>
        public IEnumerable<string> Args { get; set; }

        /// <summary>
        /// Checks if an app should start in background
        /// </summary>
        /// <returns>True if should start in background, false otherwise</returns>
        public bool IsBackgroundStart()
        {
            // Matches only an exact argument; "--background=1" or a different case does not count.
            return this.Args.Contains("--background");
        }

        /// <summary>
        /// Checks if there's a password given as argument
        /// </summary>
        /// <returns>Password argument</returns>
        public string ParsePasswordArgument()
        {
            // Takes the first argument that starts with "--password", so "--passwordX:y" also
            // matches, and any later password arguments are ignored.
            string arg = Args.FirstOrDefault(i => i.StartsWith("--password"));
            if (arg == null)
            {
                return string.Empty;
            }

            if (arg.Contains(":") == false)
            {
                return string.Empty;
            }

            // Splits at the first colon only, so the password can itself contain colons:
            // "--password:a:b" gives "a:b".
            var split = arg.Split(new[] { ':' }, 2);

            // Guards the split result; "--password:" gives an empty string.
            return split.Length != 2 ? string.Empty : split[1];
        }

        /// <summary>
        /// Gets the first command
        /// </summary>
        /// <returns>Command or null</returns>
        public string GetCommand()
        {
            // Returns null when there are no arguments.
            return Args.FirstOrDefault();
        }

        /// <summary>
        /// Checks if the given arguments starts with command instead of an background argument
        /// </summary>
        /// <returns>True if first argument is a command</returns>
        public bool StartsWithCommand()
        {
            string command = GetCommand();
            if (string.IsNullOrEmpty(command))
            {
                return false;
            }

            // A first argument starting with '/' or '-' is treated as an option, not a command.
            return StartsWith(command, new[] { '/', '-' }) == false;
        }

        private bool StartsWith(string toCheck, char[] charsToCheck)
        {
            return string.IsNullOrEmpty(toCheck) == false && charsToCheck.Any(c => c == toCheck[0]);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Masks any password argument so the password never reaches the log; null arguments
            // are printed as empty.
            return "Startup arguments: [" + string.Join(",", this.Args.Select(arg => arg != null && arg.StartsWith("--password") ? "--password:***" : arg)) + "]";
        }
    }
}
