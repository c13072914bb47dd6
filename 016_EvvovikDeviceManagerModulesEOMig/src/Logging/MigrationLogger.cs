/*
 * Adapts IMigrationLogger onto an ILogger<MigrationLogger>, passing each level call on to the
 * wrapped logger. The With* methods wrap the logger returned by WithProperty in a new
 * MigrationLogger, so log entries can carry a device, hardware set, acceptance test or constancy
 * test id.
 */
using System;
using Evvovik.DeviceManager.API.V1.Common.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging
{
    internal class MigrationLogger : IMigrationLogger
    {
        private readonly ILogger<MigrationLogger> _log;

        public MigrationLogger(ILogger<MigrationLogger> logger)
        {
            _log = logger;
        }

        public void Info(string message, params object[] args)
        {
            _log.Info(message, args);
        }

        public void Error(Exception exception, string message, params object[] args)
        {
            _log.Error(message, exception);
        }

        public void Warn(string message)
        {
            _log.Warn(message);
        }

        public void Warn(string message, params object[] args)
        {
            _log.Warn(message, args);
        }

        public void Error(string message, params object[] args)
        {
            _log.Error(message, args);
        }

        public void Debug(string message, params object[] args)
        {
            _log.Debug(message, args);
        }

        public IMigrationLogger WithDeviceId(string deviceUid)
        {
            // The property keys are "deviceId", "hardwareSetGuid", "acceptanceTestId" and
            // "constancyTestId"; the migration items in this module call the last two to tag their
            // own logger.
            return new MigrationLogger(_log.WithProperty("deviceId", deviceUid));
        }

        public IMigrationLogger WithHardwareSetId(Guid hardwareSetGuid)
        {
            return new MigrationLogger(_log.WithProperty("hardwareSetGuid", hardwareSetGuid));
        }

        public IMigrationLogger WithAcceptanceTestId(Guid guid)
        {
            return new MigrationLogger(_log.WithProperty("acceptanceTestId", guid));
        }

        public IMigrationLogger WithConstancyTestId(Guid guid)
        {
            return new MigrationLogger(_log.WithProperty("constancyTestId", guid));
        }
    }
}
