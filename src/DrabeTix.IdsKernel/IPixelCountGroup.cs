/*
 * A field group bounded by integer minimum and maximum choice counts.
 */
namespace DrabeTix.IdsKernel
{
	public interface IPixelCountGroup : IFieldGroup
	{
		#region ParamMinChoices
		int ParamMinChoices {get; set;}
		#endregion
		
		#region ParamMaxChoices
		int ParamMaxChoices {get; set;}
		#endregion
	}
}
