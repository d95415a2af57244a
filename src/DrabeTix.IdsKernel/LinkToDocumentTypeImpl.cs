/*
 * Exposes a document-type link's settings: a global image-processing flag from Params. It also
 * exposes the internal link, image processing, index fields and test documents from Children by
 * numeric key, each cast with as.
 */
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
internal class LinkToDocumentTypeImpl : OperatorImpl, ILinkToDocumentType
{
	#region ILinkToDocumentType Members

	public virtual bool  ParamUseGlobalImageProcessing
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(4827) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(4827) as IBool).Value = value; }
	}
	
	public virtual ILinkField InternalLink
	{
		get { return Children.At(0) as ILinkField; }
	}
	
	public virtual IImagePreSequenceOperator ImageProcessing
	{
		get { return Children.At(4876) as IImagePreSequenceOperator; }
	}
	
	public virtual IIndexFields IndexFields
	{
		get { return Children.At(4877) as IIndexFields; }
	}
	
	public virtual IImageWafSelector TestDocuments
	{
		// Uses key 2170, whereas ClassBaseImpl fetches its TestDocuments with 2171.
		get { return Children.At(2170) as IImageWafSelector; }
	}
	
	#endregion
}
}
