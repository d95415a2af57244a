using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Profile node interface for the Smart Capture Extension Settings
	/// </summary>
	public interface ISCESetting : INode
	{
		/// <summary>
		/// true: Create a pageData node containing the local history and other page facts and store it on file.<br/>
		/// false: Do not create a pageData node and don't store the data - but read an existing pageData node from file if there is one and use it as normal.
		/// </summary>
		#region ParamCreatePageData
		bool ParamCreatePageData {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
	}
}
