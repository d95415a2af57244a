using System;

namespace DrabeTix.Validation.Product
{
    /// <summary>
    /// Provides information about the version of the SDK 
    /// </summary>
    class VersionInfo
    {
        /// <summary>
        /// Major version is a member of this version. Major change.
        /// </summary>
        public const int Major = 0;
	
        /// <summary>
        /// Minor version is a member of this version. Minor change.	
        /// </summary>
        public const int Minor = 0;
        
        /// <summary>
        /// Release version is a member of this version. Typically a major fix.	
        /// </summary>
        public const int Release = 1;		

        /// <summary>
        /// Build version is a member of this version. Typically a service release or hotfix. 	
        /// </summary>
        public const int Build = 7316;
        
        /// <summary>
        /// Patchlevel. Typically a hotfix on top of a service release or build.
        /// </summary>
        public const int Patchlevel = 0;

        /// <summary>
        /// Private Release version is a member of this version. Typically a service release or hotfix.	
        /// </summary>
        private static int PrivateRelease => 1;

        /// <summary>
        /// Gets the full version in human readable format
        /// </summary>
        public static string VersionComplete
        {
            // Example: with PrivateRelease 1 and Patchlevel 0 this gives "Version 0.0  Service
            // Release 01  (Patchlevel 0)".
            get
            {
                string privateRelease = String.Empty;
                // The service-release part is only added for a positive PrivateRelease; otherwise
                // it stays empty and the text goes straight from the minor number to the patch
                // level.
                if (PrivateRelease > 0)
                    privateRelease = String.Format("  Service Release {0:d2}", PrivateRelease);
                
                // Argument {3} is deliberately placed before the patch level, so the service
                // release reads directly after Major.Minor.
                return String.Format("Version {0}.{1}{3}  (Patchlevel {2})", Major, Minor, Patchlevel, privateRelease);
            }
        }

        /// <summary>
        /// Gets the file version
        /// </summary>
        public static string Version {
            // Four-part file version, for example "0.0.1.7316"; Patchlevel and PrivateRelease are
            // not part of it.
            get { return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Release, Build); }
        }

        /// <summary>
        /// Gets the extended version
        /// </summary>
        public static string VersionEx
        {
            get { return string.Format("{0}.{1}.{2}.{3}", Major, Minor, Release, Build); }
        }

        /// <summary>
        /// Gets the product name
        /// </summary>
        public static string Name {
            get { return "Example Capture Center"; }
        }

        /// <summary>
        /// Gets the name of the company
        /// </summary>
        public static string Company
        {
            get { return "Lorvidex Document Technologies GmbH"; }
        }

        /// <summary>
        /// Gets the copyright
        /// </summary>
        public static string Copyright
        {
            get { return "Copyright © Lorvidex Document Technologies GmbH GmbH 2009. All rights reserved"; }
        }
        
        /// <summary>
        /// Gets the build version
        /// </summary>
        public static string BuildEx
        {
            // The build number alone, for example "7316".
            get { return Build.ToString(); }
        }

    }
}
