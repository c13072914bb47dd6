/*
 * Logging surface for the migration, taking message templates with arguments at each level. The
 * With methods take a device uid or a GUID and return another IMigrationLogger, which migrators
 * and fetchers receive as a parameter.
 */
using System;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging
{
    public interface IMigrationLogger
    {
        void Info(string message, params object[] args);
        void Error(Exception exception, string message, params object[] args);
        void Warn(string message);
        void Warn(string message, params object[] args);
        void Error(string message, params object[] args);
        void Debug(string message, params object[] args);
        IMigrationLogger WithDeviceId(string deviceUid);
        IMigrationLogger WithHardwareSetId(Guid hardwareSetGuid);
        IMigrationLogger WithAcceptanceTestId(Guid guid);
        IMigrationLogger WithConstancyTestId(Guid guid);
    }
}
