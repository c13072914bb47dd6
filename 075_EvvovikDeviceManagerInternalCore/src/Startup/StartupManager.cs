/*
 * Runs once at application start. It logs the parsed StartupArguments, enters service mode when a
 * password argument is present, then sends an optional leading command to a matching
 * IStartupCommand. Commands are matched by exact string equality on IStartupCommand.Command. When
 * several match, a warning is logged and the first in injection order runs. When none match, a
 * warning is logged and nothing runs.
 */
using System.Collections.Generic;
using System.Linq;
using Evvovik.DeviceManager.API.Internal.Startup;
using Evvovik.DeviceManager.API.V1.Common;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Startup;

namespace Evvovik.DeviceManager.Internal.CoreModule.Startup
{
    internal class StartupManager : IStartupManager
    {
        #region Constructor

        public StartupManager(
            ILogger<StartupManager> logger,
            IApplicationState applicationState,
            StartupArguments startupArguments,
            IEnumerable<IStartupCommand> startupCommands)
        {
            _applicationState = applicationState;
            _startupArguments = startupArguments;
            _startupCommands = startupCommands;
            _log = logger;
        }

        #endregion Constructor

        #region Fields

        private readonly ILogger _log;
        private readonly IApplicationState _applicationState;
        private readonly StartupArguments _startupArguments;
        private readonly IEnumerable<IStartupCommand> _startupCommands;
        
        #endregion Fields

        public void Start()
        {
            // The interpolation relies on StartupArguments' ToString for the logged text.
            _log.Info($"Running with {_startupArguments}");

            // Service mode is handled before the command check, so a password takes effect even
            // when no command follows.
            var password = _startupArguments.ParsePasswordArgument();
            if (!string.IsNullOrEmpty(password))
            {
                _applicationState.EnterServiceMode(password);
            }

            if (!_startupArguments.StartsWithCommand())
            {
                return;
            }

            var command = _startupArguments.GetCommand();

            // string.Equals is ordinal and case-sensitive, so "Start-DeviceList" would not match
            // "start-devicelist".
            var foundCommands = _startupCommands.Where(cmd => string.Equals(cmd.Command, command)).ToList();

            // Duplicates are only warned about; the first match still runs below.
            if (foundCommands.Count() > 1)
            {
                _log.Warn($"Found more than one startup parameter with the command {command}");
            }

            var cmdToExecute = foundCommands.FirstOrDefault();
            if (cmdToExecute == null)
            {
                _log.Warn($"Given command line command '{command}' not found.");
                return;
            }

            // Only the chosen command receives the full argument list.
            cmdToExecute.OnStartup(_startupArguments.Args);
        }
    }
}
