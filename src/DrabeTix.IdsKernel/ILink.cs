/*
 * A profile node that holds a settable reference to another INode.
 */
namespace DrabeTix.IdsKernel
{
	public interface ILink : INode
	{
		#region Target
		INode Target {get; set;}
		#endregion
	}
}
