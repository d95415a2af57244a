using System;

namespace DrabeTix.Validation.Product
{
	#region VersionInfo
	/// <summary>
	/// Versioning
	/// </summary>
	internal class VersionInfo
	{
		#region Variables
		/// <summary>
		/// The major version number
		/// </summary>
		public const int Major = 0;

		/// <summary>
		/// The minor version number
		/// </summary>
		public const int Minor = 0;

		/// <summary>
		/// The release
		/// </summary>
		public const int Release = 1;

		/// <summary>
		/// The build number
		/// </summary>
        public const int Build = 7316;

		/// <summary>
		/// The patchlevel
		/// </summary>
		public const int Patchlevel = 0;
		#endregion

		#region Properties

		private static int PrivateRelease
		{
			get { return Release; }
		}

		/// <summary>
		/// Gets the complete version string.
		/// </summary>
		/// <value>
		/// The complete version string.
		/// </value>
		public static string VersionComplete
		{
			get
			{
				string servicerelase = String.Empty;
				// The service release part is added only when Release is above zero. With Release
				// = 1 it reads "  Service Release 01", because d2 pads the number to two digits.
				if (PrivateRelease > 0)
				{
					servicerelase = String.Format("  Service Release {0:d2}",
					                              PrivateRelease);
				}
				// Placeholder {3} comes before {2}, so the service release sits between the
				// version and the patch level. The current values give "Version 0.0  Service
				// Release 01  (Patchlevel 0)".
				return String.Format("Version {0}.{1}{3}  (Patchlevel {2})",
				                     Major,
				                     Minor,
				                     Patchlevel,
				                     servicerelase);
			}
		}

		/// <summary>
		/// Gets the version string
		/// </summary>
		/// <value>
		/// The version string
		/// </value>
		public static string Version
		{
			// Gives "0.0.1.7316" with the current constants. VersionEx returns the identical
			// string.
			get { return String.Format("{0}.{1}.{2}.{3}", Major, Minor, Release, Build); }
		}

		/// <summary>
		/// Gets the version string
		/// </summary>
		/// <value>
		/// The version string
		/// </value>
		public static string VersionEx
		{
			get { return String.Format("{0}.{1}.{2}.{3}", Major, Minor, Release, Build); }
		}

		/// <summary>
		/// Gets the product name.
		/// </summary>
		/// <value>
		/// The product name.
		/// </value>
		public static String Name
		{
			get { return "Contoso Capture Center"; }
		}

		/// <summary>
		/// Gets the company name.
		/// </summary>
		/// <value>
		/// The company name.
		/// </value>
		public static String Company
		{
			get { return "Lorvidex Document Technologies GmbH"; }
		}

		/// <summary>
		/// Gets the copyright string.
		/// </summary>
		/// <value>
		/// The copyright.
		/// </value>
		public static String Copyright
		{
			get { return "Copyright © Lorvidex Document Technologies GmbH GmbH 2009. All rights reserved"; }
		}
		/// <summary>
		/// Gets the build number.
		/// </summary>
		/// <value>
		/// The build number.
		/// </value>
		public static string BuildEx
		{
			// Only the build part, for example "7316".
			get { return Build.ToString(); }
		}
		#endregion

	}
	#endregion
}
