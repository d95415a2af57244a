/*
 * Holds fixed version constants and builds the display strings for version, name and build from
 * them.
 */
namespace DrabeTix.Validation.Product {

    internal class VersionInfo {
		

        public const int Major = 0;
        public const int Minor = 0;
        public const int Release = 1;
		public const int Build = 7316;
        public const int Patchlevel = 0;
		
        private static int PrivateRelease {
            get { return 1; }
        }
        /// <summary>
        /// With the constants shown this yields "Version 0.0  Service Release 01  (Patchlevel 0)";
        /// the service release part is left out when PrivateRelease is zero.
        /// </summary>
        public static string VersionComplete {
            get {
                string sr = string.Empty;
                if (PrivateRelease > 0)
                    sr = string.Format("  Service Release {0:d2}", PrivateRelease);
                return string.Format("Version {0}.{1}{3}  (Patchlevel {2})",
                                     VersionInfo.Major,
                                     VersionInfo.Minor,
                                     VersionInfo.Patchlevel,
                                     sr);
            }
        }
		
        /// <summary>
        /// Joins Major, Minor, Release and Build with dots, giving "0.0.1.7316".
        /// </summary>
        public static string Version {
            get { return string.Format("{0}.{1}.{2}.{3}", VersionInfo.Major, VersionInfo.Minor, VersionInfo.Release, Build); }
        }
        /// <summary>
        /// Builds the same four-part string as Version.
        /// </summary>
        public static string VersionEx {
            get { return string.Format("{0}.{1}.{2}.{3}", VersionInfo.Major, VersionInfo.Minor, VersionInfo.Release, Build); }
        }
        public static string Name {
            get { return "Example Capture Center"; }
        }
        public static string Company {
            get { return "Lorvidex Document Technologies GmbH"; }
        }
        public static string Copyright {
            get { return "Copyright © Lorvidex Document Technologies GmbH GmbH 2009. All rights reserved"; }
        }
		/// <summary>
		/// Returns Build as text, "7316".
		/// </summary>
		public static string BuildEx {
			get { return Build.ToString(); }
		}

    } // End of class VersionInfo

}
