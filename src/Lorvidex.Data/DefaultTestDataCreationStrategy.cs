/*
 * Fixed test-data settings: randomizing is on, the document cap is Int32.MaxValue, and a single
 * data pool is used rather than several.
 */
using System;

namespace Lorvidex.Data
{
    public class DefaultTestDataCreationStrategy : ITestDataCreationStrategy
    {
        public bool Randomize
        {
            get { return true; }
        }

        public int MaxDocuments
        {
            get { return Int32.MaxValue; }
        }

        public bool UseMultipleDataPools
        {
            get { return false; }
        }
    }
}
