/*
 * An Entity Framework execution strategy that decides which exceptions lead to a retry. It retries
 * a SqlException carrying error number 1205 or -2, and it retries any TimeoutException. It does
 * not retry other SQL errors and writes one trace line per error.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;

namespace CaptureEngines.IEE.DirectStorage
{
    public class DirectExecutionStrategy : DbExecutionStrategy
    {
        public DirectExecutionStrategy()
        {
        }

        /// <summary>
        /// Passes the retry limit and the maximum delay between attempts to DbExecutionStrategy.
        /// </summary>
        public DirectExecutionStrategy(int maxRetryCount, TimeSpan maxDelay) : base(maxRetryCount, maxDelay)
        {
        }

        static int[] errorsToRetry = new int[]
        {
            1205, -2
        };

        /// <summary>
        /// A single listed number among a SqlException's errors is enough to retry, even when its
        /// other errors are unlisted. Errors are traced only when no number matches.
        /// </summary>
        protected override bool ShouldRetryOn(Exception ex)
        {
            bool retry = false;
            if (ex is SqlException sqlEx)
            {
                if (sqlEx.Errors.Cast<SqlError>().Any(x => errorsToRetry.Contains(x.Number)))
                {
                    retry = true;
                }
                else
                {
                    foreach (Object o in sqlEx.Errors)
                    {
                        trace.WriteError("SQL server error, nr: '" + o.ToString() + "'");
                    }
                }
            }
            if (ex is TimeoutException)
            {
                retry = true;
            }
            return retry;
        }
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(DirectStorageManager));
    }
}
