using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evvovik.Acquisition.Common.Utils
{
    public static class RetryHelper
    {
        /// <summary>
        /// Retry execution of code block if exception is thrown
        /// Execution is breaked if retries attempted is equal to parameter retryAttempts
        /// </summary>
        /// <typeparam name="T">Return type of Func</typeparam>
        /// <param name="action">Code block to be executed</param>
        /// <param name="retryDelay">Time to wait between attempts when exception got thrown</param>
        /// <param name="retryAttempts">Number of retrys when exception was thrown</param>
        /// <returns></returns>
        public static async Task<T> RetryAsync<T>(Func<Task<T>> action, int retryDelay = 100, int retryAttempts = 3)
        {
            List<Exception> aggregateExceptions = new List<Exception>();
            int retry = 0;
            while (retry < retryAttempts)
            {
                try
                {
                    return await action()
                             .ConfigureAwait(continueOnCapturedContext: false);
                }
                catch (Exception ex)
                {
                    aggregateExceptions.Add(ex);
                    // No delay after the last failed attempt, so the final exception is raised
                    // without waiting.
                    if (retry != retryAttempts - 1)
                    {
                        await Task.Delay(retryDelay);
                    }
                }

                retry++;
            }

            // If retryAttempts is 0 or less the list stays empty and Last throws
            // InvalidOperationException instead.
            throw new Exception($"Action failed after {retryAttempts} retries: {aggregateExceptions.Last().Message}", new AggregateException(aggregateExceptions));
        }

        /// <summary>
        /// Retry execution of code block if exception is thrown
        /// Execution is breaked if retries attempted is equal to parameter retryAttempts
        /// </summary>
        /// <param name="action">Code block to be executed</param>
        /// <param name="retryDelay">Time to wait between attempts when exception got thrown</param>
        /// <param name="retryAttempts">Number of retrys when exception was thrown</param>
        /// <returns></returns>
        public static async Task RetryAsync(Func<Task> action, int retryDelay = 100, int retryAttempts = 3)
        {
            // The non-generic overload wraps the action so it shares the generic retry loop; the
            // dummy result is discarded.
            await RetryAsync(async () =>
            {
                await action();
                return new object();
            },
            retryDelay,
            retryAttempts);
        }

        /// <summary>
        /// Retry execution of code block if exception is thrown
        /// Execution is breaked if retries attempted is equal to parameter retryAttempts
        /// </summary>
        /// <typeparam name="T">Return type of Func</typeparam>
        /// <param name="action">Code block to be executed</param>
        /// <param name="retryDelay">Time to wait between attempts when exception got thrown</param>
        /// <param name="retryAttempts">Number of retrys when exception was thrown</param>
        /// <returns></returns>
        public static async Task<T> Retry<T>(Func<T> action, int retryDelay = 100, int retryAttempts = 3)
        {
            List<Exception> aggregateExceptions = new List<Exception>();
            int retry = 0;
            while (retry < retryAttempts)
            {
                try
                {
                    return action();
                }
                catch (Exception ex)
                {
                    aggregateExceptions.Add(ex);

                    if (retry != retryAttempts - 1)
                    {
                        await Task.Delay(retryDelay);
                    }
                }

                retry++;
            }

            // Unlike RetryAsync, all failures come back as a bare AggregateException; with
            // retryAttempts of 0 or less it is empty.
            throw new AggregateException(aggregateExceptions);
        }

        public static async Task Retry(Action action, int retryDelay = 100, int retryAttempts = 3)
        {
            await Retry(() =>
            {
                action();
                return new object();
            },
              retryDelay,
              retryAttempts);
        }
    }
}
