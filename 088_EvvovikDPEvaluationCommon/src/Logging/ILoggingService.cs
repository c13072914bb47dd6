/*
 * Generic logging contract with debug, info, warning and error levels; LoggingService names its
 * logger after T.
 */
using System;

namespace Evvovik.DPEvaluation.Common.Logging
{
    public interface ILoggingService<T>
    {
        void Debug(string message);

        void Info(string message);

        void Warning(string message);

        void Error(string message);

        void Error(Exception exception, string message = null);
    }
}
