/*
 * Holds fixed version constants and builds display strings from them. Version and VersionEx both
 * give Major.Minor.Release.Build, while VersionComplete adds a service-release part whenever
 * PrivateRelease is positive.
 */
using System;

namespace DrabeTix.Validation.Product
{
    internal class VersionInfo
    {
        public const int Major = 0;
        public const int Minor = 0;
        public const int Release = 1;
        public const int Build = 7316;
        public const int Patchlevel = 0;

        private static int PrivateRelease { get { return 1; } }

        public static string VersionComplete
        {
            get
            {
                // PrivateRelease is fixed at 1, so the release part is always included; with these
                // constants the result is "Version 0.0  Service Release 01  (Patchlevel 0)", d2
                // padding Release to two digits.
                string relString = string.Empty;
                if (PrivateRelease > 0)
                    relString = string.Format("  Service Release {0:d2}", Release);

                return string.Format("Version {0}.{1}{3}  (Patchlevel {2})", new object[] { Major, Minor, Patchlevel, relString });
            }
        }

        public static string Version
        {
            get
            {
                // With the constants above this yields 0.0.1.7316.
                return string.Format("{0}.{1}.{2}.{3}", new object[] { Major, Minor, Release, Build });
            }
        }

        public static string VersionEx
        {
            get
            {
                return string.Format("{0}.{1}.{2}.{3}", new object[] { Major, Minor, Release, Build });
            }
        }

        public static string Name
        {
            get
            {
                return "Fabrikam Capture Center";
            }
        }

        public static string Company
        {
            get
            {
                return "Fabrikam Imaging Systems";
            }
        }

        public static string Copyright
        {
            get
            {
                return "Copyright © Fabrikam Imaging Systems 2009. All rights reserved";
            }
        }

        public static string BuildEx
        {
            get
            {
                return Build.ToString();
            }
        }
    }
}
