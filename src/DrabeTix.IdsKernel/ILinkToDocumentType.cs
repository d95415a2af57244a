using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	public interface ILinkToDocumentType : IOperator
	{
		/// <summary>
		/// If true use the image proccesing of this operator otherwise from the global settings
		/// </summary>
		#region ParamUseGlobalImageProcessing
		bool ParamUseGlobalImageProcessing {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
		
		#region InternalLink
		/// <summary>
		/// Link field that ties this operator to the target document type.
		/// </summary>
		ILinkField InternalLink {get;}
		#endregion
		
		#region ImageProcessing
		/// <summary>
		/// Image processing used only when ParamUseGlobalImageProcessing is true.
		/// </summary>
		IImagePreSequenceOperator ImageProcessing {get;}
		#endregion
		
		#region IndexFields
		IIndexFields IndexFields {get;}
		#endregion
		
		#region TestDocuments
		IImageWafSelector TestDocuments {get;}
		#endregion
	}
}
