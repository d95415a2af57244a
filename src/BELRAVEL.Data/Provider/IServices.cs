using System;
using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Provider
{
	/// <summary>
	/// IServices
	/// </summary>
	[ComVisible(true), Guid("259AE22E-E830-4f64-81F3-6E0DE04DAE31")]
	public interface IServices
	{
		/// <summary>
		/// Adds a filename to collection
		/// </summary>
		/// <param name="Key">Key for new service.</param>
		/// <param name="Value">Value for the service.</param>
		void Add(string Key,object Value);

		/// <summary>
		/// Returns the value of the service with a specific key.
		/// </summary>
		/// <param name="Key">Key of the service to retrieve.</param>
		///  <returns>The value of the service with a specific key otherwise null.</returns>
		object Get(string Key);

		/// <summary>
		/// Returns the value of the service with a specific key.
		/// </summary>
		/// <param name="Key">Key of the service to retrieve.</param>
		///  <returns>The value of the service with a specific key otherwise null.</returns>
		object this[string Key]{get;}

		/// <summary>
		/// Removes first ocurrence of service with a specific key from the collection.
		/// </summary>
		/// <param name="Key">Key of the service to remove.</param>
		void Remove(string Key);
	}
}
