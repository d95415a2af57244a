/*
 * Shared defaults: a standard page height and ordinal compare options and comparer for
 * culture-independent string handling.
 */
using System;
using System.Globalization;

namespace DrabeTix.SnapMatch.Core
{
    public static class Definitions
    {
        public static int StdPageHeight = 3000;

        public static CompareOptions StdCompareOption = CompareOptions.Ordinal;
        public static StringComparer StdStringComparer = StringComparer.Ordinal;
    }
}
