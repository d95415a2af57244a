using System.Drawing;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Node interface for the management of resources.
	/// </summary>
	public interface IResourceDatabase : INode
	{
		///Loads library resource library.
		#region loadLibrary
		ILibrary loadLibrary(string Name);
		#endregion

		///Loads string resource <i>Id</i>.<br/>
		///
		///Parameter <i>Id</i> : string resource ID
		#region loadString
		string loadString(uint Id);
		#endregion

		///Loads resource Icon with specified ID; size is semantically matched for the current context.<br/>
		///
		///Parameter <i>Id</i> : icon resource ID
		#region loadIcon
		Icon loadIcon(uint Id);
		#endregion

		///Loads resource Icon with the specified ID; size matches the specified size.<br/>
		///
		///Parameter <i>Id</i> : icon resource ID
		#region loadIcon
		Icon loadIcon(uint Id, int cxDesired, int cyDesired);
		#endregion
	}
}
