/*
 * Same settings as the default test-data strategy except that UseMultipleDataPools is true;
 * randomizing is on and the document cap is Int32.MaxValue.
 */
using System;

namespace Lorvidex.Data
{
    public class MultiTestDataCreationStrategy : ITestDataCreationStrategy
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
            get { return true; }
        }
    }
}
