using System;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.Repository
{
	/// <summary>
	/// Accessible for Win32 API and .NET clients. This interface does not consume the appearance of 
	/// many extra members of each Integer like an equivalent class would do.
	/// </summary>
	[Guid("873C7990-7C8C-4629-9E71-356EE7724748")]
	[ComVisible(true)]
	public interface IIntegerArray
	{
		/// <summary>
		/// Exposes an int array through methods that COM clients can call.
		/// </summary>
		int[] GetArray();
		int GetCount();
		int GetElement(int index);
	}
}
