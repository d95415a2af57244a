/*
 * Keeps a bounded pool of RecoStar project entries keyed by a hash string. AddProject first evicts
 * down to one below MaxCount, stores the entry, and can initialize its project, removing it again
 * if Init fails. RemoveProject disposes each entry it takes out. ReduceProjectPool removes entries
 * one at a time, each time the one the current strategy comparer ranks lowest, and the Strategy
 * setter swaps that comparer. The created and deleted counters stop at Int32.MaxValue instead of
 * wrapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Diagnostics.Tracing;

namespace RsoApi
{
    class RsoProjectDictionary : Dictionary<string, RsoProjectInfo>
    {
        private int createdCount;
        private int deletedCount;

        /// <summary>
        /// Messages are written through the tracer registered for RsoProjectPool, not through one
        /// for this class.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(RsoProjectPool));
        private Strategy strategy;
        private int maxCount = 100;
        /// <summary>
        /// Starts as the speed comparer and changes only through the Strategy setter.
        /// </summary>
        private IComparer<RsoProjectInfo> reducer = new StrategySpeed();

        /// <summary>
        /// Gets or sets the max number of RsoProject objects in the pool.
        /// </summary>
        public int MaxCount
        {
            get
            {
                return maxCount;
            }
            set
            {
                if (value < 0 || value > 10000)
                {
                    throw new ArgumentOutOfRangeException("ProjectPool.MaxProjects must be in range of 0 to 10000");
                }
                // The pool is cut to the new limit before the limit is stored, so shrinking evicts
                // at once, e.g. 100 entries and a new value of 60 remove 40; a value of 0 empties
                // the pool.
                ReduceProjectPool(value);
                maxCount = value;
            }
        }

        /// <summary>
        /// Gets the number of created RsoProject objects.
        /// </summary>
        public int CreatedCount
        {
            get
            {
                return createdCount;
            }
        }

        /// <summary>
        /// Gets the number of deleted RsoProject objects.
        /// </summary>
        public int DeletedCount
        {
            get
            {
                return deletedCount;
            }
        }

        /// <summary>
        /// Gets or sets the strategy to remove a RsoProject object from the pool.
        /// </summary>
        public Strategy Strategy
        {
            get
            {
                return this.strategy;
            }
            set
            {
                this.strategy = value;
                // Values not listed leave the previous comparer in place. Size and SpeedAndSize
                // are accepted here, but their comparers throw NotSupportedException, so any later
                // eviction that must compare two entries fails.
                switch (this.strategy)
                {
                    case Strategy.Speed:
                        this.reducer = new StrategySpeed();
                        break;
                    case Strategy.Size:
                        this.reducer = new StrategySize();
                        break;
                    case Strategy.SpeedAndSize:
                        this.reducer = new StrategySpeedAndSize();
                        break;
                    case Strategy.Latest:
                        this.reducer = new StrategyLatest();
                        break;
                    case Strategy.Usage:
                        this.reducer = new StrategyUsage();
                        break;
                }
            }
        }

        public void AddProject(RsoProjectInfo projectInfo, string hashValue, bool withInitialize)
        {
            // With a limit of 0 nothing is stored, though the created counter below still rises
            // and Init still runs.
            if (maxCount > 0)
            {
                // Make space for new
                ReduceProjectPool(maxCount - 1);
                // Indexer assignment replaces an entry with the same hash instead of throwing as
                // Add would.
                this[hashValue] = projectInfo;

                trace.WriteFine(string.Format("Added project: {0} {1}", RsoProjectPool.TraceProjectInfo(projectInfo), RsoProjectPool.TraceProjectPoolCounters()));
            }
            if (createdCount < Int32.MaxValue)
            {
                createdCount++;
            }

            if(withInitialize)
            {
                // Initialize
                if (!projectInfo.Project.Init())
                {
                    // The error text is read from the current thread's handler before the removal,
                    // so the exception carries the Init failure.
                    string message = RsoMessageHandler.Instance.LastErrorMessage;

                    // Created project could not be initialized. Remove it from the pool. 
                    // Then throw exception so that the user knows that the project can not be used.
                    if (this.ContainsKey(hashValue))
                    {
                        // The key is absent when the limit is 0, because nothing was stored.
                        RemoveProject(hashValue);
                    }

                    throw new InvalidOperationException(message);
                }
            }
        }

        public void RemoveProject(string hashValue)
        {
            // The indexer throws KeyNotFoundException for an unknown hash; the entry leaves the
            // dictionary before it is disposed and counted as deleted.
            RsoProjectInfo projectInfo = this[hashValue];
            this.Remove(hashValue);

            trace.WriteFine(string.Format("Removed project: {0} {1}", RsoProjectPool.TraceProjectInfo(projectInfo), RsoProjectPool.TraceProjectPoolCounters()));

            // Free project
            projectInfo.Dispose();
            if (deletedCount < Int32.MaxValue)
            {
                deletedCount++;
            }
        }

        /// <summary>
        /// Reduces project pool to MaxCount.
        /// </summary>
        public void ReduceProjectPool(int maxCount)
        {
            // Remove projects until Count is not larger than maxCount.
            while (this.Count > maxCount)
            {
                // Remove the project that the reducer ranks first.
                string removeHashValue = null;
                RsoProjectInfo removeProjectInfo = null;
                // Each removal scans the whole pool. An entry replaces the candidate only when the
                // comparer ranks it strictly lower, so ties keep the first entry met in
                // enumeration order. With StrategySpeed and CreationTime values 5, 2 and 9, the
                // entry with 2 is removed.
                foreach (KeyValuePair<string, RsoProjectInfo> p in this)
                {
                    if (removeHashValue == null)
                    {
                        removeHashValue = p.Key;
                        removeProjectInfo = p.Value;
                    }
                    else if (this.reducer.Compare(p.Value, removeProjectInfo) < 0)
                    {
                        removeHashValue = p.Key;
                        removeProjectInfo = p.Value;
                    }
                }

                // Remove found project from pool.
                if (removeHashValue != null)
                {
                    RemoveProject(removeHashValue);
                }
            }
        }

    }

    /// <summary>
    /// Ranks entries by CreationTime in ascending order, so the entry with the smallest value is
    /// evicted first.
    /// </summary>
    class StrategySpeed : IComparer<RsoProjectInfo>
    {
        public int Compare(RsoProjectInfo x, RsoProjectInfo y)
        {
            if (x.CreationTime < y.CreationTime)
            {
                return -1;
            }
            else if (x.CreationTime > y.CreationTime)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Uses the same ascending order on CreatedAt.
    /// </summary>
    class StrategyLatest : IComparer<RsoProjectInfo>
    {
        /// <summary>
        /// Returns -1, 0, 1
        /// </summary>
        public int Compare(RsoProjectInfo x, RsoProjectInfo y)
        {
            if (x.CreatedAt < y.CreatedAt)
            {
                return -1;
            }
            else if (x.CreatedAt > y.CreatedAt)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Uses the same ascending order on Usage, so the entry with the lowest Usage is evicted first.
    /// </summary>
    class StrategyUsage : IComparer<RsoProjectInfo>
    {
        public int Compare(RsoProjectInfo x, RsoProjectInfo y)
        {
            if (x.Usage < y.Usage)
            {
                return -1;
            }
            else if (x.Usage > y.Usage)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Compare always throws, so eviction with this comparer succeeds only while the scan meets at
    /// most one entry.
    /// </summary>
    class StrategySize : IComparer<RsoProjectInfo>
    {
        public int Compare(RsoProjectInfo x, RsoProjectInfo y)
        {
            throw new NotSupportedException("The size strategy is not supported.");
        }
    }

    /// <summary>
    /// Compare always throws, so eviction with this comparer succeeds only while the scan meets at
    /// most one entry.
    /// </summary>
    class StrategySpeedAndSize : IComparer<RsoProjectInfo>
    {
        public int Compare(RsoProjectInfo x, RsoProjectInfo y)
        {
            throw new NotSupportedException("The speed and size strategy is not supported.");
        }
    }
}
