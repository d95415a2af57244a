/*
 * A read field that sets a number of result lines, a concatenation mode and blank suppression.
 */
namespace DrabeTix.IdsKernel
{
	public interface ITextField : IReadField
	{
		#region ParamNumberOfResultLines
		int ParamNumberOfResultLines {get; set;}
		#endregion
		
		#region ParamConcatMode
		ConcatMode ParamConcatMode {get; set;}
		#endregion
		
		#region ParamBlankSuppress
		BlankSuppress ParamBlankSuppress {get; set;}
		#endregion
	}
}
