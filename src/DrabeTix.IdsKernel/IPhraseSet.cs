/*
 * A profile node holding a phrase list as strings, and a phrase file name.
 */
namespace DrabeTix.IdsKernel
{
	public interface IPhraseSet : INode
	{
		#region ParamPhraseList
		string[] ParamPhraseList {get; set;}
		#endregion
		
		#region ParamPhraseFile
		string ParamPhraseFile {get; set;}
		#endregion
	}
}
