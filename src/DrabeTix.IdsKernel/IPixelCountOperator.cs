/*
 * A field with an integer threshold and two result strings, one for OK and one for empty.
 */
namespace DrabeTix.IdsKernel
{
	public interface IPixelCountOperator : IField
	{
		#region ParamThreshold
		int ParamThreshold {get; set;}
		#endregion
		
		#region ParamResultForOK
		string ParamResultForOK {get; set;}
		#endregion
		
		#region ParamResultForEmpty
		string ParamResultForEmpty {get; set;}
		#endregion
	}
}
