/*
 * String constants that name the recognition, data-entry and export job steps and a matcher item
 * key.
 */
using System;

namespace Lorvidex
{
    public class Constants
    {
        public const string JOBSTEPNAME_DSP = "Recognition";
        public const string JOBSTEPNAME_VALIDATION = "DataEntry";
        public const string JOBSTEPNAME_EXPORT = "Export";

        public const String matcherItemString = "matcherItem";
    }
}
