using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Base object of node and item
	/// </summary>
	public interface IObject
	{
		#region ClassContext
		/// <summary>
		/// Class context of this object; IsType searches it by class name.
		/// </summary>
		IClassContext ClassContext {get;}
		#endregion

		///Is True, if the access to the interface object was successful.
		#region IsValid
		bool IsValid {[return: MarshalAs(UnmanagedType.U1)] get;}
		#endregion

		/// <summary>
		/// Search the class context of the current node for a derivation of the given class name
		/// (searches already in the calling class, if successful it is confirmed, further derivation is not searched!)
		/// </summary>
		#region IsType
		[return: MarshalAs(UnmanagedType.U1)] bool IsType(string ClassName);
		#endregion

		/// <summary>
		/// Returns the scripting interface node, a basic operator, or a scripting object.
		/// </summary>
		#region getNamespace
		object GetNamespace(string Namespace);
		#endregion

		///Returns the internal handle of the current variable as a read-only value.
		#region getHandle
		int GetHandle();
		#endregion
	}
}
