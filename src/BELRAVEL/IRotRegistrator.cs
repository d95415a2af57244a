using System.Runtime.InteropServices;

namespace BELRAVEL
{
	/// <summary>
	/// IRotRegistrator description
	/// </summary>
	[ComVisible(true), Guid("5EE15DCE-E8AF-40a3-B648-C98B700FA048")]
	public interface IRotRegistrator
	{
		#region Methods

		/// <summary>
		/// Registers the specified obj.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <param name="delim">The delim.</param>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		int Register(object obj, string delim, string item);

		/// <summary>
		/// Unregisters the specified id.
		/// </summary>
		/// <param name="id">The id.</param>
		void Unregister(int id);
		
		#endregion Methods
	}
}
