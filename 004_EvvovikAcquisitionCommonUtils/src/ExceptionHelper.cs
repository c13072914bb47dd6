namespace Evvovik.Acquisition.Common.Utils
{
    using System;
    using System.Text;

    /// <summary>
    /// Provides a set of methods processing <see cref="Exception"/> objects.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// Gets all exception messages.
        /// </summary>
        /// <param name="aggregateException">The aggregate exception.</param>
        /// <returns>exception messages</returns>
        public static string GetExceptionText(AggregateException aggregateException)
        {
            string result = string.Empty;

            // A null aggregate, or one with no inner exceptions, yields an empty string.
            if (aggregateException != null && aggregateException.InnerExceptions != null)
            {
                int count = 0;
                StringBuilder sb = new StringBuilder();
                foreach (Exception ex in aggregateException.InnerExceptions)
                {
                    count++;

                    // Entries are numbered from 1, and each entry expands the whole inner chain,
                    // e.g. "Exception [2]: IOException, Message: ...".
                    string message = string.Format("Exception [{0}]: {1}", count, GetExceptionText(ex));
                    sb.AppendLine(message);
                }

                result = sb.ToString();
            }

            return result;
        }

        /// <summary>
        /// Gets all exception messages.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>exception messages</returns>
        public static string GetExceptionText(Exception exception)
        {
            string result = string.Empty;

            if (exception != null)
            {
                // Traversing the exception tree
                var sb = new StringBuilder();
                // The do-loop always writes the outer exception first, then one line per
                // InnerException down to the innermost. Inner exceptions of a nested
                // AggregateException are not expanded here.
                var inner = exception;
                do
                {
                    string message = string.Format("{0}, Message: {1}", inner.GetType().Name, inner.Message);
                    sb.AppendLine(message);

                    inner = inner.InnerException;
                }
                while (inner != null);

                result = sb.ToString();
            }

            return result;
        }
    }
}
