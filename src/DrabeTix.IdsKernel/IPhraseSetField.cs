/*
 * A phrase field that adds integer match width and match height settings.
 */
namespace DrabeTix.IdsKernel
{
	public interface IPhraseSetField : IPhraseField
	{
		#region ParamMatchWidth
		int ParamMatchWidth {get; set;}
		#endregion
		
		#region ParamMatchHeight
		int ParamMatchHeight {get; set;}
		#endregion
	}
}
