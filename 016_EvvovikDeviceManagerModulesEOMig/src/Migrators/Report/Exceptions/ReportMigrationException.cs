/*
 * Exception for report migration failures, carrying a message and optionally the exception that
 * caused it.
 */
using System;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Exceptions
{
    public class ReportMigrationException : Exception
    {
        public ReportMigrationException(string message) : base(message)
        {

        }

        public ReportMigrationException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
