namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Settings for detecting the page orientation.
	/// </summary>
	public interface IToolkitOperatorAutoRotate : INode
	{
		/// <summary>
		/// Defines the brightness of which color definition on the first page should be used<br/>
		/// to determine the orientation of the document.
		/// </summary>
		#region ParamDocumentOrientation
		DocumentOrientation ParamDocumentOrientation {get; set;}
		#endregion
		
		/// <summary>
		/// Defines the expected orientation of the inserted images in the operator to the correct<br/>
		/// Interpretation of the sampled color information. The parameter can that can be expected<br/>
		/// setting of the operator on the equipment with which the pages are scanned in the set,<br/>
		/// to accommodate.
		/// </summary>
		#region ParamInputOrientation
		InputOrientation ParamInputOrientation {get; set;}
		#endregion
	}
}
