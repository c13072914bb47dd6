using System;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report
{
    internal static class TestResultExtensions
    {
        /// <summary>
        /// Undefined maps to null, so only Passed and Failed give a definite verdict. Any other value
        /// throws.
        /// </summary>
        public static bool? ToNullableBoolean(this TestResult testResult)
        {
            switch (testResult)
            {
                case TestResult.Undefined:
                    return null;
                case TestResult.Failed:
                    return false;
                case TestResult.Passed:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(testResult), testResult, null);
            }
        }
    }
}
