using System.Runtime.InteropServices;

namespace BELRAVEL
{
	/// <summary>
	/// IVersion description
	/// </summary>
	[ComVisible(true), Guid("78985215-E394-47c7-A742-5F9072CE1DAE")]
	public interface IVersion
	{
        #region Properties
        #region Accessors
        /// <summary>
        /// Gets the registry path.
        /// </summary>
        /// <value>The registry path.</value>
		string RegistryPath { get; }

		/// <summary>
        /// Gets the name of the product.
		/// </summary>
		/// <value>The name of the product.</value>
		string ProductName { get; }

		/// <summary>
		/// Gets the version info.
		/// </summary>
		/// <value>The version info.</value>
		string VersionInfo { get; }

		/// <summary>
		/// Gets the major.
		/// </summary>
		/// <value>The major.</value>
		int Major { get; }

		/// <summary>
		/// Gets the minor.
		/// </summary>
		/// <value>The minor.</value>
		int Minor { get; }

		/// <summary>
		/// Gets the revision.
		/// </summary>
		/// <value>The revision.</value>
		int Revision { get; }

		/// <summary>
		/// Gets the build.
		/// </summary>
		/// <value>The build.</value>
		int Build { get; }

		/// <summary>
		/// Gets the patch.
		/// </summary>
		/// <value>The patch.</value>
        int Patch { get; }
        #endregion Accessors
        #endregion Properties
	}

}
