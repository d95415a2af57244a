/*
 * A node holding integer grow and erode amounts, plus a string of specific grow and erode
 * settings.
 */
namespace DrabeTix.IdsKernel
{
	public interface IToolkitOperatorGrowErode : INode
	{
		#region ParamGrow
		int ParamGrow {get; set;}
		#endregion
		
		#region ParamErode
		int ParamErode {get; set;}
		#endregion
		
		#region ParamSpecificGrowErode
		string ParamSpecificGrowErode {get; set;}
		#endregion
	}
}
