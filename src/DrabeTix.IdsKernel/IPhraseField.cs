/*
 * Declares a read field that matches phrases. Phrase and exclusion entries are given either inline
 * as string arrays or by file name. It also holds a double match rate, an integer match count,
 * blank suppression, boundaries, occurrence and scope choices and a reference point. DbParams has
 * no setter, so that node cannot be replaced through this interface.
 */
using System.Drawing;

namespace DrabeTix.IdsKernel
{
	public interface IPhraseField : IReadField
	{
		#region ParamPhraseList
		string[] ParamPhraseList {get; set;}
		#endregion
		
		#region ParamPhraseFile
		string ParamPhraseFile {get; set;}
		#endregion
		
		#region ParamExclusionList
		string[] ParamExclusionList {get; set;}
		#endregion
		
		#region ParamExclusionFile
		string ParamExclusionFile {get; set;}
		#endregion
		
		#region ParamMatchRate
		double ParamMatchRate {get; set;}
		#endregion
		
		#region ParamMatchCount
		int ParamMatchCount {get; set;}
		#endregion
		
		#region ParamBlankSuppress
		BlankSuppress ParamBlankSuppress {get; set;}
		#endregion
		
		#region ParamBoundaries
		PhraseBoundaries ParamBoundaries {get; set;}
		#endregion
		
		#region ParamOccurrences
		PhraseFieldOccurrences ParamOccurrences {get; set;}
		#endregion
		
		#region ParamScope
		PhraseFieldScope ParamScope {get; set;}
		#endregion
		
		#region ParamReferenceMarkPosition
		Point ParamReferenceMarkPosition {get; set;}
		#endregion
		
		#region DbParams
		IDbParams DbParams {get;}
		#endregion
	}
}
