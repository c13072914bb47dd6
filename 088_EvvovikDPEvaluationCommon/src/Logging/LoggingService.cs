/*
 * Forwards log calls to a Logger named after the type argument T, so each consuming class gets its
 * own named log source. The exception overload logs the exception text, prefixed by the message
 * when one is given. If that formatting throws, it logs only the message instead.
 */
using System;
using System.Diagnostics;

using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DPEvaluation.Common.Logging
{
    public sealed class LoggingService<T> : ILoggingService<T>
    {
        /// <summary>
        /// typeof(T).Name is the short name without namespace; for a generic type it carries the
        /// arity suffix, e.g. List`1.
        /// </summary>
        public LoggingService() => Log = new Logger(typeof(T).Name);

        private Logger Log { get; }

        public void Debug(string message) => Log.Debug(message);

        public void Error(string message) => Log.Error(message);

        public void Error(Exception exception, string message = null)
        {
            try
            {
                // A null or empty message logs only the exception text; a message "Load failed"
                // gives "Load failed: " followed by the exception text.
                if (string.IsNullOrEmpty(message))
                    Log.Error(exception.ToString());
                else
                    Log.Error(message + ": " + exception.ToString());
            }
            catch
            {
                // Reached when formatting or logging throws, e.g. when exception is null; the
                // message alone, possibly null, is logged instead.
                Log.Error(message);
            }
        }

        public void Info(string message) => Log.Info(message);

        public void Warning(string message) => Log.Warn(message);

        private string PrettifyMethodName(string methodName)
        {
            if (string.IsNullOrEmpty(methodName))
                return methodName;

            // Keeps the text after the last dot, e.g. "Ns.Type.Run" becomes "Run".
            var index = methodName.LastIndexOf('.');

            if (index >= 0)
                return methodName.Substring(index + 1);

            return methodName;
        }

        private string GetTypeName(System.Reflection.MethodBase method)
        {
            if (method == null) return null;

            var name = method.ReflectedType?.Name ?? method.Name;
            var index = name.LastIndexOf('.');

            if (index > 1)
            {
                // Searches backwards from just before the last dot; e.g. "Outer.Inner.Run" gives
                // index 11, prevIndex 5 and returns "Inner".
                var prevIndex = name.LastIndexOf('.', index - 1, index - 1);
                if (prevIndex < 0)
                    prevIndex = 0;

                return name.Substring(prevIndex + 1, index - prevIndex - 1);
            }

            return name;
        }

        private string PrettifyFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return fileName;

            // Strips everything up to the last backslash, e.g. "dir\Log.cs" becomes "Log.cs";
            // forward slashes are not treated as separators.
            var index = fileName.LastIndexOf('\\');

            if (index >= 0)
                return fileName.Substring(index + 1);

            return fileName;
        }
    }
}
