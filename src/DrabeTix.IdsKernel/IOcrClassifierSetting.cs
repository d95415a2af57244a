using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// Profile node interface to the OCR classifier settings<br/>
	/// Methods for managing subnodes of a profile
	/// </summary>
	public interface IOcrClassifierSetting : INode
	{
		/// <summary>
		/// the first language used by reco operators<br/>
		/// Used Language
		/// </summary>
		#region ParamLanguage
		Language ParamLanguage {set;}
		#endregion
		
		/// <summary>
		/// Languages used by reco operators
		/// </summary>
		#region ParamLanguages
		Language[] ParamLanguages {get; set;}
		#endregion
		
		/// <summary>
		/// Languages used by reco operators as a list of IDS language numbers separated by commas<br/>
		/// Languages used by reco operators as a list of DrabeTix language numbers separated by commas
		/// </summary>
		#region ParamLanguagesString
		string ParamLanguagesString {get; set;}
		#endregion
		
		/// <summary>
		/// Determines the procedure for interpreting the text output from reading fields.
		/// </summary>
		#region ParamPostReadProcessing
		ETextProcessingMode ParamETextProcessingMode
		{
			// Chooses how text read from fields is interpreted before it becomes a result.
			get;
			set;
		}
		#endregion

		/// <summary>
		/// If true, the image is noise and despecked.<br/>
		/// Processed Images
		/// </summary>
		#region ParamImageIsClean
		bool ParamImageIsClean {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion

		/// <summary>
		/// If true and LimitResultSet = false OcrIsIt returns QUALITY_VERIFY_OFF (1)
		/// </summary>
		#region ParamCacheResult
		bool ParamCacheResult {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion

		/// <summary>
		/// If true, return all classifier choices with confidence not awarded by AggregateChoices.
		/// </summary>
		#region ParamCollectAllConfidences
		bool ParamCollectAllConfidences {[return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set;}
		#endregion
	}
}
