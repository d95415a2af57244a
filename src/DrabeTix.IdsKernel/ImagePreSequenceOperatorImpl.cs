/*
 * Adds color-processing and forms-registration children to the image sequence operator. The first
 * is fetched by numeric key, the second by name, and a type mismatch yields null.
 */
namespace DrabeTix.IdsKernel
{
internal class ImagePreSequenceOperatorImpl : ImageSequenceOperatorImpl, IImagePreSequenceOperator
{
	#region IImagePreSequenceOperator Members
	
	public virtual IToolkitColor ColorProcessing
	{
		get { return Children.At(4784) as IToolkitColor; }
	}
	
	public virtual IFormsRegistration FormsRegistration
	{
		get { return Children.At("!FormsRegistration") as IFormsRegistration; }
	}
	
	#endregion
}
}
