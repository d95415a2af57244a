namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Colour image operator that sets IPP options.
	/// </summary>
	public interface IToolkitColor : IOperator
	{
		/// <summary>
		/// Specifies the IPPF (Intelligremoval) restoration IPP selection.<br/>
		/// ippSelection
		/// </summary>
		#region ParamIppSelection
		string ParamIppSelection
		{
			set;
			get;
		}
		#endregion
		
		/// <summary>
		/// Specifies the IPPF (Intelliper) input file to use as mask.<br/>
		/// rspFile
		/// </summary>
		#region ParamRspFile
		string ParamRspFile
		{
			set;
			get;
		}
		#endregion
		
		#region TestDocuments
		/// <summary>
		/// Sample images for trying the operator.
		/// </summary>
		IImageSelector TestDocuments {get;}
		#endregion
	}
}
