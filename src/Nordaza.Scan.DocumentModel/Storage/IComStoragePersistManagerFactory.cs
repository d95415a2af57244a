using System;
using System.Runtime.InteropServices ;

using Nordaza.Scan.DocumentModel ;

namespace Nordaza.Scan.Storage
{
 	public delegate void ExternalRequestedHandler();

	#region IComStoragePersistManagerFactory interface

	/// <summary>
	/// Contains all methods of the StoragePersistManager that are accesible 
	/// from outside (via COM).
	/// </summary>
	[Guid("48c50d17-2ff1-347d-88cf-943759809c72")]
	[ComVisible (true)]
	public interface IComStoragePersistManagerFactory
	{
		/// <summary>
		/// The two overloads differ only in whether a file name is passed apart from the path.
		/// </summary>
		IPhysicalStorage CreateManager(string path);

		IPhysicalStorage CreateManager(string path, string filename);
	}

	#endregion IComStoragePersistManagerFactory interface
}
