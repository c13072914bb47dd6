using System;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Plugins.AttenuationCorrector
{
    internal static class LoggerExtensions
    {
        /// <summary>
        /// Logs a warning with the exception's type and message appended.
        /// </summary>
        public static void WarnExc(this Logger logger, string message, Exception ex)
        {
            logger.Warn("{0}: {1}: {2}", message, ex.GetType().Name, ex.Message);
        }
    }
}
