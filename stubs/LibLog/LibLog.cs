// Stands in for the LibLog source package (ILog, LogProvider.For<T>), which no registry here serves; logs through NLog.
using NLog;

namespace Evvovik.Phobos.DPInformation.Logging
{
    public interface ILog
    {
        void Debug(string messageTemplate, params object[] args);

        void Info(string messageTemplate, params object[] args);
    }

    public static class LogProvider
    {
        public static ILog For<T>() => new NLogLog(LogManager.GetLogger(typeof(T).FullName));

        private sealed class NLogLog : ILog
        {
            private readonly Logger _logger;

            public NLogLog(Logger logger) => _logger = logger;

            public void Debug(string messageTemplate, params object[] args) => _logger.Debug(messageTemplate, args);

            public void Info(string messageTemplate, params object[] args) => _logger.Info(messageTemplate, args);
        }
    }
}
