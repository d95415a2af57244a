/*
 * Exposes a class node's index fields, test documents, single-click entry flag and per-type
 * document links. Each is looked up in the inherited Children or Params collection and cast with
 * as.
 */
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
internal class ClassBaseImpl : OperatorImpl, IClassBase
{

#region IClassBase Members

	public virtual IIndexFields IndexFields
	{
		get { return Children.At(4877) as IIndexFields; }
	}
	
	public virtual IImageWafSelector TestDocuments
	{
		get { return Children.At(2171) as IImageWafSelector; }
	}
	
	public virtual bool  ParamSingleClickEntryData
	{
		[return: MarshalAs(UnmanagedType.U1)]
		get { return (Params.At(4824) as IBool).Value; }
		
		[param: MarshalAs(UnmanagedType.U1)]
		set { (Params.At(4824) as IBool).Value = value; }
	}
	
	public virtual ILinkToDocumentType GetLinkToDocumentType(string typeName)
	{
		// For typeName "Invoice" the key is "!Types.Invoice"; a child of another type yields null.
		return Children.At(string.Format("!Types.{0}", typeName)) as ILinkToDocumentType;
	}
	
	#endregion
}
}
