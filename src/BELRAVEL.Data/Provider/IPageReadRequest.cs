using System;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// Interface for determining weither some process should be ignored while reading a certain document page.
	/// </summary>
	[ComVisible(true), Guid("A2990025-90EE-4032-BE22-688C803DA82A")]
	public interface IPageReadRequest
	{
		/// <summary>
		/// Indicates if a process should be executed for a certain page.
		/// </summary>
		/// <param name="PageNumber">Page number, of which this process should be indicated/reported for.</param>
		/// <returns>True if the page should be read, otherwise false.</returns>
		bool ShouldReadPage(int PageNumber);
	}
}
