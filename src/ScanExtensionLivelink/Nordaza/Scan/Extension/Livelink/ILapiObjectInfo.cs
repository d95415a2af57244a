using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Describes an object located inside the admin backend.
	/// </summary>
	[Guid("D60D7F21-9B92-4121-8DC3-44C4A7D66ACC")]
	[ComVisible(true)]
	public interface ILapiObjectInfo
	{
		/// <summary>
		/// Returns the Volumen ID of the object inside the backend.
		/// </summary>
		long volumeId { get; }

		/// <summary>
		/// Returns the node ID of the object inside the backend.
		/// </summary>
		long nodeId { get; }

		/// <summary>
		/// Returns the version ID, if this object has versions.
		/// </summary>
		int version { get; }

		/// <summary>
		/// Returns the type of the object inside the backend.
		/// </summary>
		EObjectType type { get; }

		/// <summary>
		/// Returns the name of the object inside backend.
		/// </summary>
		string name { get; }

		/// <summary>
		/// Returns true, if the node is selectable, otherwise false.
		/// </summary>
		bool selectable { get; }

		/// <summary>
		/// Returns true, if the node is a favorit in a WS.
		/// </summary>
		bool favorite { get; }
	}
}
