/*
 * Finds a named image-processing child by prefixing the name with "!", so "Pre" becomes "!Pre".
 */
namespace DrabeTix.IdsKernel
{
internal class FSIPNodeImpl : NodeImpl, IFSIPNode
{
	#region IFSIPNode Members

	public virtual IImagePreSequenceOperator GetImageProcessing(string name)
	{
		return Children.At(string.Format("!{0}", name)) as IImagePreSequenceOperator;
	}
	
	#endregion
}
}
