namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Size limits of pixel clusters to remove as speckle.
	/// </summary>
	public interface IToolkitOperatorIsolatedDespeckle : INode
	{
		/// <summary>
		/// the size of a pixel cluster above or below which the cluster is removed from the image.
		/// </summary>
		#region ParamDespeckleWidth
		int ParamDespeckleWidth {get; set;}
		#endregion
		
		/// <summary>
		/// the height of a pixel cluster above or below which the cluster is removed from the image.
		/// </summary>
		#region ParamDespeckleHeight
		int ParamDespeckleHeight {get; set;}
		#endregion
	}
}
